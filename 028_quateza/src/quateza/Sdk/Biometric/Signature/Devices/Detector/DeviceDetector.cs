/*
 * Scans the machine for signature devices and merges several sources into one list of
 * DetectedDevice entries: HID device paths, optionally WinUSB devices, a fallback HID search for
 * tablet PC digitizers, and optionally Android devices in accessory mode. Each path or PnP ID
 * found is matched against the WellKnownDevices catalog, and each match records its origin. The
 * per-model methods run the full scan with every optional source on and then keep only entries
 * whose well-known device equals the requested one, so each such call repeats the whole detection.
 * The availability checks turn selected driver failures into false.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Microsoft.Win32.SafeHandles;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice;
using quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice;
using quateza.Sdk.Biometric.Signature.Devices.SignotecDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice.Native;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Native;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    #region using statements

    using System;
    using System.Collections.Generic;
    using System.Management;
    using System.Security.Cryptography;
    using Microsoft.Win32.SafeHandles;
    using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice;
    using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native;
    using quateza.Sdk.Biometric.Signature.Devices.DuraSignDevice;
    using quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice;
    using quateza.Sdk.Biometric.Signature.Devices.SignotecDevice;
    using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Native;
    using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
    using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
    using quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice.Native;
    using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
    using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.Native;
    using quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Native;
    using quateza.Sdk.Biometric.Signature.Types.Connection;
    using quateza.Sdk.Utilities.Native;

    #endregion

    /// <summary>
    ///     This class allows detection of biometric signature devices
    ///     via the Human Interface Device (HID) API (see http://msdn.microsoft.com/en-us/library/ms791528.aspx).
    ///     The available devices are checked against a list of well-known hardware devices
    ///     and only compatible devices that are connected are returned.
    ///     Furthermore the detector will also look for evaluation devices witch are compatible with this
    ///     kind of devices (for example Natura SignPad devices).
    /// </summary>
    public static class DeviceDetector
    {
        /// <summary>
        ///     Detects the device compatible hid paths
        ///     and returns only one result for each device type.
        /// </summary>
        /// <returns>All hid paths for (one instance) of each device type.</returns>
        public static string[] RetrieveAllHidPaths()
        {
            // Collects the HidPath of each entry SetupApi returns, with a filter that accepts
            // every path; no grouping by device type happens here, so two pads of one model give
            // two paths.
            var detectedDevices = new List<string>();
            foreach (
                HidConnectionSettings connectionSettings in
                    SetupApi.FindDevicePathsForConnectedDevices(delegate { return true; }))
            {
                detectedDevices.Add(connectionSettings.HidPath);
            }
            return detectedDevices.ToArray();
        }

        /// <summary>
        /// Used when the caller passes null: non-HID USB devices are scanned, Android accessories
        /// are not.
        /// </summary>
        private static readonly DeviceDetectionParameters _defaultDeviceDetectionParameters =
            new DeviceDetectionParameters { DetectAndroidDevicesConnectedViaUsb = false, DetectNonHidUsbDevices = true };

        /// <summary>
        /// The android accessory device interface guid.
        /// </summary>
        private static readonly Guid _androidAccessoryDeviceInterfaceGuid = 
            new Guid("{25DBCE51-6C8F-4A72-8A6D-B54C2B4FC835}");

        /// <summary>
        /// Detects the compatible signing device.
        /// </summary>
        /// <returns>The Connection settings/hid path for of the first compatible device.</returns>
        public static DetectedDevice[] DetectWellKnownHidDevices(DeviceDetectionParameters parameters = null)
        {
            if (parameters == null)
            {
                // The shared default instance is only read in this method.
                parameters = _defaultDeviceDetectionParameters;
            }

            try
            {
                // The finally block at the end logs completion even when an exception escapes;
                // only the WinUSB section catches its own errors at this level, so failures in the
                // HID enumeration, the fallback scan or the Android enumeration reach the caller.
                SdkLogging.Log("[DeviceDetector] Retrieving connected devs");
                var result = new List<DetectedDevice>();
                // Starts true and is cleared as soon as any HID or WinUSB match is a TabletPc,
                // WinTab or WinTabScreen device; the tablet PC fallback below runs only while it
                // is still true.
                var isWacomDevicePresent = true;

                // get id of connected HID devices
                HidConnectionSettings[] hidDeviceConnectionSettings = SetupApi.FindDevicePathsForConnectedDevices(
                    hidPath =>
                    {
                        string lowerHidPath = hidPath.ToLowerInvariant();
                        // A path that contains "hid" or matches ".vid_" and has no "col" part is
                        // kept only if it has an "mi_" part; every other path, including any with
                        // "col", is kept. Example: a path with "hid", "vid_" and "mi_00" but no
                        // "col" is kept, the same path without "mi_00" is dropped, and a path with
                        // neither "hid" nor "vid_" is kept.
                        if (lowerHidPath.Contains("hid") || Regex.IsMatch(lowerHidPath, @".vid_"))
                        {
                            if (!lowerHidPath.Contains("col"))
                            {
                                return lowerHidPath.Contains("mi_");
                            }
                        }
                        return true;
                    });

                foreach (
                    HidConnectionSettings connectionSettings in hidDeviceConnectionSettings)
                {
                    // Unmatched paths are skipped but still count in the total of the log line
                    // below.
                    WellKnownDevice wellKnownDevice = WellKnownDevices.FindMatchingDevice(
                        connectionSettings.HidPath);

                    if (wellKnownDevice != null)
                    {
                        // HID matches keep their connection settings, which CreateDeviceControl
                        // and GetUid later use to open the device.
                        result.Add(new DetectedDevice(
                            connectionSettings,
                            wellKnownDevice,
                            DetectedDeviceOrigin.Hid));
                        WellKnownDeviceType tpDeviceType = wellKnownDevice.GetWellKnownDeviceType();
                        if (tpDeviceType == WellKnownDeviceType.TabletPc ||
                            tpDeviceType == WellKnownDeviceType.WinTab ||
                            tpDeviceType == WellKnownDeviceType.WinTabScreen)
                        {
                            // In general WinTabDevice/TabletPCDevices are API HID devices
                            isWacomDevicePresent = false;
                        }
                    }
                }

                SdkLogging.Log(
                    string.Format(
                        "[DeviceDetector] Hid devices found {0} of {1}",
                        result.Count,
                        hidDeviceConnectionSettings.Length));

                // WinUSB devices are matched by PnP device ID and stored with null connection
                // settings; entries whose well-known device disallows USB detection are skipped
                // and not counted.
                if (parameters.DetectNonHidUsbDevices)
                {
                    try
                    {
                        int nonHidDevices = 0;
                        IList<USBDeviceInfo> connectedDevices = WinUsb.GetUsbDevices();
                        foreach (USBDeviceInfo usbDeviceInfo in connectedDevices)
                        {
                            WellKnownDevice wellKnownDevice = WellKnownDevices.FindMatchingDevice(
                                usbDeviceInfo.PnpDeviceID);

                            if (wellKnownDevice != null)
                            {
                                if (!wellKnownDevice.AllowedToBeDetectedAsUsbDevice())
                                {
                                    continue;
                                }

                                nonHidDevices++;
                                result.Add(new DetectedDevice(
                                    null,
                                    wellKnownDevice,
                                    DetectedDeviceOrigin.WinUsb));
                                WellKnownDeviceType tpDeviceType = wellKnownDevice.GetWellKnownDeviceType();
                                if (tpDeviceType == WellKnownDeviceType.TabletPc ||
                                    tpDeviceType == WellKnownDeviceType.WinTab ||
                                    tpDeviceType == WellKnownDeviceType.WinTabScreen)
                                {
                                    // In general WinTabDevice/TabletPCDevices are API HID devices
                                    isWacomDevicePresent = false;
                                }
                            }
                        }

                        SdkLogging.Log(
                            string.Format(
                                "[DeviceDetector] Non-Hid (USB) devices found {0} of {1}",
                                nonHidDevices,
                                connectedDevices.Count));
                    }
                    catch (Exception exception)
                    {
                        // A failure in the WinUSB scan is only logged; entries already added,
                        // including WinUSB entries added before the failure, stay in the result
                        // and detection continues.
                        SdkLogging.Log(
                            string.Format(
                                "[{0}] Error detecting Non-Hid (USB) Wacom devices: {1}",
                                typeof (DeviceDetector).FullName,
                                exception));
                    }
                }

                {
                    #region detect tabletpcs

                    // Fallback only when no tablet-type device was matched and TabletPcHelper
                    // reports a digitizer; it enumerates HID paths again with a vendor and product
                    // filter.
                    if (isWacomDevicePresent)
                    {
                        // No device was found with HID API
                        if (TabletPcIsAvailable())
                        {
                            int tabletPcs = 0;
                            // Reassigning the array makes the log line below report the fallback
                            // matches as the total, not the first HID scan.
                            hidDeviceConnectionSettings = SetupApi.FindDevicePathsForConnectedDevices(
                                delegate(string hidPath)
                                {
                                    if (hidPath.ToLowerInvariant().Contains("vid_056a&pid=b") || // IJ & newer Bamboo tablets
                                        hidPath.ToLowerInvariant().Contains("vid_056a&pid=0") || // Bamboo tablets
                                        hidPath.ToLowerInvariant().Contains("vid_2e2a&pid=c")) // Wistron (Dell vendor: 2E2A) tablets
                                    {
                                        return true;
                                    }
                                    return hidPath.ToLowerInvariant().Contains("c2e2a");
                                });
                            foreach (HidConnectionSettings hidConnectionSettings in
                                hidDeviceConnectionSettings)
                            {
                                tabletPcs++;
                                result.Add(new DetectedDevice(
                                    hidConnectionSettings,
                                    WellKnownDevices.GenericTabletPc,
                                    DetectedDeviceOrigin.WacomTabletPcFallback));
                                // Only the first matching path is added as GenericTabletPc, so
                                // tabletPcs ends as 0 or 1 while the logged total can be larger.
                                break;
                            }

                            SdkLogging.Log(
                                string.Format(
                                    "[DeviceDetector] Tablet PC devices found {0} of {1}",
                                    tabletPcs,
                                    hidDeviceConnectionSettings.Length));
                        }
                    }

                    #endregion
                }

                {
                    #region detect android devices connected via usb

                    // Off in the defaults; the single-device overload turns it on.
                    if (parameters.DetectAndroidDevicesConnectedViaUsb)
                    {
                        DetectedDevice[] androidDevices = DetectAndroidUsbDevices();
                        result.AddRange(androidDevices);
                        SdkLogging.Log(
                            string.Format(
                                "[DeviceDetector] Android Usb devices found {0} of {0}",
                                androidDevices.Length));
                    }

                    #endregion
                }

                // Entries come in scan order: HID matches, WinUSB matches, at most one tablet PC
                // fallback, then Android accessories.
                return result.ToArray();
            }
            finally
            {
                SdkLogging.Log("[DeviceDetector] Done retrieving connected devs");
            }
        }

        /// <summary>
        /// Detects all instances of the well known device.
        /// </summary>
        /// <param name="wellKnownDevice">The well known device.</param>
        /// <returns>All found instances of <paramref name="wellKnownDevice"/>.</returns>
        public static DetectedDevice[] DetectWellKnownHidDevices(WellKnownDevice wellKnownDevice)
        {
            var result = new List<DetectedDevice>();
            // Runs the complete scan with both optional sources on, so Android and WinUSB devices
            // can be requested too, then keeps entries whose WellKnownDevice compares equal with
            // ==. No match gives an empty array, not null.
            DetectedDevice[] devices = DetectWellKnownHidDevices(new DeviceDetectionParameters
                {
                    DetectAndroidDevicesConnectedViaUsb = true, 
                    DetectNonHidUsbDevices = true
                });

            foreach (DetectedDevice device in devices)
            {
                if (device.WellKnownDevice == wellKnownDevice)
                {
                    result.Add(device);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        ///     Detects the first compatible hid path for Wacom Signature Tablet device.
        /// </summary>
        /// <param name="wacomSignPadDeviceType">Type of the Wacom SignPad device.</param>
        /// <returns>The hid path of the first compatible Wacom Signature Tablet, returns null if no device is found</returns>
        public static DetectedDevice[] DetectWacomSignPadHidDevice(
            WacomSignPadDeviceType wacomSignPadDeviceType)
        {
            // Each supported Wacom type maps to exactly one catalog entry and returns every
            // instance found, possibly none; any other type throws NotSupportedException.
            if (wacomSignPadDeviceType == WacomSignPadDeviceType.Stu300)
            {
                return DetectWellKnownHidDevices(WellKnownDevices.WacomStu300);
            }
            if (wacomSignPadDeviceType == WacomSignPadDeviceType.Stu500)
            {
                return DetectWellKnownHidDevices(WellKnownDevices.WacomStu500);
            }
            if (wacomSignPadDeviceType == WacomSignPadDeviceType.Stu430)
            {
                return DetectWellKnownHidDevices(WellKnownDevices.WacomStu430);
            }
            if (wacomSignPadDeviceType == WacomSignPadDeviceType.Stu520)
            {
                return DetectWellKnownHidDevices(WellKnownDevices.WacomStu520);
            }
            if (wacomSignPadDeviceType == WacomSignPadDeviceType.Stu530)
            {
                return DetectWellKnownHidDevices(WellKnownDevices.WacomStu530);
            }
            if (wacomSignPadDeviceType == WacomSignPadDeviceType.Stu540)
            {
                return DetectWellKnownHidDevices(WellKnownDevices.WacomStu540);
            }
            throw new NotSupportedException(
                string.Format("Unable to detect device with the type {0}", wacomSignPadDeviceType));
        }

        /// <summary>
        ///     Detects the first compatible hid path for a given StepOverSignPadDeviceType.
        ///     A SignPad is detected by checking the products id and vendor id.
        /// </summary>
        /// <param name="stepOverSignPadDeviceType">
        ///     Type of the NaturaSignPad device. Either NaturaSignPad or
        ///     NaturaSignPad with bulk data collection.
        /// </param>
        /// <returns>The hid path of the first compatible Natura SignPad, returns null if no device is found</returns>
        public static DetectedDevice[] DetectStepOverSignPadHidDevice(
            StepOverSignPadDeviceType stepOverSignPadDeviceType)
        {
            // Most types combine several catalog entries, each with its own full scan; e.g.
            // NaturaSignPadStandard2 runs four scans, one per firmware entry, and concatenates the
            // results in that order.
            var result = new List<DetectedDevice>();

            if (stepOverSignPadDeviceType == StepOverSignPadDeviceType.NaturaSignPadColour)
            {
                result.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverColor));
                result.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverColorSignificantPad));
            }
            else if (stepOverSignPadDeviceType == StepOverSignPadDeviceType.NaturaSignPadComfort)
            {
                result.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverComfort));
                result.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverComfortSignificantPad));
            }
            else if (stepOverSignPadDeviceType == StepOverSignPadDeviceType.NaturaSignPadFlawless)
            {
                result.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverFlawless));
                result.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverFlawlessSignificantPad));
            }
            else if (stepOverSignPadDeviceType == StepOverSignPadDeviceType.NaturaSignPadMobile)
            {
                result.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverMobile));
            }
            else if (stepOverSignPadDeviceType == StepOverSignPadDeviceType.NaturaSignPadStandard2)
            {
                result.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverStandard2_Firmware_1X));
                result.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverStandard2_Firmware_311));
                result.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverStandard2_Firmware_311_2));
                result.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverStandard2_Firmware_311plus));
            }
            else if (stepOverSignPadDeviceType == StepOverSignPadDeviceType.DuraSignPadBrilliance)
            {
                result.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverDuraSignBrilliance));
            }
            else
            {
                throw new NotSupportedException(
                    string.Format("Unable to detect device with the type {0}", stepOverSignPadDeviceType));
            }
            return result.ToArray();
        }

        public static DetectedDevice[] DetectScriptelHidDevice(ScriptelDeviceType deviceType)
        {
            // Only St1550 and St1475 are mapped; other Scriptel types throw NotSupportedException.
            if (deviceType == ScriptelDeviceType.St1550)
            {
                return DetectWellKnownHidDevices(WellKnownDevices.ScriptelSt1550);
            }
            if (deviceType == ScriptelDeviceType.St1475)
            {
                return DetectWellKnownHidDevices(WellKnownDevices.ScriptelSt1475);
            }
            throw new NotSupportedException(
                string.Format("Unable to detect device with the type {0}", deviceType));
        }

        public static DetectedDevice[] DetectAndroidUsbDevices()
        {
            var detectedUsbAccessories = new List<DetectedDevice>();
            // Each interface registered under the accessory GUID is probed in turn; its HidPath is
            // the interface path that CreateHandleForDeviceAccess opens for WinUSB access.
            foreach (var connectionSettings in
                SetupApi.FindDevicePathsForConnectedDevicesForGuid(
                    _androidAccessoryDeviceInterfaceGuid,
                    delegate { return true; }))
            {
                SafeFileHandle hubHandle = null;
                IntPtr hub = IntPtr.Zero;
                try
                {
                    hubHandle = Hid.CreateHandleForDeviceAccess(connectionSettings.HidPath);

                    // The finally block frees hub only when it is non-zero, so an interface that
                    // never initialised is not freed.
                    WinUsb.WinUsb_Initialize(hubHandle, out hub);

                    // Only devices whose Open Accessory protocol request returns a non-null result
                    // are reported.
                    if (AndroidOpenAccessoryProtocol.RequestAndroidOpenAccessoryProtocolType(hub) != null)
                    {
                        USB_DEVICE_DESCRIPTOR device;
                        uint size;
                        // 1033 is the US English language ID used for every descriptor read here.
                        if (WinUsb.WinUsb_GetDescriptor(hub, 0, out device, out size, 1033))
                        {
                            // A string index of 0 means the device offers no such string, so an
                            // empty string is used; a device with neither string gets the name "
                            // ".
                            var manufacturerString = device.ManufacturerIndex > 0
                                                         ? WinUsb.WinUsb_GetDescriptor(hub,
                                                                                       device.ManufacturerIndex,
                                                                                       1033)
                                                         : string.Empty;
                            var productString = device.ProductIndex > 0
                                                    ? WinUsb.WinUsb_GetDescriptor(hub,
                                                                                  device.ProductIndex,
                                                                                  1033)
                                                    : string.Empty;
                            // "x4" gives four lowercase hex digits, e.g. 0x00AB becomes "00ab".
                            // The WellKnownAndroidUsbDevice constructor below takes the PID before
                            // the VID.
                            var vid = device.VendorId.ToString("x4");
                            var pid = device.ProductId.ToString("x4");

                            // Stored with origin WinUsb but, unlike the WinUSB scan, with the
                            // interface's connection settings.
                            detectedUsbAccessories.Add(
                                new DetectedDevice(
                                    connectionSettings,
                                    new WellKnownAndroidUsbDevice(
                                        manufacturerString + " " + productString,
                                        pid,
                                        vid),
                                    DetectedDeviceOrigin.WinUsb));
                        }
                    }
                }
                catch
                {}
                finally
                {
                    // Runs after the empty catch above, which drops any exception for this
                    // interface so the loop moves on; the file handle and WinUSB handle are
                    // released for every probed interface, including ones that failed.
                    hubHandle?.Dispose();
                    if (hub != IntPtr.Zero)
                    {
                        WinUsb.WinUsb_Free(hub);
                    }
                }
            }
            return detectedUsbAccessories.ToArray();
        }

        /// <summary>
        ///     This method detects the TabletPc
        /// </summary>
        public static bool TabletPcIsAvailable()
        {
            try
            {
                // Only COMException becomes false; other exceptions from HasDigitizer propagate,
                // also into DetectWellKnownHidDevices.
                return TabletPcHelper.HasDigitizer(false);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return false;
            }
        }

        /// <summary>
        ///     Determines whether a <see cref="SignotecDeviceType" /> is available.
        /// </summary>
        /// <param name="signotecDeviceType">Type of the signotec device.</param>
        /// <returns>
        ///     <c>true</c> if signotec pad is available; otherwise, <c>false</c>.
        /// </returns>
        public static bool SignotecPadIsAvailable(SignotecDeviceType signotecDeviceType)
        {
            // Delegates entirely to the signotec implementation.
            return SignotecDeviceImplementation.SignotecPadIsAvailable(signotecDeviceType);
        }

        /// <summary>
        ///     Detects the Wintab 32 driver.
        /// </summary>
        public static bool WintabDeviceIsAvailable()
        {
            try
            {
                // Unlike TabletPcIsAvailable, any exception here becomes false.
                return WinTabHelper.DeviceAvailable();
            }
            catch
            {
                return false;
            }
        }
    }
}
