namespace quateza.Sdk.Common
{
    /// <summary>
    /// Names of the SDK assemblies, used as prefixes of their embedded resources.
    /// </summary>
    internal static class InternalAssemblyName
    {
        public const string Signature = "quateza.Sdk.Biometric.Signature";
    }
}
