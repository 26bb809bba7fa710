namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794
{
    /// <summary>
    /// List of options for a ISO/IEC 19794-7 channel attribute
    /// </summary>
    /// <remarks>Each value is the bit position of the attribute</remarks>
    public enum ChannelAttribute
    {
        /// <summary>
        /// Scaling ISO/IEC 19794-7 channel attribute
        /// </summary>
        ScalingValue = 7,
        /// <summary>
        /// Minimum ISO/IEC 19794-7 channel attribute
        /// </summary>
        Minimum = 6,
        /// <summary>
        /// Maximum ISO/IEC 19794-7 channel attribute
        /// </summary>
        Maximum = 5,
        /// <summary>
        /// Mean ISO/IEC 19794-7 channel attribute
        /// </summary>
        Mean = 4,
        /// <summary>
        /// StdDev ISO/IEC 19794-7 channel attribute
        /// </summary>
        StdDev = 3,
        /// <summary>
        /// Constant value ISO/IEC 19794-7 channel attribute
        /// </summary>
        Const = 2,
        /// <summary>
        /// Linear Component removed ISO/IEC 19794-7 channel attribute
        /// </summary>
        LinearComponentRemoved = 1,
        /// <summary>
        /// RFU (shouldn't be used!) ISO/IEC 19794-7 channel attribute
        /// </summary>
        RFU = 0
    }
}
