namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    ///     The device detection parameters.
    /// </summary>
    public class DeviceDetectionParameters
    {
        /// <summary>
        /// Both flags default to false; the detector's own defaults are set separately when no
        /// parameters are passed.
        /// </summary>
        private bool _detectAndroidDevicesConnectedViaUsb;
        private bool _detectNonHidUsbDevices;

        /// <summary>
        ///     Gets or sets a value indicating whether [detect android devices connected via usb].
        /// </summary>
        public bool DetectAndroidDevicesConnectedViaUsb
        {
            get
            {
                return _detectAndroidDevicesConnectedViaUsb;
            }
            set
            {
                _detectAndroidDevicesConnectedViaUsb = value;
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether [detect non hid usb devices].
        /// </summary>
        public bool DetectNonHidUsbDevices
        {
            get
            {
                return _detectNonHidUsbDevices;
            }
            set
            {
                _detectNonHidUsbDevices = value;
            }
        }
    }
}
