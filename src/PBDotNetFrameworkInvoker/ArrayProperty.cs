/*
 * Reads and writes single elements of array-valued public properties on one wrapped .NET object,
 * converting values between the caller's IPBValue form and .NET through CCSValue. The public entry
 * points take 1-based indices and shift them to 0-based before routing to SetArrayProperty or
 * GetArrayProperty. Those methods find the property by a case-insensitive name and fetch the array
 * instance it currently holds. They then pick a one- or two-dimensional helper that matches the
 * array's exact runtime type. Results are 1 on success or a negative status code. A value handed
 * out by a get stays owned by this object in m_pPBValue and is freed by the next get or by
 * Release.
 */
using System;
using System.Reflection;

using DotNetNS;

namespace DotNetFrameworkInvokerNS
{
    /// <summary>
    /// One instance is bound to a single target object at construction, and the property list is
    /// captured then and never refreshed.
    /// </summary>
    public class CArrayProperty
    {
        /// <summary>
        /// Target object; when it is null, every set and get returns -5.
        /// </summary>
        private object m_clsClass;
        /// <summary>
        /// Public properties of the target's runtime type, cached once by the constructor and
        /// searched linearly by FindPropertyInfo; stays null when the target is null.
        /// </summary>
        private PropertyInfo[] m_allProperties;

        /// <summary>
        /// Value produced by the most recent get; the caller receives this same pointer, so it is
        /// valid only until the next get or Release deletes it.
        /// </summary>
        private unsafe IPBValue* m_pPBValue;

        public unsafe CArrayProperty(object objClass)
        {
            this.m_clsClass = objClass;
            if (objClass != null)
            {
                // GetType() gives the runtime type, so properties declared on a derived class are
                // found even when objClass was passed as a base type.
                Type type = objClass.GetType();
                this.m_allProperties = type.GetProperties();
            }
            // Nothing has been handed out yet, so the first get passes this null to
            // IPBValue.Delete through Release.
            this.m_pPBValue = null;
        }

        /// <summary>
        /// Converts the caller's 1-based index to 0-based: nIndex 1 writes element [0] and nIndex 5
        /// writes [4], while nIndex 0 becomes -1, which the array rejects with an exception that
        /// propagates out of this method.
        /// </summary>
        public unsafe int SetOneDimensionalArrayProperty(char* lpPropertyName, int nIndex, IPBValue* pValue)
        {
            int[] arrIndex = new int[1];
            arrIndex[0] = nIndex - 1;

            return SetArrayProperty(lpPropertyName, arrIndex, pValue);
        }

        /// <summary>
        /// Uses the same 1-based to 0-based shift as the setter, and the converted value pointer
        /// written to *ppReturnValue stays owned by this instance.
        /// </summary>
        public unsafe int GetOneDimensionalArrayProperty(char* lpPropertyName, int nIndex, IPBValue** ppReturnValue)
        {
            int[] arrIndex = new int[1];
            arrIndex[0] = nIndex - 1;

            return GetArrayProperty(lpPropertyName, arrIndex, ppReturnValue);
        }

        /// <summary>
        /// Both indices shift by one independently, so (2, 3) addresses [1, 2] of a rectangular [,]
        /// array; jagged arrays match none of the element helpers.
        /// </summary>
        public unsafe int SetTwoDimensionalArrayProperty(char* lpPropertyName, int nFirstIndex, int nSecondIndex, IPBValue* pValue)
        {
            int[] arrIndex = new int[2];
            arrIndex[0] = nFirstIndex - 1;
            arrIndex[1] = nSecondIndex - 1;

            return SetArrayProperty(lpPropertyName, arrIndex, pValue);
        }

        /// <summary>
        /// Reads element [nFirstIndex-1, nSecondIndex-1], so (1, 1) reads [0, 0].
        /// </summary>
        public unsafe int GetTwoDimensionalArrayProperty(char* lpPropertyName, int nFirstIndex, int nSecondIndex, IPBValue** ppReturnValue)
        {
            int[] arrIndex = new int[2];
            arrIndex[0] = nFirstIndex - 1;
            arrIndex[1] = nSecondIndex - 1;

            return GetArrayProperty(lpPropertyName, arrIndex, ppReturnValue);
        }

