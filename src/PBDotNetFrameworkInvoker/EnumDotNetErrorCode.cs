namespace DotNetFrameworkInvokerNS
{
    public enum EnumDotNetErrorCode
    {
        DOTNET_OK = 1,
        DOTNET_NO_OBJECT = -5,
        DOTNET_NO_METHOD = -9,
        DOTNET_NO_PROPERTY = -11,
        DOTNET_NULL_ARRAY = -12,
        DOTNET_INVALID_VALUE = -13,
        DOTNET_NO_PUBLIC_ACCESSOR = -18
    }
}
