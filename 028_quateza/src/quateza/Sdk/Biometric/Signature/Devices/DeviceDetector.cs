namespace quateza.Sdk.Biometric.Signature.Devices
{

  #region namespace imports

  using System;
  using System.Collections.Generic;
  using System.Text.RegularExpressions;

  #region Internal SDK references

  using Signature.Devices;
  using Signature.Devices.Enumerations;
  using Signature.Devices.TabletPcDevice;
  using StepOverSignPadDevice;
  using Signature.Devices.SignotecDevice;
  using Signature.Devices.WacomSignPadDevice;
  using Signature.Types.Connection;
  using Utilities.Native;

  #endregion

  #endregion

  /// <summary>
  /// Used to detect supported device types of different kind
  /// </summary>
  public static class DeviceDetector
  {
    #region static access methods

    #region DetectWellKnownHidDevices

    /// <summary>
    /// This will scan and discover all wellknown types of HID devices.
    /// </summary>
    /// <returns></returns>
    public static DetectedDevice[] DetectWellKnownHidDevices()
    {

      List<DetectedDevice> detectedDeviceList = new List<DetectedDevice>();

      // Paths of the vendor pass this filter only when they carry the sub signature serial number.
      // Paths of every other vendor pass unchecked and are sorted out by FindMatchingDevice below.
      HidConnectionSettings[] devicePaths =
          SetupApi.FindDevicePathsForConnectedDevices(delegate(String devicePath)
          {
            // Inspect found connected device. Devices of the vendor are only accepted with the sub signature serial number.
            return
                (!devicePath.ToLowerInvariant().Contains(WellKnownHidDevices.VENDORID.ToLowerInvariant()) ||
                 devicePath.ToLowerInvariant().Contains(WellKnownHidDevices.SUBSIGNATURESERIALNUMBER.ToLowerInvariant()));
          });

      foreach (HidConnectionSettings devicePath in devicePaths)
      {
        // A null result means the path is not a known model, so it is skipped.
        WellKnownHidDevices matchingDevice = WellKnownHidDevices.FindMatchingDevice(devicePath.HidPath);
        if (matchingDevice != null)
        {
          // Add this device to our output list
          detectedDeviceList.Add(new DetectedDevice(devicePath, matchingDevice));
        }
      }

      // Scan generic Wacom HID devices and find Wacom pen tablet PC display 

      HidConnectionSettings[] genericWacomPaths =
          SetupApi.FindDevicePathsForConnectedDevices(delegate(String devicePath)
          {
            // Inspect found connected device to limit the scan to be faster. Use our devicetype filter.
            return devicePath.ToLowerInvariant().Contains(WellKnownHidDevices.WACOM_GENERIC_VENDOR_ID.ToLowerInvariant());
          });
      // At most one generic Wacom entry is ever added: the loop stops after the first path whether
      // or not a digitizer is present. It is only added when TabletPcIsAvailable reports a
      // digitizer, so TabletPcIsAvailable runs at most once.
      foreach (HidConnectionSettings connectionSettings in genericWacomPaths)
      {
        if (TabletPcIsAvailable() == false) break;
        detectedDeviceList.Add(new DetectedDevice(connectionSettings, WellKnownHidDevices.GenericWacomTabletPc));
        break;
      }

      // Known pad models come first in the result, followed by the optional generic Wacom tablet
      // PC entry. The result is empty, never null, when nothing is found.
      return detectedDeviceList.ToArray();

    }

    /// <summary>
    /// Search for devices by specifying a Well known Hid Device
    /// </summary>
    /// <param name="wellKnownHidDevice"></param>
    /// <returns></returns>
    public static DetectedDevice[] DetectWellKnownHidDevices(WellKnownHidDevices wellKnownHidDevice)
    {
      // Find all Hid based signing devices
      List<DetectedDevice> detectedDevicesList = new List<DetectedDevice>();

      // Every call performs a complete scan of all connected HID devices and then keeps only the
      // entries for the requested device.
      DetectedDevice[] wellKnownHidDeviceList = DetectWellKnownHidDevices();

      // Add each device that matches the desired signing device to a list
      for (int index = 0; index < wellKnownHidDeviceList.Length; index++)
      {
        if (wellKnownHidDeviceList[index].WellKnownHidDevice == wellKnownHidDevice)
        {
          detectedDevicesList.Add(wellKnownHidDeviceList[index]);
        }
      }

      // Return an array of DetectedDevices
      return detectedDevicesList.ToArray();
    }

    /// <summary>
    /// This will scan all available HID devices and filters for the desired
    /// WacomSignPadDeviceType. Another possibility is to directly call the static
    /// method DetectWellKnownHidDevices(WellKnownHidDevices.xyz)
    /// </summary>
    /// <param name="wacomSignPadDeviceType">Filter parameter</param>
    /// <returns></returns>
    public static DetectedDevice[] DetectWacomSignPadHidDevice(WacomSignPadDeviceType wacomSignPadDeviceType)
    {
      if (wacomSignPadDeviceType == WacomSignPadDeviceType.Stu300)
        return DetectWellKnownHidDevices(WellKnownHidDevices.WacomStu300);
      if (wacomSignPadDeviceType == WacomSignPadDeviceType.Stu500)
        return DetectWellKnownHidDevices(WellKnownHidDevices.WacomStu500);
      if (wacomSignPadDeviceType == WacomSignPadDeviceType.Stu500B)
        return DetectWellKnownHidDevices(WellKnownHidDevices.WacomStu500B);
      if (wacomSignPadDeviceType == WacomSignPadDeviceType.Stu520)
        return DetectWellKnownHidDevices(WellKnownHidDevices.WacomStu520);
      // Any Wacom type other than the four listed throws instead of returning an empty array.
      throw new System.NotSupportedException(String.Format(Properties.Resources.UnsupportedHidSignPadType, wacomSignPadDeviceType));
    }

    /// <summary>
    /// This will scan all available HID devices and filters for the desired
    /// StepOverSignPadDeviceType. Another possibility is to directly call the static
    /// method DetectWellKnownHidDevices(WellKnownHidDevices.xyz)
    /// </summary>
    /// <param name="stepOverSignPadDeviceType">Filter parameter</param>
    /// <returns></returns>
    public static DetectedDevice[] DetectStepOverSignPadHidDevice(StepOverSignPadDevice.Types.StepOverSignPadDeviceType stepOverSignPadDeviceType)
    {
      // One StepOver type can map to several well known entries, and the results of all of them
      // are merged. Each DetectWellKnownHidDevices call rescans every device, so the Standard2
      // type costs four full scans.
      List<DetectedDevice> detectedDevicesList = new List<DetectedDevice>();

      if (stepOverSignPadDeviceType == StepOverSignPadDevice.Types.StepOverSignPadDeviceType.NaturaSignPadColour)
      {
        detectedDevicesList.AddRange(DetectWellKnownHidDevices(WellKnownHidDevices.StepOverColor));
        detectedDevicesList.AddRange(DetectWellKnownHidDevices(WellKnownHidDevices.StepOverColorSignificantPad));
      }
      else if (stepOverSignPadDeviceType == StepOverSignPadDevice.Types.StepOverSignPadDeviceType.NaturaSignPadComfort)
      {
        detectedDevicesList.AddRange(DetectWellKnownHidDevices(WellKnownHidDevices.StepOverComfort));
        detectedDevicesList.AddRange(DetectWellKnownHidDevices(WellKnownHidDevices.StepOverComfortSignificantPad));
      }
      else if (stepOverSignPadDeviceType == StepOverSignPadDevice.Types.StepOverSignPadDeviceType.NaturaSignPadFlawless)
      {
        detectedDevicesList.AddRange(DetectWellKnownHidDevices(WellKnownHidDevices.StepOverFlawless));
        detectedDevicesList.AddRange(DetectWellKnownHidDevices(WellKnownHidDevices.StepOverFlawlessSignificantPad));
      }
      else if (stepOverSignPadDeviceType == StepOverSignPadDevice.Types.StepOverSignPadDeviceType.NaturaSignPadMobile)
      {
        detectedDevicesList.AddRange(DetectWellKnownHidDevices(WellKnownHidDevices.StepOverMobile));
      }
      else if (stepOverSignPadDeviceType == StepOverSignPadDevice.Types.StepOverSignPadDeviceType.NaturaSignPadStandard2)
      {
        detectedDevicesList.AddRange(DetectWellKnownHidDevices(WellKnownHidDevices.StepOverStandard2_Firmware_1X));
        detectedDevicesList.AddRange(DetectWellKnownHidDevices(WellKnownHidDevices.StepOverStandard2_Firmware_311));
        detectedDevicesList.AddRange(DetectWellKnownHidDevices(WellKnownHidDevices.StepOverStandard2_Firmware_311_2));
        detectedDevicesList.AddRange(DetectWellKnownHidDevices(WellKnownHidDevices.StepOverStandard2_Firmware_311plus));
      }
      else
      {
        // Types without a mapping throw instead of returning an empty array.
        throw new System.NotSupportedException(String.Format(Properties.Resources.UnsupportedHidSignPadType, stepOverSignPadDeviceType));
      }

      return detectedDevicesList.ToArray();
    }

    #endregion

    #region hid device specific

    #region DetectAllHidEndpoints

    /// <summary>
    /// When multiple endpoints are activated (write is enabled), the HID subsystem creates multiple handles
    /// with different device paths. This will scan all available HID devices and find out all together, which
    /// belong to the same device based on full serial number, portion of the unique identifyer that is not
    /// reserved or used by HID and the manufacturer string. HidConnectionSettings are returned in an array that
    /// contain all endpoint paths of the same detected hid
    /// </summary>
    public static HidConnectionSettings[] DetectAllHidEndpoints(HidConnectionSettings connectionSettings)
    {
      // a list to be returned
      List<HidConnectionSettings> connectionSettingsList = new List<HidConnectionSettings>(new HidConnectionSettings[] { connectionSettings });

      // pattern to detect for serial number
      Regex serialNumberPattern = new Regex(@"&[0-9a-fA-F]{32}");      // (first, match the ampersand and then) match 32 hex digits
      // Requires at least three hex digits followed by an underscore; for a path holding "&1a2b_",
      // portionOfUnique is "&1a2b_", ampersand and underscore included. Both patterns must match,
      // otherwise only the given settings are returned.
      Regex serialNumberWithdDigitsPattern = new Regex(@"&[0-9a-fA-F]{3,}_");      // (first, match the ampersand and then) match at least 3 hex digits and an underscore

      // check the path for a matching serial number
      if (!(
             serialNumberPattern.IsMatch(connectionSettings.HidPath) &&  // the regex for finding the serial number got a match of the whole serial number
             serialNumberWithdDigitsPattern.IsMatch(connectionSettings.HidPath)  // the regex for finding the serial number with the rest of the number got a match too
         ))
      {
        // if nothing matches, return the current settings
        return connectionSettingsList.ToArray();
      }

      // get full serialnumber of the current selected device based on the regex-match.
      string fullSerialNumber = serialNumberPattern.Match(connectionSettings.HidPath).ToString();

      // get non-reserved part of serial number that we are able to use ourselfes. We found out that those numbers seem to be different for each
      // device - still unique. they still my change depening on the hid drivers installed
      string portionOfUnique = serialNumberWithdDigitsPattern.Match(connectionSettings.HidPath).ToString();

      // Only paths containing VENDORID are considered. The input path is excluded so that it
      // appears just once, always as the first element of the result. The serial number and its
      // unique portion must both appear in the lowercased path.
      foreach (HidConnectionSettings devicePath in SetupApi.FindDevicePathsForConnectedDevices(
                        delegate(String devicePathString)
                        {
                          // Inspect found connected device to limit the scan to be faster.
                          return
                                    // device-path contains the manufacturer string
                                    devicePathString.ToLowerInvariant().Contains(WellKnownHidDevices.VENDORID.ToLowerInvariant()) &&
                                    // the device-path must not be equal to the given connection settings device-path
                                    !devicePathString.Equals(connectionSettings.HidPath) &&
                                    // the device-path must contain the full serial number
                                    devicePathString.ToLowerInvariant().Contains(fullSerialNumber) &&
                                    // the device-path must contain the part of the serial number we found out that is probably unique for each device
                                    devicePathString.ToLowerInvariant().Contains(portionOfUnique);
                        }))
      {

        // insert device-path to list
        connectionSettingsList.Add(devicePath);

      }

      // return connectionsettings
      return connectionSettingsList.ToArray();

    }

    #endregion

    #endregion

    #endregion

    #region device specific access methods

    #region device availablity check

    /// <summary>
    /// Use this method to check if the Tablet-PC digitizer is available.
    /// This call will just check, if there seems to be a digitizer connected to the system. It will not
    /// allow to identify what device is connected, or if the connected digitizer can be used for signing.
    /// </summary>
    /// <returns>true if digitizer is available, otherwise false</returns>
    public static bool TabletPcIsAvailable()
    {
      // Only COMException is treated as "no digitizer". Any other exception propagates to the
      // caller.
      try
      {
        return TabletPcDeviceImplementation.HasDigitizer();
      }
      catch (System.Runtime.InteropServices.COMException)
      {
        return false;
      }
    }

    /// <summary>
    /// Used for device access, is the Signotec SDK (External Dll by Signotec) installed?
    /// </summary>
    public static bool SignotecPadIsAvailable(SignotecDevice.SignotecDeviceType signotecDeviceType)
    {
        return SignotecDeviceImplementation.SignotecPadIsAvailable(signotecDeviceType);
    }

    /// <summary>
    /// Reports true only when Wintab states at least one device; any exception thrown by the query
    /// is treated as no Wintab device.
    /// </summary>
    public static bool WintabDeviceIsAvailable()
    {
      try
      {
        uint intresult;
        WintabApi.WTInfo(WintabApi.WTI_INTERFACE, WintabApi.IFC_NDEVICES, out intresult);
        // Zero devices reported means no usable Wintab tablet.
        return intresult != 0;
      }
      catch
      {
        return false;
      }
    }

    #endregion

    #endregion
  }
}
