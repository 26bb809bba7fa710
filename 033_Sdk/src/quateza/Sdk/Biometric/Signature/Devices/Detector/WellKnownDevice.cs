using System;
using System.Windows.Forms;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>Represents a device that the SDK's built-in device detection component is able to detect.</summary>
    public class WellKnownDevice
    {
        /// <summary>
        /// Immutable matching data; the name, identifier and control type below stay settable by
        /// derived types.
        /// </summary>
        private readonly WellKnownDeviceType deviceType;
        private readonly string pid;
        private readonly string vid;
        private readonly string devString;
        private readonly bool allowedToBeDetectedAsUsbDevice;
        private String friendlyName;
        private string uniqueDeviceTypeIdentifier;
        private Type controlType;

        /// <summary>
        /// Identifies a SDK device type. (e.g. A signature pad or touchscreen display device from manufacturer X.)
        /// Those parameters are usually provided by technical information by the hardware manufacturer.
        /// </summary>
        /// <param name="deviceType">Represents/categorises the connection type to the device, e.g. WinTab technology, USB serial, Bluetooth, etc.</param>
        /// <param name="pid">15-bit hexadecimal number identifying the product ID as characters. Only devices with exactly this PID will be detected - set parameter value to NULL if the device does not make use of this mechanism.</param>
        /// <param name="vid">15-bit hexadecimal number identifying the vendor ID as characters. Only devices with exactly this VID will be detected - set parameter value to NULL if the device does not make use of this mechanism.</param>
        /// <param name="devStr">Will be checked if it is contained in a HID devices' device path - set parameter value to NULL if the device does not make use of this mechanism.</param>
        /// <param name="friendlyName">A human-readable identifier for this device type, e.g. "Acme signature pad XT-500" or "Acme signature pad XT-500 (Bluetooth)".</param>
        /// <param name="controlType">The Type that implements the device compponent control which handles data collection and is embedded into a SignatureTablet control at run-time when this device is used for data capture.</param>
        /// <param name="uniqueDeviceTypeIdentifier">GUID, UUID or other identifier string to uniquely identify this device type (e.g. "f536c60b-b59b-11dc-b843-002421e6849b"). If NULL is returned, the SDK settings storage will use the device's friendlyname instead.</param>
        /// <param name="allowedToBeDetectedAsUsbDevice">TRUE if this device is permitted to be detected by the device detection on incoming USB connections.</param>
        public WellKnownDevice(WellKnownDeviceType deviceType, string pid, string vid, string devStr, string friendlyName, Type controlType, string uniqueDeviceTypeIdentifier, bool allowedToBeDetectedAsUsbDevice = false)
        {
            // always store device on our static list of well-known devices
            lock (WellKnownDevices.List)
                // do not store WellKnownDeviceType.AndroidUsb devices on AVAILABLE DEVICES list
                if (deviceType != WellKnownDeviceType.AndroidUsb) WellKnownDevices.List.Add(this);

            // store additional information about what this device is capable of and how to uniquely identify it
            this.controlType = controlType;
            this.deviceType = deviceType;
            // Assigned through the protected setter so derived types share the same backing field.
            this.FriendlyName = friendlyName;
            // IDs are lower-cased once here, and the path is lower-cased in the match, so "00A8"
            // and "00a8" compare equal.
            this.pid = pid?.ToLowerInvariant();
            this.vid = vid?.ToLowerInvariant();
            this.devString = devStr?.ToLowerInvariant();
            this.UniqueDeviceTypeIdentifier = uniqueDeviceTypeIdentifier;
            this.allowedToBeDetectedAsUsbDevice = allowedToBeDetectedAsUsbDevice;
        }

        /// <summary>Gets a human-readable name for this device type, e.g. "Acme signature pad XT-500" or "Acme signature pad XT-500 (Bluetooth)".</summary>
        public string FriendlyName { get => friendlyName; protected set => friendlyName = value; }

        /// <summary>Gets a globally unique identifier (GUID, UUID or other identifier string) to uniquely identify this device type (e.g. "f536c60b-b59b-11dc-b843-002421e6849b"). If NULL is returned, the SDK settings storage will use the device's friendlyname instead.</summary>
        public string UniqueDeviceTypeIdentifier { get => uniqueDeviceTypeIdentifier; protected set => uniqueDeviceTypeIdentifier = value; }

        /// <summary>Gets the Type that implements the device compponent control which handles data collection and is embedded into a SignatureTablet control at run-time when this device is used for data capture.</summary>
        public Type ControlType { get => controlType; protected set => controlType = value; }

        /// <summary>Returns the human readable device type name.</summary>
        public override string ToString() => FriendlyName;

        /// <summary>Returns true if pid, vid and devstr of this device type are contained in the devicePath. (Used by Device Detector for HID devices detection.)</summary>
        public bool IsMatchingHidPath(string devicePath)
        {
            // With no pid, vid or device string configured there is nothing to compare, so such a
            // type never matches any path instead of matching every path.
            if (string.IsNullOrEmpty(pid) && string.IsNullOrEmpty(vid) && string.IsNullOrEmpty(devString)) { return false; }
            bool result = true;
            // Each configured part narrows the match; parts left null or empty are skipped, so a
            // type with only a vid matches any path containing "vid_" plus that vid.
            if (!string.IsNullOrEmpty(pid)) { result = devicePath.ToLowerInvariant().Contains(@"&pid_" + pid); }
            if (!string.IsNullOrEmpty(vid)) { result = result && devicePath.ToLowerInvariant().Contains(@"vid_" + vid); }
            // The device string is matched as a plain substring of the lower-cased path, with no
            // prefix added.
            if (!string.IsNullOrEmpty(devString)) { result = result && devicePath.ToLowerInvariant().Contains(devString); }
            return result;
        }

        /// <summary>Gets the WellKnownDeviceType of this device type. That encapsulates data about connection type of the device, e.g. WinTab technology over USB, USB serial, Bluetooth, etc.</summary>
        public WellKnownDeviceType GetWellKnownDeviceType() => deviceType;

        /// <summary>Instantiates the header control that encapsulates data collection from the device. (That object is embedded into a SignatureTablet control at run-time.)</summary>
        public virtual DeviceControl CreateDeviceControl(Form parentForm) => (DeviceControl)Activator.CreateInstance(ControlType);

        /// <summary>Instantiates the header control that encapsulates data collection from the device. (That object is embedded into a SignatureTablet control at run-time.)</summary>
        public virtual DeviceControl CreateDeviceControl(Form parentForm, bool capturesBiometricData)
        {
            // Controls without a constructor taking the bool fall back to their parameterless
            // constructor, so the flag is then ignored and only logged.
            try { return (DeviceControl)Activator.CreateInstance(ControlType, capturesBiometricData); } catch (MissingMethodException x) { SdkLogging.Log(string.Format(global::StringLookup.GetString(-1542808019), capturesBiometricData), x); return (DeviceControl)Activator.CreateInstance(ControlType); }
        }

        /// <summary>Returns TRUE if this device is permitted to be detected by the device detection for incoming USB connections.</summary>
        public virtual bool IsAllowedToBeDetectedAsUsbDevice() => allowedToBeDetectedAsUsbDevice;

        /// <summary>Returns TRUE if this device is allowed to be detected by the SDK's device detection (e.g. the device driver is available etc.).</summary>
        public virtual bool IsAllowedToBeDetected() => true;

        /// <summary>Gets the product ID (expected as a 15-bit hexadecimal number identifying the product ID as characters).</summary>
        public string GetPid() => pid;

        /// <summary>Gets the vendor ID (expected as a 15-bit hexadecimal number identifying the vendor ID as characters).</summary>
        public string GetVid() => vid;

        /// <summary>Gets the device string which will be checked if it is contained in a HID devices' device path.</summary>
        public string GetDevString() => devString;
    }
}
