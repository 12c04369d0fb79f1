/*
 * Type codes carried by a native value; CPBValueHelper.ToCSValue has a case for each of 1 through
 * 17 and returns null for DATATYPE_UNKNOWN or any other number.
 */
namespace DotNetFrameworkInvokerNS
{
    public static class DataTypeDef
    {
        public const int DATATYPE_UNKNOWN = 0;
        public const int DATATYPE_INTEGER = 1;
        public const int DATATYPE_LONG = 2;
        public const int DATATYPE_REAL = 3;
        public const int DATATYPE_DOUBLE = 4;
        public const int DATATYPE_DECIMAL = 5;
        public const int DATATYPE_STRING = 6;
        public const int DATATYPE_BOOLEAN = 7;
        public const int DATATYPE_UINT = 8;
        public const int DATATYPE_ULONG = 9;
        public const int DATATYPE_BLOB = 10;
        /// <summary>
        /// Dates and times travel as strings, not DateTime, in ToCSValue.
        /// </summary>
        public const int DATATYPE_DATE = 11;
        public const int DATATYPE_TIME = 12;
        public const int DATATYPE_DATETIME = 13;
        public const int DATATYPE_CHAR = 14;
        public const int DATATYPE_LONGLONG = 15;
        public const int DATATYPE_BYTE = 16;
        public const int DATATYPE_LONGPTR = 17;
    }
}
