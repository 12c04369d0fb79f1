using System;
using System.Reflection;
using System.Runtime.InteropServices;

using msclr.interop;

using DotNetNS;

namespace DotNetFrameworkInvokerNS
{
    public class CArrayProperty
    {
        private object m_clsClass;
        private PropertyInfo[] m_allProperties;

        private unsafe IPBValue* m_pPBValue;

        public unsafe CArrayProperty(object objClass)
        {
            this.m_clsClass = objClass;
            if (objClass != null)
            {
                Type type = objClass.GetType();
                this.m_allProperties = type.GetProperties();
            }
            this.m_pPBValue = null;
        }

        public unsafe int SetOneDimensionalArrayProperty(char* lpPropertyName, int nIndex, IPBValue* pValue)
        {
            int[] arrIndex = new int[1];
            arrIndex[0] = nIndex - 1;

            return SetArrayProperty(lpPropertyName, arrIndex, pValue);
        }

        public unsafe int GetOneDimensionalArrayProperty(char* lpPropertyName, int nIndex, IPBValue** ppReturnValue)
        {
            int[] arrIndex = new int[1];
            arrIndex[0] = nIndex - 1;

            return GetArrayProperty(lpPropertyName, arrIndex, ppReturnValue);
        }

        public unsafe int SetTwoDimensionalArrayProperty(char* lpPropertyName, int nFirstIndex, int nSecondIndex, IPBValue* pValue)
        {
            int[] arrIndex = new int[2];
            arrIndex[0] = nFirstIndex - 1;
            arrIndex[1] = nSecondIndex - 1;

            return SetArrayProperty(lpPropertyName, arrIndex, pValue);
        }

        public unsafe int GetTwoDimensionalArrayProperty(char* lpPropertyName, int nFirstIndex, int nSecondIndex, IPBValue** ppReturnValue)
        {
            int[] arrIndex = new int[2];
            arrIndex[0] = nFirstIndex - 1;
            arrIndex[1] = nSecondIndex - 1;

            return GetArrayProperty(lpPropertyName, arrIndex, ppReturnValue);
        }

        private unsafe int SetArrayProperty(char* pPropertyName, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] arrIndex, IPBValue* pValue)
        {
            if (this.m_clsClass == null)
            {
                return -5;
            }
            if (this.m_allProperties == null)
            {
                return -5;
            }
            string strPropertyName = new string(pPropertyName);
            PropertyInfo propertyInfo = this.FindPropertyInfo(strPropertyName);
            if (propertyInfo == null)
            {
                return -11;
            }
            MethodInfo setMethod = propertyInfo.GetSetMethod();
            if (setMethod == null)
            {
                return -18;
            }
            if (!setMethod.IsPublic)
            {
                return -18;
            }
            object value = propertyInfo.GetValue(this.m_clsClass, BindingFlags.SetProperty, null, null, null);
            if (value == null)
            {
                return -12;
            }
            ICSValue csValue = CCSValue.FromPBValue(pValue);
            if (null == csValue)
            {
                return -13;
            }

            int result;
            if (!this.SetArrayElement(value, arrIndex, csValue.GetValue()))
            {
                result = -13;
            }
            else
            {
                result = 1;
            }
            return result;
        }

