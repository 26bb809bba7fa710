/*
 * Turns the mouse cursor over a Windows Forms control into raw signature packets for the
 * thread-driven base class. Opening the connection sizes the signature area and the pressure range
 * from the control and caches its window handle. Each call for packets checks whether the cursor
 * lies inside that area and reports its position, with pressure taken from the left button. When
 * the cursor leaves, one zero-pressure packet is sent at the last inside position. Starting
 * signing or confirmation clears that remembered packet.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Native;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using ClickableArea = quateza.Sdk.Biometric.Signature.Types.ClickableArea;

namespace quateza.Sdk.Biometric.Signature.Devices.MouseDevice
{
  /// <summary>
  /// See <see cref="MouseDeviceControl"/>
  /// </summary>
  public class MouseDeviceImplementation : DeviceImplementationThreadDriven
  {
    private readonly Control mCaptureControl;


    private DeviceInformation mDeviceInformation;


    /// <summary>
    /// Last packet taken while the cursor was inside the area; null means the previous poll was
    /// outside or capture has just started.
    /// </summary>
    private RawSignaturePacket mLastPacket;


    /// <summary>
    /// Cached at connection open so that packet polling converts coordinates through User32 with
    /// this handle instead of reading the control.
    /// </summary>
    private System.IntPtr mToUserControlMapping_clientHwnd;


    public MouseDeviceImplementation(Control captureControl, DeviceControl deviceControl):
      base(deviceControl, Size.Empty, false, 1, 10)
    {
      if (captureControl == null) throw new System.ArgumentNullException("captureControl");

      this.mCaptureControl = captureControl;
    }


    #region Properties

    public override string UniqueDeviceTypeIdentifier
    {
      get
      {
        return "ENTWINST_SDK_IDENTIFIER_DEVICE_MOUSE";
      }
    }


    public override bool IsScreenDevice
    {
      get
      {
        return true;
      }
    }


    public override string FriendlyName
    {
      get
      {
        return "ENTWINST_SDK_IDENTIFIER_DEVICE_MOUSE";
      }
    }

    #endregion


    #region Overriden methods

    protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
    {
      deviceInformation.General.Name = "ENTWINST_SDK_IDENTIFIER_DEVICE_MOUSE";
      deviceInformation.SignatureArea.Location = new Point(0, 0);
      // The signature area is the control's size at open time, so later resizes of the control are
      // not reflected here.
      deviceInformation.SignatureArea.Size = new Size(this.mCaptureControl.Size.Width, this.mCaptureControl.Size.Height);
      deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Pixels;
      deviceInformation.PhysicalSizeInMetricUnit = new Size(this.mCaptureControl.Size.Width, this.mCaptureControl.Size.Height);
      deviceInformation.Pressure.Minimum = 0;
      // Range 0 to 1 matches the packets, which only ever carry pressure 0 or 1.
      deviceInformation.Pressure.Maximum = 1;
      deviceInformation.Time.Supported = true;
      deviceInformation.Time.FixedSamplingRate = false;
      deviceInformation.Time.TimeSupportDuringAirmoves = true;

      mDeviceInformation = deviceInformation;

      mToUserControlMapping_clientHwnd = mCaptureControl.Handle;
    }


    protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
    {
      if (CapturesBiometricData)
      {
        // The plausibility check runs only when biometric data is captured.
        SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, packets, false);
      }
      return new SignatureDataContainer()
      {
        DeviceInformation = deviceInformation,
        SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, false),
        Binding = binding
      };
    }


    protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
    {
      int top, width, height;

      // Floor(v * scale + 0.5) rounds halves up: left 15 with signature width 200 and control
      // width 400 gives 7.5 + 0.5, so 8. The scale is 1 while the control keeps its size from
      // connection open.
      int left = (int) System.Math.Floor(clickableArea.Area.Left * ((float) deviceInformation.SignatureArea.Width / mCaptureControl.Width) + 0.5f);

      top = (int) System.Math.Floor(clickableArea.Area.Top * ((float) deviceInformation.SignatureArea.Height / mCaptureControl.Height) + 0.5f);

      width = (int) System.Math.Floor(clickableArea.Area.Width * ((float) deviceInformation.SignatureArea.Width / mCaptureControl.Width) + 0.5f);

      height = (int) System.Math.Floor(clickableArea.Area.Height * ((float) deviceInformation.SignatureArea.Height / mCaptureControl.Height) + 0.5f);

      return new Rectangle(left, top, width, height);
    }


    protected override ICollection<RawSignaturePacket> GetSignaturePacketsFromDevice()
    {
      var packetsReceived = new List<RawSignaturePacket>();

      // The rectangle starts at the control's client origin in screen coordinates and spans the
      // signature area. For example, with the origin at (100,50) and the cursor at (130,70), the
      // packet gets X=30, Y=20. Contains excludes the right and bottom edges.
      var clientRect = new Rectangle(User32.ThreadSavePointToScreen(mToUserControlMapping_clientHwnd, new Point(0, 0)), mDeviceInformation.SignatureArea.Size);
      var mousePosition = System.Windows.Forms.Cursor.Position;
      if (clientRect.Contains(mousePosition))
      {
        mLastPacket = new RawSignaturePacket()
        {
          BulkId = GetBulkId(),
          DeviceTime = 0,
          Pressure = System.Windows.Forms.Control.MouseButtons == MouseButtons.Left ? (short) 1 : (short) 0,
          TimerTime = GetTimestamp(),
          X = mousePosition.X - clientRect.X,
          Y = mousePosition.Y - clientRect.Y
        };

        packetsReceived.Add(mLastPacket);
      }
      else
      {
        // Emits a single lift packet at the last inside position. mLastPacket is then cleared, so
        // later outside polls add nothing until the cursor re-enters.
        if (mLastPacket != null)
        {
          packetsReceived.Add(new RawSignaturePacket()
          {
            BulkId = GetBulkId(),
            DeviceTime = 0,
            Pressure = 0,
            TimerTime = GetTimestamp(),
            X = mLastPacket.X,
            Y = mLastPacket.Y
          });
        }

        mLastPacket = null;
      }

      return packetsReceived;
    }


    protected override void DoPerformStartSigningInitializeDeviceBeforeThreadStart(Image signingBackgroundImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
    {
      // Clearing here prevents a stale position from the previous capture from producing a lift
      // packet in the new one.
      mLastPacket = null;
    }


    protected override void DoPerformStartSigningInitializeDeviceAfterThreadStart(Image signingBackgroundImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
    {
    }


    protected override void DoInitializeDeviceInThreadStart()
    {
    }


    protected override void DoPerformStartWaitingForConfirmationDevice(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds)
    {
      // Cleared for the same reason before confirmation input begins.
      mLastPacket = null;
    }


    protected override void DoConnectionCloseDevice()
    {
    }


    protected override void DoPerformCancelDevice()
    {
    }


    protected override void DoPerformStopSigningDevice()
    {
    }


    protected override bool CanRaiseSigFinish()
    {
      return true;
    }


    protected override void DoPerformReset()
    {
    }


    protected override void DoPerformShowInformation(Image informationImage)
    {
    }

    #endregion
  }
}
