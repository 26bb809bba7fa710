/*
 * Drives a Topaz sign pad through the shared SigPlusNetLib instance for the base device workflow.
 * DoConnectionOpen activates the tablet and checks its model and serial against the requested
 * type. It subscribes to pen-up events and creates the clickable-area dictionary. Clickable areas
 * are registered as keypad hot spots, and a pen-up that lands on one closes the connection and
 * runs that area's handler. Signing places the signature window in the largest free rectangle
 * around the pad centre. After signing, FinalizeAndCheckSignature reads the stored strokes back
 * from the library and turns them into SDK packets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.TopazDevice.Native;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice
{
	public class TopazSignPadDeviceImplementation : DeviceImplementation
	{
		private readonly Timer _cancelButtonPollTimer;
		private readonly TopazDeviceSpecs _deviceIdentifier;

		public override string UniqueDeviceTypeIdentifier => _deviceIdentifier.UniqueDeviceTypeIdentifier;
		/// <summary>
		/// Reported as false, unlike the ViewSonic devices, which display images and video.
		/// </summary>
		public override bool IsScreenDevice => false;

		public override string FriendlyName => _deviceIdentifier.FriendlyName;

		/// <summary>
		/// Number of tablet points last seen by OnTabletPointsChanged; a value above zero means the
		/// user has started writing, and OnPenUpHandler relies on this.
		/// </summary>
		private int _pollCancelCounter;
		/// <summary>
		/// Maps hot-spot ids given to the library to their areas; it is created in
		/// DoConnectionOpen, so areas can only be mapped after a connection is open.
		/// </summary>
		private Dictionary<short, ClickableArea> _clickableAreaDictionary;

		public TopazSignPadDeviceImplementation(DeviceControl deviceControl, TopazSignPadDeviceType deviceType)
			: base(deviceControl, TopazDeviceSpecs.Get(deviceType).PixelSize, false, ExpectedImageSizeSpec.Exactly)
		{
			_deviceIdentifier = TopazDeviceSpecs.Get(deviceType);
			_cancelButtonPollTimer = new Timer();
		}

		/// <summary>
		/// A missing model or serial number becomes -1 before the match check. The LCD and
		/// signature windows shrink to 1x1 at the origin until signing sets the real area.
		/// </summary>
		protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
		{
			SigPlusNetLib.Instance.SetTabletState(1);

			var tabletModelNumber = SigPlusNetLib.Instance.TabletModelNumber() ?? -1;
			var tabletSerialNumber = SigPlusNetLib.Instance.TabletSerialNumber() ?? -1;

			if (!_deviceIdentifier.IsMatchingDevice(tabletModelNumber, tabletSerialNumber)) {
				throw new ApplicationException($"Connected device (model {tabletModelNumber}, serial {tabletSerialNumber}) did not match " +
					$"required device type {_deviceIdentifier.DeviceType}");
			}

			SigPlusNetLib.Instance.KeyPadClearHotSpotList();
			SigPlusNetLib.Instance.LCDSetWindow(0, 0, 1, 1);
			SigPlusNetLib.Instance.SetSigWindow(1, 0, 0, 1, 1);

			deviceInformation.General.Name = UniqueDeviceTypeIdentifier;

			deviceInformation.Pressure.Minimum = 0;
			deviceInformation.Pressure.Maximum = _deviceIdentifier.MaxPressure;
			deviceInformation.Pressure.Supported = false;
			deviceInformation.Pressure.AirmovesSupported = false;

			deviceInformation.Time.Supported = true;
			deviceInformation.Time.FixedSamplingRate = false;
			deviceInformation.Time.SamplingRatePointsPerSecond = 0;
			deviceInformation.Time.TimeSupportDuringAirmoves = true;

			deviceInformation.SignatureArea.Location = new Point(0, 0);
			deviceInformation.SignatureArea.Size = new Size(
				SigPlusNetLib.Instance.GetTabletLogicalXSize() ?? 0,
				SigPlusNetLib.Instance.GetTabletLogicalYSize() ?? 0
			);
			deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Inches;
			deviceInformation.PhysicalSizeInMetricUnit = _deviceIdentifier.PhysicalSizeInPoints;

			_pollCancelCounter = 0;
			SigPlusNetLib.Instance.PenUp += OnPenUpHandler;
			_cancelButtonPollTimer.Enabled = true;
			_clickableAreaDictionary = new Dictionary<short, ClickableArea>();
		}

		/// <summary>
		/// Stops signing first, which unhooks pen-up and resets the windows, and only then sets the
		/// tablet inactive.
		/// </summary>
		protected override void DoConnectionClose()
		{
			DoPerformStopSigning();
			SigPlusNetLib.Instance.SetTabletState(0);
		}

		/// <summary>
		/// Only the first clicked hot spot is handled. An area that needs signature data is skipped
		/// while signing until at least one point has been counted. The connection is closed before
		/// the area's handler runs, so the handler sees the device already closed. Handler
		/// exceptions are only logged, but library errors go to OnDeviceCommunicationError.
		/// </summary>
		private void OnPenUpHandler(object sender, EventArgs eventArgs)
		{
			try {
				if (State != States.PerformingSigning && State != States.PerformingConfirmation) {
					// pen up event occured, but we are no longer capturing
					return;
				}

				foreach (var kvCA in _clickableAreaDictionary) {
					var clickedKeyIndex = SigPlusNetLib.Instance.KeyPadQueryHotSpot(kvCA.Key) ?? -1;
					if (clickedKeyIndex > 0) {
						if (kvCA.Value.NeedsSignatureData && (State != States.PerformingConfirmation) && _pollCancelCounter <= 0) { 
							continue; 
						}

						ConnectionClose();
						try {
							kvCA.Value.OnClickedEvent();
						}
						catch(Exception e) {
							SdkLogging.Log($"{GetType().FullName}: CancelButtonHandler for clicked area did throw an exception: {e}", null);
						}
						break;
					}
				}
			}
			catch (Exception e) {
				OnDeviceCommunicationError(e);
			}
		}

		/// <summary>
		/// Rebuilds the packet list from the library's stored strokes and drops any packets
		/// gathered during capture. Times are made relative to the first point: raw T values 1000
		/// and 1040 give DeviceTime 0 and 40. Y is flipped with the area height, so a raw Y of 50
		/// on a 200-high area becomes 150.
		/// </summary>
		protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, Types.Binding.IBinding binding)
		{
			var numberOfTabletPoints = SigPlusNetLib.Instance.NumberOfTabletPoints();
			if (numberOfTabletPoints == 0) {
				throw new ApplicationException("Signature point generation failed ");
			}

			packets.Clear();
			RawSignaturePacket lastPacket = null;
			// Set from the first point's T value, or -1 if that value is missing.
			var started = Int32.MinValue;

			var numberOfStrokes = SigPlusNetLib.Instance.GetNumberOfStrokes();
			for (var strokeIndex = 0; strokeIndex < numberOfStrokes; strokeIndex++) {
				var numberOfPointsInStroke = SigPlusNetLib.Instance.GetNumPointsForStroke(strokeIndex);
				for (var pointIndex = 0; pointIndex < numberOfPointsInStroke; pointIndex++) {
					if (lastPacket == null) {
						var time = SigPlusNetLib.Instance.GetPointTValue(strokeIndex, pointIndex);
						started = time ?? -1;
					}

					var packet = new RawSignaturePacket {
						BulkId = (byte) 0,
						DeviceTime = (SigPlusNetLib.Instance.GetPointTValue(strokeIndex, pointIndex) ?? 0) - started,
						TimerTime = 0,

						// this device does not support pressure, but the sdk requires a non-zero pressure value
						Pressure = _deviceIdentifier.MaxPressure,

						X = SigPlusNetLib.Instance.GetPointXValue(strokeIndex, pointIndex) ?? 0,
						Y = deviceInformation.SignatureArea.Height -
							(SigPlusNetLib.Instance.GetPointYValue(strokeIndex, pointIndex) ?? 0)
					};

					lastPacket = packet;
					packets.Add(packet);
				}

				// Adds a zero-pressure copy of the last point so that each stroke ends with a
				// pen-up packet; lastPacket carries over between strokes.
				if (lastPacket != null)
				{
					packets.Add(new RawSignaturePacket
					{
						BulkId = (byte) 0,
						DeviceTime = lastPacket.DeviceTime,
						TimerTime = 0,
						Pressure = 0,
						X = lastPacket.X,
						Y = lastPacket.Y
					});
				}
			}

			// The plausibility check runs only when biometric data is captured, but the conversion
			// below always happens.
			if (CapturesBiometricData) {
				SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, packets, true);
			}
			return new SignatureDataContainer {
				DeviceInformation = deviceInformation,
				SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, true),
				Binding = binding,
			};
		}

		protected override void DoPerformCancel()
		{
			SigPlusNetLib.Instance.ClearTablet();
			SigPlusNetLib.Instance.LCDClear();
		}

		protected override void DoPerformReset()
		{
			DoPerformCancel();
		}

		protected override void DoPerformStopSigning()
		{
			// Reverses the pen-up subscription made in DoConnectionOpen.
			SigPlusNetLib.Instance.PenUp -= new EventHandler(OnPenUpHandler);
			_cancelButtonPollTimer.Enabled = false;
			SigPlusNetLib.Instance.LCDSetWindow(0, 0, 1, 1);
			SigPlusNetLib.Instance.SetSigWindow(1, 0, 0, 1, 1);
		}

		/// <summary>
		/// Ids follow the dictionary count, so they are 0, 1, 2 in the order the areas are mapped.
		/// Each area is registered as a library hot spot using its own coordinates unchanged. The
		/// method returns an empty rectangle instead of a mapped one.
		/// </summary>
		protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
		{
			short newId = (short)_clickableAreaDictionary.Count;
			_clickableAreaDictionary.Add(newId, clickableArea);
			SigPlusNetLib.Instance.KeyPadAddHotSpot(newId, (short)1, (short)clickableArea.Area.X, (short)clickableArea.Area.Y, (short)clickableArea.Area.Width, (short)clickableArea.Area.Height);
			return Rectangle.Empty;
		}

		protected override void DoPerformShowInformation(System.Drawing.Image informationImage)
		{
			// A null image clears the LCD rather than failing.
			if (informationImage == null) {
				SigPlusNetLib.Instance.LCDClear();
				return;
			}
			SigPlusNetLib.Instance.LCDSetPixelDepth(_deviceIdentifier.PixelDepth);
			// The image is copied into a Bitmap that is disposed after sending.
			using (var bitmap = new Bitmap(informationImage)) {
				SigPlusNetLib.Instance.LCDSendGraphic(0, 2, 0, 0, bitmap);
			}
		}

		/// <summary>
		/// Grows a 1x1 square from the pad centre, first left, then up, then right, then down. Each
		/// direction stops at the pad edge or where the strip would touch a clickable area. For
		/// example, on a 320-wide pad the square starts with left 160 and right 161. With no
		/// clickable areas the result covers the whole pad.
		/// </summary>
		private Rectangle FindAvailableSignatureRectangle()
		{
			var left = _deviceIdentifier.PixelSize.Width / 2;
			var right = left + 1;
			var top = _deviceIdentifier.PixelSize.Height / 2;
			var bottom = top + 1;

			while (left - 1 >= 0 && !IsFullRectangleCoveredByClickableArea(left - 1, right, top, bottom)) {
				left = left - 1;
			}

			while (top - 1 >= 0 && !IsFullRectangleCoveredByClickableArea(left, right, top - 1, bottom)) {
				top = top - 1;
			}

			while (right + 1 <= _deviceIdentifier.PixelSize.Width && !IsFullRectangleCoveredByClickableArea(left, right + 1, top, bottom)) {
				right = right + 1;
			}

			while (bottom + 1 <= _deviceIdentifier.PixelSize.Height && !IsFullRectangleCoveredByClickableArea(left, right, top, bottom + 1)) {
				bottom = bottom + 1;
			}

			return new Rectangle(left, top, right - left, bottom - top);
		}

		/// <summary>
		/// Returns true if any clickable area intersects the rectangle, not only if it is fully
		/// covered.
		/// </summary>
		private bool IsFullRectangleCoveredByClickableArea(int left, int right, int top, int bottom)
		{
			var possibleSignatureArea = new Rectangle(left, top, right - left, bottom - top);
			foreach (var kvCA in _clickableAreaDictionary) {
				var ca = kvCA.Value.Area;
				if (ca.IntersectsWith(possibleSignatureArea)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The background image goes to the LCD first. The stored points are cleared before the
		/// signature window is moved to the free rectangle, so capture starts empty.
		/// </summary>
		protected override void DoPerformStartSigningInitialize(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, Types.Binding.IBinding binding, DeviceInformation deviceInformation)
		{
			DoPerformShowInformation(signingBackgroundImage);

			SigPlusNetLib.Instance.SetImagePenWidth(1);
			SigPlusNetLib.Instance.SetDisplayPenWidth(1);

			SigPlusNetLib.Instance.ClearTablet();
			var signatureArea = FindAvailableSignatureRectangle();
			SigPlusNetLib.Instance.LCDSetWindow(signatureArea.Left, signatureArea.Top, signatureArea.Width, signatureArea.Height);
			SigPlusNetLib.Instance.SetSigWindow(1, (short)signatureArea.Left, (short)signatureArea.Top, (short)signatureArea.Width, (short)signatureArea.Height);
			SigPlusNetLib.Instance.SetLCDCaptureMode(2);
		}

		/// <summary>
		/// Unlike signing, this leaves the LCD and signature windows where the last call put them.
		/// </summary>
		protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation)
		{
			DoPerformShowInformation(confirmationImage);
			SigPlusNetLib.Instance.SetImagePenWidth(1);
			SigPlusNetLib.Instance.SetDisplayPenWidth(1);

			SigPlusNetLib.Instance.ClearTablet();
			SigPlusNetLib.Instance.SetLCDCaptureMode(2);
		}

		/// <summary>
		/// Holds the owning implementation and control so that library events can be routed back to
		/// them.
		/// </summary>
		private sealed class TopazEventHandlers
		{
			public TopazSignPadDeviceImplementation implementation;
			public DeviceControl deviceControl;

			internal void OnTabletPointsChanged(object sender, EventArgs e)
			{
				try {
					if (implementation.State != States.PerformingSigning && implementation.State != States.PerformingConfirmation) {
						// we are no longer capturing
						return;
					}

					// sign pad doesn't notify when pen-up - poll for the current number of signature points
					var numberOfPackets = SigPlusNetLib.Instance.NumberOfTabletPoints() ?? 0;
					// Adds one step-over dummy packet for each growth in the library's point
					// count, stamped with the current time, instead of copying the points
					// themselves. Recording the new count lets later calls detect further growth.
					if (numberOfPackets <= implementation._pollCancelCounter) {
						// nothing has changed
						return;
					}

					var stepOverPacket = (RawSignaturePacket)StepOverSignaturePacket.CreateDummyPacket(implementation.GetTimestamp());
					implementation.AddSignaturePackets(new List<RawSignaturePacket> { stepOverPacket }, out _);
					implementation._pollCancelCounter = numberOfPackets;
				}
				catch (Exception ex) {
					implementation.OnDeviceCommunicationError(ex);
				}
			}

			internal void OnBackgroundImageChanged(object sender, EventArgs e)
			{
				try {
					// A failure here is logged and not reported as a communication error.
					SigPlusNetLib.Instance.BackgroundImage = deviceControl.BackgroundImage;
				}
				catch(Exception ex) {
					SdkLogging.Log("failed to set background image", ex);
				}
			}
		}
	}
}
