/*
 * Provides a test device that replays a signature stored as an embedded XML resource instead of
 * reading hardware. TestDeviceControl only attaches a TestDeviceImplementation to itself. The
 * implementation loads the sample once and flips its Y coordinates, then reports the sample's
 * device properties when a connection opens. When signing starts, it feeds every sample packet to
 * the base class in a single batch from a new thread. Cancel, stop, reset and closing the device
 * do nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Resource;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using System.Reflection;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;

namespace quateza.Sdk.Biometric.Signature.Devices.TestDevice
{
  public class TestDeviceControl : DeviceControl
  {
    public TestDeviceControl(bool capturesBiometricData)
      : base(capturesBiometricData)
    {
      SetImplementation(new TestDeviceImplementation(this));
    }
  }

  public class TestDeviceImplementation : DeviceImplementationEventDriven
  {
    /// <summary>
    /// The sample loaded in the constructor; its packets are changed in place and then serve both
    /// as the source of device properties and as the replay data.
    /// </summary>
    private readonly SignatureDataContainer dummyData;

    public TestDeviceImplementation(DeviceControl deviceControl)
      : base(deviceControl, Size.Empty, false)
    {
      this.dummyData = SignatureDataContainer.FromXmlDocument(SdkResources.GetXml("21086303.bvf"));
      // Each Y becomes the area height minus Y; for example, height 1000 and Y 300 gives 700. This
      // runs once per instance, so each replay uses the already flipped values.
      foreach (var packet in this.dummyData.SignaturePackets)
      {
        // invert Y-axis
        packet.Y = this.dummyData.DeviceInformation.SignatureArea.Size.Height - packet.Y;
      }
    }

    /// <summary>
    /// The unique identifier of the device type.
    /// </summary>
    public override string UniqueDeviceTypeIdentifier
    {
      get { return "QuatezaTestDevice"; }
    }

    /// <summary>
    /// Whether the device is a screen based device.
    /// </summary>
    public override bool IsScreenDevice
    {
      get { return false; }
    }

    /// <summary>
    /// The friendly name of the device.
    /// </summary>
    public override string FriendlyName
    {
      get { return "QuatezaTestDevice"; }
    }

    #region device presentation

    protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
    {
      deviceInformation.General.Name = "Quateza Professional Device [DeviceID=\"QuatezaTestDevice\"]";
      // The reported device version is the version of the assembly that contains this code.
      deviceInformation.General.DeviceVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

      // The location is fixed at the origin, and every other property below is copied from the
      // sample's device information.
      deviceInformation.SignatureArea.Location = new Point(0, 0);
      deviceInformation.SignatureArea.Size = this.dummyData.DeviceInformation.SignatureArea.Size;

      deviceInformation.PhysicalSizeMetricUnit = this.dummyData.DeviceInformation.PhysicalSizeMetricUnit;
      deviceInformation.PhysicalSizeInMetricUnit = this.dummyData.DeviceInformation.PhysicalSizeInMetricUnit;

      deviceInformation.Pressure.Supported = this.dummyData.DeviceInformation.Pressure.Supported;
      deviceInformation.Pressure.AirmovesSupported = this.dummyData.DeviceInformation.Pressure.AirmovesSupported;
      deviceInformation.Pressure.Minimum = this.dummyData.DeviceInformation.Pressure.Minimum;
      deviceInformation.Pressure.Maximum = this.dummyData.DeviceInformation.Pressure.Maximum;

      deviceInformation.Time.Supported = this.dummyData.DeviceInformation.Time.Supported;
      deviceInformation.Time.FixedSamplingRate = this.dummyData.DeviceInformation.Time.FixedSamplingRate;
      deviceInformation.Time.TimeSupportDuringAirmoves = this.dummyData.DeviceInformation.Time.TimeSupportDuringAirmoves;
    }

    protected override void DoConnectionCloseDevice() { }

    #endregion

    #region retrieve data

    protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, System.Collections.Generic.List<RawSignaturePacket> packets, IBinding binding)
    {
      var signatureDataContainer = new SignatureDataContainer();
      signatureDataContainer.DeviceInformation = deviceInformation;
      // No plausibility check runs here; the raw packets are only converted and bundled with the
      // device information and binding.
      signatureDataContainer.SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, false);
      signatureDataContainer.Binding = binding;
      return signatureDataContainer;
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

    protected override void DoPerformReset()
    {
      // nothing to do...
    }

    #endregion

    #region waiting for signing

    protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
    {
      // Replay runs on its own non-background thread, so the start call returns before any packet
      // is delivered.
      var thread = new Thread(InvokeSignatureEvents);
      thread.Start();
    }

    #endregion

    #region waiting for confirmation

    /// <summary>
    /// After a 250 ms pause, copies every sample packet into a raw packet with X, Y, pressure and
    /// the sample time as TimerTime, leaving BulkId and DeviceTime at their defaults.
    /// </summary>
    private void InvokeSignatureEvents()
    {
      Thread.Sleep(250);

      ClickableArea clickedArea;
      var list1 = new List<SignaturePacket>(this.dummyData.SignaturePackets);
      var rawPackets = list1.ConvertAll(b => new RawSignaturePacket { X = b.X, Y = b.Y, Pressure = b.Pressure, TimerTime = b.Time });
      // All packets go to the base class in one call, and any clickable area it reports is
      // ignored.
      this.AddSignaturePacketsEventDriven(rawPackets.ToArray(), out clickedArea);
      // A single refresh with true follows the whole batch, instead of one refresh per packet.
      RefreshDeviceControl(true);
    }

    #endregion
  }
}
