namespace quateza.Sdk.Biometric.Signature.Devices.AxiomDevice
{
    /// <summary>
    /// Flags of the user32 mouse_event function (MOUSEEVENTF_*).
    /// </summary>
    internal enum MouseInputFlags : uint
    {
        LeftDown = 0x0002,
        LeftUp = 0x0004
    }
}
