namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794
{
    /// <summary>
    /// List of possible channels for the ISO/IEC 19794-7 signature file
    /// </summary>
    /// <remarks>Each value is the bit position of the channel</remarks>
    public enum Channel
    {
        /// <summary>
        /// X ISO/IEC 19794-7 signature channel
        /// </summary>
        X = 15,
        /// <summary>
        /// Y ISO/IEC 19794-7 signature channel
        /// </summary>
        Y = 14,
        /// <summary>
        /// Z ISO/IEC 19794-7 signature channel
        /// </summary>
        Z = 13,
        /// <summary>
        /// VX ISO/IEC 19794-7 signature channel
        /// </summary>
        VX = 12,
        /// <summary>
        /// VY ISO/IEC 19794-7 signature channel
        /// </summary>
        VY = 11,
        /// <summary>
        /// AX ISO/IEC 19794-7 signature channel
        /// </summary>
        AX = 10,
        /// <summary>
        /// AY ISO/IEC 19794-7 signature channel
        /// </summary>
        AY = 9,
        /// <summary>
        /// T ISO/IEC 19794-7 signature channel
        /// </summary>
        T = 8,
        /// <summary>
        /// DT ISO/IEC 19794-7 signature channel
        /// </summary>
        DT = 7,
        /// <summary>
        /// F ISO/IEC 19794-7 signature channel
        /// </summary>
        F = 6,
        /// <summary>
        /// S ISO/IEC 19794-7 signature channel
        /// </summary>
        S = 5,
        /// <summary>
        /// TX ISO/IEC 19794-7 signature channel
        /// </summary>
        TX = 4,
        /// <summary>
        /// TY ISO/IEC 19794-7 signature channel
        /// </summary>
        TY = 3,
        /// <summary>
        /// AZ ISO/IEC 19794-7 signature channel
        /// </summary>
        AZ = 2,
        /// <summary>
        /// EL ISO/IEC 19794-7 signature channel
        /// </summary>
        EL = 1,
        /// <summary>
        /// R ISO/IEC 19794-7 signature channel
        /// </summary>
        R = 0
    }
}
