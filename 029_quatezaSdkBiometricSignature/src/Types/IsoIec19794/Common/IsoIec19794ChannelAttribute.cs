namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common
{
    /// <summary>
    /// Defines the possible attributes
    /// for channel descriptor blocks
    /// </summary>
    public enum IsoIec19794ChannelAttribute
    {
        /// <summary>
        /// Scaling value for the channel (used, if channel bit is set)
        /// </summary>
        ScalingValue = 7,
        /// <summary>
        /// If the channel is set, the minimum value for the channel for this sample is set
        /// </summary>
        Minimum = 6,
        /// <summary>
        /// If the channel is set, the maximum value for the channel for this sample is set
        /// </summary>
        Maximum = 5,
        /// <summary>
        /// If the channel is set, the mean value for the channel for this sample is set
        /// </summary>
        Mean = 4,
        /// <summary>
        /// If the channel is set, the standard deviation value for the channel for this sample is set
        /// </summary>
        StdDev = 3,
        /// <summary>
        /// If the channel is set, the signal is constant and the const value is set
        /// </summary>
        Const = 2,
        /// <summary>
        /// If the channel is set, the signal in this bit was low pass filtered
        /// </summary>
        LinearComponentRemoved = 1,
        /// <summary>
        /// Reserved for future use
        /// </summary>
        RFU = 0
    }
}
