/*
 * Adapts a Tablet PC ink collector, attached to a Windows Forms control, to the event-driven
 * signature device model. The constructor subscribes to the collector's packet event and picks a
 * friendly name from the detected HID devices. DoConnectionOpen connects the collector and fills
 * in DeviceInformation, and the signing and confirmation hooks both start the collector. Each
 * recorded packet becomes a RawSignaturePacket that is handed to the base class. When the base
 * reports a hit on a clickable area, capture stops, the connection is closed on a background
 * thread, and the area's click event then fires. _lastPressure and _signingFinished are shared by
 * the packet events and are reset each time a connection opens.
 */
using System;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

using quateza.Sdk.ImageProcessing.Imaging.Imaging;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice.Native;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using MetricConversion = quateza.Sdk.Utilities.Conversion.MetricConversion;
using MetricUnits = quateza.Sdk.Utilities.Conversion.MetricUnits;
using DisplayInfo = quateza.Sdk.Utilities.DisplayInfo;


namespace quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice
{
  public class TabletPcDeviceImplementation : DeviceImplementationEventDriven
  {
    readonly Control _captureControl;
    readonly TabletPcInkCollector _tabletPcInkCollector;
    /// <summary>
    /// Holds the well-known Tablet PC name until the constructor finds a detected device; it is
    /// returned by FriendlyName and built into the device name.
    /// </summary>
    readonly string _eventSource;

    /// <summary>
    /// Pressure of the previous packet, used to spot a drop from positive to non-positive pressure;
    /// null before the first packet and after a packet with no pressure.
    /// </summary>
    short? _lastPressure = null;
    /// <summary>
    /// Set once a clickable area is hit, so every later packet is ignored until the next
    /// DoConnectionOpen clears it.
    /// </summary>
    bool _signingFinished;

    public TabletPcDeviceImplementation(Control captureControl, DeviceControl deviceControl)
      :base(deviceControl, Size.Empty, true)
    {
      if (captureControl == null)
        throw new ArgumentNullException("captureControl");
      
      if (deviceControl == null)
        throw new ArgumentNullException("deviceControl");

      _captureControl = captureControl;

      _tabletPcInkCollector = new TabletPcInkCollector(false);
      _tabletPcInkCollector.PacketRecorded += new EventHandler<TabletPcInkCollector.TabletPcInkCollectorPacketRecordedEventArgs>(OnPacketRecorded);

      _eventSource = WellKnownDevices.TabletPcFriendlyName;
      // Only the first detected device of Tablet PC type is used; if none is found, the default
      // name is kept.
      foreach (DetectedDevice detectedDevice in DeviceDetector.DetectWellKnownHidDevices())
      {
        if (detectedDevice.WellKnownDevice.GetWellKnownDeviceType() == WellKnownDeviceType.TabletPc)
        {
          _eventSource = detectedDevice.WellKnownDevice.FriendlyName;
          break;
        }
      }
    }

    /// <summary>
    /// The unique identifier of the device type.
    /// </summary>
    public override string UniqueDeviceTypeIdentifier
    {
      get { return "QuatezaTabletPcDevice"; }
    }

    /// <summary>
    /// Whether the device is a screen based device.
    /// </summary>
    public override bool IsScreenDevice
    {
      get { return true; }
    }

    /// <summary>
    /// The friendly name of the device.
    /// </summary>
    public override string FriendlyName
    {
      get { return _eventSource; }
    }

#region device presentation

    protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
    {
      // Clears the per-session state, so a finished flag or pressure left from an earlier session
      // does not affect this one.
      _lastPressure = null;
      _signingFinished = false;

      bool pressureSupported;
      short maxPressure;
      Rectangle bounds;
      string name;
      _tabletPcInkCollector.Connect(_captureControl, out pressureSupported, out maxPressure, out bounds, out name);

      deviceInformation.General.Name = string.Format("Tablet PC (Tablet PC \"{0}\" [{1}])", _eventSource, name);
      deviceInformation.Pressure.Supported = pressureSupported;
      deviceInformation.Pressure.AirmovesSupported = true;
      deviceInformation.Pressure.Minimum = 0;
      deviceInformation.Pressure.Maximum = maxPressure;
      deviceInformation.SignatureArea.Location = bounds.Location;
      deviceInformation.SignatureArea.Size = bounds.Size;
      deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Pixels;
      // The control's pixel size is the fallback physical size, used when the monitor reports no
      // physical dimensions.
      deviceInformation.PhysicalSizeInMetricUnit = new Size(this._captureControl.Width, this._captureControl.Height);
      deviceInformation.Time.Supported = true;
      deviceInformation.Time.FixedSamplingRate = false;
      deviceInformation.Time.TimeSupportDuringAirmoves = true;

      // try to determine physical size...
      DisplayInfo.ResetCache();
      // The cache is cleared just before this, so the lookup reads display data afresh for the
      // screen that holds the control.
      var di = DisplayInfo.FindMatchingDisplayInfo(Screen.FromControl(_captureControl));
      if (di.MonitorInfo != null && di.MonitorInfo.MaxHorizontalImageSizeInCm > 0)
      {
        // Scales the monitor's physical width by the share of the screen the control covers; for
        // example, 40 cm across a 1600 px screen with an 800 px wide control gives 20 cm, stored
        // below as 200 mm.
        double physx = di.MonitorInfo.MaxHorizontalImageSizeInCm * ((double)_captureControl.Width / di.Bounds.Width);
        double physy = di.MonitorInfo.MaxVerticalImageSizeInCm * ((double)_captureControl.Height / di.Bounds.Height);

        // The size is stored in millimeters to keep a finer integer resolution than centimeters.
        deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Millimeters;
        deviceInformation.PhysicalSizeInMetricUnit = new Size(
            (int)(physx * 10.0),
            (int)(physy * 10.0));
      }
    }