        /// <summary>
        /// Checks run in a fixed order and the first failing one decides the code: -5 for no
        /// target, -11 for no property of that name, -18 for no public setter, -12 when the
        /// property currently holds null, -13 when the value cannot be converted or the array type
        /// is not handled, and 1 on success.
        /// </summary>
        private unsafe int SetArrayProperty(char* pPropertyName, int[] arrIndex, IPBValue* pValue)
        {
            if (this.m_clsClass == null)
            {
                return -5;
            }
            if (this.m_allProperties == null)
            {
                return -5;
            }
            // The name arrives as a null-terminated wide string and is copied into a managed
            // string before the lookup.
            string strPropertyName = new string(pPropertyName);
            PropertyInfo propertyInfo = this.FindPropertyInfo(strPropertyName);
            if (propertyInfo == null)
            {
                return -11;
            }
            // GetSetMethod() with no argument returns only a public setter, so a property whose
            // setter is non-public also ends with -18 here.
            MethodInfo setMethod = propertyInfo.GetSetMethod();
            if (setMethod == null)
            {
                return -18;
            }
            if (!setMethod.IsPublic)
            {
                return -18;
            }
            // The element is written into the array the property currently returns, and this code
            // never calls the setter itself, so the property must be readable and must already
            // hold an array large enough for the index.
            object value = propertyInfo.GetValue(this.m_clsClass, BindingFlags.SetProperty, null, null, null);
            if (value == null)
            {
                return -12;
            }
            // Conversion happens only after the target array is known to exist, so a null array
            // reports -12 even when the incoming value could not be converted.
            ICSValue csValue = CCSValue.FromPBValue(pValue);
            // On this path the array is left unchanged.
            if (null == csValue)
            {
                return -13;
            }

            int result;
            // SetArrayElement returns false when no branch matches the array's runtime type, and
            // that case maps to the same -13 as a failed conversion.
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

        /// <summary>
        /// Status codes follow SetArrayProperty, except that a missing or non-public getter gives
        /// -18 and there is no -13 path; an exception from an out-of-range index goes to the
        /// caller.
        /// </summary>
        private unsafe int GetArrayProperty(char* pPropertyName, int[] arrIndex, IPBValue** ppReturnValue)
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
            // Without binding flags GetGetMethod() returns only a public getter, so a property
            // with a non-public getter also gives -18.
            MethodInfo getMethod = propertyInfo.GetGetMethod();
            if (getMethod == null)
            {
                return -18;
            }
            if (!getMethod.IsPublic)
            {
                return -18;
            }
            // Reads the array instance through the public getter, and the element is then read
            // from that instance directly, not from a copy.
            object value = propertyInfo.GetValue(this.m_clsClass, null);
            if (value == null)
            {
                return -12;
            }
            // For an array type outside the handled list this yields a CCSValue whose value was
            // never set, and it is still converted and returned with status 1.
            ICSValue csValue = this.GetArrayElement(value, arrIndex);

            // The previous returned value is deleted before it is replaced, so only one value is
            // alive per instance and a pointer from an earlier get must not be used after this
            // call.
            this.Release();
            this.m_pPBValue = CCSValue.ToPBValue(csValue);
            *ppReturnValue = this.m_pPBValue;
            return 1;
        }

        /// <summary>
        /// Frees the last value handed out by a get and clears the pointer, so a second call in a
        /// row passes null to IPBValue.Delete.
        /// </summary>
        public unsafe void Release()
        {
            IPBValue.Delete(this.m_pPBValue);
            this.m_pPBValue = null;
        }

