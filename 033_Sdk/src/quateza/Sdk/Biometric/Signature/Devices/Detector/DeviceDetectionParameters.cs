/*
 * Carries five independent switches for which device kinds a detection run covers: Android devices
 * over USB, HID devices, non-HID USB devices, WinTab and Tablet PC.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
  public class DeviceDetectionParameters
  {
    /// <summary>
    /// These are plain bool fields, so every switch is false on a new instance until it is set.
    /// </summary>
    private bool _detectAndroidDevicesConnectedViaUsb;
    private bool _detectHidDevices;
    private bool _detectNonHidUsbDevices;
    private bool _detectWinTab;
    private bool _detectTabletPc;

    public bool DetectAndroidDevicesConnectedViaUsb
    {
      get { return _detectAndroidDevicesConnectedViaUsb; }
      set { _detectAndroidDevicesConnectedViaUsb = value; }
    }

    public bool DetectHidDevices
    {
      get { return _detectHidDevices; }
      set { _detectHidDevices = value; }
    }

    public bool DetectNonHidUsbDevices
    {
      get { return _detectNonHidUsbDevices; }
      set { _detectNonHidUsbDevices = value; }
    }

    public bool DetectWinTab
    {
      get { return _detectWinTab; }
      set { _detectWinTab = value; }
    }

    public bool DetectTabletPc
    {
      get { return _detectTabletPc; }
      set { _detectTabletPc = value; }
    }
  }
}
