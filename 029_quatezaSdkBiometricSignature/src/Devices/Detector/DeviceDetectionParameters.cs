namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// Summary for device detection algorithm.
    /// </summary>
    public class DeviceDetectionParameters
    {
        #region Properties

        /// <summary>
        /// Both detection options default to false, so only HID devices are searched unless a
        /// caller turns these on.
        /// </summary>
        private bool _detectAndroidDevicesConnectedViaUsb;

        /// <summary>
        /// If enabled, also Android devices connected via USB 
        /// are searched for.
        /// </summary>
        public bool DetectAndroidDevicesConnectedViaUsb
        {
            get { return _detectAndroidDevicesConnectedViaUsb; }
            set { _detectAndroidDevicesConnectedViaUsb = value; }
        }

        private bool _detectNonHidUsbDevices;

        /// <summary>
        /// If enabled, also custom raw usb devices
        /// are searched for.
        /// </summary>
        public bool DetectNonHidUsbDevices
        {
            get { return _detectNonHidUsbDevices; }
            set { _detectNonHidUsbDevices = value; }
        }

        #endregion
    }
}
