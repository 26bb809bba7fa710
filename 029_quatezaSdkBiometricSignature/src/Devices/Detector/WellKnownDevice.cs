using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// A well known device
    /// </summary>
    public class WellKnownDevice
    {
        private readonly WellKnownDeviceType _deviceType;
        private readonly string _pid;
        private readonly string _vid;
        private readonly string _devstr;
        private readonly bool _allowedToBeDetectedAsUsbDevice;

        private string _friendlyName;
        private string _uniqueName;
        private Type _controlType;


        /// <summary>
        /// Initializes a new instance of the <see cref="WellKnownDevice"/> class.<para/>
        /// Creates a new Instance and adds it to the list of well known devices, if it isn't android accessory mode usb devices.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="pid">PID of the device path.</param>
        /// <param name="vid">VID of the device path.</param>
        /// <param name="devStr">DevStr of the device path.</param>
        /// <param name="friendlyName">Name of the friendly.</param>
        /// <param name="controlType">Type of the control.</param>
        /// <param name="uniqueDeviceTypeIdentifier">The unique device type identifer.</param>
        /// <param name="allowedToBeDetectedAsUsbDevice">Specifies if the device is allowed to be detected as USB device.</param>
        public WellKnownDevice(WellKnownDeviceType deviceType, string pid, string vid, string devStr,
                               string friendlyName, Type controlType, string uniqueDeviceTypeIdentifier, bool allowedToBeDetectedAsUsbDevice = false)
        {
            // Registration happens under a lock on the shared list, so devices built on several
            // threads do not corrupt it.
            lock (WellKnownDevices.List)
            {
                // Android USB devices are built at detection time and never registered, so they
                // cannot be matched by plain USB PID and VID.
                if (deviceType != WellKnownDeviceType.AndroidUsb)
                {
                    // NEVER ADD OUR ANDROID USB DEVICES
                    // else: QUATEZA DEVICES ON ANDROIDS WILL PROBABLY BE DETECTED (AS THEIR NORMAL USB PIDs)!
                    WellKnownDevices.List.Add(this);
                }
            }

            // Fields are set after registration, so another thread reading the list can briefly
            // see this instance before its fields are filled in.
            _controlType = controlType;
            _deviceType = deviceType;
            _friendlyName = friendlyName;

            // Stored lower-case because IsMatchingHidPath lower-cases the path before comparing.
            _pid = (pid != null) ? pid.ToLowerInvariant() : null;
            _vid = (vid != null) ? vid.ToLowerInvariant() : null;
            _devstr = (devStr != null) ? devStr.ToLowerInvariant() : null;

            _uniqueName = uniqueDeviceTypeIdentifier;
            this._allowedToBeDetectedAsUsbDevice = allowedToBeDetectedAsUsbDevice;
        }

        /// <summary>
        /// The friendly name of the device.
        /// </summary>
        public string FriendlyName
        {
            get { return _friendlyName; }
            protected set { _friendlyName = value; }
        }

        /// <summary>
        /// Gets the unique name of the device.
        /// </summary>
        public string UniqueDeviceTypeIdentifier
        {
            get { return _uniqueName; }
            protected set { _uniqueName = value; }
        }

        /// <summary>
        /// The type of the control.
        /// </summary>
        public Type ControlType
        {
            get { return _controlType; }
            protected set { _controlType = value; }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return FriendlyName;
        }

        /// <summary>
        /// Determines whether [is device path match] [the specified hid path].
        /// </summary>
        /// <param name="devicePath">The hid path.</param>
        public bool IsMatchingHidPath(string devicePath)
        {
            // A device with no PID, VID or devstr (null or empty) would match every path, so it
            // matches none instead.
            if (string.IsNullOrEmpty(_pid) && string.IsNullOrEmpty(_vid) && string.IsNullOrEmpty(_devstr)) { return false; }

            bool retVal = true;
            // Each criterion that is set must appear in the path and empty ones are ignored, so
            // pid "0001" with vid "1234" needs both "pid_0001" and "vid_1234".
            if (!string.IsNullOrEmpty(_pid))
            {
                retVal = devicePath.ToLowerInvariant().Contains("pid_" + _pid);
            }
            if (!string.IsNullOrEmpty(_vid))
            {
                retVal = retVal && devicePath.ToLowerInvariant().Contains("vid_" + _vid);
            }
            if (!string.IsNullOrEmpty(_devstr))
            {
                retVal = retVal && devicePath.ToLowerInvariant().Contains(_devstr);
            }

            return retVal;
        }

        /// <summary>
        /// Gets the type of the well known device.
        /// </summary>
        public WellKnownDeviceType GetWellKnownDeviceType()
        {
            return _deviceType;
        }

        /// <summary>
        /// Creates a new instance of the device's ui control.
        /// </summary>
        /// <param name="parentForm">The parent form.</param>
        public virtual DeviceControl CreateDeviceControl(Form parentForm)
        {
            // The control type needs a public parameterless constructor; parentForm is not used by
            // this base implementation.
            return (DeviceControl)Activator.CreateInstance(_controlType);
        }

        /// <summary>
        /// Creates a device control for a device, allowing to specify if the control is
        /// used to capture biometric data. Childclasses may then use this information to decide
        /// what type of cybersigns they support.
        /// </summary>
        /// <param name="parentForm">Parent form used as parent for the signfield.</param>
        /// <param name="capturesBiometricData">Set to true if biometric data should be captured.</param>
        public virtual DeviceControl CreateDeviceControl(Form parentForm, bool capturesBiometricData)
        {
            // The control type needs a constructor that takes a single bool, or Activator throws.
            return (DeviceControl)Activator.CreateInstance(_controlType, new object[] { capturesBiometricData });
        }

        /// <summary>
        /// Gets a value indicating whether the current instance of WellKnownDevice is allowed to be detected
        /// via raw usb device detection, even though it's not a HID device.
        /// </summary>
        public virtual bool IsAllowedToBeDetectedAsUsbDevice()
        {
            return _allowedToBeDetectedAsUsbDevice;
        }

        /// <summary>
        /// Gets a value indicating whether the current instance of WellKnownDevice is allowed to be detected.
        /// If the result is false, DeviceDetector.DetectWellKnownHidDevices(..) wont return it in any case.
        /// </summary>
        public virtual bool IsAllowedToBeDetected()
        {
            return true;
        }

        /// <summary>
        /// Gets the PID
        /// </summary>
        public string GetPid()
        {
            return _pid;
        }

        /// <summary>
        /// Gets the VID
        /// </summary>
        public string GetVid()
        {
            return _vid;
        }

        /// <summary>
        /// Gets the devstr
        /// </summary>
        public string GetDevString()
        {
            return _devstr;
        }
    }
}
