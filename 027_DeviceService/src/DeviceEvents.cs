using System.Collections.Generic;
using System.Linq;
using log4net;
using quateza.DeviceService.DataTypes.Types;
using quateza.Sdk.Biometric.Signature.Devices.Detector;

/// <summary>
/// Keeps the list of detected pads. It is made on first use and again after a device-change
/// message, so a pad plugged in or out shows in the next detection.
/// </summary>
internal static class DeviceEvents
{
    private static readonly ILog Log = LogManager.GetLogger(typeof(DeviceEvents));
    private static readonly object DetectionLock = new object();
    private static List<KeyValuePair<DetectedDevice_v1, DetectedDevice>> _detectedDevices;

    /// <summary>
    /// A pad is looked up by its HID path, or by its device type when it has none.
    /// </summary>
    public static List<KeyValuePair<DetectedDevice_v1, DetectedDevice>> GetListOfDetectedDevices()
    {
        lock (DetectionLock)
        {
            if (_detectedDevices == null)
            {
                _detectedDevices = DeviceDetector.DetectWellKnownHidDevices()
                    .Select(device => new KeyValuePair<DetectedDevice_v1, DetectedDevice>(new DetectedDevice_v1
                    {
                        FriendlyName = device.WellKnownDevice.FriendlyName,
                        LookupId = device.ConnectionSettings?.HidPath ?? device.WellKnownDevice.UniqueDeviceTypeIdentifier,
                        UniqueDeviceTypeIdentifier = device.WellKnownDevice.UniqueDeviceTypeIdentifier
                    }, device))
                    .Distinct(new DetectedDeviceComparer())
                    .ToList();
                Log.InfoFormat("{0} device(s) detected", _detectedDevices.Count);
            }
            return new List<KeyValuePair<DetectedDevice_v1, DetectedDevice>>(_detectedDevices);
        }
    }

    public static void RaiseDeviceChanged(bool removed)
    {
        Log.InfoFormat(removed ? "A device was removed" : "A device was plugged in");
        lock (DetectionLock)
        {
            _detectedDevices = null;
        }
    }
}
