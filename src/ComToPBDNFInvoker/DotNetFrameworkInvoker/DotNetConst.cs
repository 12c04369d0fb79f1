/*
 * Status and boolean codes; RT_OK and RT_TRUE share the value 1.
 */
namespace DotNetFrameworkInvokerNS
{
    public static class DotNetConst
    {
        public const int RT_OK = 1;
        public const int RT_TRUE = 1;
        public const int RT_FALSE = 0;
    }
}
