/*
 * Reads or writes the unique ID of a detected signature pad. The connection settings and device
 * kind are set only through private setters, so only code inside this class can change them.
 * GetUid and SetUid pick a low-level driver by the device kind and hand it this instance's
 * settings. Each then runs one operation and tears the driver's settings down in a finally block.
 * Kinds not listed in a method throw NotSupportedException.
 */
using System;
using quateza.Sdk.Biometric.Signature.Devices.Enumerations;
using quateza.Sdk.Biometric.Signature.Devices.HidDefinitions.StepOver;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
using System.Globalization;

namespace quateza.Sdk.Biometric.Signature.Devices
{
    /// <summary>
    /// Represents a device that has been found during HID device detection.
    /// </summary>
    public class DetectedDevice
    {
        /// <summary>
        /// Returns all necessary information to establish a connection to the device.
        /// </summary>
        public HidConnectionSettings ConnectionSettings
        {
            get
            {
                return connectionSettings;
            }
        }
        /// <summary>
        /// Private, so the settings cannot be replaced from outside once the object exists.
        /// </summary>
        private void SetConnectionSettings(HidConnectionSettings connectionSettings)
        {
            this.connectionSettings = connectionSettings;
        }

        private HidConnectionSettings connectionSettings;

        /// <summary>
        /// Returns the device if it is a well known HID device.
        /// </summary>
        public WellKnownHidDevices WellKnownHidDevice
        {
            get
            {
                return wellKnownHidDevice;
            }
        }
        /// <summary>
        /// Private like the settings setter; the kind decides which driver GetUid and SetUid build.
        /// </summary>
        private void SetWellKnownHidDevice(WellKnownHidDevices wellKnownHidDevice)
        {
            this.wellKnownHidDevice = wellKnownHidDevice;
        }

        private WellKnownHidDevices wellKnownHidDevice;

        /// <summary>
        /// Returns the devices UID.
        /// </summary>
        public string GetUid()
        {
            string deviceUid;
            // Every StepOver kind, across its firmware variants, reads its ID through the same
            // StepOver driver with an Undefined device type. A new driver is built for each call,
            // so no connection state is kept between calls.
            if (WellKnownHidDevice == WellKnownHidDevices.StepOverColor ||
                WellKnownHidDevice == WellKnownHidDevices.StepOverColorSignificantPad ||
                WellKnownHidDevice == WellKnownHidDevices.StepOverComfortSignificantPad ||
                WellKnownHidDevice == WellKnownHidDevices.StepOverFlawlessSignificantPad ||
                WellKnownHidDevice == WellKnownHidDevices.StepOverMobile ||
                WellKnownHidDevice == WellKnownHidDevices.StepOverStandard2_Firmware_1X ||
                WellKnownHidDevice == WellKnownHidDevices.StepOverStandard2_Firmware_311 ||
                WellKnownHidDevice == WellKnownHidDevices.StepOverStandard2_Firmware_311_2 ||
                WellKnownHidDevice == WellKnownHidDevices.StepOverStandard2_Firmware_311plus)
            {
                StepOverSignPadDeviceLow stepOverSignPadDevice = new StepOverSignPadDeviceLow(StepOverSignPadDeviceType.Undefined);
                stepOverSignPadDevice.SetConnectionSettings(ConnectionSettings);
                try
                {
                    deviceUid = stepOverSignPadDevice.ReadUid();
                }
                finally
                {
                    // Runs even when ReadUid throws, so the driver's settings are destroyed before
                    // the exception leaves this method.
                    stepOverSignPadDevice.DestroyConnectionSettings();
                }
            }
            else if (WellKnownHidDevice == WellKnownHidDevices.WacomStu300 ||
                WellKnownHidDevice == WellKnownHidDevices.WacomStu500 ||
                WellKnownHidDevice == WellKnownHidDevices.WacomStu520 ||
                WellKnownHidDevice == WellKnownHidDevices.WacomStu500B)
            {
                WacomSignPadDeviceLow wacomSignPadDevice = new WacomSignPadDeviceLow(WacomSignPadDeviceType.Undefined);
                wacomSignPadDevice.SetConnectionSettings(ConnectionSettings);
                try
                {
                    // The ID is converted with the invariant culture, so the text does not depend
                    // on the machine's culture; for example an ID of 12345 becomes "12345".
                    deviceUid = wacomSignPadDevice.GetDeviceId().ToString(CultureInfo.InvariantCulture);
                }
                finally
                {
                    wacomSignPadDevice.DestroyConnectionSettings();
                }
            }
            else
                throw new NotSupportedException();
            // deviceUid is assigned on both supported paths; every other kind has already thrown.
            return deviceUid;
        }

        /// <summary>
        /// Writes a UID to the device. Does not work with all device!
        /// </summary>
        public void SetUid(string uid)
        {
            // Only the Wacom kinds can be written, so a StepOver pad throws here even though
            // GetUid can read its ID.
            if (WellKnownHidDevice == WellKnownHidDevices.WacomStu300 ||
                WellKnownHidDevice == WellKnownHidDevices.WacomStu500 ||
                WellKnownHidDevice == WellKnownHidDevices.WacomStu520 ||
                WellKnownHidDevice == WellKnownHidDevices.WacomStu500B)
            {
                WacomSignPadDeviceLow wacomSignPadDevice = new WacomSignPadDeviceLow(WacomSignPadDeviceType.Undefined);
                wacomSignPadDevice.SetConnectionSettings(ConnectionSettings);
                try
                {
                    // uint.Parse uses the current culture and throws on null, non-numeric text or
                    // values above 4294967295; for example "42" is written as 42. The parse sits
                    // inside the try, so the finally still destroys the settings when it fails.
                    wacomSignPadDevice.WriteDeviceId(uint.Parse(uid));
                }
                finally
                {
                    wacomSignPadDevice.DestroyConnectionSettings();
                }
            }
            else
                throw new NotSupportedException();
        }
    }
}
