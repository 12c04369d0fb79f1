/*
 * Wraps one interop argument or return value as a boxed object, together with a PB type code, a
 * reference flag and an array shape (dimension count, rows and columns). Each InitWith* method
 * sets all of that at once for one element type and shape. The matching Get* method hands the
 * object back only when the stored type code agrees, and returns 0 otherwise. SetValue takes
 * another route: it stores any object and derives the type code from its runtime type through
 * SetCSType and GetPBType, leaving the shape fields as they were. The static FromPBValue and
 * ToPBValue forward conversion to and from native IPBValue pointers to CPBValueHelper.
 */
namespace DotNetFrameworkInvokerNS
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Instances are mutable and reusable: every InitWith* call overwrites the type code, reference
    /// flag, shape and value, so one object can be re-initialized for a different type. Release
    /// does nothing, so the object lives until the garbage collector reclaims it.
    /// </summary>
    public class CCSValue : ICSValue 
    {
        /// <summary>
        /// Type code from DataTypeDef. Each InitWith* sets it directly and SetCSType recomputes it,
        /// and every Get* checks it before casting the stored value.
        /// </summary>
        private int m_nPBType;
        /// <summary>
        /// Reference flag kept as the int the caller passes; IsRef and SetRef read and write it,
        /// and nothing in this class interprets it.
        /// </summary>
        private int m_bIsRef;
        /// <summary>
        /// Array flag written by the InitWith* methods; IsArray does not read it and asks m_tCSType
        /// instead.
        /// </summary>
        private int m_bIsArray;
        /// <summary>
        /// 0 for scalars, 1 or 2 for arrays. Only the InitWith* methods and the private reset
        /// helpers change it, so SetValue leaves it untouched.
        /// </summary>
        private int m_nArrayDimensional;
        /// <summary>
        /// Row count supplied with a two-dimensional array. It is stored as given, not measured
        /// from the array, and is 0 for scalars and one-dimensional arrays.
        /// </summary>
        private uint m_lRows;
        /// <summary>
        /// Column count, with the same rules as m_lRows: taken from the caller, never recomputed
        /// from the array.
        /// </summary>
        private uint m_lCols;
        /// <summary>
        /// The boxed scalar, string or array itself; null here is what IsNull reports as a null
        /// value.
        /// </summary>
        private Object m_objValue;
        /// <summary>
        /// CLR type of the stored value, used by IsArray, the rank checks, GetPBType and
        /// GetPBTypeString. It is updated only when a non-null value is stored, so storing null
        /// keeps the type recorded before it.
        /// </summary>
        private System.Type m_tCSType;

        /// <summary>
        /// There is nothing to free, because the value is a managed object and its cleanup is left
        /// to the garbage collector.
        /// </summary>
        public override void Release()
        {
            // Do nothing!
        }
        #region ========Pure Static Method For Interop ==========
        /// <summary>
        /// Forwards to CPBValueHelper.ToCSValue, so the native-to-managed conversion of an IPBValue
        /// pointer happens in the helper and not here.
        /// </summary>
        public unsafe static ICSValue FromPBValue(DotNetNS.IPBValue* pValue)
        {
            return CPBValueHelper.ToCSValue(pValue);
        }

        /// <summary>
        /// Reverse direction: CPBValueHelper.ToPBValue produces the native IPBValue pointer from
        /// the managed value.
        /// </summary>
        public unsafe static DotNetNS.IPBValue* ToPBValue(ICSValue pCSValue)
        {
            return CPBValueHelper.ToPBValue(pCSValue);
        }
        #endregion ========Pure Static Method For Interop ==========
        #region ========implement ICSValue ==========
        /// <summary>
        /// Every scalar InitWith* method follows this pattern: set the type code and reference
        /// flag, zero the dimension and shape, clear the array flag, then box the value. Example:
        /// InitWithInt(5, flag) leaves DATATYPE_INTEGER, dimension 0, rows and cols 0, and a boxed
        /// Int16 of 5.
        /// </summary>
        public override void InitWithInt(Int16 nValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_INTEGER;
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 0;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_FALSE;    

            m_objValue = nValue;
            // A boxed value type is never null, so for scalars this test always passes and
            // m_tCSType becomes typeof(Int16). The check matters only for the string and array
            // overloads.
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Every scalar getter follows this pattern: succeed only when the type code matches, then
        /// unbox into the caller's pointer. On a mismatch nothing is written and 0 comes back, so
        /// callers must check the result before reading *nValue.
        /// </summary>
        public override unsafe int GetInt(Int16* nValue)
        {
            int bRet = 0;
            // Only the type code is tested, not the object. After SetNull the code still matches,
            // and unboxing a null reference throws NullReferenceException.
            if (DataTypeDef.DATATYPE_INTEGER == m_nPBType)
            {
                *nValue = (Int16)(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// One-dimensional pattern: the same as the scalar form, but with dimension 1 and the array
        /// flag set. Rows and cols stay 0 because the array carries its own Length, which
        /// GetArrayCount reports.
        /// </summary>
        public override void InitWithIntOneDimensionalArray(Int16[] arrayValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_INTEGER;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 1;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_TRUE;

            // Only the array reference is stored, so later changes the caller makes to its array
            // show through GetValue and the getters.
            m_objValue = arrayValue;
            // A null array skips the type update, so m_tCSType keeps whatever type an earlier call
            // recorded.
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Returns the stored array by reference when the type code matches. The code does not
        /// encode shape: after InitWithInt it also matches here, and casting a boxed Int16 to
        /// Int16[] throws InvalidCastException.
        /// </summary>
        public override int GetIntOneDimensionalArray(ref Int16[] arrayValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_INTEGER == m_nPBType)
            {
                arrayValue = (Int16[])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Two-dimensional pattern: rows and cols are recorded exactly as passed. For example,
        /// InitWithIntTwoDimensionalArray(a, 3, 4, flag) stores 3 and 4 whatever a.GetLength
        /// returns, and sets the dimension to 2.
        /// </summary>
        public override void InitWithIntTwoDimensionalArray(Int16[,] arrayValue, uint lRows, uint lCols, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_INTEGER;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 2;
            m_lRows = lRows;
            m_lCols = lCols;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Reports rows and cols from the fields set at initialization, through GetArrayRows and
        /// GetArrayCols, then hands back the array. All three outputs are written only when the
        /// type code matches.
        /// </summary>
        public override unsafe int GetIntTwoDimensionalArray(ref Int16[,] arrayValue, uint* lRows, uint* lCols)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_INTEGER == m_nPBType)
            {
                *lRows = this.GetArrayRows();
                *lCols = this.GetArrayCols();
                arrayValue = (Int16[,])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }
        /// <summary>
        /// The same scalar pattern, tagged DATATYPE_UINT; the boxed UInt16 then answers only to
        /// GetUInt.
        /// </summary>
        public override void InitWithUInt(UInt16 unValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_UINT;
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 0;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_FALSE;    

            m_objValue = unValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Unboxes to UInt16, the type InitWithUInt boxed. A UInt16 stored through SetValue also
        /// gets this type code from GetPBType.
        /// </summary>
        public override unsafe int GetUInt(UInt16* unValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_UINT == m_nPBType)
            {
                *unValue = (UInt16)(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// One-dimensional array tagged DATATYPE_UINT. The matching getter checks only this tag and
        /// returns the same array object.
        /// </summary>
        public override void InitWithUIntOneDimensionalArray(Int16[] arrayValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_UINT;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 1;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Passes if the last initialization used the UINT tag, whether it was scalar or array.
        /// </summary>
        public override int GetUIntOneDimensionalArray(ref Int16[] arrayValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_UINT == m_nPBType)
            {
                arrayValue = (Int16[])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Two-dimensional array tagged DATATYPE_UINT, with the caller's rows and cols kept for the
        /// getter.
        /// </summary>
        public override void InitWithUIntTwoDimensionalArray(Int16[,] arrayValue, uint lRows, uint lCols, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_UINT;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 2;
            m_lRows = lRows;
            m_lCols = lCols;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Rows and cols come from the fields and not from the array, so they are whatever
        /// InitWithUIntTwoDimensionalArray received.
        /// </summary>
        public override unsafe int GetUIntTwoDimensionalArray(ref Int16[,] arrayValue, uint* lRows, uint* lCols)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_UINT == m_nPBType)
            {
                *lRows = this.GetArrayRows();
                *lCols = this.GetArrayCols();
                arrayValue = (Int16[,])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }
        /// <summary>
        /// A PB long is held as a 32-bit Int32. GetPBType maps Int32 back to DATATYPE_LONG, so
        /// SetValue with an int gives the same tag.
        /// </summary>
        public override void InitWithLong(int lValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_LONG;
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 0;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_FALSE;    

            m_objValue = lValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Unboxes to int; a value tagged LONGPTR holds the same CLR type but is refused here
        /// because its tag differs.
        /// </summary>
        public override unsafe int GetLong(int* lValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_LONG == m_nPBType)
            {
                *lValue = (int)(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Int32[] tagged DATATYPE_LONG; after SetValue an int[] gets the same tag from GetPBType.
        /// </summary>
        public override void InitWithLongOneDimensionalArray(int[] arrayValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_LONG;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 1;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Returns the stored int[] only under the LONG tag.
        /// </summary>
        public override int GetLongOneDimensionalArray(ref int[] arrayValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_LONG == m_nPBType)
            {
                arrayValue = (int[])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Two-dimensional Int32 array tagged LONG, with rows and cols recorded as given.
        /// </summary>
        public override void InitWithLongTwoDimensionalArray(int[,] arrayValue, uint lRows, uint lCols, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_LONG;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 2;
            m_lRows = lRows;
            m_lCols = lCols;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Writes rows and cols first, then the array, all under the LONG tag.
        /// </summary>
        public override unsafe int GetLongTwoDimensionalArray(ref int[,] arrayValue, uint* lRows, uint* lCols)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_LONG == m_nPBType)
            {
                *lRows = this.GetArrayRows();
                *lCols = this.GetArrayCols();
                arrayValue = (int[,])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }
        /// <summary>
        /// UInt32 scalar tagged DATATYPE_ULONG; GetPBType maps UInt32 to the same code.
        /// </summary>
        public override void InitWithULong(UInt32 ulValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_ULONG;
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 0;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_FALSE;    

            m_objValue = ulValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Unboxes to UInt32, matching what InitWithULong or SetValue with a uint stored.
        /// </summary>
        public override unsafe int GetULong(UInt32* ulValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_ULONG == m_nPBType)
            {
                *ulValue = (UInt32)(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// UInt32[] tagged ULONG; shape fields are reset to 0 as for every one-dimensional form.
        /// </summary>
        public override void InitWithULongOneDimensionalArray(UInt32[] arrayValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_ULONG;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 1;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Returns the stored UInt32[] only under the ULONG tag.
        /// </summary>
        public override int GetULongOneDimensionalArray(ref UInt32[] arrayValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_ULONG == m_nPBType)
            {
                arrayValue = (UInt32[])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Two-dimensional UInt32 array tagged ULONG; its rows and cols come back from
        /// GetULongTwoDimensionalArray.
        /// </summary>
        public override void InitWithULongTwoDimensionalArray(UInt32[,] arrayValue, uint lRows, uint lCols, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_ULONG;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 2;
            m_lRows = lRows;
            m_lCols = lCols;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        public override unsafe int GetULongTwoDimensionalArray(ref UInt32[,] arrayValue, uint* lRows, uint* lCols)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_ULONG == m_nPBType)
            {
                *lRows = this.GetArrayRows();
                *lCols = this.GetArrayCols();
                arrayValue = (UInt32[,])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }
        /// <summary>
        /// Int64 scalar tagged DATATYPE_LONGLONG. GetPBType gives this code to both Int64 and
        /// UInt64, but this method only ever boxes an Int64.
        /// </summary>
        public override void InitWithLongLong(Int64 llValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_LONGLONG;
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 0;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_FALSE;    

            m_objValue = llValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Unboxes to Int64 under the LONGLONG tag.
        /// </summary>
        public override unsafe int GetLongLong(Int64* llValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_LONGLONG == m_nPBType)
            {
                *llValue = (Int64)(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Int64[] tagged LONGLONG, with dimension 1 and zero rows and cols.
        /// </summary>
        public override void InitWithLongLongOneDimensionalArray(Int64[] arrayValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_LONGLONG;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 1;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Returns the stored Int64[] only under the LONGLONG tag.
        /// </summary>
        public override int GetLongLongOneDimensionalArray(ref Int64[] arrayValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_LONGLONG == m_nPBType)
            {
                arrayValue = (Int64[])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Two-dimensional Int64 array, with rows and cols stored for the matching getter.
        /// </summary>
        public override void InitWithLongLongTwoDimensionalArray(Int64[,] arrayValue, uint lRows, uint lCols, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_LONGLONG;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 2;
            m_lRows = lRows;
            m_lCols = lCols;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Rows and cols are written before the array reference, and only under the LONGLONG tag.
        /// </summary>
        public override unsafe int GetLongLongTwoDimensionalArray(ref Int64[,] arrayValue, uint* lRows, uint* lCols)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_LONGLONG == m_nPBType)
            {
                *lRows = this.GetArrayRows();
                *lCols = this.GetArrayCols();
                arrayValue = (Int64[,])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }
        /// <summary>
        /// Stores an Int32 under DATATYPE_LONGPTR. GetPBType maps every Int32 to DATATYPE_LONG, so
        /// this tag exists only through the InitWithLongPtr* methods. A later SetValue with an int
        /// switches the code to LONG, and GetLongPtr then returns 0.
        /// </summary>
        public override void InitWithLongPtr(int lValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_LONGPTR;
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 0;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_FALSE;    

            m_objValue = lValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Checks only the LONGPTR tag, so a value stored under LONG is refused even though both
        /// hold an Int32.
        /// </summary>
        public override unsafe int GetLongPtr(int* lValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_LONGPTR == m_nPBType)
            {
                *lValue = (int)(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Int32[] under the LONGPTR tag; like the scalar form, this tag cannot come from SetValue.
        /// </summary>
        public override void InitWithLongPtrOneDimensionalArray(int[] arrayValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_LONGPTR;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 1;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Returns the int[] only while the LONGPTR tag is still in place.
        /// </summary>
        public override int GetLongPtrOneDimensionalArray(ref int[] arrayValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_LONGPTR == m_nPBType)
            {
                arrayValue = (int[])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Two-dimensional Int32 array under LONGPTR, with the caller's rows and cols.
        /// </summary>
        public override void InitWithLongPtrTwoDimensionalArray(int[,] arrayValue, uint lRows, uint lCols, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_LONGPTR;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 2;
            m_lRows = lRows;
            m_lCols = lCols;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Same two-dimensional getter flow, gated on LONGPTR.
        /// </summary>
        public override unsafe int GetLongPtrTwoDimensionalArray(ref int[,] arrayValue, uint* lRows, uint* lCols)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_LONGPTR == m_nPBType)
            {
                *lRows = this.GetArrayRows();
                *lCols = this.GetArrayCols();
                arrayValue = (int[,])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }
        /// <summary>
        /// Byte scalar tagged DATATYPE_BYTE. InitWithBlob and InitWithByteOneDimensionalArray
        /// differ in how they tag a byte[]: the first uses BLOB, the second BYTE.
        /// </summary>
        public override void InitWithByte(byte bValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_BYTE;
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 0;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_FALSE;    

            m_objValue = bValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Unboxes to byte under the BYTE tag.
        /// </summary>
        public override unsafe int GetByte(byte* bValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_BYTE == m_nPBType)
            {
                *bValue = (byte)(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// byte[] tagged DATATYPE_BYTE rather than BLOB, so GetBlob refuses it and only
        /// GetByteOneDimensionalArray returns it. After SetValue, GetPBType would classify a byte[]
        /// as BLOB instead.
        /// </summary>
        public override void InitWithByteOneDimensionalArray(byte[] arrayValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_BYTE;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 1;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Returns the byte[] under the BYTE tag; an array tagged BLOB fails here.
        /// </summary>
        public override int GetByteOneDimensionalArray(ref byte[] arrayValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_BYTE == m_nPBType)
            {
                arrayValue = (byte[])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Two-dimensional byte array tagged BYTE; GetPBType also gives BYTE to Byte[,] because its
        /// rank is 2.
        /// </summary>
        public override void InitWithByteTwoDimensionalArray(byte[,] arrayValue, uint lRows, uint lCols, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_BYTE;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 2;
            m_lRows = lRows;
            m_lCols = lCols;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Rows and cols come from the fields, then the byte[,] is returned.
        /// </summary>
        public override unsafe int GetByteTwoDimensionalArray(ref byte[,] arrayValue, uint* lRows, uint* lCols)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_BYTE == m_nPBType)
            {
                *lRows = this.GetArrayRows();
                *lCols = this.GetArrayCols();
                arrayValue = (byte[,])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }
        /// <summary>
        /// MarshalAs U1 makes the boolean cross the interop boundary as a single byte.
        /// </summary>
        public override void InitWithBoolean([MarshalAs(UnmanagedType.U1)]  bool bValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_BOOLEAN;
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 0;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_FALSE;    

            m_objValue = bValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Writes the stored bool through a bool pointer, one byte in managed memory.
        /// </summary>
        public override unsafe int GetBoolean(bool *bValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_BOOLEAN == m_nPBType)
            {
                *bValue = (bool)(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// bool[] tagged BOOLEAN, with dimension 1.
        /// </summary>
        public override void InitWithBooleanOneDimensionalArray(bool[] arrayValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_BOOLEAN;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 1;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Returns the bool[] under the BOOLEAN tag.
        /// </summary>
        public override int GetBooleanOneDimensionalArray(ref bool[] arrayValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_BOOLEAN == m_nPBType)
            {
                arrayValue = (bool[])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Two-dimensional bool array, with rows and cols recorded as given.
        /// </summary>
        public override void InitWithBooleanTwoDimensionalArray(bool[,] arrayValue, uint lRows, uint lCols, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_BOOLEAN;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 2;
            m_lRows = lRows;
            m_lCols = lCols;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Same two-dimensional getter flow, gated on BOOLEAN.
        /// </summary>
        public override unsafe int GetBooleanTwoDimensionalArray(ref bool[,] arrayValue, uint* lRows, uint* lCols)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_BOOLEAN == m_nPBType)
            {
                *lRows = this.GetArrayRows();
                *lCols = this.GetArrayCols();
                arrayValue = (bool[,])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }
        /// <summary>
        /// MarshalAs U2 keeps the char as a two-byte UTF-16 unit across interop.
        /// </summary>
        public override void InitWithChar([MarshalAs(UnmanagedType.U2)] char cValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_CHAR;
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 0;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_FALSE;    

            m_objValue = cValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Unboxes to char under the CHAR tag.
        /// </summary>
        public override unsafe int GetChar(char* cValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_CHAR == m_nPBType)
            {
                *cValue = (char)(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// char[] tagged CHAR, stored as a character array rather than as a string.
        /// </summary>
        public override void InitWithCharOneDimensionalArray(char[] arrayValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_CHAR;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 1;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Returns the char[] under the CHAR tag.
        /// </summary>
        public override int GetCharOneDimensionalArray(ref char[] arrayValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_CHAR == m_nPBType)
            {
                arrayValue = (char[])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Two-dimensional char array with the caller's rows and cols.
        /// </summary>
        public override void InitWithCharTwoDimensionalArray(char[,] arrayValue, uint lRows, uint lCols, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_CHAR;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 2;
            m_lRows = lRows;
            m_lCols = lCols;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Same two-dimensional getter flow, gated on CHAR.
        /// </summary>
        public override unsafe int GetCharTwoDimensionalArray(ref char[,] arrayValue, uint* lRows, uint* lCols)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_CHAR == m_nPBType)
            {
                *lRows = this.GetArrayRows();
                *lCols = this.GetArrayCols();
                arrayValue = (char[,])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }
        /// <summary>
        /// Strings are reference types, so a null strValue is stored as a null value and leaves
        /// m_tCSType unchanged, and IsNull then reports true.
        /// </summary>
        public override void InitWithString(string strValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_STRING;
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 0;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_FALSE;    

            m_objValue = strValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// The date and time getters cast to string; this one calls Convert.ToString, so any object
        /// stored under DATATYPE_STRING is turned into text rather than cast.
        /// </summary>
        public override int GetString(ref string strValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_STRING == m_nPBType)
            {
                strValue = Convert.ToString(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// string[] tagged STRING. The date, time and datetime array methods take the same string[]
        /// but tag it differently.
        /// </summary>
        public override void InitWithStringOneDimensionalArray(string[] arrayValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_STRING;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 1;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Casts to string[] directly, with no per-element conversion.
        /// </summary>
        public override int GetStringOneDimensionalArray(ref string[] arrayValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_STRING == m_nPBType)
            {
                arrayValue = (string[])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Two-dimensional string array tagged STRING, with rows and cols recorded as given.
        /// </summary>
        public override void InitWithStringTwoDimensionalArray(string[,] arrayValue, uint lRows, uint lCols, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_STRING;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 2;
            m_lRows = lRows;
            m_lCols = lCols;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Same two-dimensional getter flow, gated on STRING.
        /// </summary>
        public override unsafe int GetStringTwoDimensionalArray(ref string[,] arrayValue, uint* lRows, uint* lCols)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_STRING == m_nPBType)
            {
                *lRows = this.GetArrayRows();
                *lCols = this.GetArrayCols();
                arrayValue = (string[,])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }
        /// <summary>
        /// float scalar tagged DATATYPE_REAL; GetPBType maps System.Single to the same code.
        /// </summary>
        public override void InitWithReal(float fValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_REAL;
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 0;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_FALSE;    

            m_objValue = fValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Unboxes to float under the REAL tag.
        /// </summary>
        public override unsafe int GetReal(float* fValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_REAL == m_nPBType)
            {
                *fValue = (float)(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// float[] tagged REAL, with dimension 1.
        /// </summary>
        public override void InitWithRealOneDimensionalArray(float[] arrayValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_REAL;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 1;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Returns the float[] under the REAL tag.
        /// </summary>
        public override int GetRealOneDimensionalArray(ref float[] arrayValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_REAL == m_nPBType)
            {
                arrayValue = (float[])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Two-dimensional float array with the caller's rows and cols.
        /// </summary>
        public override void InitWithRealTwoDimensionalArray(float[,] arrayValue, uint lRows, uint lCols, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_REAL;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 2;
            m_lRows = lRows;
            m_lCols = lCols;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        public override unsafe int GetRealTwoDimensionalArray(ref float[,] arrayValue, uint* lRows, uint* lCols)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_REAL == m_nPBType)
            {
                *lRows = this.GetArrayRows();
                *lCols = this.GetArrayCols();
                arrayValue = (float[,])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }
        /// <summary>
        /// double scalar tagged DATATYPE_DOUBLE; GetPBType maps System.Double to the same code.
        /// </summary>
        public override void InitWithDouble(double dValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_DOUBLE;
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 0;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_FALSE;    

            m_objValue = dValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Unboxes to double under the DOUBLE tag.
        /// </summary>
        public override unsafe int GetDouble(double* dValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_DOUBLE == m_nPBType)
            {
                *dValue = (double)(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// double[] tagged DOUBLE, with dimension 1.
        /// </summary>
        public override void InitWithDoubleOneDimensionalArray(double[] arrayValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_DOUBLE;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 1;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        public override int GetDoubleOneDimensionalArray(ref double[] arrayValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_DOUBLE == m_nPBType)
            {
                arrayValue = (double[])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Two-dimensional double array with the caller's rows and cols.
        /// </summary>
        public override void InitWithDoubleTwoDimensionalArray(double[,] arrayValue, uint lRows, uint lCols, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_DOUBLE;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 2;
            m_lRows = lRows;
            m_lCols = lCols;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        public override unsafe int GetDoubleTwoDimensionalArray(ref double[,] arrayValue, uint* lRows, uint* lCols)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_DOUBLE == m_nPBType)
            {
                *lRows = this.GetArrayRows();
                *lCols = this.GetArrayCols();
                arrayValue = (double[,])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }
        /// <summary>
        /// Decimal scalar tagged DECIMAL; the getter copies the whole System.Decimal struct through
        /// the pointer.
        /// </summary>
        public override void InitWithDecimal(System.Decimal  dValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_DECIMAL;
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 0;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_FALSE;    

            m_objValue = dValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Unboxes to System.Decimal under the DECIMAL tag.
        /// </summary>
        public override unsafe int GetDecimal(System.Decimal *dValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_DECIMAL == m_nPBType)
            {
                *dValue = (System.Decimal)(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Decimal[] tagged DECIMAL, with dimension 1.
        /// </summary>
        public override void InitWithDecimalOneDimensionalArray(System.Decimal[] arrayValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_DECIMAL;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 1;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        public override int GetDecimalOneDimensionalArray(ref System.Decimal[] arrayValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_DECIMAL == m_nPBType)
            {
                arrayValue = (System.Decimal[])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Two-dimensional Decimal array with the caller's rows and cols.
        /// </summary>
        public override void InitWithDecimalTwoDimensionalArray(System.Decimal[,] arrayValue, uint lRows, uint lCols, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_DECIMAL;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 2;
            m_lRows = lRows;
            m_lCols = lCols;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        public override unsafe int GetDecimalTwoDimensionalArray(ref System.Decimal[,] arrayValue, uint* lRows, uint* lCols)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_DECIMAL == m_nPBType)
            {
                *lRows = this.GetArrayRows();
                *lCols = this.GetArrayCols();
                arrayValue = (System.Decimal[,])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Dates are held as strings in whatever text form the caller supplies, and nothing here
        /// parses them. Because the value is a string, SetCSType would reclassify it as
        /// DATATYPE_STRING, so the DATE tag comes only from this method and its array forms.
        /// </summary>
        public override void InitWithDate(string strDate, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_DATE;
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 0;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_FALSE;    

            m_objValue = strDate;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Casts straight to string. After SetNull this still passes and yields a null string with
        /// RT_OK, because casting null to a reference type succeeds.
        /// </summary>
        public override int GetDate(ref string strDate)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_DATE == m_nPBType)
            {
                strDate = (string)(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// string[] under the DATE tag; each element is date text, stored as supplied.
        /// </summary>
        public override void InitWithDateOneDimensionalArray(string[] arrayValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_DATE;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 1;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Returns the string[] only while the DATE tag is in place.
        /// </summary>
        public override int GetDateOneDimensionalArray(ref string[] arrayValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_DATE == m_nPBType)
            {
                arrayValue = (string[])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Two-dimensional string array under DATE, with rows and cols recorded as given.
        /// </summary>
        public override void InitWithDateTwoDimensionalArray(string[,] arrayValue, uint lRows, uint lCols, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_DATE;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 2;
            m_lRows = lRows;
            m_lCols = lCols;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Same two-dimensional getter flow, gated on DATE.
        /// </summary>
        public override unsafe int GetDateTwoDimensionalArray(ref string[,] arrayValue, uint* lRows, uint* lCols)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_DATE == m_nPBType)
            {
                *lRows = this.GetArrayRows();
                *lCols = this.GetArrayCols();
                arrayValue = (string[,])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Times are also plain strings, tagged DATATYPE_TIME; the same reclassification to STRING
        /// applies if SetValue stores a string.
        /// </summary>
        public override void InitWithTime(string strTime, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_TIME;
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 0;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_FALSE;    

            m_objValue = strTime;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Casts to string under the TIME tag; a null stored value comes back as null with success.
        /// </summary>
        public override int GetTime(ref string strTime)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_TIME == m_nPBType)
            {
                strTime = (string)(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// string[] under the TIME tag.
        /// </summary>
        public override void InitWithTimeOneDimensionalArray(string[] arrayValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_TIME;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 1;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        public override int GetTimeOneDimensionalArray(ref string[] arrayValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_TIME == m_nPBType)
            {
                arrayValue = (string[])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Two-dimensional string array under TIME, with the caller's rows and cols.
        /// </summary>
        public override void InitWithTimeTwoDimensionalArray(string[,] arrayValue, uint lRows, uint lCols, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_TIME;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 2;
            m_lRows = lRows;
            m_lCols = lCols;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        public override unsafe int GetTimeTwoDimensionalArray(ref string[,] arrayValue, uint* lRows, uint* lCols)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_TIME == m_nPBType)
            {
                *lRows = this.GetArrayRows();
                *lCols = this.GetArrayCols();
                arrayValue = (string[,])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Date-time values arrive as strings tagged DATATYPE_DATETIME. A CLR DateTime stored
        /// through SetValue also gets DATATYPE_DATETIME from GetPBType, so the tag alone does not
        /// tell which representation is held.
        /// </summary>
        public override void InitWithDateTime(string strDateTime, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_DATETIME;
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 0;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_FALSE;    

            m_objValue = strDateTime;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Casts to string under the DATETIME tag.
        /// </summary>
        public override int GetDateTime(ref string strDateTime)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_DATETIME == m_nPBType)
            {
                strDateTime = (string)(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// string[] under the DATETIME tag, with dimension 1.
        /// </summary>
        public override void InitWithDateTimeOneDimensionalArray(string[] arrayValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_DATETIME;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 1;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        public override int GetDateTimeOneDimensionalArray(ref string[] arrayValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_DATETIME == m_nPBType)
            {
                arrayValue = (string[])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        /// <summary>
        /// Two-dimensional string array under DATETIME, with rows and cols recorded as given.
        /// </summary>
        public override void InitWithDateTimeTwoDimensionalArray(string[,] arrayValue, uint lRows, uint lCols, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_DATETIME;

            m_bIsRef = bIsRef;
            m_nArrayDimensional = 2;
            m_lRows = lRows;
            m_lCols = lCols;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        public override unsafe int GetDateTimeTwoDimensionalArray(ref string[,] arrayValue, uint* lRows, uint* lCols)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_DATETIME == m_nPBType)
            {
                *lRows = this.GetArrayRows();
                *lCols = this.GetArrayCols();
                arrayValue = (string[,])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }
        /// <summary>
        /// A blob is a byte[] with dimension 1 and the array flag set, tagged DATATYPE_BLOB. This
        /// agrees with GetPBType, which classifies a rank-1 byte array as BLOB.
        /// </summary>
        public override void InitWithBlob(byte[] arrayValue, int bIsRef)
        {
            m_nPBType = DataTypeDef.DATATYPE_BLOB;  
            
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 1;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_TRUE;

            m_objValue = arrayValue;
            if (m_objValue != null)
            {
                m_tCSType = m_objValue.GetType();
            }
        }

        /// <summary>
        /// Returns the stored byte[] only under the BLOB tag, so an array initialized with
        /// InitWithByteOneDimensionalArray is refused.
        /// </summary>
        public override int GetBlob(ref byte[] arrayValue)
        {
            int bRet = 0;
            if (DataTypeDef.DATATYPE_BLOB == m_nPBType)
            {
                arrayValue = (byte[])(m_objValue);
                bRet = DotNetConst.RT_OK;
            }

            return bRet;
        }

        public override void InitWithBlobTwoDimensionalArray(byte[,] arrayValue, uint lRows, uint lCols, int bIsRef)
        {
        }

        public override unsafe int GetBlobTwoDimensionalArray(ref byte[,] arrayValue, uint* lRows, uint* lCols)
        {
            int bRet = 0;

            return bRet;
        }
        #endregion
        #region ========Function CSValue==========
        //========Normal Parameter==========
        public override void SetValue(Object objValue)
        {
            // Stores any object. When the object is non-null, both m_tCSType and m_nPBType are
            // recomputed from its runtime type. Shape fields are not touched, so the dimension,
            // rows and cols from a previous InitWith* call survive. A null value keeps the old
            // type and type code.
            m_objValue = objValue;
            if(objValue != null)
            { 
                // SetCSType recomputes the type code: storing an int[,] gives DATATYPE_LONG, and
                // storing a byte[] gives DATATYPE_BLOB.
                SetCSType(objValue.GetType());
            }
        }
        public override Object GetValue()
        {
            // The stored object is returned as is, including array references shared with the
            // caller.
            return m_objValue;
        }
        

        /// <summary>
        /// Maps the innermost element type to a type code, so a scalar, an array of any rank and a
        /// supported generic with the same element type share one code. Byte is the only case that
        /// also looks at shape.
        /// </summary>
        public override int GetPBType()
        {
            // For int[,] the element type is Int32, and for List<string> it is String. With no
            // recorded type it is null, and the result is DATATYPE_UNKNOWN.
            System.Type tType = GetElementType();
            
            if(tType != null)
            {
                // Matching uses Type.Name, which has no namespace, so a type with a listed name
                // maps the same way whatever namespace it comes from.
                string strType = tType.Name;
                if (strType.Equals("DateTime"))//DateTime,DateTime[],DateTime[,]
                {
                    return DataTypeDef.DATATYPE_DATETIME;
                }
                else if (strType.Equals("Byte"))//Byte,Byte[],Byte[,]
                {
                    // A rank-1 byte array becomes BLOB, while a lone Byte or a Byte[,] becomes
                    // BYTE. IsOneDimensionalArray tests the outer type, so a Byte[][] is also
                    // BLOB.
                    if(IsOneDimensionalArray() != DotNetConst.RT_TRUE)
                        return DataTypeDef.DATATYPE_BYTE;
                    else
                        return DataTypeDef.DATATYPE_BLOB;
                }
                else if (strType.Equals("Char"))//Char,Char[],Char[,]
                {
                    return DataTypeDef.DATATYPE_CHAR;
                }
                else if (strType.Equals("Int16"))//Int16,Int16[],Int16[,]
                {
                    return DataTypeDef.DATATYPE_INTEGER;
                }
                else if (strType.Equals("UInt16"))//UInt16,UInt16[],UInt16[,]
                {
                    return DataTypeDef.DATATYPE_UINT;
                }
                else if (strType.Equals("Int32"))//Int32,Int32[],Int32[,]
                {
                    return DataTypeDef.DATATYPE_LONG;
                }
                else if (strType.Equals("UInt32"))//UInt32,UInt32[],UInt32[,]
                {
                    return DataTypeDef.DATATYPE_ULONG;
                }
                else if (strType.Equals("Int64"))//Int64,Int64[],Int64[,]
                {
                    return DataTypeDef.DATATYPE_LONGLONG;
                }
                else if (strType.Equals("UInt64"))//UInt64,UInt64[],UInt64[,]
                {
                    // UInt64 shares the LONGLONG code with Int64; this method produces no separate
                    // unsigned 64-bit code.
                    return DataTypeDef.DATATYPE_LONGLONG;
                }
                else if (strType.Equals("Single"))//Single,Single[],Single[,]
                {
                    return DataTypeDef.DATATYPE_REAL;
                }
                else if (strType.Equals("Double"))//Double,Double[],Double[,]
                {
                    return DataTypeDef.DATATYPE_DOUBLE;
                }
                else if (strType.Equals("Decimal"))//Decimal,Decimal[],Decimal[,]
                {
                    return DataTypeDef.DATATYPE_DECIMAL;
                }
                else if (strType.Equals("String"))//String,String[],String[,]
                {
                    return DataTypeDef.DATATYPE_STRING;
                }
                else if (strType.Equals("Boolean"))//Boolean,Boolean[],Boolean[,]
                {
                    return DataTypeDef.DATATYPE_BOOLEAN;
                }
            }

            // Anything else falls through to UNKNOWN, such as object, DateTimeOffset, or a nested
            // generic like List<List<int>>, which unwraps only to List`1.
            return DataTypeDef.DATATYPE_UNKNOWN;
        }

        /// <summary>
        /// Builds a type name from m_tCSType.Name directly, without unwrapping elements or
        /// generics. Scalars get a base name, listed rank-1 arrays an -ar1 suffix and rank-2 arrays
        /// an -ar2 suffix. Unlike GetPBType, it distinguishes ulonglong, and it names Byte[]
        /// byte-ar1 where GetPBType says BLOB.
        /// </summary>
        public override String GetPBTypeString()
        {
            if(m_tCSType != null)
            {
                // Type.Name keeps the array brackets; for example typeof(int[,]).Name is Int32[,],
                // which is why the array cases compare against bracketed names.
                string strType = m_tCSType.Name; 
                if (strType.Equals("DateTime"))//DateTime
                {
                    return "datetime";
                }
                else if (strType.Equals("Byte"))//Byte
                {
                    return "byte";
                }
                else if (strType.Equals("Char"))//Char
                {
                    return "char";
                }
                else if (strType.Equals("Int16"))//Int16
                {
                    // The returned names follow the PB sizes, not the CLR names: Int16 is int,
                    // Int32 is long and Int64 is longlong.
                    return "int";
                }
                else if (strType.Equals("UInt16"))//UInt16
                {
                    return "uint";
                }
                else if (strType.Equals("Int32"))//Int32
                {
                    return "long";
                }
                else if (strType.Equals("UInt32"))//UInt32
                {
                    return "ulong";
                }
                else if (strType.Equals("Int64"))//Int64
                {
                    return "longlong";
                }
                else if (strType.Equals("UInt64"))//UInt64
                {
                    return "ulonglong";
                }
                else if (strType.Equals("Single"))//Single
                {
                    return "real";
                }
                else if (strType.Equals("Double"))//Double
                {
                    return "double";
                }
                else if (strType.Equals("Decimal"))//Decimal
                {
                    return "decimal";
                }
                else if (strType.Equals("String"))//String
                {
                    return "string";
                }
                else if (strType.Equals("Boolean"))//Boolean
                {
                    return "boolean";
                }
                //DateTime[]
                else if (strType.Equals("DateTime[]"))//DateTime[]
                {
                    return "datetime-ar1";
                }
                //Byte[]
                else if (strType.Equals("Byte[]"))//Byte[]
                {
                    return "byte-ar1";
                }
                //Char[]
                else if (strType.Equals("Char[]"))//Char[]
                {
                    return "char-ar1";
                }
                //Int16[]
                else if (strType.Equals("Int16[]"))//Int16[]
                {
                    return "int-ar1";
                }
                //UInt16[]
                else if (strType.Equals("UInt16[]"))//UInt16[]
                {
                    return "uint-ar1";
                }
                //Int32[]
                else if (strType.Equals("Int32[]"))//Int32[]
                {
                    return "long-ar1";
                }
                //UInt32[]
                else if (strType.Equals("UInt32[]"))//UInt32[]
                {
                    return "ulong-ar1";
                }
                //Int64[]
                else if (strType.Equals("Int64[]"))//Int64[]
                {
                    return "longlong-ar1";
                }
                //UInt64[]
                else if (strType.Equals("UInt64[]"))//UInt64[]
                {
                    return "ulonglong-ar1";
                }
                //Single[]
                else if (strType.Equals("Single[]"))//Single[]
                {
                    return "real-ar1";
                }
                //Double[]
                else if (strType.Equals("Double[]"))//Double[]
                {
                    return "double-ar1";
                }
                //Decimal[]
                else if (strType.Equals("Decimal[]"))//Decimal[]
                {
                    return "decimal-ar1";
                }
                //String[]
                else if (strType.Equals("String[]"))//String[]
                {
                    return "string-ar1";
                }
                //Bool[]
                else if (strType.Equals("Boolean[]"))//Bool[]
                {
                    return "boolean-ar1";
                }
                //Byte[][]
                else if (strType.Equals("Byte[][]"))//Byte[][]
                {
                    // A jagged byte array, an array whose elements are byte arrays, is named as an
                    // array of blobs.
                    return "blob-ar1";
                }
                //DateTime[,]
                if (strType.Equals("DateTime[,]"))//DateTime[,]
                {
                    return "datetime-ar2";
                }
                //Byte[,]
                else if (strType.Equals("Byte[,]"))//Byte[,]
                {
                    return "byte-ar2";
                }
                //Char[,]
                else if (strType.Equals("Char[,]"))//Char[,]
                {
                    return "char-ar2";
                }
                //Int16[,]
                else if (strType.Equals("Int16[,]"))//Int16[,]
                {
                    return "int-ar2";
                }
                //UInt16[,]
                else if (strType.Equals("UInt16[,]"))//UInt16[,]
                {
                    return "uint-ar2";
                }
                //Int32[,]
                else if (strType.Equals("Int32[,]"))//Int32[,]
                {
                    return "long-ar2";
                }
                //UInt32[,]
                else if (strType.Equals("UInt32[,]"))//UInt32[,]
                {
                    return "ulong-ar2";
                }
                //Int64[,]
                else if (strType.Equals("Int64[,]"))//Int64[,]
                {
                    return "longlong-ar2";
                }
                //UInt64[,]
                else if (strType.Equals("UInt64[,]"))//UInt64[,]
                {
                    return "ulonglong-ar2";
                }
                //Single[,]
                else if (strType.Equals("Single[,]"))//Single[,]
                {
                    return "real-ar2";
                }
                //Double[,]
                else if (strType.Equals("Double[,]"))//Double[,]
                {
                    return "double-ar2";
                }
                //Decimal[,]
                else if (strType.Equals("Decimal[,]"))//Decimal[,]
                {
                    return "decimal-ar2";
                }
                //String[,]
                else if (strType.Equals("String[,]"))//String[,]
                {
                    return "string-ar2";
                }
                //Boolean[,]
                else if (strType.Equals("Boolean[,]"))//Boolean[,]
                {
                    return "boolean-ar2";
                }
                //Byte[][,]
                else if (strType.Equals("Byte[][,]"))//Byte[][,]
                {
                    return "blob-ar2";
                }
            }

            // No match yields an empty string. That includes a null m_tCSType and a generic such
            // as Nullable<int>, whose Name is Nullable`1.
            return "";
        }

        public override int IsRef() 
        {
            // Returns the flag exactly as InitWith* or SetRef stored it.
            return m_bIsRef;
        }
        public override void SetRef(int bIsRef)
        {
            m_bIsRef = bIsRef;
        }
        public override int IsNull() 
        {
            // Null-ness depends only on the stored object; the type code and recorded type are not
            // consulted.
            return (null == m_objValue) ? DotNetConst.RT_TRUE : DotNetConst.RT_FALSE;
        }

        public override void SetNull() 
        {
            // Clears only the value. m_tCSType, m_nPBType and the shape stay, so getters for the
            // old type still pass their type check afterwards.
            m_objValue = null;
        }

        public override void SetCSType(System.Type tType)
        {
            // Order matters: m_tCSType must be assigned first because GetPBType reads it. Apart
            // from the InitWith* methods, this is the only place that writes m_nPBType.
            m_tCSType = tType;
            m_nPBType = GetPBType();
        }
        public override System.Type GetCSType()
        {
            return m_tCSType;   
        }
        
        public override int IsArray()
        {
            // Uses the recorded CLR type rather than m_bIsArray, so a type set through SetValue
            // counts. With no recorded type it reports false.
            if (null != m_tCSType)
               return m_tCSType.IsArray ? DotNetConst.RT_TRUE : DotNetConst.RT_FALSE;
            else
               return DotNetConst.RT_FALSE;
        }

        public override int GetArrayCount()
        {
            // Counts every element of the live object. Array.Length is the product of the
            // dimensions, so a 3 by 4 array gives 12. Scalars and null give 0.
            Object objValue;
            int nCount = 0;
            objValue = m_objValue;
            if ((null != objValue) && objValue.GetType().IsArray)
            {
                nCount = ((System.Array)m_objValue).Length;       
            }

            return nCount;
        }
        public override int GetArrayDimensional()
        {
            // Reflects only the last InitWith* call; SetValue does not update it, so it need not
            // agree with the rank checks below.
            return m_nArrayDimensional;
        }

        public override int IsOneDimensionalArray()
        {
            if(m_tCSType != null)
            { 
                // Rank comes from the CLR type: Int32[] and Byte[][] are rank 1, while Int32[,] is
                // rank 2.
                return ((m_tCSType.IsArray)&&(m_tCSType.GetArrayRank() == 1))? DotNetConst.RT_TRUE : DotNetConst.RT_FALSE; 
            }
            else
            {
                return DotNetConst.RT_FALSE;
            }
        }

        public override int IsTwoDimensionalArray()
        {
            if(m_tCSType != null)
            { 
                return ((m_tCSType.IsArray)&&(m_tCSType.GetArrayRank() == 2))? DotNetConst.RT_TRUE : DotNetConst.RT_FALSE; 
            }
            else
            {
                return DotNetConst.RT_FALSE;
            }
        }

        public override uint GetArrayRows() 
        {
            // 0 unless a two-dimensional InitWith* supplied a row count.
            return m_lRows;
        }

        public override uint GetArrayCols() 
        {
            // 0 unless a two-dimensional InitWith* supplied a column count.
            return m_lCols;
        }

        public override int IsArrayArray()
        {
            // Detects arrays of arrays by searching the type name for [][] or [][,]. Byte[][]
            // matches, while Byte[] and Byte[,] do not. m_tCSType.Name is read without a null
            // check, so a type must have been recorded before this is called.
            string strType = m_tCSType.Name; 
            if((strType.IndexOf("[][]", 0) < 0)&&(strType.IndexOf("[][,]", 0) < 0))
                 return DotNetConst.RT_FALSE;
            else
                 return DotNetConst.RT_TRUE;               
        }
        #endregion ========Function CSValue==========
        #region ========Private Method =========
        private void ResetValue(int nDataType, int bIsRef)
        {
            // Resets the scalar state fields the way each scalar InitWith* does inline, leaving
            // the value and the CLR type alone.
            m_nPBType = nDataType;
            m_bIsRef = bIsRef;
            m_nArrayDimensional = 0;
            m_lRows = 0;
            m_lCols = 0;
            m_bIsArray = DotNetConst.RT_FALSE;    
        }

        private void ResetArray(int nDataType, int bIsRef, int nArrayDimensional, uint lRows, uint lCols)
        {
            // Array counterpart of ResetValue, using the caller's dimension count and shape; the
            // value and the CLR type are not touched.
            m_nPBType = nDataType;
            
            m_bIsRef = bIsRef;
            m_nArrayDimensional = nArrayDimensional;
            m_lRows = lRows;
            m_lCols = lCols;
            m_bIsArray = DotNetConst.RT_TRUE;
        }

        private System.Type GetElementType()
        {   
            // Finds the type that classification keys on: peel off every array, pointer or by-ref
            // layer, then, if the result is generic, take its first type argument.
            System.Type tType = m_tCSType;
            if(tType != null)
            {
                if (tType.HasElementType)
                {
                    // The loop handles nested element types: int[][] goes to int[] and then to
                    // int.
                    do
                    {
                        tType = tType.GetElementType();
                        
                    } while (tType.HasElementType);
                }

                // Only one generic level is unwrapped, and only its first argument is used.
                // Nullable<int> and List<int> give Int32, Dictionary<string,int> gives String, and
                // List<int>[] gives Int32 once the array layer is peeled.
                if (tType.IsGenericType)
                {
                    tType = tType.GetGenericArguments()[0];
                }
            }
            return tType;

        }
        #endregion ========Private Method =========
    }
}
