namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// Base class for well known devices that depend on a native device library which is loaded at runtime.
    /// </summary>
    public abstract class AbstractWellKnownDynamicDevice : WellKnownDevice
    {
        protected AbstractWellKnownDynamicDevice(WellKnownDeviceType deviceType, string pid, string vid, string devStr,
                                                 string friendlyName, System.Type controlType, string uniqueDeviceTypeIdentifier, bool allowedToBeDetectedAsUsbDevice = false)
            : base(deviceType, pid, vid, devStr, friendlyName, controlType, uniqueDeviceTypeIdentifier, allowedToBeDetectedAsUsbDevice)
        {
        }

        #region Overridden methods

        /// <summary>
        /// Returns true if this device is allowed to be detected. It checks whether the native dynamic device is loaded
        /// and <see cref="WellKnownDevice.IsAllowedToBeDetected" /> returns true.
        /// </summary>
        /// <returns>
        /// Returns true if this device is allowed to be detected. It checks whether the native dynamic device is loaded
        /// and <see cref="WellKnownDevice.IsAllowedToBeDetected" /> returns true.
        /// </returns>
        public override bool IsAllowedToBeDetected()
        {
            // Detection needs both the base rules and the loaded native library. The base check
            // runs first and short-circuits, so the library check is skipped when the base rule
            // already rules the device out.
            return base.IsAllowedToBeDetected() && IsNativeDynamicDeviceLibraryLoaded();
        }

        /// <summary>
        /// Returns true if the native device library which is required by this device is available on this system
        /// (e.g. all dlls are available).
        /// </summary>
        /// <returns>
        /// Returns true if the native device library which that this device is available on this system (e.g. all dlls
        /// are available).
        /// </returns>
        public abstract bool IsNativeDynamicDeviceLibraryLoaded();

        #endregion
    }
}