        private unsafe int GetArrayProperty(char* pPropertyName, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] arrIndex, IPBValue** ppReturnValue)
        {
            if (this.m_clsClass == null)
            {
                return -5;
            }
            if (this.m_allProperties == null)
            {
                return -5;
            }
            string strPropertyName = new string(pPropertyName);
            PropertyInfo propertyInfo = this.FindPropertyInfo(strPropertyName);
            if (propertyInfo == null)
            {
                return -11;
            }
            MethodInfo getMethod = propertyInfo.GetGetMethod();
            if (getMethod == null)
            {
                return -18;
            }
            if (!getMethod.IsPublic)
            {
                return -18;
            }
            object value = propertyInfo.GetValue(this.m_clsClass, null);
            if (value == null)
            {
                return -12;
            }
            ICSValue csValue = this.GetArrayElement(value, arrIndex);

            this.Release();
            this.m_pPBValue = CCSValue.ToPBValue(csValue);
            *ppReturnValue = this.m_pPBValue;
            return 1;
        }

        public unsafe void Release()
        {
            IPBValue.Delete(this.m_pPBValue);
            this.m_pPBValue = null;
        }

        private bool SetArrayElement(object objArray, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] arrIndex, object objValue)
        {
            bool result = false;
            int num = arrIndex.Length;
            if (num != 1)
            {
                if (num == 2)
                {
                    result = this.SetTwoDimensionalArrayElement(objArray, arrIndex[0], arrIndex[1], objValue);
                }
            }
            else
            {
                result = this.SetOneDimensionalArrayElement(objArray, arrIndex[0], objValue);
            }
            return result;
        }

        private bool SetOneDimensionalArrayElement(object objArray, int iIndex, object objValue)
        {
            bool result = false;
            Type type = objArray.GetType();
            if (type == typeof(Nullable<byte>[]))
            {
                ((byte?[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(Nullable<char>[]))
            {
                ((char?[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(Nullable<short>[]))
            {
                ((short?[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(Nullable<ushort>[]))
            {
                ((ushort?[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(Nullable<int>[]))
            {
                ((int?[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(Nullable<uint>[]))
            {
                ((uint?[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(Nullable<long>[]))
            {
                ((long?[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(Nullable<ulong>[]))
            {
                ((ulong?[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(Nullable<float>[]))
            {
                ((float?[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(Nullable<double>[]))
            {
                ((double?[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(Nullable<decimal>[]))
            {
                ((decimal?[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(string[]))
            {
                ((string[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(Nullable<bool>[]))
            {
                ((bool?[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(Nullable<DateTime>[]))
            {
                ((DateTime?[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(byte[]))
            {
                ((byte[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(char[]))
            {
                ((char[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(short[]))
            {
                ((short[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(ushort[]))
            {
                ((ushort[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(int[]))
            {
                ((int[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(uint[]))
            {
                ((uint[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(long[]))
            {
                ((long[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(ulong[]))
            {
                ((ulong[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(float[]))
            {
                ((float[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(double[]))
            {
                ((double[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(decimal[]))
            {
                ((decimal[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(bool[]))
            {
                ((bool[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            else if (type == typeof(DateTime[]))
            {
                ((DateTime[])objArray).SetValue(objValue, iIndex);
                result = true;
            }
            return result;
        }

        private bool SetTwoDimensionalArrayElement(object objArray, int iFirstIndex, int iSecondIndex, object objValue)
        {
            bool result = false;
            Type type = objArray.GetType();
            if (type == typeof(Nullable<byte>[,]))
            {
                ((byte?[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(Nullable<char>[,]))
            {
                ((char?[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(Nullable<short>[,]))
            {
                ((short?[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(Nullable<ushort>[,]))
            {
                ((ushort?[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(Nullable<int>[,]))
            {
                ((int?[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(Nullable<uint>[,]))
            {
                ((uint?[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(Nullable<long>[,]))
            {
                ((long?[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(Nullable<ulong>[,]))
            {
                ((ulong?[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(Nullable<float>[,]))
            {
                ((float?[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(Nullable<double>[,]))
            {
                ((double?[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(Nullable<decimal>[,]))
            {
                ((decimal?[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(string[,]))
            {
                ((string[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(Nullable<bool>[,]))
            {
                ((bool?[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(Nullable<DateTime>[,]))
            {
                ((DateTime?[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(byte[,]))
            {
                ((byte[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(char[,]))
            {
                ((char[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(short[,]))
            {
                ((short[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(ushort[,]))
            {
                ((ushort[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(int[,]))
            {
                ((int[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(uint[,]))
            {
                ((uint[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(long[,]))
            {
                ((long[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(ulong[,]))
            {
                ((ulong[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(float[,]))
            {
                ((float[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(double[,]))
            {
                ((double[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(decimal[,]))
            {
                ((decimal[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(bool[,]))
            {
                ((bool[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            else if (type == typeof(DateTime[,]))
            {
                ((DateTime[,])objArray).SetValue(objValue, iFirstIndex, iSecondIndex);
                result = true;
            }
            return result;
        }

        private ICSValue GetArrayElement(object objArray, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] pIndex)
        {
            ICSValue result = null;
            int num = pIndex.Length;
            if (num != 1)
            {
                if (num == 2)
                {
                    result = this.GetTwoDimensionalArrayElement(objArray, pIndex[0], pIndex[1]);
                }
            }
            else
            {
                result = this.GetOneDimensionalArrayElement(objArray, pIndex[0]);
            }
            return result;
        }

        private ICSValue GetOneDimensionalArrayElement(object objArray, int iIndex)
        {
            ICSValue cSValue;
            Type type = objArray.GetType();
            cSValue = new CCSValue();
            if (type == typeof(Nullable<byte>[]))
            {
                byte?[] array = (byte?[])objArray;
                cSValue.SetValue(array[iIndex]);
            }
            else if (type == typeof(Nullable<char>[]))
            {
                char?[] array2 = (char?[])objArray;
                cSValue.SetValue(array2[iIndex]);
            }
            else if (type == typeof(Nullable<short>[]))
            {
                short?[] array3 = (short?[])objArray;
                cSValue.SetValue(array3[iIndex]);
            }
            else if (type == typeof(Nullable<ushort>[]))
            {
                ushort?[] array4 = (ushort?[])objArray;
                cSValue.SetValue(array4[iIndex]);
            }
            else if (type == typeof(Nullable<int>[]))
            {
                int?[] array5 = (int?[])objArray;
                cSValue.SetValue(array5[iIndex]);
            }
            else if (type == typeof(Nullable<uint>[]))
            {
                uint?[] array6 = (uint?[])objArray;
                cSValue.SetValue(array6[iIndex]);
            }
            else if (type == typeof(Nullable<long>[]))
            {
                long?[] array7 = (long?[])objArray;
                cSValue.SetValue(array7[iIndex]);
            }
            else if (type == typeof(Nullable<ulong>[]))
            {
                ulong?[] array8 = (ulong?[])objArray;
                cSValue.SetValue(array8[iIndex]);
            }
            else if (type == typeof(Nullable<float>[]))
            {
                float?[] array9 = (float?[])objArray;
                cSValue.SetValue(array9[iIndex]);
            }
            else if (type == typeof(Nullable<double>[]))
            {
                double?[] array10 = (double?[])objArray;
                cSValue.SetValue(array10[iIndex]);
            }
            else if (type == typeof(Nullable<decimal>[]))
            {
                decimal?[] array11 = (decimal?[])objArray;
                cSValue.SetValue(array11[iIndex]);
            }
            else if (type == typeof(string[]))
            {
                string[] array12 = (string[])objArray;
                cSValue.SetValue(array12[iIndex]);
            }
            else if (type == typeof(Nullable<bool>[]))
            {
                bool?[] array13 = (bool?[])objArray;
                cSValue.SetValue(array13[iIndex]);
            }
            else if (type == typeof(Nullable<DateTime>[]))
            {
                DateTime?[] array14 = (DateTime?[])objArray;
                cSValue.SetValue(array14[iIndex]);
            }
            else if (type == typeof(byte[]))
            {
                byte[] array15 = (byte[])objArray;
                cSValue.SetValue(array15[iIndex]);
            }
            else if (type == typeof(char[]))
            {
                char[] array16 = (char[])objArray;
                cSValue.SetValue(array16[iIndex]);
            }
            else if (type == typeof(short[]))
            {
                short[] array17 = (short[])objArray;
                cSValue.SetValue(array17[iIndex]);
            }
            else if (type == typeof(ushort[]))
            {
                ushort[] array18 = (ushort[])objArray;
                cSValue.SetValue(array18[iIndex]);
            }
            else if (type == typeof(int[]))
            {
                int[] array19 = (int[])objArray;
                cSValue.SetValue(array19[iIndex]);
            }
            else if (type == typeof(uint[]))
            {
                uint[] array20 = (uint[])objArray;
                cSValue.SetValue(array20[iIndex]);
            }
            else if (type == typeof(long[]))
            {
                long[] array21 = (long[])objArray;
                cSValue.SetValue(array21[iIndex]);
            }
            else if (type == typeof(ulong[]))
            {
                ulong[] array22 = (ulong[])objArray;
                cSValue.SetValue(array22[iIndex]);
            }
            else if (type == typeof(float[]))
            {
                float[] array23 = (float[])objArray;
                cSValue.SetValue(array23[iIndex]);
            }
            else if (type == typeof(double[]))
            {
                double[] array24 = (double[])objArray;
                cSValue.SetValue(array24[iIndex]);
            }
            else if (type == typeof(decimal[]))
            {
                decimal[] array25 = (decimal[])objArray;
                cSValue.SetValue(array25[iIndex]);
            }
            else if (type == typeof(bool[]))
            {
                bool[] array26 = (bool[])objArray;
                cSValue.SetValue(array26[iIndex]);
            }
            else if (type == typeof(DateTime[]))
            {
                DateTime[] array27 = (DateTime[])objArray;
                cSValue.SetValue(array27[iIndex]);
            }
            if (cSValue.IsNull() != 0)
            {
                Type type2 = objArray.GetType();
                if (type2.HasElementType)
                {
                    do
                    {
                        type2 = type2.GetElementType();
                    }
                    while (type2.HasElementType);
                }
                cSValue.SetCSType(type2);
            }
            return cSValue;
        }

        private ICSValue GetTwoDimensionalArrayElement(object objArray, int iFirstIndex, int iSecondIndex)
        {
            ICSValue cSValue;
            Type type = objArray.GetType();
            cSValue = new CCSValue();
            if (type == typeof(Nullable<byte>[,]))
            {
                byte?[,] array = (byte?[,])objArray;
                cSValue.SetValue(array[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<char>[,]))
            {
                char?[,] array2 = (char?[,])objArray;
                cSValue.SetValue(array2[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<short>[,]))
            {
                short?[,] array3 = (short?[,])objArray;
                cSValue.SetValue(array3[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<ushort>[,]))
            {
                ushort?[,] array4 = (ushort?[,])objArray;
                cSValue.SetValue(array4[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<int>[,]))
            {
                int?[,] array5 = (int?[,])objArray;
                cSValue.SetValue(array5[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<uint>[,]))
            {
                uint?[,] array6 = (uint?[,])objArray;
                cSValue.SetValue(array6[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<long>[,]))
            {
                long?[,] array7 = (long?[,])objArray;
                cSValue.SetValue(array7[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<ulong>[,]))
            {
                ulong?[,] array8 = (ulong?[,])objArray;
                cSValue.SetValue(array8[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<float>[,]))
            {
                float?[,] array9 = (float?[,])objArray;
                cSValue.SetValue(array9[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<double>[,]))
            {
                double?[,] array10 = (double?[,])objArray;
                cSValue.SetValue(array10[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<decimal>[,]))
            {
                decimal?[,] array11 = (decimal?[,])objArray;
                cSValue.SetValue(array11[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(string[,]))
            {
                string[,] array12 = (string[,])objArray;
                cSValue.SetValue(array12[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<bool>[,]))
            {
                bool?[,] array13 = (bool?[,])objArray;
                cSValue.SetValue(array13[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<DateTime>[,]))
            {
                DateTime?[,] array14 = (DateTime?[,])objArray;
                cSValue.SetValue(array14[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(byte[,]))
            {
                byte[,] array15 = (byte[,])objArray;
                cSValue.SetValue(array15[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(char[,]))
            {
                char[,] array16 = (char[,])objArray;
                cSValue.SetValue(array16[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(short[,]))
            {
                short[,] array17 = (short[,])objArray;
                cSValue.SetValue(array17[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(ushort[,]))
            {
                ushort[,] array18 = (ushort[,])objArray;
                cSValue.SetValue(array18[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(int[,]))
            {
                int[,] array19 = (int[,])objArray;
                cSValue.SetValue(array19[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(uint[,]))
            {
                uint[,] array20 = (uint[,])objArray;
                cSValue.SetValue(array20[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(long[,]))
            {
                long[,] array21 = (long[,])objArray;
                cSValue.SetValue(array21[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(ulong[,]))
            {
                ulong[,] array22 = (ulong[,])objArray;
                cSValue.SetValue(array22[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(float[,]))
            {
                float[,] array23 = (float[,])objArray;
                cSValue.SetValue(array23[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(double[,]))
            {
                double[,] array24 = (double[,])objArray;
                cSValue.SetValue(array24[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(decimal[,]))
            {
                decimal[,] array25 = (decimal[,])objArray;
                cSValue.SetValue(array25[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(bool[,]))
            {
                bool[,] array26 = (bool[,])objArray;
                cSValue.SetValue(array26[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(DateTime[,]))
            {
                DateTime[,] array27 = (DateTime[,])objArray;
                cSValue.SetValue(array27[iFirstIndex, iSecondIndex]);
            }
            if (cSValue.IsNull() != 0)
            {
                Type type2 = objArray.GetType();
                if (type2.HasElementType)
                {
                    do
                    {
                        type2 = type2.GetElementType();
                    }
                    while (type2.HasElementType);
                }
                cSValue.SetCSType(type2);
            }
            return cSValue;
        }

        private PropertyInfo FindPropertyInfo(string strPropertyName)
        {
            foreach (PropertyInfo propertyInfo in this.m_allProperties)
            {
                if (strPropertyName.Equals(propertyInfo.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return propertyInfo;
                }
            }
            return null;
        }
    }
}
