namespace quateza.Sdk.Common.Resources
{
    /// <summary>
    /// Texts of the common resource file, which is not part of the sources.
    /// </summary>
    internal static class Strings
    {
        internal static string ExceptionDigestAlgorithmNotSupported
        {
            get { return "Digest algorithm not supported: "; }
        }
    }
}
