namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// Names of the SDK resources the device detection reads.
    /// </summary>
    internal static class SignPadDetectorResources
    {
        /// <summary>
        /// The list of WinTab, WinTab screen and tablet PC devices and the computer model mapping.
        /// </summary>
        public const string WellknownDevices = "KnownDevices.xml";
    }
}
