/*
 * Converts between the runtime's native IPBValue and the managed ICSValue. ToCSValue reads the
 * type code, ref flag and boxed value from an IPBValue. It picks the InitWith call by type code
 * and by whether the value is a scalar, a one-dimensional array or a two-dimensional array, and it
 * copies the ref flag last. ToPBValue goes the other way, building a new IPBValue from an
 * ICSValue's type, ref flag and value. DeleteArray releases memory from the unmanaged HGlobal
 * heap.
 */
using System;
using System.Runtime.InteropServices;
using DotNetNS;
using DotNetFrameworkInvokerNS;

public static class CPBValueHelper
{
    /// <summary>
    /// Returns null for a null pointer or for a type code the switch has no case for; otherwise it
    /// returns a new CCSValue. A null boxed value skips every InitWith call, so the result carries
    /// only the ref flag, and the tests show IsNull then reports RT_TRUE.
    /// </summary>
    public static unsafe ICSValue ToCSValue(IPBValue* pValue)
    {
        if (pValue == null)
        {
            return null;
        }

        ICSValue csValue = new CCSValue();
        Object objValue = pValue->GetValue();
        int bIsRef = pValue->IsRef();
        // Rows and columns come from GetLength(0) and GetLength(1) only for a rank-2 array. For
        // scalars and one-dimensional arrays both stay 0 and are not passed on. An int[2,3] gives
        // lRows 2 and lCols 3.
        Array arrValue = objValue as Array;
        uint lRows = 0;
        uint lCols = 0;
        if (arrValue != null && arrValue.Rank == 2)
        {
            lRows = (uint)arrValue.GetLength(0);
            lCols = (uint)arrValue.GetLength(1);
        }

        // The type code, not the runtime type of the value, picks the case. Within a case the
        // two-dimensional test comes first, then the one-dimensional one, then the scalar. Each
        // scalar branch unboxes with a cast, so the boxed value must be exactly that type: an
        // Int32 sent as DATATYPE_INTEGER throws InvalidCastException instead of being converted.
        switch (pValue->GetDataType())
        {
            case DataTypeDef.DATATYPE_INTEGER:
                if (objValue is Int16[,])
                    csValue.InitWithIntTwoDimensionalArray((Int16[,])objValue, lRows, lCols, bIsRef);
                else if (objValue is Int16[])
                    csValue.InitWithIntOneDimensionalArray((Int16[])objValue, bIsRef);
                else if (objValue != null)
                    csValue.InitWithInt((Int16)objValue, bIsRef);
                break;
            case DataTypeDef.DATATYPE_UINT:
                if (objValue is Int16[,])
                    csValue.InitWithUIntTwoDimensionalArray((Int16[,])objValue, lRows, lCols, bIsRef);
                else if (objValue is Int16[])
                    csValue.InitWithUIntOneDimensionalArray((Int16[])objValue, bIsRef);
                else if (objValue != null)
                    csValue.InitWithUInt((UInt16)objValue, bIsRef);
                break;
            // DATATYPE_LONG carries a 32-bit int, and DATATYPE_LONGLONG below carries the 64-bit
            // Int64.
            case DataTypeDef.DATATYPE_LONG:
                if (objValue is int[,])
                    csValue.InitWithLongTwoDimensionalArray((int[,])objValue, lRows, lCols, bIsRef);
                else if (objValue is int[])
                    csValue.InitWithLongOneDimensionalArray((int[])objValue, bIsRef);
                else if (objValue != null)
                    csValue.InitWithLong((int)objValue, bIsRef);
                break;
            case DataTypeDef.DATATYPE_ULONG:
                if (objValue is UInt32[,])
                    csValue.InitWithULongTwoDimensionalArray((UInt32[,])objValue, lRows, lCols, bIsRef);
                else if (objValue is UInt32[])
                    csValue.InitWithULongOneDimensionalArray((UInt32[])objValue, bIsRef);
                else if (objValue != null)
                    csValue.InitWithULong((UInt32)objValue, bIsRef);
                break;
            case DataTypeDef.DATATYPE_LONGLONG:
                if (objValue is Int64[,])
                    csValue.InitWithLongLongTwoDimensionalArray((Int64[,])objValue, lRows, lCols, bIsRef);
                else if (objValue is Int64[])
                    csValue.InitWithLongLongOneDimensionalArray((Int64[])objValue, bIsRef);
                else if (objValue != null)
                    csValue.InitWithLongLong((Int64)objValue, bIsRef);
                break;
            // DATATYPE_LONGPTR also holds 32-bit int values and arrays, the same shapes as
            // DATATYPE_LONG.
            case DataTypeDef.DATATYPE_LONGPTR:
                if (objValue is int[,])
                    csValue.InitWithLongPtrTwoDimensionalArray((int[,])objValue, lRows, lCols, bIsRef);
                else if (objValue is int[])
                    csValue.InitWithLongPtrOneDimensionalArray((int[])objValue, bIsRef);
                else if (objValue != null)
                    csValue.InitWithLongPtr((int)objValue, bIsRef);
                break;
            case DataTypeDef.DATATYPE_BYTE:
                if (objValue is byte[,])
                    csValue.InitWithByteTwoDimensionalArray((byte[,])objValue, lRows, lCols, bIsRef);
                else if (objValue is byte[])
                    csValue.InitWithByteOneDimensionalArray((byte[])objValue, bIsRef);
                else if (objValue != null)
                    csValue.InitWithByte((byte)objValue, bIsRef);
                break;
            case DataTypeDef.DATATYPE_BOOLEAN:
                if (objValue is bool[,])
                    csValue.InitWithBooleanTwoDimensionalArray((bool[,])objValue, lRows, lCols, bIsRef);
                else if (objValue is bool[])
                    csValue.InitWithBooleanOneDimensionalArray((bool[])objValue, bIsRef);
                else if (objValue != null)
                    csValue.InitWithBoolean((bool)objValue, bIsRef);
                break;
            case DataTypeDef.DATATYPE_CHAR:
                if (objValue is char[,])
                    csValue.InitWithCharTwoDimensionalArray((char[,])objValue, lRows, lCols, bIsRef);
                else if (objValue is char[])
                    csValue.InitWithCharOneDimensionalArray((char[])objValue, bIsRef);
                else if (objValue != null)
                    csValue.InitWithChar((char)objValue, bIsRef);
                break;
            case DataTypeDef.DATATYPE_STRING:
                if (objValue is string[,])
                    csValue.InitWithStringTwoDimensionalArray((string[,])objValue, lRows, lCols, bIsRef);
                else if (objValue is string[])
                    csValue.InitWithStringOneDimensionalArray((string[])objValue, bIsRef);
                else if (objValue != null)
                    csValue.InitWithString((string)objValue, bIsRef);
                break;
            case DataTypeDef.DATATYPE_REAL:
                if (objValue is float[,])
                    csValue.InitWithRealTwoDimensionalArray((float[,])objValue, lRows, lCols, bIsRef);
                else if (objValue is float[])
                    csValue.InitWithRealOneDimensionalArray((float[])objValue, bIsRef);
                else if (objValue != null)
                    csValue.InitWithReal((float)objValue, bIsRef);
                break;
            case DataTypeDef.DATATYPE_DOUBLE:
                if (objValue is double[,])
                    csValue.InitWithDoubleTwoDimensionalArray((double[,])objValue, lRows, lCols, bIsRef);
                else if (objValue is double[])
                    csValue.InitWithDoubleOneDimensionalArray((double[])objValue, bIsRef);
                else if (objValue != null)
                    csValue.InitWithDouble((double)objValue, bIsRef);
                break;
            case DataTypeDef.DATATYPE_DECIMAL:
                if (objValue is System.Decimal[,])
                    csValue.InitWithDecimalTwoDimensionalArray((System.Decimal[,])objValue, lRows, lCols, bIsRef);
                else if (objValue is System.Decimal[])
                    csValue.InitWithDecimalOneDimensionalArray((System.Decimal[])objValue, bIsRef);
                else if (objValue != null)
                    csValue.InitWithDecimal((System.Decimal)objValue, bIsRef);
                break;
            // Date, time and datetime values travel as strings, scalar or in arrays, and are
            // handed on here without parsing.
            case DataTypeDef.DATATYPE_DATE:
                if (objValue is string[,])
                    csValue.InitWithDateTwoDimensionalArray((string[,])objValue, lRows, lCols, bIsRef);
                else if (objValue is string[])
                    csValue.InitWithDateOneDimensionalArray((string[])objValue, bIsRef);
                else if (objValue != null)
                    csValue.InitWithDate((string)objValue, bIsRef);
                break;
            case DataTypeDef.DATATYPE_TIME:
                if (objValue is string[,])
                    csValue.InitWithTimeTwoDimensionalArray((string[,])objValue, lRows, lCols, bIsRef);
                else if (objValue is string[])
                    csValue.InitWithTimeOneDimensionalArray((string[])objValue, bIsRef);
                else if (objValue != null)
                    csValue.InitWithTime((string)objValue, bIsRef);
                break;
            case DataTypeDef.DATATYPE_DATETIME:
                if (objValue is string[,])
                    csValue.InitWithDateTimeTwoDimensionalArray((string[,])objValue, lRows, lCols, bIsRef);
                else if (objValue is string[])
                    csValue.InitWithDateTimeOneDimensionalArray((string[])objValue, bIsRef);
                else if (objValue != null)
                    csValue.InitWithDateTime((string)objValue, bIsRef);
                break;
            // A blob is a scalar byte[] with no array forms. A byte[] sent as DATATYPE_BYTE goes
            // to InitWithByteOneDimensionalArray instead, so the type code decides which call
            // runs.
            case DataTypeDef.DATATYPE_BLOB:
                if (objValue != null)
                    csValue.InitWithBlob((byte[])objValue, bIsRef);
                break;
            // Unknown codes leave here before SetRef, so no partly built value is returned.
            default:
                return null;
        }
        // Set after the switch so the ref flag is kept even when the value was null and no
        // InitWith ran. The tests check that a null LONG value sent with flag 1 still reports
        // IsRef 1.
        csValue.SetRef(bIsRef);
        return csValue;
    }

    /// <summary>
    /// Allocates a new native value from the ICSValue's type code, ref flag and value. pCSValue
    /// must not be null, since its methods are called directly. In the tests, a round trip through
    /// ToCSValue and back keeps the type code, the ref flag and the very same array instance.
    /// </summary>
    public static unsafe IPBValue* ToPBValue(ICSValue pCSValue)
    {
        return IPBValue.Create(pCSValue.GetPBType(), pCSValue.IsRef(), pCSValue.GetValue());
    }

    /// <summary>
    /// Pairs with Marshal.AllocHGlobal or the Marshal.StringToHGlobal methods; memory from any
    /// other allocator must not be passed here.
    /// </summary>
    public static unsafe void DeleteArray(sbyte* pArray)
    {
        Marshal.FreeHGlobal((IntPtr)pArray);
    }
}
