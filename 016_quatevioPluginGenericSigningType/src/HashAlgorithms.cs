namespace quatevio.Plugin.GenericSigning.Types.v1.Types
{
    /// <summary>
    /// Hash Algorithms which can be supported by a Plugin; listed in <see cref="MetaInformation.SupportedHashAlgorithms"/>
    /// </summary>
    public enum HashAlgorithms
    {
        /// <summary>
        /// SHA-1
        /// </summary>
        Sha1 = 1,

        /// <summary>
        /// SHA-256
        /// </summary>
        Sha256 = 2,

        /// <summary>
        /// SHA-512
        /// </summary>
        Sha512 = 3
    }
}
