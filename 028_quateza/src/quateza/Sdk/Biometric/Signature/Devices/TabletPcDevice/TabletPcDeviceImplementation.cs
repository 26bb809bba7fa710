/*
 * Captures signatures from a Windows pen or touch screen. A TabletPcInkCollector is attached to a
 * WinForms control, and each recorded point goes to the event-driven base class as a raw packet.
 * The constructor wires the collector's PacketRecorded event and picks a display name,
 * DoConnectionOpen connects the collector and fills in DeviceInformation, and the two start
 * methods begin collection. Points flow from inkCollector_PacketRecorded through
 * AddRawSignaturePacket into AddSignaturePacketsEventDriven. When a clicked area is reported, the
 * session ends by closing the connection on a background thread and then raising that area's click
 * event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using static System.Convert;
using static System.Math;

using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice.Native;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice
{
	public class TabletPcDeviceImplementation : DeviceImplementationEventDriven
	{
		private readonly Control captureControl;
		private readonly TabletPcInkCollector inkCollector;

		private readonly string deviceName;

		/// <summary>
		/// Pressure of the previous packet. It is null before the first packet of a connection and
		/// after any packet that arrived without pressure.
		/// </summary>
		private short? lastPressure;
		/// <summary>
		/// Set once a clicked area is hit. From then on AddRawSignaturePacket drops every packet
		/// until the next DoConnectionOpen clears it.
		/// </summary>
		private bool signatureFinished;

		public TabletPcDeviceImplementation(Control captureControl, DeviceControl deviceControl) : base(deviceControl, Size.Empty, true)
		{
			if (captureControl == null)
			{
				throw new ArgumentNullException(nameof(captureControl));
			}

			if (deviceControl == null)
			{
				throw new ArgumentNullException(nameof(deviceControl));
			}

			this.captureControl = captureControl;
			this.inkCollector = new TabletPcInkCollector(false);

			this.inkCollector.PacketRecorded += this.inkCollector_PacketRecorded;

			// Fallback name, replaced below by the friendly name of the first detected HID device
			// classified as a Tablet PC, if there is one.
			this.deviceName = WellKnownDevices.TabletPcFriendlyName;

			foreach (var detectedDevice in DeviceDetector.DetectWellKnownHidDevices(null))
			{
				if (detectedDevice.WellKnownDevice.GetWellKnownDeviceType() == WellKnownDeviceType.TabletPc)
				{
					this.deviceName = detectedDevice.WellKnownDevice.FriendlyName;
					break;
				}
			}
		}

		public override string UniqueDeviceTypeIdentifier => "M1_WIN8_TABLET_DEVICE";

		public override bool IsScreenDevice => true;

		public override string FriendlyName
		{
			get { return this.deviceName; }
		}

		protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
		{
			// Cleared on every open so that a new connection starts with no previous pressure and
			// accepts packets again.
			this.lastPressure = null;
			this.signatureFinished = false;

			this.inkCollector.Connect(this.captureControl, out var supportsPressure, out var maxPressure, out var signatureArea, out var statusText);

			deviceInformation.General.Name = "TabletPC Device using driver namespace \"" + this.deviceName + "\" (" + statusText + ")";

			deviceInformation.Pressure.Supported = supportsPressure;
			deviceInformation.Pressure.AirmovesSupported = true;
			deviceInformation.Pressure.Minimum = 0;
			deviceInformation.Pressure.Maximum = maxPressure;
			deviceInformation.SignatureArea.Location = signatureArea.Location;
			deviceInformation.SignatureArea.Size = signatureArea.Size;
			deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Pixels;
			// By default the physical size is the capture control's size in pixels. It is replaced
			// below by a size in points when the monitor reports its image size in centimetres.
			deviceInformation.PhysicalSizeInMetricUnit = new Size(this.captureControl.Width, this.captureControl.Height);

			deviceInformation.Time.Supported = true;
			deviceInformation.Time.FixedSamplingRate = false;
			deviceInformation.Time.TimeSupportDuringAirmoves = true;

			DisplayInfo.ResetCache();

			// Looks up the display of the screen that contains the capture control.
			var displayInfo = DisplayInfo.FindMatchingDisplayInfo(Screen.FromControl(this.captureControl));

			if(displayInfo.MonitorInfo != null)
			{
				// Only the horizontal size is tested, yet the vertical size is scaled and used in
				// the same branch.
				if(displayInfo.MonitorInfo.MaxHorizontalImageSizeInCm > 0)
				{
					// The image size gives us the maximum number of cm that are supported. But the monitor can be scaled from this value below.
					// So we correct this with the actual resolution that is different from the monitor max resolution by this monitor scale factor.
					// For example: If max size in cm is 40 cm and the max resolution is 800x600 but the current resolution is 400x300 then the actual
					// size is only 20x15 as only half of the monitor resolution is used.

					var maxHorizontalSizeInInCm = displayInfo.MonitorInfo.MaxHorizontalImageSizeInCm * (this.captureControl.Width / (double)displayInfo.Bounds.Width);
					var maxVerticalSizeInCm = displayInfo.MonitorInfo.MaxVerticalImageSizeInCm * (this.captureControl.Height / (double)displayInfo.Bounds.Height);

					deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Points;
					// Centimetres times 10 give millimetres, which are converted to PDF units and
					// truncated to int. In the example above, 20 cm becomes 200 mm before
					// conversion.
					deviceInformation.PhysicalSizeInMetricUnit = new Size(
						(int)MetricConversion.ToPdfUnits(maxHorizontalSizeInInCm * 10.0, MetricUnits.Millimeters),
						(int)MetricConversion.ToPdfUnits(maxVerticalSizeInCm * 10.0, MetricUnits.Millimeters));
				}
			}
		}

		protected override void DoConnectionCloseDevice()
		{
			this.inkCollector.Disconnect();
		}

		protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
		{
			if(this.CapturesBiometricData)
			{
				// Just do some signature checks (if biometric capturing is requested)
				SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, packets, false);
			}

			var signatureDataContainer = new SignatureDataContainer()
			{
				DeviceInformation = deviceInformation,
				SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, false),
				Binding = binding
			};

			return signatureDataContainer;
		}

		protected override void DoPerformCancel()
		{
		}

		protected override void DoPerformStopSigning()
		{
		}

		/// <summary>
		/// Scales the area from control pixels into signature-area coordinates and rounds half up
		/// with Floor(v + 0.5). For example, with a signature area 250 wide on a control 500 wide,
		/// the scale is 0.5, so Left 13 maps to Floor(7.0) = 7 and Width 25 maps to Floor(13.0) =
		/// 13.
		/// </summary>
		protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
		{
			var x = (int)Floor((clickableArea.Area.Left * ((float)deviceInformation.SignatureArea.Width / this.captureControl.Width)) + 0.5f);
			var y = (int)Floor((clickableArea.Area.Top * ((float)deviceInformation.SignatureArea.Height / this.captureControl.Height)) + 0.5f);

			var width = (int)Floor((clickableArea.Area.Width * ((float)deviceInformation.SignatureArea.Width / this.captureControl.Width)) + 0.5f);
			var height = (int)Floor((clickableArea.Area.Height * ((float)deviceInformation.SignatureArea.Height / this.captureControl.Height)) + 0.5f);

			return new Rectangle(x, y, width, height);
		}

		protected override void DoPerformReset()
		{
		}

		protected override void DoPerformShowInformation(Image informationImage)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Only starts the collector. The timeouts passed by ref are left unchanged.
		/// </summary>
		protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds,
			IBinding binding, DeviceInformation deviceInformation)
		{
			this.inkCollector.Start();
		}

		/// <summary>
		/// Confirmation input uses the same collector start, so it arrives through the same
		/// PacketRecorded path as signing.
		/// </summary>
		protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation)
		{
			this.inkCollector.Start();
		}

		/// <summary>
		/// Turns each collector point into a raw packet, using pressure 0 when none is reported and
		/// the base class's bulk id and timestamp. It also drives the signature-finished timer and
		/// the control refresh from pressure changes.
		/// </summary>
		private void inkCollector_PacketRecorded(object sender, TabletPcInkCollector.TabletPcInkCollectorPacketRecordedEventArgs e)
		{
			try
			{
				var thisRawSignaturePacket = new RawSignaturePacket()
				{
					X = (int)e.X,
					Y = (int)e.Y,
					Pressure = e.Pressure ?? 0,
					BulkId = this.GetBulkId(),
					DeviceTime = 0, //Tablet PC doesn't report a device time
					TimerTime = this.GetTimestamp()
				};

				this.AddRawSignaturePacket(thisRawSignaturePacket);

				// The timer is reset on the first packet after a connection opens and on every
				// packet reported without pressure.
				if (e.Pressure == null || this.lastPressure == null)
				{
					this.ResetSigFinishTimer();
				}

				// Refresh controls after pressure change (if required)
				this.RefreshDeviceControl((e.Pressure == null) || ((this.lastPressure > 0) && (e.Pressure <= 0)));

				// Stored only after the refresh check, so that check compares against the previous
				// packet. For example, last 120 then current 0 forces a refresh, while current 0
				// after 0 does not.
				this.lastPressure = e.Pressure;
			}
			catch (Exception ex)
			{
				// Any failure while handling a packet closes the connection first and then reports
				// the error.
				this.ConnectionClose();
				this.OnDeviceCommunicationError(ex);
			}
		}

		/// <summary>
		/// Forwards a single packet to the base class. If the base reports that the packet hit a
		/// clickable area, the session is finished so that later packets are ignored.
		/// </summary>
		private void AddRawSignaturePacket(RawSignaturePacket packet)
		{
			if (this.signatureFinished)
			{
				return;
			}

			this.AddSignaturePacketsEventDriven(new[] { packet }, out var clickedArea);

			if (clickedArea != null)
			{
				this.signatureFinished = true;
				this.DoPerformStopSigning();

				// Closing and the click callback run on a background thread, not inside the
				// PacketRecorded handler that called this method.
				new System.Threading.Thread(delegate ()
				{
					try
					{
						this.ConnectionClose();
					}
					catch (Exception ex)
					{
						this.OnDeviceCommunicationError(ex);
					}
					// Raised even when closing failed, after that error has been reported.
					clickedArea.OnClickedEvent();
				})
				{ IsBackground = true }.Start();
			}
		}
	}
}