    protected override void DoConnectionCloseDevice()
    {
      _tabletPcInkCollector.Disconnect();
    }

#endregion

#region retrieve data

    protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, System.Collections.Generic.List<RawSignaturePacket> packets, IBinding binding)
    {
      // The plausibility check runs only when biometric data is captured; the container is built
      // and returned either way.
      if (this.CapturesBiometricData)
        SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, packets, false);

      return new SignatureDataContainer
               {
                 DeviceInformation = deviceInformation,
                 SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, false),
                 Binding = binding
               };
    }

    #endregion

    #region misc tasks

    protected override void DoPerformCancel()
    {
      // nothing to do...
    }

    protected override void DoPerformStopSigning()
    {
      // nothing to do...
    }

    protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
    {
      // Converts control pixels to signature-area units and rounds half up through Floor(x + 0.5);
      // for example, Left 100 with an area width of 2000 and a control width of 1000 gives 200.
      return new Rectangle(
          (int)Math.Floor(clickableArea.Area.Left * (((float)deviceInformation.SignatureArea.Width) / this._captureControl.Width) + 0.5f),
          (int)Math.Floor(clickableArea.Area.Top * (((float)deviceInformation.SignatureArea.Height) / this._captureControl.Height) + 0.5f),
          (int)Math.Floor(clickableArea.Area.Width * (((float)deviceInformation.SignatureArea.Width) / this._captureControl.Width) + 0.5f),
          (int)Math.Floor(clickableArea.Area.Height * (((float)deviceInformation.SignatureArea.Height) / this._captureControl.Height) + 0.5f));
    }

    protected override void DoPerformReset()
    {
      // nothing to do...
    }

    #endregion

    #region waiting for signing

    protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
    {
      _tabletPcInkCollector.Start();
    }

    #endregion

    #region waiting for confirmation

    protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation)
    {
      // Confirmation uses the same collector start as signing, because clickable areas are
      // detected from the same packet stream.
      _tabletPcInkCollector.Start();
    }

    #endregion

#region packet recorded

    /// <summary>
    /// Converts each collector packet into a raw packet, with missing pressure stored as 0 and time
    /// taken from the host timer instead of the device. Any exception closes the connection and is
    /// reported as a communication error.
    /// </summary>
    void OnPacketRecorded(object sender, TabletPcInkCollector.TabletPcInkCollectorPacketRecordedEventArgs e)
    {
      try
      {
        var packet = new RawSignaturePacket
                       {
                         X = (int)e.X,
                         Y = (int)e.Y,
                         Pressure = e.Pressure ?? 0,
                         BulkId = GetBulkId(),
                         DeviceTime = 0,
                         TimerTime = GetTimestamp()
                       };

        AddPacket(packet);

        // A packet without pressure resets the signature-finished timer.
        if (e.Pressure == null)
          ResetSigFinishTimer();

        // The refresh flag is true when there is no pressure, or when pressure falls from positive
        // to zero or below. For example, last 120 and now 0 gives true, but last null and now 0
        // gives false, because a comparison with null is false.
        RefreshDeviceControl(e.Pressure == null || (_lastPressure > 0 && e.Pressure <= 0));

        // Stored after the refresh, so the next packet compares against this one.
        _lastPressure = e.Pressure;
      }
      catch (Exception ex)
      {
        ConnectionClose();
        OnDeviceCommunicationError(ex);
      }
    }

    private void AddPacket(RawSignaturePacket packet)
    {
      if (this._signingFinished)
        return;

      ClickableArea clickedArea;
      // The base class stores the packet and reports, through clickedArea, whether it hit a
      // clickable area.
      AddSignaturePacketsEventDriven(new[] { packet }, out clickedArea);
      if (clickedArea != null)
      {
        this._signingFinished = true;
        this.DoPerformStopSigning();

        // Closing and the click callback run outside the collector's packet event, and the click
        // still fires if closing throws.
        var thread = new System.Threading.Thread(() =>
        {
          try
          {
            ConnectionClose();
          }
          catch (Exception ex)
          {
            OnDeviceCommunicationError(ex);
          }

          clickedArea.OnClickedEvent();
        }
        );

        // A background thread does not keep the process alive on exit.
        thread.IsBackground = true;
        thread.Start();
      }
    }

#endregion
  }
}
