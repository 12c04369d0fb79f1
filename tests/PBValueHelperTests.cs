/*
 * Runs native values through CPBValueHelper.ToCSValue and ToPBValue and checks that the type code,
 * ref flag and value survive. It covers scalars, one- and two-dimensional arrays and date strings,
 * plus the null and unknown cases.
 */
using System;
using DotNetFrameworkInvokerNS;
using DotNetNS;
using Xunit;

namespace PBDotNetFrameworkInvoker.Tests
{
    public unsafe class PBValueHelperTests
    {
        private static IPBValue* RoundTrip(int nType, Object objValue)
        {
            // Every value goes in with ref flag 1, so the flag can be checked on the way out.
            return CPBValueHelper.ToPBValue(CPBValueHelper.ToCSValue(IPBValue.Create(nType, 1, objValue)));
        }

        [Fact]
        public void NativeValueOfEachShapeGoesInAndBackOut()
        {
            short[] arrInts = new short[] { 1, 2 };
            string[,] arrStrings = new string[,] { { "a", "b", "c" }, { "d", "e", "f" } };

            IPBValue* pScalar = RoundTrip(DataTypeDef.DATATYPE_DOUBLE, 2.5);
            IPBValue* pOneDimensional = RoundTrip(DataTypeDef.DATATYPE_INTEGER, arrInts);
            IPBValue* pTwoDimensional = RoundTrip(DataTypeDef.DATATYPE_STRING, arrStrings);
            IPBValue* pDate = RoundTrip(DataTypeDef.DATATYPE_DATE, "2024-02-29");

            Assert.Equal(DataTypeDef.DATATYPE_DOUBLE, pScalar->GetDataType());
            Assert.Equal(2.5, pScalar->GetValue());
            Assert.Equal(1, pScalar->IsRef());
            Assert.Equal(DataTypeDef.DATATYPE_INTEGER, pOneDimensional->GetDataType());
            // Same, not Equal: the array instance itself comes back, not a copy.
            Assert.Same(arrInts, pOneDimensional->GetValue());
            Assert.Equal(DataTypeDef.DATATYPE_STRING, pTwoDimensional->GetDataType());
            Assert.Same(arrStrings, pTwoDimensional->GetValue());
            Assert.Equal("2024-02-29", pDate->GetValue());
        }

        [Fact]
        public void TwoDimensionalArrayKeepsRowsAndColumns()
        {
            // An int[2, 3] under DATATYPE_LONG gives 2 rows and 3 columns from GetLength(0) and
            // GetLength(1).
            ICSValue csValue = CPBValueHelper.ToCSValue(IPBValue.Create(DataTypeDef.DATATYPE_LONG, 0, new int[2, 3]));

            Assert.Equal(2u, csValue.GetArrayRows());
            Assert.Equal(3u, csValue.GetArrayCols());
            Assert.Equal(DotNetConst.RT_TRUE, csValue.IsTwoDimensionalArray());

            decimal[,] arrDecimals = new decimal[2, 2];
            IPBValue* pDecimals = RoundTrip(DataTypeDef.DATATYPE_DECIMAL, arrDecimals);

            Assert.Equal(DataTypeDef.DATATYPE_DECIMAL, pDecimals->GetDataType());
            Assert.Same(arrDecimals, pDecimals->GetValue());
        }

        [Fact]
        public void NullUnknownAndMissingValues()
        {
            // A null value with a known type yields an empty value, not null, and that value still
            // keeps the ref flag.
            ICSValue csNull = CPBValueHelper.ToCSValue(IPBValue.Create(DataTypeDef.DATATYPE_LONG, 1, null));

            Assert.Equal(DotNetConst.RT_TRUE, csNull.IsNull());
            Assert.Equal(1, csNull.IsRef());
            // The unknown type code and a null pointer both yield null.
            Assert.Null(CPBValueHelper.ToCSValue(IPBValue.Create(DataTypeDef.DATATYPE_UNKNOWN, 0, 1)));
            Assert.Null(CPBValueHelper.ToCSValue(null));
        }
    }
}
