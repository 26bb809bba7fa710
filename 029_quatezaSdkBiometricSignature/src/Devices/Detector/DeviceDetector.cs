/*
 * Finds attached signature devices and pairs each with a WellKnownDevice descriptor. The core
 * overload of DetectWellKnownHidDevices enumerates HID paths through SetupApi and matches them
 * against WellKnownDevices. It can also add matches from a WinUsb scan of non-HID USB devices,
 * fall back to a generic tablet PC entry when no pen-type device turned up, and append Android
 * accessory devices. The vendor-specific methods go through the WellKnownDevice overload, which
 * runs a full pass and keeps only results with that exact descriptor. The other methods report
 * Ink, WinTab or Signotec availability, or locate Android accessory connections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native;
using quateza.Sdk.Biometric.Signature.Devices.Centerm.Native;
using quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice;
using quateza.Sdk.Biometric.Signature.Devices.SignotecDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice.Native;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Native;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// The device detector provides BasicDevices for well known hid devices.
    /// </summary>
    public static class DeviceDetector
    {
        /// <summary>
        /// Finds the device paths for the signature connection settings of all connected HID devices.
        /// </summary>
        public static string[] RetrieveAllHidPaths()
        {
            // Collects raw paths without matching them against WellKnownDevices, so unknown
            // devices are included too.
            List<string> retVal = new List<string>();
            // The predicate accepts every path, so each connected device SetupApi returns
            // contributes exactly one entry.
            foreach (HidConnectionSettings sett in SetupApi.FindDevicePathsForConnectedDevices(
                                                                        b => true))
            {
                retVal.Add(sett.HidPath);
            }
            return retVal.ToArray();
        }

        /// <summary>
        /// Default used when a caller passes null: the non-HID USB scan is on and the Android
        /// accessory scan is off. The WellKnownDevice overload does not use this and turns both on.
        /// </summary>
        private static readonly DeviceDetectionParameters _ddp = new DeviceDetectionParameters
            {
			     DetectAndroidDevicesConnectedViaUsb = false, 
                 DetectNonHidUsbDevices = true
            };

        /// <summary>
        /// Device interface GUID passed to SetupApi by both Android methods,
        /// DetectAndroidUsbDevices and DetectAndroidUsbDeviceInAccessoryMode.
        /// </summary>
        private static readonly Guid AandroidUsbAccessoryDeviceGuid = new Guid("76AF5845-F058-4402-9423-0C53C44A6EA5");

        /// <summary>
        /// Detects the specified device parameters.
        /// </summary>
        /// <param name="parameters">The device parameters.</param>
        public static DetectedDevice[] DetectWellKnownHidDevices(DeviceDetectionParameters parameters = null)
        {
            // A null argument falls back to the shared static default rather than failing.
            if (parameters == null)
            {
                parameters = _ddp;
            }

            // The finally block logs the exit even when an exception escapes. Only the non-HID USB
            // scan below catches its own errors; failures in the HID, fallback and Android steps
            // reach the caller.
            try
            {
                SdkLogging.Log($"{nameof(DeviceDetector)}.{nameof(DetectWellKnownHidDevices)}: entering: Try to find matching devices of all known configured devices.", null);

                List<DetectedDevice> detectedDevices = new List<DetectedDevice>();

                // Retrieve detected devices
                bool acceptTabletPcFallback = true;
                Predicate<string> acceptDevicePred = (string b) =>
                {
                    // The path is lowered before the checks, so they ignore case; paths the
                    // predicate rejects never reach the matching loop.
                    string lowerPath = b.ToLowerInvariant();
                    if (lowerPath.Contains("") || Regex.IsMatch(lowerPath, ""))
                    {
                        if (!lowerPath.Contains(""))
                        {
                            return lowerPath.Contains("");
                        }
                    }
                    return true;
                };
                HidConnectionSettings[] deviceSettings = SetupApi.FindDevicePathsForConnectedDevices(acceptDevicePred);

                for (int i = 0; i < deviceSettings.Length; i++)
                {
                    HidConnectionSettings curSett = deviceSettings[i];
                    // FindMatchingDevice returns null for paths no descriptor claims; those paths
                    // are skipped.
                    WellKnownDevice wellKnown = WellKnownDevices.FindMatchingDevice(curSett.HidPath);

                    // A descriptor that overrides IsAllowedToBeDetected to return false is dropped
                    // here and in every later pass.
                    if (wellKnown != null && wellKnown.IsAllowedToBeDetected())
                    {
                        detectedDevices.Add(new DetectedDevice(curSett, wellKnown, DetectedDeviceOrigin.Hid));

                        WellKnownDeviceType deviceType = wellKnown.GetWellKnownDeviceType();
                        if (deviceType == WellKnownDeviceType.TabletPc ||
                            deviceType == WellKnownDeviceType.WinTab ||
                            deviceType == WellKnownDeviceType.WinTabScreen)
                        {
                            acceptTabletPcFallback = false;
                        }
                    }
                }    

                // The second count is all accepted HID paths, so the difference is the number of
                // unmatched devices.
                SdkLogging.Log($"{nameof(DeviceDetector)}.{nameof(DetectWellKnownHidDevices)}: Detected '{detectedDevices.Count}' matching devices of '{deviceSettings.Length}' HID devices.", null);

                // Detect non-HID USB-Devices
                if (parameters.DetectNonHidUsbDevices)
                {
                    try
                    {
                        int dCounter = 0;
                        // Matching here uses the PnP device ID instead of a HID path, so
                        // descriptors are tested by the same PID, VID and substring rules against
                        // a different string.
                        IList<USBDeviceInfo> usbDevicesList = WinUsb.GetUsbDevices();
                        foreach (USBDeviceInfo it in usbDevicesList)
                        {
                            WellKnownDevice wellKnown = WellKnownDevices.FindMatchingDevice(it.PnpDeviceID);
                            // Besides the usual check, the descriptor must opt in through
                            // IsAllowedToBeDetectedAsUsbDevice, which is false unless it was
                            // constructed with the flag set.
                            if (wellKnown != null && wellKnown.IsAllowedToBeDetected() && wellKnown.IsAllowedToBeDetectedAsUsbDevice())
                            {
                                dCounter++;
                                // These entries carry null connection settings, because the WinUsb
                                // scan yields no HidConnectionSettings; code that consumes a
                                // DetectedDevice must allow for that when the origin is WinUsb.
                                detectedDevices.Add(new DetectedDevice(null, wellKnown, DetectedDeviceOrigin.WinUsb));

                                WellKnownDeviceType deviceType = wellKnown.GetWellKnownDeviceType();
                                if (deviceType == WellKnownDeviceType.TabletPc ||
                                    deviceType == WellKnownDeviceType.WinTab ||
                                    deviceType == WellKnownDeviceType.WinTabScreen)
                                {
                                    acceptTabletPcFallback = false;
                                }
                            }
                        }

                        SdkLogging.Log($"{nameof(DeviceDetector)}.{nameof(DetectWellKnownHidDevices)}: Detected '{dCounter}' matching devices of '{usbDevicesList.Count}' other USB devices.", null);
                    }
                    catch (Exception e)
                    {
                        SdkLogging.Log($"{typeof(DeviceDetector).FullName}.{nameof(DetectWellKnownHidDevices)}: ERROR: Failed to enumerate non-HID USB devices with stack trace: {e}", null);
                    }
                }

                // Fallback: WacomTabletPC
                if (acceptTabletPcFallback && TabletPcIsAvailable() && WellKnownDevices.GenericTabletPc.IsAllowedToBeDetected())
                {
                    int dCounter = 0;
                    // A fresh SetupApi pass with its own predicate that accepts paths containing
                    // these lowercase markers; the generic tablet PC descriptor is attached
                    // regardless of the device's own PID or VID.
                    HidConnectionSettings[] devSettings = SetupApi.FindDevicePathsForConnectedDevices((string b) =>
                        {
                            if (b.ToLowerInvariant().Contains("_wgssts")) { return true; }
                            if (b.ToLowerInvariant().Contains("_wacom")) { return true; }
                            if (b.ToLowerInvariant().Contains("_winwintab_pressurechgspen"))
                            { return true; }

                            return b.ToLowerInvariant().Contains("wacom");
                        });

                    for (int i = 0; i < devSettings.Length; i++)
                    {
                        HidConnectionSettings curSett = devSettings[i];
                        dCounter++;
                        detectedDevices.Add(new DetectedDevice(curSett, WellKnownDevices.GenericTabletPc,
                                                               DetectedDeviceOrigin.WacomTabletPcFallback));
                        // The loop ends after its first iteration, so at most one fallback entry
                        // is added and dCounter is 0 or 1 even when several paths match.
                        break;
                    }
                    SdkLogging.Log($"{nameof(DeviceDetector)}.{nameof(DetectWellKnownHidDevices)}: Detected '{dCounter}' matching devices of '{devSettings.Length}' other USB-USB devices.", null);
                }

                // Detect USB-Android devices
                if (parameters.DetectAndroidDevicesConnectedViaUsb)
                {
                    // Null entries and entries whose descriptor forbids detection are removed
                    // before adding.
                    List<DetectedDevice> andUsbDevices = DetectAndroidUsbDevices().Where(b => b?.WellKnownDevice != null && b.WellKnownDevice.IsAllowedToBeDetected()).ToList();
                    detectedDevices.AddRange(andUsbDevices);

                    SdkLogging.Log($"{nameof(DeviceDetector)}.{nameof(DetectWellKnownHidDevices)}: Detected '{andUsbDevices.Count}' Android USB devices.", null);
                }

                // The order of the result is HID matches, then non-HID USB matches, then the
                // fallback, then Android devices.
                return detectedDevices.ToArray();
            }
            finally
            {
                SdkLogging.Log($"{nameof(DeviceDetector)}.{nameof(DetectWellKnownHidDevices)}: exiting.", null);
            }
        }

        /// <summary>
        /// Detects the specified wellknown device.
        /// </summary>
        /// <param name="wellKnownDevice">The WellKnownDevice.</param>
        public static DetectedDevice[] DetectWellKnownHidDevices(WellKnownDevice wellKnownDevice)
        {
            List<DetectedDevice> foundDev = new List<DetectedDevice>();

            // Runs a complete pass with both optional scans on, so every call repeats the whole
            // device enumeration.
            DetectedDevice[] allDevs = DetectWellKnownHidDevices(new DeviceDetectionParameters
              {
                 DetectNonHidUsbDevices = true,
                 DetectAndroidDevicesConnectedViaUsb = true
              });

            foreach (var wkd in allDevs)
            {
                // WellKnownDevice has no equality override in view, so this compares references
                // and keeps only entries holding the very same descriptor instance. Android
                // entries are built fresh each pass and so never equal a descriptor passed in from
                // earlier.
                if (wkd.WellKnownDevice == wellKnownDevice)
                {
                    foundDev.Add(wkd);
                }
            }

            return foundDev.ToArray();
        }

        /// <summary>
        /// Detects the specific wacom sign pad device.
        /// </summary>
        /// <param name="wacomSignPadDeviceType">Type of the wacom sign pad device.</param>
        /// <exception cref="NotSupportedException">Exception thrown when not supported.</exception>
        public static DetectedDevice[] DetectWacomSignPadHidDevice(WacomSignPadDeviceType wacomSignPadDeviceType)
        {
            // Each supported model maps to a single descriptor; any other enum value throws
            // NotSupportedException.
            if (wacomSignPadDeviceType == WacomSignPadDeviceType.Stu300)
            {
                return DetectWellKnownHidDevices(WellKnownDevices.WacomStu300);
            }
            else if (wacomSignPadDeviceType == WacomSignPadDeviceType.Stu500)
            {
                return DetectWellKnownHidDevices(WellKnownDevices.WacomStu500);
            }
            else if (wacomSignPadDeviceType == WacomSignPadDeviceType.Stu430)
            {
                return DetectWellKnownHidDevices(WellKnownDevices.WacomStu430);
            }
            else if (wacomSignPadDeviceType == WacomSignPadDeviceType.Stu520)
            {
                return DetectWellKnownHidDevices(WellKnownDevices.WacomStu520);
            }
            else if (wacomSignPadDeviceType == WacomSignPadDeviceType.Stu530)
            {
                return DetectWellKnownHidDevices(WellKnownDevices.WacomStu530);
            }
            else if (wacomSignPadDeviceType == WacomSignPadDeviceType.Stu540)
            {
                return DetectWellKnownHidDevices(WellKnownDevices.WacomStu540);
            }
            else
            {
                throw new NotSupportedException(string.Format("Unexpected device type: {0}", wacomSignPadDeviceType));
            }
        }

        /// <summary>
        /// Detects the specific step over sign pad device.
        /// </summary>
        /// <param name="stepOverSignPadDeviceType">Type of the step over sign pad device.</param>
        /// <exception cref="NotSupportedException">Exception thrown when not supported.</exception>
        public static DetectedDevice[] DetectStepOverSignPadHidDevice(StepOverSignPadDeviceType stepOverSignPadDeviceType)
        {
            // Return array
            List<DetectedDevice> retVal = new List<DetectedDevice>();

            // Some models map to several descriptors and their results are concatenated. Each
            // descriptor costs a full detection pass, so NaturaSignPadStandard2 enumerates all
            // devices four times.
            if (stepOverSignPadDeviceType == StepOverSignPadDeviceType.NaturaSignPadColour)
            {
                retVal.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverColor));
                retVal.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverColorSignificantPad));
            }
            else if (stepOverSignPadDeviceType == StepOverSignPadDeviceType.NaturaSignPadComfort)
            {
                retVal.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverComfort));
                retVal.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverComfortSignificantPad));
            }
            else if (stepOverSignPadDeviceType == StepOverSignPadDeviceType.NaturaSignPadFlawless)
            {
                retVal.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverFlawless));
                retVal.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverFlawlessSignificantPad));
            }
            else if (stepOverSignPadDeviceType == StepOverSignPadDeviceType.NaturaSignPadMobile)
            {
                retVal.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverMobile));
            }
            else if (stepOverSignPadDeviceType == StepOverSignPadDeviceType.NaturaSignPadStandard2)
            {
                retVal.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverStandard2_Firmware_1X));
                retVal.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverStandard2_Firmware_311));
                retVal.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverStandard2_Firmware_311_2));
                retVal.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverStandard2_Firmware_311plus));
            }
            else if (stepOverSignPadDeviceType == StepOverSignPadDeviceType.DuraSignPadBrilliance)
            {
                retVal.AddRange(DetectWellKnownHidDevices(WellKnownDevices.StepOverDuraSignBrilliance));
            }
            else
            {
                // Enum values not handled above throw rather than returning an empty array.
                throw new NotSupportedException(string.Format("Unexpected device type: {0}", stepOverSignPadDeviceType));
            }
            return retVal.ToArray();
        }

        /// <summary>
        /// Detects the specific scriptel tablet device.
        /// </summary>
        /// <param name="deviceType">Type of  device.</param>
        /// <exception cref="NotSupportedException">Exception thrown when not supported.</exception>
        public static DetectedDevice[] DetectScriptelHidDevice(ScriptelDeviceType deviceType)
        {
            // Only St1550 and St1475 are handled; every other value reaches the throw below.
            if (deviceType == ScriptelDeviceType.St1550)
            {
                return DetectWellKnownHidDevices(WellKnownDevices.ScriptelSt1550);
            }
            if (deviceType == ScriptelDeviceType.St1475)
            {
                return DetectWellKnownHidDevices(WellKnownDevices.ScriptelSt1475);
            }
            throw new NotSupportedException(string.Format("Unexpected device type: {0}", deviceType));
        }

        /// <summary>
        /// Retrieves the device information for connected android devices via USB.
        /// </summary>
        public static DetectedDevice[] DetectAndroidUsbDevices()
        {
            List<DetectedDevice> retVal = new List<DetectedDevice>();

            // Every device under the accessory interface GUID is probed; a device that fails any
            // step is skipped, and the rest are still probed.
            foreach (HidConnectionSettings sett in SetupApi.FindDevicePathsForConnectedDevicesForGuid(AandroidUsbAccessoryDeviceGuid,
                                                                            b => true))
            {
                SafeFileHandle hDevice = null;
                IntPtr hWinUsbHandle = IntPtr.Zero;
                // Both handles start unset so the finally block can tell which ones were actually
                // acquired.
                try
                {
                    // First try to retrieve the android accessory ouput/input endpoints.
                    hDevice = Hid.CreateHandleForDeviceAccess(sett.HidPath);
                    // The WinUsb handle from this call is what the accessory protocol request and
                    // the descriptor reads below use.
                    WinUsb.WinUsb_Initialize(hDevice, out hWinUsbHandle);
                    AndroidOpenAccessoryProtocol.AndroidOpenAccessoryProtocolType? andOpsProtoType =
                        AndroidOpenAccessoryProtocol.RequestAndroidOpenAccessoryProtocolType(hWinUsbHandle);
                    // A null protocol type leaves the device out of the result, though its handles
                    // are still released.
                    if (andOpsProtoType != null)
                    {
                        USB_DEVICE_DESCRIPTOR usbDevDscr;
                        uint outByteSize;
                        // Index 0 requests the device descriptor; 0x409 is the US English language
                        // ID used for string descriptor requests.
                        if (WinUsb.WinUsb_GetDescriptor(hWinUsbHandle, 0, out usbDevDscr, out outByteSize, 0x409))
                        {
                            // A string index of 0 means the device provides no such string, so an
                            // empty string is used. If both indices are 0, friendlyName becomes a
                            // single space.
                            string manufacturer = (usbDevDscr.ManufacturerIndex > 0) ? WinUsb.WinUsb_GetDescriptor(hWinUsbHandle, usbDevDscr.ManufacturerIndex, 0x409) : string.Empty;
                            string product = (usbDevDscr.ProductIndex > 0) ? WinUsb.WinUsb_GetDescriptor(hWinUsbHandle, usbDevDscr.ProductIndex, 0x409) : string.Empty;
                            // X4 gives four uppercase hex digits, so a product ID of 0x00AB
                            // becomes "00AB".
                            string sProductID = usbDevDscr.ProductId.ToString("X4");
                            string sVendorID = usbDevDscr.VendorId.ToString("X4");
                            string friendlyName = manufacturer + " " + product;
                            retVal.Add(new DetectedDevice(sett,
                                    new WellKnownAndroidUsbDevice(friendlyName, sProductID, sVendorID), DetectedDeviceOrigin.WinUsb));
                        }
                    }
                }
                catch
                {
                    // Do nothing, just proceed to the next device.
                }
                finally
                {
                    // Both handles are released whether probing succeeded or failed; the WinUsb
                    // handle is freed only if initialization set it.
                    if (hDevice != null)
                    {
                        hDevice.Dispose();
                    }
                    if (hWinUsbHandle != IntPtr.Zero)
                    {
                        WinUsb.WinUsb_Free(hWinUsbHandle);
                    }
                }
            }
            return retVal.ToArray();
        }

        /// <summary>
        /// Checks if the Windows Ink API is available.
        /// </summary>
        public static bool TabletPcIsAvailable()
        {
            try
            {
                // COM and platform failures below are turned into false, so callers see a missing
                // Ink API as no digitizer; other exceptions are not caught.
                return TabletPcHelper.HasDigitizer(false);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return false;
            }
            catch (PlatformNotSupportedException)
            {
                // COM classes can't be created by class id where there is no COM, so no ink either.
                return false;
            }
        }

        /// <summary>
        /// Finds the connection settings of the first Android device that is connected in accessory mode,
        /// or null if there is none.
        /// </summary>
        public static HidConnectionSettings DetectAndroidUsbDeviceInAccessoryMode()
        {
            foreach (HidConnectionSettings sett in SetupApi.FindDevicePathsForConnectedDevicesForGuid(AandroidUsbAccessoryDeviceGuid,
                                                                            b => true))
            {
                // Returns the first path SetupApi enumerates, so when several accessory devices
                // are attached, which one is returned depends on enumeration order.
                return sett;
            }
            return null;
        }

        /// <summary>
        /// Signotecs the pad is available.
        /// </summary>
        /// <returns>Returns true if there is an installed signotec driver, false if not.</returns>
        public static bool SignotecPadIsAvailable(SignotecDeviceType signotecDeviceType)
        {
            // Pure delegation; the availability check itself lives in
            // SignotecDeviceImplementation.
            return SignotecDeviceImplementation.SignotecPadIsAvailable(signotecDeviceType);
        }

        /// <summary>
        /// Wintabs the device is available.
        /// </summary>
        /// <returns>Returns true if there is an installed wintab driver, false if not.</returns>
        public static bool WintabDeviceIsAvailable()
        {
            try
            {
                // Any exception from the WinTab check is reported as the device not being
                // available.
                return WinTabHelper.DeviceAvailable();
            }
            catch
            {
                return false;
            }
        }
    }
}
