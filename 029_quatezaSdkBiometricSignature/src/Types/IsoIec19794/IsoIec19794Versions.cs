namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794
{
    /// <summary>
    /// Defines the different supported versions
    /// of ISO/IEC 19794 dynamic signatures
    /// </summary>
    public enum IsoIec19794Versions
    {
        /// <summary>
        /// ISO/IEC 19794 Version 2007 (2015 revision)
        /// </summary>
        IsoIec19794V2007,
        /// <summary>
        /// ISO/IEC 19794 Version 2014
        /// </summary>
        IsoIec19794V2014
    }
}