        /// <summary>
        /// Picks the helper by the number of indices, and any count other than 1 or 2 returns false
        /// without touching the array.
        /// </summary>
        private bool SetArrayElement(object objArray, int[] arrIndex, object objValue)
        {
            bool result = false;
            if (arrIndex.Length != 1)
            {
                if (arrIndex.Length == 2)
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

        /// <summary>
        /// Compares the array's exact runtime type against a fixed list: the nullable numeric,
        /// char, bool and DateTime forms, then string, then the plain value types. Because the
        /// match is exact, object[], enum arrays and jagged arrays fall through and return false.
        /// Array.SetValue throws when objValue cannot be stored as the element type or when the
        /// index is outside the bounds, and those exceptions are not caught here.
        /// </summary>
        private bool SetOneDimensionalArrayElement(object objArray, int iIndex, object objValue)
        {
            bool result = false;
            Type type = objArray.GetType();
            if (type == typeof(Nullable<byte>[]))
            {
                ((byte?[])objArray).SetValue(objValue, iIndex);
                // result becomes true only after SetValue returns, so a thrown exception never
                // reports success.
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

        /// <summary>
        /// Uses the same exact-type dispatch as the one-dimensional version but for rectangular [,]
        /// arrays, with iFirstIndex applied to dimension 0 and iSecondIndex to dimension 1;
        /// exceptions from SetValue are not caught here either.
        /// </summary>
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

        /// <summary>
        /// Follows the same dispatch as SetArrayElement, but an index count other than 1 or 2
        /// returns null rather than an empty value.
        /// </summary>
        private ICSValue GetArrayElement(object objArray, int[] arrIndex)
        {
            ICSValue result = null;
            if (arrIndex.Length != 1)
            {
                if (arrIndex.Length == 2)
                {
                    result = this.GetTwoDimensionalArrayElement(objArray, arrIndex[0], arrIndex[1]);
                }
            }
            else
            {
                result = this.GetOneDimensionalArrayElement(objArray, arrIndex[0]);
            }
            return result;
        }

        /// <summary>
        /// A new CCSValue is created for every read, so the result shares nothing with earlier
        /// reads. The element is read with the typed indexer, and an out-of-range index throws
        /// IndexOutOfRangeException to the caller.
        /// </summary>
        private ICSValue GetOneDimensionalArrayElement(object objArray, int iIndex)
        {
            ICSValue csValue;
            Type type = objArray.GetType();
            csValue = new CCSValue();
            if (type == typeof(Nullable<byte>[]))
            {
                csValue.SetValue(((byte?[])objArray)[iIndex]);
            }
            else if (type == typeof(Nullable<char>[]))
            {
                csValue.SetValue(((char?[])objArray)[iIndex]);
            }
            else if (type == typeof(Nullable<short>[]))
            {
                csValue.SetValue(((short?[])objArray)[iIndex]);
            }
            else if (type == typeof(Nullable<ushort>[]))
            {
                csValue.SetValue(((ushort?[])objArray)[iIndex]);
            }
            else if (type == typeof(Nullable<int>[]))
            {
                csValue.SetValue(((int?[])objArray)[iIndex]);
            }
            else if (type == typeof(Nullable<uint>[]))
            {
                csValue.SetValue(((uint?[])objArray)[iIndex]);
            }
            else if (type == typeof(Nullable<long>[]))
            {
                csValue.SetValue(((long?[])objArray)[iIndex]);
            }
            else if (type == typeof(Nullable<ulong>[]))
            {
                csValue.SetValue(((ulong?[])objArray)[iIndex]);
            }
            else if (type == typeof(Nullable<float>[]))
            {
                csValue.SetValue(((float?[])objArray)[iIndex]);
            }
            else if (type == typeof(Nullable<double>[]))
            {
                csValue.SetValue(((double?[])objArray)[iIndex]);
            }
            else if (type == typeof(Nullable<decimal>[]))
            {
                csValue.SetValue(((decimal?[])objArray)[iIndex]);
            }
            else if (type == typeof(string[]))
            {
                csValue.SetValue(((string[])objArray)[iIndex]);
            }
            else if (type == typeof(Nullable<bool>[]))
            {
                csValue.SetValue(((bool?[])objArray)[iIndex]);
            }
            else if (type == typeof(Nullable<DateTime>[]))
            {
                csValue.SetValue(((DateTime?[])objArray)[iIndex]);
            }
            else if (type == typeof(byte[]))
            {
                csValue.SetValue(((byte[])objArray)[iIndex]);
            }
            else if (type == typeof(char[]))
            {
                csValue.SetValue(((char[])objArray)[iIndex]);
            }
            else if (type == typeof(short[]))
            {
                csValue.SetValue(((short[])objArray)[iIndex]);
            }
            else if (type == typeof(ushort[]))
            {
                csValue.SetValue(((ushort[])objArray)[iIndex]);
            }
            else if (type == typeof(int[]))
            {
                csValue.SetValue(((int[])objArray)[iIndex]);
            }
            else if (type == typeof(uint[]))
            {
                csValue.SetValue(((uint[])objArray)[iIndex]);
            }
            else if (type == typeof(long[]))
            {
                csValue.SetValue(((long[])objArray)[iIndex]);
            }
            else if (type == typeof(ulong[]))
            {
                csValue.SetValue(((ulong[])objArray)[iIndex]);
            }
            else if (type == typeof(float[]))
            {
                csValue.SetValue(((float[])objArray)[iIndex]);
            }
            else if (type == typeof(double[]))
            {
                csValue.SetValue(((double[])objArray)[iIndex]);
            }
            else if (type == typeof(decimal[]))
            {
                csValue.SetValue(((decimal[])objArray)[iIndex]);
            }
            else if (type == typeof(bool[]))
            {
                csValue.SetValue(((bool[])objArray)[iIndex]);
            }
            else if (type == typeof(DateTime[]))
            {
                csValue.SetValue(((DateTime[])objArray)[iIndex]);
            }
            // When the element reads as null the value alone carries no type, so the array's
            // element type is attached to keep the result typed.
            if (csValue.IsNull() != 0)
            {
                // Calls GetElementType until nothing is left: string[] gives string and int?[]
                // gives Nullable<int>, which is kept as is because Nullable<T> has no element type
                // of its own.
                Type typElement = objArray.GetType();
                if (typElement.HasElementType)
                {
                    do
                    {
                        typElement = typElement.GetElementType();
                    }
                    while (typElement.HasElementType);
                }
                csValue.SetCSType(typElement);
            }
            return csValue;
        }

        /// <summary>
        /// Two-dimensional counterpart of GetOneDimensionalArrayElement, with the same type list
        /// and null-type handling, reading [iFirstIndex, iSecondIndex] from a rectangular array.
        /// </summary>
        private ICSValue GetTwoDimensionalArrayElement(object objArray, int iFirstIndex, int iSecondIndex)
        {
            ICSValue csValue;
            Type type = objArray.GetType();
            csValue = new CCSValue();
            if (type == typeof(Nullable<byte>[,]))
            {
                csValue.SetValue(((byte?[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<char>[,]))
            {
                csValue.SetValue(((char?[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<short>[,]))
            {
                csValue.SetValue(((short?[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<ushort>[,]))
            {
                csValue.SetValue(((ushort?[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<int>[,]))
            {
                csValue.SetValue(((int?[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<uint>[,]))
            {
                csValue.SetValue(((uint?[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<long>[,]))
            {
                csValue.SetValue(((long?[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<ulong>[,]))
            {
                csValue.SetValue(((ulong?[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<float>[,]))
            {
                csValue.SetValue(((float?[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<double>[,]))
            {
                csValue.SetValue(((double?[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<decimal>[,]))
            {
                csValue.SetValue(((decimal?[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(string[,]))
            {
                csValue.SetValue(((string[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<bool>[,]))
            {
                csValue.SetValue(((bool?[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(Nullable<DateTime>[,]))
            {
                csValue.SetValue(((DateTime?[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(byte[,]))
            {
                csValue.SetValue(((byte[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(char[,]))
            {
                csValue.SetValue(((char[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(short[,]))
            {
                csValue.SetValue(((short[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(ushort[,]))
            {
                csValue.SetValue(((ushort[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(int[,]))
            {
                csValue.SetValue(((int[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(uint[,]))
            {
                csValue.SetValue(((uint[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(long[,]))
            {
                csValue.SetValue(((long[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(ulong[,]))
            {
                csValue.SetValue(((ulong[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(float[,]))
            {
                csValue.SetValue(((float[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(double[,]))
            {
                csValue.SetValue(((double[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(decimal[,]))
            {
                csValue.SetValue(((decimal[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(bool[,]))
            {
                csValue.SetValue(((bool[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            else if (type == typeof(DateTime[,]))
            {
                csValue.SetValue(((DateTime[,])objArray)[iFirstIndex, iSecondIndex]);
            }
            // For a DateTime?[,] holding null at the given position, this records
            // Nullable<DateTime>, the type reached once GetElementType runs out.
            if (csValue.IsNull() != 0)
            {
                Type typElement = objArray.GetType();
                if (typElement.HasElementType)
                {
                    do
                    {
                        typElement = typElement.GetElementType();
                    }
                    while (typElement.HasElementType);
                }
                csValue.SetCSType(typElement);
            }
            return csValue;
        }

        /// <summary>
        /// Runs a linear, ordinal, case-insensitive match against the cached list and returns the
        /// first hit. Both "count" and "Count" find a property named Count, and when two properties
        /// differ only by case, whichever GetProperties lists first wins. Returns null when nothing
        /// matches, which the callers turn into -11.
        /// </summary>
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
