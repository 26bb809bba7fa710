/*
 * Finds attached signature input devices and returns them as DetectedDevice entries tagged with
 * the route that found them. DetectWellKnownDevices does the work under one lock: it filters HID
 * interface paths and WinUSB devices through a shared path predicate and matches each against
 * WellKnownDevices. It then tries a Wacom TabletPc HID fallback, Android accessory devices, and
 * finally a generic TabletPc or WinTab screen entry. A local flag, seeded from DetectTabletPc, is
 * cleared when a TabletPc or WinTab type turns up, and it alone gates that last step. The
 * vendor-specific Detect methods filter full detection runs down to chosen WellKnownDevices
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Win32.SafeHandles;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native;
using quateza.Sdk.Biometric.Signature.Devices.SignotecDevice;
using quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice.Native;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Native;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    public static class DeviceDetector
    {
        /// <summary>
        /// Taken by DetectWellKnownDevices, so concurrent detection runs, and their start and end
        /// log lines, never interleave.
        /// </summary>
        private static readonly object SyncObject = new object();

        /// <summary>
        /// Used whenever DetectWellKnownDevices gets null: every route except Android USB detection
        /// is enabled.
        /// </summary>
        private static readonly DeviceDetectionParameters DefaultDeviceDetectionParameters =
            new DeviceDetectionParameters
            {
                DetectAndroidDevicesConnectedViaUsb = false,
                DetectHidDevices = true,
                DetectNonHidUsbDevices = true,
                DetectWinTab = true,
                DetectTabletPc = true
            };

        /// <summary>
        /// Device interface class that DetectAndroidUsbDevices enumerates; every interface path
        /// under it is probed.
        /// </summary>
        private static readonly Guid UsbOpenAccessoryGuid = Guid.ParseExact("26B5AFC3-B686-4835-84E6-A3EC1A3AEDEA", "D");

        /// <summary>
        /// Returns the HidPath of every interface SetupApi reports, using an accept-all predicate
        /// so nothing is filtered; the array is empty when nothing is found.
        /// </summary>
        public static string[] RetrieveAllHidPaths()
        {
            var result = new List<string>();
            foreach (var hidConnectionSettings in SetupApi.FindDevicePathsForConnectedDevices(_ => true))
            {
                result.Add(hidConnectionSettings.HidPath);
            }
            return result.ToArray();
        }

        /// <summary>Detects all well known devices using the given detection parameters. Hot-Plugging devices is supported.</summary>
        /// <param name="deviceDetectionParameters">The device detection parameters.</param>
        /// <returns>All detected devices.</returns>
        public static DetectedDevice[] DetectWellKnownDevices(DeviceDetectionParameters deviceDetectionParameters = null)
        {
            // A null argument selects the shared defaults; a supplied object is used as it is, so
            // flags it leaves unset are not taken from the defaults.
            if (deviceDetectionParameters == null)
            {
                deviceDetectionParameters = DefaultDeviceDetectionParameters;
            }
            // Declared outside the lock so the final ToArray can read it after the lock is
            // released.
            List<DetectedDevice> detectedDevices = null;
            bool checkForTabletPc;
            lock (SyncObject)
            {
                SdkLogging.Log("Start Device detection.", null);
                try
                {
                    // Shared by the HID and WinUSB routes. A path that contains the first
                    // looked-up token or matches the looked-up pattern is kept only if it also
                    // contains the third or the fourth looked-up token; every other path passes.
                    // The Contains checks run on the lowercased path, so only lowercase text in
                    // those tokens can match.
                    var wellKnownDevicePathFilterPredicate = new Predicate<string>(e =>
                    {
                        var pathLower = e.ToLowerInvariant();
                        if (pathLower.Contains(StringLookup.GetString(-1542814606)) || Regex.IsMatch(pathLower, StringLookup.GetString(-1542814596)))
                        {
                            if (!pathLower.Contains(StringLookup.GetString(-1542814643)))
                            {
                                return pathLower.Contains(StringLookup.GetString(-1542814631));
                            }
                        }
                        return true;
                    });
                    detectedDevices = new List<DetectedDevice>();
                    // Cleared below once a TabletPc, WinTab or WinTabScreen device is found or the
                    // Wacom fallback adds one, which skips the generic step at the end. If
                    // DetectTabletPc is false, that step never runs, so no generic WinTab screen
                    // is reported even when DetectWinTab is true.
                    checkForTabletPc = deviceDetectionParameters.DetectTabletPc;

                    // Device detection via HID
                    if (deviceDetectionParameters.DetectHidDevices)
                    {
                        // Each route has its own catch, so a failure here is logged, entries
                        // already added stay, and the WinUSB route still runs.
                        try
                        {
                            var hidConnectionSettingsForAllCandidates =
                                SetupApi.FindDevicePathsForConnectedDevices(wellKnownDevicePathFilterPredicate);

                            foreach (var hidConnectionSettings in hidConnectionSettingsForAllCandidates)
                            {
                                // Matching uses the full HID path; a path with no matching entry,
                                // or whose entry is not allowed to be detected, is skipped.
                                var matchingWellKnownDevice = WellKnownDevices.FindMatchingDevice(hidConnectionSettings.HidPath);
                                if ((matchingWellKnownDevice != null) && (matchingWellKnownDevice.IsAllowedToBeDetected()))
                                {
                                    var wellKnownDeviceType = matchingWellKnownDevice.GetWellKnownDeviceType();
                                    // Only WinTab, WinTabScreen and TabletPc types are filtered by
                                    // the parameters; all other types pass.
                                    if (IsDeviceTypeAllowedToBeDetected(wellKnownDeviceType, deviceDetectionParameters))
                                    {
                                        detectedDevices.Add(new DetectedDevice(hidConnectionSettings, matchingWellKnownDevice, DetectedDeviceOrigin.Hid));
                                        if ((wellKnownDeviceType == WellKnownDeviceType.TabletPc) || (wellKnownDeviceType == WellKnownDeviceType.WinTab) || (wellKnownDeviceType == WellKnownDeviceType.WinTabScreen))
                                        {
                                            checkForTabletPc = false;
                                        }
                                    }
                                }
                            }
                            // The first number is the whole list so far, which here holds only HID
                            // entries; the second is how many paths passed the shared predicate.
                            SdkLogging.Log(string.Format("Counted {0} HID Device(s) of {1} HID Device(s) in total matching expected devices.", detectedDevices.Count, hidConnectionSettingsForAllCandidates.Length), null);
                        }
                        catch (Exception e)
                        {
                            SdkLogging.Log("Failed to detect Devices via HID.", e);
                        }
                    }

                    // Device detection via WinUSB
                    if (deviceDetectionParameters.DetectNonHidUsbDevices)
                    {
                        try
                        {
                            // Counted on its own because detectedDevices already holds the HID
                            // results.
                            int numberOfDevices = 0;
                            var winUsbDevices = WinUsb.GetUsbDevices();
                            // Null entries are dropped before the predicate reads PnpDeviceID; the
                            // same path filter as the HID route is applied to the PnP ID.
                            foreach (var winUsbDevice in winUsbDevices.Where(_ => _ != null && wellKnownDevicePathFilterPredicate(_.PnpDeviceID)))
                            {
                                var matchingWellKnownDevice = WellKnownDevices.FindMatchingDevice(winUsbDevice.PnpDeviceID);
                                // WinUSB matches need IsAllowedToBeDetectedAsUsbDevice on top of
                                // the conditions the HID route checks.
                                if ((matchingWellKnownDevice != null) && (matchingWellKnownDevice.IsAllowedToBeDetected()) && (matchingWellKnownDevice.IsAllowedToBeDetectedAsUsbDevice()))
                                {
                                    var wellKnownDeviceType = matchingWellKnownDevice.GetWellKnownDeviceType();
                                    if (IsDeviceTypeAllowedToBeDetected(wellKnownDeviceType, deviceDetectionParameters))
                                    {
                                        numberOfDevices++;
                                        // WinUSB entries carry no HID connection settings, so
                                        // users of the result get null there.
                                        detectedDevices.Add(new DetectedDevice(null, matchingWellKnownDevice, DetectedDeviceOrigin.WinUsb));
                                        if ((wellKnownDeviceType == WellKnownDeviceType.TabletPc) || (wellKnownDeviceType == WellKnownDeviceType.WinTab) || (wellKnownDeviceType == WellKnownDeviceType.WinTabScreen))
                                        {
                                            checkForTabletPc = false;
                                        }
                                    }
                                }
                            }
                            SdkLogging.Log(string.Format("Counted {0} WinUSB Device(s) of {1} WinUSB Device(s) in total matching expected devices.",
                                            numberOfDevices, winUsbDevices.Count), null);
                        }
                        catch (Exception e)
                        {
                            SdkLogging.Log("Failed to detect Devices via WinUSB.", e);
                        }
                    }

                    // Wacom TabletPc Fallback Detection
                    if (checkForTabletPc && deviceDetectionParameters.DetectTabletPc && TabletPcIsAvailable() && WellKnownDevices.GenericTabletPc.IsAllowedToBeDetected())
                    {
                        // Runs only when no TabletPc or WinTab type was found above, a digitizer
                        // is reported and the generic TabletPc entry may be detected. It sits in
                        // no catch, so an exception here reaches the caller after the end log
                        // line.
                        var numberOfDevices = 0;
                        // Accepts HID paths whose lowercased form contains wacom, penabled, mouse
                        // or hid#class.
                        var allHidConnectionSettingsForTabletPcDevice = SetupApi.FindDevicePathsForConnectedDevices(e => e.ToLowerInvariant().Contains("wacom") || e.ToLowerInvariant().Contains("penabled") || e.ToLowerInvariant().Contains("mouse") || e.ToLowerInvariant().Contains("hid#class"));
                        // Only the first accepted path is used: the break leaves numberOfDevices
                        // at 0 or 1, and clearing the flag skips the generic step. If no path is
                        // accepted, the flag stays set and the last step can still add a
                        // GenericTabletPc entry.
                        foreach (var hidConnectionSettings in allHidConnectionSettingsForTabletPcDevice)
                        {
                            numberOfDevices++;
                            checkForTabletPc = false;
                            detectedDevices.Add(new DetectedDevice(hidConnectionSettings, WellKnownDevices.GenericTabletPc, DetectedDeviceOrigin.WacomTabletPcFallback));
                            break;
                        }
                        // The second number counts every path the fallback predicate accepted, not
                        // only the one used.
                        SdkLogging.Log(string.Format("Counted {0} Wacom TabletPc Device(s) of {1} WinUSB Device(s) in total matching expected devices for Wacom TabletPc Fallback.", numberOfDevices, allHidConnectionSettingsForTabletPcDevice.Length), null);
                    }

                    if (deviceDetectionParameters.DetectAndroidDevicesConnectedViaUsb)
                    {
                        // Android entries come from a separate GUID scan, are filtered only by
                        // IsAllowedToBeDetected and not by the type rules, never clear the
                        // TabletPc flag, and this block has no catch.
                        var androidUsbDevices = DetectAndroidUsbDevices().Where(_ => _ != null && _.WellKnownDevice.IsAllowedToBeDetected()).ToList();
                        detectedDevices.AddRange(androidUsbDevices);
                        SdkLogging.Log(string.Format("Counted {0} Android Usb Devices(s).", androidUsbDevices.Count), null);
                    }

                    // according to WintabDN it is dangerous to combine WinTab with Runtime, therefore we avoid its detection here if we found either a real device or a Wacom TabletPc Fallback
                    if (checkForTabletPc)
                    {
                        SdkLogging.Log("No polling device found yet! Checking for Wintab or Generic TabletPc.", null);

                        try
                        {
                            // TabletPc wins over WinTab: the WinTab check runs only when TabletPc
                            // detection is off or no digitizer is reported. Exceptions from either
                            // check or from reading the name are logged and leave the list as it
                            // is.
                            if (deviceDetectionParameters.DetectTabletPc && TabletPcIsAvailable())
                            {
                                detectedDevices.Add(new DetectedDevice(null, WellKnownDevices.GenericTabletPc, DetectedDeviceOrigin.GenericTabletPc));
                            }
                            else if (deviceDetectionParameters.DetectWinTab && WintabDeviceIsAvailable())
                            {
                                var deviceName = WinTabHelper.GetDeviceName();
                                // A null or empty name adds no entry even though WinTab reported a
                                // device.
                                if (!string.IsNullOrEmpty(deviceName))
                                {
                                    // Built anew on each run from the reported name, with the
                                    // other three constructor arguments null.
                                    var wellKnownWinTabScreenDevice = new WellKnownWinTabScreenDevice(null, null, null, deviceName) { };
                                    detectedDevices.Add(new DetectedDevice(null, wellKnownWinTabScreenDevice, DetectedDeviceOrigin.GenericWinTabScreen));
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            SdkLogging.Log("Failed to test for Generic input Devices.", e);
                        }
                    }
                }
                finally
                {
                    // Runs even when a route throws, so every start log line gets a matching end
                    // line.
                    SdkLogging.Log("End Device detection.", null);
                }
            }
            return detectedDevices.ToArray();
        }

        /// <summary>Detects a specific well known devices using the given detection parameters. Hot-Plugging devices is supported.</summary>
        /// <param name="wellKnownDevice">The well known device to be detected.</param>
        /// <param name="deviceDetectionParameters">The device detection parameters.</param>
        /// <returns>All detected devices which are identified as the given well known device.</returns>
        public static DetectedDevice[] DetectWellKnownDevices(WellKnownDevice wellKnownDevice, DeviceDetectionParameters deviceDetectionParameters = null)
        {
            // Runs a full detection with the given parameters, null meaning the defaults, and
            // keeps only entries whose WellKnownDevice equals the argument under ==.
            return DetectWellKnownDevices(deviceDetectionParameters).Where(_ => _.WellKnownDevice == wellKnownDevice).ToArray();
        }

        /// <summary>Detects all devices of the given detection type, proprietary HID device access will be performed.</summary>
        /// <param name="wacomSignPadDeviceType">The Wacom PC device type to be detected.</param>
        /// <returns>All detected devices which match the given detection parameters.</returns>
        public static DetectedDevice[] DetectWacomSignPadHidDevice(WacomSignPadDeviceType wacomSignPadDeviceType)
        {
            // Only DetectHidDevices is set here; the other flags keep whatever defaults
            // DeviceDetectionParameters gives them, and the WinUSB, fallback and Android steps
            // follow those.
            var deviceDetectionParameters = new DeviceDetectionParameters
            {
                DetectHidDevices = true
            };

            switch (wacomSignPadDeviceType)
            {
                case WacomSignPadDeviceType.Stu300:
                    return DetectWellKnownDevices(WellKnownDevices.WacomStu300, deviceDetectionParameters);
                case WacomSignPadDeviceType.Stu500:
                    return DetectWellKnownDevices(WellKnownDevices.WacomStu500, deviceDetectionParameters);
                case WacomSignPadDeviceType.Stu430:
                    return DetectWellKnownDevices(WellKnownDevices.WacomStu430, deviceDetectionParameters);
                case WacomSignPadDeviceType.Stu520:
                    return DetectWellKnownDevices(WellKnownDevices.WacomStu520, deviceDetectionParameters);
                case WacomSignPadDeviceType.Stu530:
                    return DetectWellKnownDevices(WellKnownDevices.WacomStu530, deviceDetectionParameters);
                case WacomSignPadDeviceType.Stu540:
                    return DetectWellKnownDevices(WellKnownDevices.WacomStu540, deviceDetectionParameters);
            }
            // Reached for any value without a case above, including values outside the defined
            // enum members.
            throw new NotSupportedException(string.Format("The device type {0} is not supported.", wacomSignPadDeviceType));
        }

        /// <summary>Detects all devices of the given detection type, proprietary HID device access will be performed.</summary>
        /// <param name="stepOverSignPadDeviceType">The StepOver device type to be detected.</param>
        /// <returns>All detected devices which match the given detection parameters.</returns>
        public static DetectedDevice[] DetectStepOverSignPadHidDevice(quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types.StepOverSignPadDeviceType stepOverSignPadDeviceType)
        {
            // Some models map to several WellKnownDevices entries, and each entry costs a complete
            // detection run, so Standard2 does four scans; results are appended in call order.
            var result = new List<DetectedDevice>();
            var deviceDetectionParameters = new DeviceDetectionParameters
            {
                DetectHidDevices = true
            };

            switch (stepOverSignPadDeviceType)
            {
                case quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types.StepOverSignPadDeviceType.NaturaSignPadColour:
                    result.AddRange(DetectWellKnownDevices(WellKnownDevices.StepOverColor, deviceDetectionParameters));
                    result.AddRange(DetectWellKnownDevices(WellKnownDevices.StepOverColorSignificantPad, deviceDetectionParameters));
                    break;
                case quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types.StepOverSignPadDeviceType.NaturaSignPadComfort:
                    result.AddRange(DetectWellKnownDevices(WellKnownDevices.StepOverComfort, deviceDetectionParameters));
                    result.AddRange(DetectWellKnownDevices(WellKnownDevices.StepOverComfortSignificantPad, deviceDetectionParameters));
                    break;
                case quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types.StepOverSignPadDeviceType.NaturaSignPadFlawless:
                    result.AddRange(DetectWellKnownDevices(WellKnownDevices.StepOverFlawless, deviceDetectionParameters));
                    result.AddRange(DetectWellKnownDevices(WellKnownDevices.StepOverFlawlessSignificantPad, deviceDetectionParameters));
                    break;
                case quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types.StepOverSignPadDeviceType.NaturaSignPadMobile:
                    result.AddRange(DetectWellKnownDevices(WellKnownDevices.StepOverMobile, deviceDetectionParameters));
                    break;
                case quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types.StepOverSignPadDeviceType.NaturaSignPadStandard2:
                    result.AddRange(DetectWellKnownDevices(WellKnownDevices.StepOverStandard2_Firmware_1X, deviceDetectionParameters));
                    result.AddRange(DetectWellKnownDevices(WellKnownDevices.StepOverStandard2_Firmware_311, deviceDetectionParameters));
                    result.AddRange(DetectWellKnownDevices(WellKnownDevices.StepOverStandard2_Firmware_311_2, deviceDetectionParameters));
                    result.AddRange(DetectWellKnownDevices(WellKnownDevices.StepOverStandard2_Firmware_311plus, deviceDetectionParameters));
                    break;
                case quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types.StepOverSignPadDeviceType.DuraSignPadBrilliance:
                    result.AddRange(DetectWellKnownDevices(WellKnownDevices.StepOverDuraSignBrilliance, deviceDetectionParameters));
                    break;
                default:
                    throw new NotSupportedException(string.Format("The device type {0} is not supported.", stepOverSignPadDeviceType));
            }

            return result.ToArray();
        }

        /// <summary>Detects all devices of the given detection type, proprietary HID device access will be performed.</summary>
        /// <param name="deviceType">The Scriptel device type to be detected.</param>
        /// <returns>All detected devices which match the given detection parameters.</returns>
        public static DetectedDevice[] DetectScriptelHidDevice(ScriptelDevice.ScriptelDeviceType deviceType)
        {
            // Same pattern as the Wacom method: one full run filtered to the matching entry, and
            // an exception for any other type.
            var deviceDetectionParameters = new DeviceDetectionParameters
            {
                DetectHidDevices = true
            };

            switch (deviceType)
            {
                case ScriptelDevice.ScriptelDeviceType.St1550:
                    return DetectWellKnownDevices(WellKnownDevices.ScriptelSt1550, deviceDetectionParameters);
                case ScriptelDevice.ScriptelDeviceType.St1475:
                    return DetectWellKnownDevices(WellKnownDevices.ScriptelSt1475, deviceDetectionParameters);
            }

            throw new NotSupportedException(string.Format("The device type {0} is not supported.", deviceType));
        }

        /// <summary>
        /// Probes every interface of the accessory GUID over WinUSB and reports those that answer
        /// the accessory protocol request, naming each from its USB string descriptors. A device
        /// that throws at any step is skipped silently and the scan goes on.
        /// </summary>
        public static DetectedDevice[] DetectAndroidUsbDevices()
        {
            var result = new List<DetectedDevice>();
            var filterGuid = UsbOpenAccessoryGuid;
            // The accept-all predicate leaves the GUID as the only filter.
            foreach (var hidConnectionSettings in SetupApi.FindDevicePathsForConnectedDevicesForGuid(filterGuid, _ => true))
            {
                SafeFileHandle deviceHandle = null;
                IntPtr interfaceHandle = IntPtr.Zero;
                try
                {
                    deviceHandle = Hid.CreateHandleForDeviceAccess(hidConnectionSettings.HidPath); // we need to dispose the handle manually

                    WinUsb.WinUsb_Initialize(deviceHandle, out interfaceHandle); // we need to free the handle manually!
                    // A null answer means no accessory protocol was identified, and the device is
                    // left out.
                    var androidOpenAccessoryProtocol = AndroidOpenAccessoryProtocol.RequestAndroidOpenAccessoryProtocolType(interfaceHandle);
                    if (androidOpenAccessoryProtocol != null)
                    {
                        uint lengthTransferred;
                        USB_DEVICE_DESCRIPTOR deviceDescriptor;
                        // Index 0 with language ID 0x0409 reads the device descriptor; if that
                        // read fails, the device is skipped.
                        if (WinUsb.WinUsb_GetDescriptor(interfaceHandle, 0, out deviceDescriptor, out lengthTransferred, 0x0409))
                        {
                            // A string index of 0 means the device has no such string, so an empty
                            // string is used without a second request.
                            var manufacturerString = deviceDescriptor.ManufacturerIndex > 0 ? WinUsb.WinUsb_GetDescriptor(interfaceHandle, deviceDescriptor.ManufacturerIndex, 0x0409) : string.Empty;
                            var productString = deviceDescriptor.ProductIndex > 0 ? WinUsb.WinUsb_GetDescriptor(interfaceHandle, deviceDescriptor.ProductIndex, 0x0409) : string.Empty;
                            // Hex with no prefix or padding: 0x18D1 gives 18D1, while 0x00A5 would
                            // give A5.
                            var vendorId = deviceDescriptor.VendorId.ToString("X");
                            var productId = deviceDescriptor.ProductId.ToString("X");

                            // The name is the manufacturer, a semicolon, the product and a
                            // looked-up suffix; with manufacturer M and product P it starts M;P,
                            // and with neither string it starts with the semicolon.
                            result.Add(
                                new DetectedDevice(
                                    hidConnectionSettings,
                                    new WellKnownAndroidUsbDevice(manufacturerString + ";" + productString + StringLookup.GetString(-1542807804), productId, vendorId),
                                    DetectedDeviceOrigin.WinUsb)
                                );
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    // Runs for every probed device, failed ones included, disposing the file
                    // handle and, if initialization produced one, freeing the WinUSB interface
                    // handle.
                    deviceHandle?.Dispose();
                    if (interfaceHandle != IntPtr.Zero)
                    {
                        WinUsb.WinUsb_Free(interfaceHandle);
                    }

                }
            }
            return result.ToArray();
        }

        public static bool TabletPcIsAvailable()
        {
            bool tabletPcIsAvailable;
            try
            {
                // A COMException from the digitizer query counts as no TabletPc; other exception
                // types reach the caller.
                tabletPcIsAvailable = TabletPcHelper.HasDigitizer(false);
            }
            catch (COMException)
            {
                tabletPcIsAvailable = false;
            }
            return tabletPcIsAvailable;
        }

        public static bool SignotecPadIsAvailable(SignotecDeviceType signotecDeviceType)
        {
            // Delegates entirely to SignotecDeviceImplementation for the given type.
            return SignotecDeviceImplementation.SignotecPadIsAvailable(signotecDeviceType);
        }

        public static bool WintabDeviceIsAvailable()
        {
            bool tabletPcIsAvailable;
            try
            {
                // Unlike TabletPcIsAvailable, every exception here counts as unavailable.
                tabletPcIsAvailable = WinTabHelper.DeviceAvailable();
            }
            catch
            {
                tabletPcIsAvailable = false;
            }
            return tabletPcIsAvailable;
        }

        private static bool IsDeviceTypeAllowedToBeDetected(WellKnownDeviceType wellKnownDeviceType, DeviceDetectionParameters deviceDetectionParameters)
        {
            // WinTab and WinTabScreen follow DetectWinTab and TabletPc follows DetectTabletPc;
            // every other type is allowed whatever the HID or WinUSB flags say.
            switch (wellKnownDeviceType)
            {
                case WellKnownDeviceType.WinTab:
                case WellKnownDeviceType.WinTabScreen:
                    return deviceDetectionParameters.DetectWinTab;
                case WellKnownDeviceType.TabletPc:
                    return deviceDetectionParameters.DetectTabletPc;
                default:
                    return true;
            }
        }
    }
}
