namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    /// <summary>
    /// Layout of the packets in <see cref="PackedSignatureData"/>: X, Y, pressure and time as 14 bytes,
    /// with Z, azimuth, elevation and rotation as 21 bytes, or as 8 bytes of 16 bit values.
    /// </summary>
    internal enum PackingMode
    {
        PackingMethod2014 = 1,
        PackingMethod3X2014 = 2,
        ShortPackingMethode2014 = 3
    }
}
