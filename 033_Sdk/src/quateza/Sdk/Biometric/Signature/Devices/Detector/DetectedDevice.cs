/*
 * Wraps one detected signature device: its HID connection settings, its well-known device entry
 * and where it was found. CreateDeviceControl asks the well-known device for a control and then
 * gives it a realtime renderer based on the control's kind. GetUid and SetUid open a short-lived
 * connection chosen by device family, read or write the identifier, and close it in a finally
 * block. Families that are not listed get NotSupportedException.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
  using System;
  using System.Globalization;
  using System.Windows.Forms;
  using Centerm.Native;
  using StepOverSignPadDevice;
  using StepOverSignPadDevice.Types;
  using Rendering.CubicSpline.BezierSpline;
  using Rendering.Simple;
  using Rendering.StepOver;
  using Types.Connection;
  using WacomSignPadDevice;
  using AndroidUsbDevice;

  public class DetectedDevice
  {
    /// <summary>
    /// All three values are fixed at construction and are not checked for null.
    /// </summary>
    private readonly HidConnectionSettings _connectionSettings;
    private readonly WellKnownDevice _wellKnownDevice;
    private readonly DetectedDeviceOrigin _origin;

    public DetectedDevice(HidConnectionSettings connectionSettings, WellKnownDevice wellKnownDevice, 
      DetectedDeviceOrigin detectedDeviceOrigin)
    {
      _connectionSettings = connectionSettings;
      _wellKnownDevice = wellKnownDevice;
      _origin = detectedDeviceOrigin;
    }

    public HidConnectionSettings ConnectionSettings
    {
      get { return _connectionSettings; }
    }

    public WellKnownDevice WellKnownDevice
    {
      get { return _wellKnownDevice; }
    }

    public DetectedDeviceOrigin Origin
    {
      get { return _origin; }
    }

    public DeviceControl CreateDeviceControl(Form parentForm)
    {
      var createdDeviceControl = WellKnownDevice.CreateDeviceControl(parentForm);

      // Wacom controls get the settings only when there are some, so a null here leaves the
      // control's value as it was created.
      if (ConnectionSettings != null)
      {
        if (createdDeviceControl is WacomSignPadDeviceControl)
        {
          createdDeviceControl.ConnectionSettings = ConnectionSettings;
        }
      }

      // StepOver controls are not given ConnectionSettings here. They only get the StepOver bitmap
      // renderer.
      if (createdDeviceControl is StepOverSignPadDeviceControl)
      {
        createdDeviceControl.RealtimeSignatureRenderer = new StepOverBitmapRealtimeSignatureRenderer(System.Drawing.Color.DarkBlue);
      }
      else if (createdDeviceControl.IsScreenDevice || createdDeviceControl is AndroidUsbDeviceControl)
      {
        // Screen and Android USB controls take ConnectionSettings even when it is null.
        createdDeviceControl.ConnectionSettings = ConnectionSettings;
        createdDeviceControl.RealtimeSignatureRenderer = new PrettyLineRealtimeSignatureRenderer(System.Drawing.Color.DarkBlue);
      }
      else
      {
        // Every other control draws with the Bezier spline renderer.
        createdDeviceControl.RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(System.Drawing.Color.DarkBlue);
      }
      
      return createdDeviceControl;
    }

    public string GetUid()
    {
      string deviceUid = null;

      if (WellKnownDevice == WellKnownDevices.StepOverColor
        || WellKnownDevice == WellKnownDevices.StepOverColorSignificantPad
        || WellKnownDevice == WellKnownDevices.StepOverComfortSignificantPad
        || WellKnownDevice == WellKnownDevices.StepOverFlawlessSignificantPad
        || WellKnownDevice == WellKnownDevices.StepOverMobile
        || WellKnownDevice == WellKnownDevices.StepOverStandard2_Firmware_1X
        || WellKnownDevice == WellKnownDevices.StepOverStandard2_Firmware_311
        || WellKnownDevice == WellKnownDevices.StepOverStandard2_Firmware_311_2
        || WellKnownDevice == WellKnownDevices.StepOverStandard2_Firmware_311plus)
      {
        // Every listed StepOver model is opened as the NaturaSignPadColour type to read its USB
        // serial number.
        var standardSignPaDevice = new StepOverSignPadHidDevice(StepOverSignPadDeviceType.NaturaSignPadColour);

        // Open runs before the try, so the CloseConnections call in the finally runs only once
        // opening has succeeded.
        standardSignPaDevice.Open(ConnectionSettings);
        try
        {
          deviceUid = standardSignPaDevice.ReadUsbSerialNumber();
        }
        finally
        {
          standardSignPaDevice.CloseConnections();
        }
      }
      else if (WellKnownDevice == WellKnownDevices.WacomStu300 ||
        WellKnownDevice == WellKnownDevices.WacomStu500 ||
        WellKnownDevice == WellKnownDevices.WacomStu520 ||
        WellKnownDevice == WellKnownDevices.WacomStu430 ||
        WellKnownDevice == WellKnownDevices.WacomStu530 ||
        WellKnownDevice == WellKnownDevices.WacomStu540)
      {
        // All listed STU models share one Stu500-typed connection. The uid is a 32-bit unsigned
        // value formatted with invariant culture, so 305419896 becomes "305419896".
        var wacomSignPadDevice = new StuDeviceConnection(WacomSignPadDeviceType.Stu500);

        wacomSignPadDevice.OpenConnection(ConnectionSettings);

        try
        {
          deviceUid = wacomSignPadDevice.ReadUInt32().ToString(CultureInfo.InvariantCulture);
        }
        finally
        {
          wacomSignPadDevice.Close();
        }
      }
      else
      {
        throw new NotSupportedException();
      }
      
      return deviceUid;
    }

    public void SetUid(string uid)
    {
      // Only Wacom STU models can be written. StepOver models, which GetUid can read, throw
      // NotSupportedException here.
      if (WellKnownDevice == WellKnownDevices.WacomStu300 ||
        WellKnownDevice == WellKnownDevices.WacomStu500 ||
        WellKnownDevice == WellKnownDevices.WacomStu520 ||
        WellKnownDevice == WellKnownDevices.WacomStu430 ||
        WellKnownDevice == WellKnownDevices.WacomStu530 ||
        WellKnownDevice == WellKnownDevices.WacomStu540)
      {
        var wacomSignPadDevice = new StuDeviceConnection(WacomSignPadDeviceType.Stu500);

        wacomSignPadDevice.OpenConnection(ConnectionSettings);
        try
        {
          // UInt32.Parse throws on non-numeric text or on values above 4294967295. In that case
          // nothing is written, and the finally still closes the connection.
          wacomSignPadDevice.WriteUInt32(UInt32.Parse(uid));
        }
        finally
        {
          wacomSignPadDevice.Close();
        }
      }
      else
      {
        throw new NotSupportedException();
      }
    }
  }
}
