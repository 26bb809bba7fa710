/*
 * Adapts a WinTab pen tablet or pen display to the thread-driven signature capture base class. A
 * constructor picks the device kind and names. DoConnectionOpen then queries the driver for
 * pressure, axes and the output context, and pins the packet buffer. A start method opens the
 * WinTab context from that context description, so the connection must be opened before signing
 * starts. On the capture thread, GetSignaturePacketsFromDevice drains queued packets into raw
 * signature packets: it flips Y for a local tablet, or maps a screen pen into client coordinates
 * scaled by 100, and strokes leaving the control drive the mouse cursor instead.
 * FinalizeAndCheckSignature validates the collected packets with progressively looser checks, and
 * the cancel, stop and close paths release the context.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Native;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.WinTabDevice
{
	public class WinTabDeviceImplementation : DeviceImplementationThreadDriven
	{
		/// <summary>
		/// The signing control: its size defines the screen signature area, and its handle and form
		/// are needed to map pen points into client coordinates.
		/// </summary>
		private readonly Control control;
		/// <summary>
		/// Window handles cached when signing or confirmation starts, so the packet loop passes raw
		/// handles to coordinate conversion instead of reading them from the control.
		/// </summary>
		private IntPtr controlHandle;
		private IntPtr formHandle;
		/// <summary>
		/// Output context description from the driver; it stays at its default until
		/// DoConnectionOpen runs, and its output origin and extents drive every coordinate
		/// conversion.
		/// </summary>
		private WinTabWrapper.LogContext logContext;
		/// <summary>
		/// Sum of the context's output Y origin and Y extent, used to flip screen-mode Y values.
		/// </summary>
		private int outputBottom;
		/// <summary>
		/// Open WinTab context; IntPtr.Zero means none is open, which the topmost and close methods
		/// check before acting.
		/// </summary>
		private IntPtr contextHandle;
		private readonly string deviceName;
		/// <summary>
		/// Physical size supplied by a matched well-known screen device; when set, it replaces the
		/// size computed from the driver's axes.
		/// </summary>
		private readonly Size? overridePhysicalSize;
		/// <summary>
		/// At most this many packets are read per call; WTPacketsGet writes into this array through
		/// the pinned handle below.
		/// </summary>
		private readonly WinTabWrapper.Packet[] packetBuffer = new WinTabWrapper.Packet[42];
		/// <summary>
		/// Pins packetBuffer in DoConnectionOpen so its address stays fixed while native code
		/// writes packets into it.
		/// </summary>
		private GCHandle packetBufferHandle;
		/// <summary>
		/// Driver's maximum pressure; a packet reading exactly one above it is clamped down to it.
		/// </summary>
		private short maximumPressure;
		private readonly bool isScreen;
		private readonly string friendlyName;
		/// <summary>
		/// Set during detection and passed to WinTabGetSigningContext; the explicit constructor
		/// leaves it false.
		/// </summary>
		private readonly bool vendorIdMatches;
		/// <summary>
		/// Signature area shrunk by one unit on each side; screen packets inside it are recorded,
		/// while the others move the cursor.
		/// </summary>
		private Rectangle signatureBounds;
		/// <summary>
		/// Set by each inside screen packet and cleared when a zero-pressure packet is emitted, so
		/// at most one pen-up packet is added per exit from the control.
		/// </summary>
		private bool zeroPressurePacketPending;
		/// <summary>
		/// Position, bulk id and times of the last screen packet inside signatureBounds, reused for
		/// the synthetic pen-up packet; X and Y stay 0 until such a packet arrives.
		/// </summary>
		private int lastInsideX;
		private int lastInsideY;
		private byte lastInsideBulkId;
		private long lastInsideTimerTime;
		private long lastInsideDeviceTime;
		/// <summary>
		/// Tracks whether a synthetic left button press has been sent without a release, so only
		/// one press is sent while pressure stays on outside the control.
		/// </summary>
		private bool mouseButtonDown;


		private const string DefaultDeviceName = "Generic WinTab device";

		/// <summary>
		/// Defaults to a screen device with the generic name, then scans the detected HID devices.
		/// It takes the first WinTab or WinTab screen entry equal to wellKnownDevice, or the first
		/// of either kind when wellKnownDevice is null. If nothing matches, the defaults stay and
		/// deviceName stays null, so DoConnectionOpen asks the driver for the name.
		/// </summary>
		public WinTabDeviceImplementation(DeviceControl deviceControl, WellKnownDevice wellKnownDevice = null) : base(deviceControl, Size.Empty, false, 1, 10)
		{
			if (deviceControl == null)
				throw new ArgumentNullException(nameof(deviceControl));

			this.control = deviceControl;
			friendlyName = DefaultDeviceName;

			logContext = default(WinTabWrapper.LogContext);
			deviceName = null;
			isScreen   = true;

			foreach (DetectedDevice detectedDevice in DeviceDetector.DetectWellKnownHidDevices())
			{
				if (detectedDevice.WellKnownDevice.GetWellKnownDeviceType() == WellKnownDeviceType.WinTab)
				{
					WellKnownWinTabDevice wellKnownWinTabDevice = wellKnownDevice as WellKnownWinTabDevice;
					// If wellKnownDevice is of the other kind, the cast yields null and this entry
					// is skipped.
					if (wellKnownDevice == null || (wellKnownWinTabDevice != null && wellKnownWinTabDevice.Equals(detectedDevice.WellKnownDevice)))
					{
						isScreen        = false;
						friendlyName    = detectedDevice.WellKnownDevice.FriendlyName;
						deviceName      = detectedDevice.WellKnownDevice.FriendlyName;
						vendorIdMatches = true.ToString().Equals(detectedDevice.WellKnownDevice.GetVid(),
													  StringComparison.InvariantCultureIgnoreCase);
						break;
					}
				}
				if (detectedDevice.WellKnownDevice.GetWellKnownDeviceType() == WellKnownDeviceType.WinTabScreen)
				{
					WellKnownWinTabScreenDevice wellKnownWinTabScreenDevice =
						wellKnownDevice as WellKnownWinTabScreenDevice;
					if (wellKnownDevice == null ||
						(wellKnownWinTabScreenDevice != null && wellKnownWinTabScreenDevice.Equals(detectedDevice.WellKnownDevice)))
					{
						isScreen = true;
						friendlyName = detectedDevice.WellKnownDevice.FriendlyName;
						deviceName = detectedDevice.WellKnownDevice.FriendlyName;
						// Only screen entries can supply an override physical size.
						overridePhysicalSize =  (detectedDevice.WellKnownDevice as WellKnownWinTabScreenDevice)?.OverridePhysicalSize;
						vendorIdMatches = true.ToString().Equals(detectedDevice.WellKnownDevice.GetVid(),
													 StringComparison.InvariantCultureIgnoreCase);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Builds a device from explicit settings without detection; a blank name becomes a generic
		/// one chosen by isScreen, and no physical size override is set.
		/// </summary>
		public WinTabDeviceImplementation(DeviceControl deviceControl, bool isScreen, string friendlyName) : base(deviceControl, Size.Empty, false, 1, 10)
		{
			if (deviceControl == null)
				throw new ArgumentNullException(nameof(deviceControl));

			if (string.IsNullOrWhiteSpace(friendlyName))
				friendlyName = isScreen ? "Generic Digitizer" : "Generic Tablet";

			this.control = deviceControl;
			this.friendlyName = friendlyName;

			logContext = default(WinTabWrapper.LogContext);

			deviceName = friendlyName;
			this.isScreen = isScreen;
		}

		public override string UniqueDeviceTypeIdentifier
		{
			get
			{
				if (isScreen)
					return "wintab-tablet-remote";
				return "wintab-tablet-local";
			}
		}

		public override bool IsScreenDevice => isScreen;
		public override string FriendlyName => friendlyName;

		public override string MonitorFriendlyName
		{
			get
			{
				if (!isScreen)
					return base.MonitorFriendlyName;

				// A screen device's monitor name is its friendly name without the first word, e.g.
				// "Pen Display 24" gives "Display 24"; tablets use the base value.
				string[] displayDeviceParts = FriendlyName.Split(' ');

				if (displayDeviceParts.Length <= 1)
					// The device name is too short -- we can't know
					// what the monitor's name is...
					return FriendlyName;

				string[] monitorDisplayDeviceParts = new string[displayDeviceParts.Length - 1];
				Array.Copy(displayDeviceParts, 1, monitorDisplayDeviceParts, 0, displayDeviceParts.Length - 1);
				return string.Join(" ", monitorDisplayDeviceParts);
			}
		}

		[DllImport("user32.dll", EntryPoint = "mouse_event", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		private static extern void MouseEvent(uint dwFlags, uint dx, uint dy, uint dwData, IntPtr dwExtraInfo);

		/// <summary>
		/// Reacts only to the WinTab overlap message for this context: when the obscured bit in
		/// LParam is clear, the context is moved to the top of the overlap order.
		/// </summary>
		public void KeepWintabContextTopMost(Message msg)
		{
			if (contextHandle == IntPtr.Zero)
				return;

			const int WT_CTXOVERLAP = 0x7FF4;
			if (msg.Msg != WT_CTXOVERLAP)
				return;
			if (msg.WParam != contextHandle)
				return;
			const int  CXS_OBSCURED = 4;
			bool bActive = ((msg.LParam.ToInt32() & CXS_OBSCURED) == 0);
			if (bActive)
				this.KeepWintabContextTopMost();
		}

		/// <summary>
		/// Moves the open context to the top of the WinTab overlap order and does nothing while no
		/// context is open.
		/// </summary>
		public void KeepWintabContextTopMost()
		{
			if (contextHandle == IntPtr.Zero)
				return;

			WinTabWrapper.WTOverlap(contextHandle, true);
		}

		/// <summary>
		/// Runs on the capture thread and returns an empty list when nothing was read. It needs
		/// DoConnectionOpen to have pinned the buffer and read the context description, and a start
		/// method to have opened the context.
		/// </summary>
		protected override ICollection<RawSignaturePacket> GetSignaturePacketsFromDevice()
		{
			List<RawSignaturePacket> packets = new List<RawSignaturePacket>();

			// get as many packets as possible up to packetBuffer.Length. 
			// We always want to empty the tablet's wintab buffers for retrieving better samplingrates.
			int totalPacketCount = WinTabWrapper.WTPacketsGet(contextHandle, packetBuffer.Length, packetBufferHandle.AddrOfPinnedObject());

			if (totalPacketCount > 0)
			{
				// all the retrieved packets have the same bulkId
				byte bulkId = GetBulkId(); 

				// all retrieved packets have their timer times e.g. milliseconds since pressure down event is triggered 
				// because it's the same moment when the user is starting signing.
				long timerTimeOfPackets = GetTimestamp();
				for (int i = 0; i < totalPacketCount; i++)
				{
					// Example: with a maximum of 1023, a reading of 1024 becomes 1023, while all
					// other readings pass unchanged.
					short normalPressure = (short)packetBuffer[i].NormalPressure;
					if (normalPressure == maximumPressure + 1)
						normalPressure = maximumPressure;

					// Local tablet: coordinates are made relative to the output origin and Y is
					// flipped against the output extent, e.g. origin 0, extent 10000 and raw Y
					// 2000 give 8000.
					if (!isScreen)
					{
						// local digitizer

						RawSignaturePacket localDevicesSignaturePacket = new RawSignaturePacket
						{
							X = (packetBuffer[i].X - logContext.OutOrgX),
							Y = (logContext.OutExtY - (packetBuffer[i].Y - logContext.OutOrgY)),
							Pressure = normalPressure,
							BulkId = bulkId,
							DeviceTime = packetBuffer[i].Time,
							TimerTime = timerTimeOfPackets
						};
						packets.Add(localDevicesSignaturePacket);
						continue;
					}

					// remote digitizer (drawings are not possible out of the sign component's bounds)

					POINT point = new POINT(packetBuffer[i].X, outputBottom - packetBuffer[i].Y + logContext.OutOrgY);

					// The point built above flips Y through outputBottom, e.g. origin 0 and extent
					// 1080 turn raw Y 100 into 980; if the physical-to-logical transform fails,
					// the packet is dropped.
					if (!User32.TransformPhysicalToLogical(formHandle, ref point)) // translate from tablet computers coordinates to signing system coordinates [MS PDC 2002]
						continue;

					// A copy is converted so that point keeps the logical position, which places
					// the cursor when the pen is outside the control.
					POINT translatedPoint = new POINT(point);

					// translate to client coordinates
					User32.ThreadSavePointToClient(controlHandle, ref translatedPoint);

					// Client coordinates are scaled by 100 to match the signature area, which
					// DoConnectionOpen sets to the control size times 100.
					RawSignaturePacket raiseOnStrokeChangedSignaturePacket = new RawSignaturePacket
					{
						X = translatedPoint.x * 100,
						Y = translatedPoint.y * 100,
						Pressure = normalPressure,
						BulkId = bulkId,
						DeviceTime = packetBuffer[i].Time,
						TimerTime = timerTimeOfPackets
					};

					// packets must not be still outside the components bounds here, 
					// it should never happen, if the user has moved the mouse outside before
					if (signatureBounds.Contains(raiseOnStrokeChangedSignaturePacket.X, raiseOnStrokeChangedSignaturePacket.Y))
					{
						// user has moved the mouse back to the area
						zeroPressurePacketPending = true; // activate for next time user will move outside again
						// An inside packet resets the synthetic button state without sending a
						// release.
						mouseButtonDown = false;
						
						// Remembered for the pen-up packet emitted if the pen later leaves the
						// control.
						lastInsideX = raiseOnStrokeChangedSignaturePacket.X;
						lastInsideY = raiseOnStrokeChangedSignaturePacket.Y;
						lastInsideBulkId = raiseOnStrokeChangedSignaturePacket.BulkId;
						lastInsideTimerTime = raiseOnStrokeChangedSignaturePacket.TimerTime;
						lastInsideDeviceTime = raiseOnStrokeChangedSignaturePacket.DeviceTime;

						packets.Add(raiseOnStrokeChangedSignaturePacket);
					}
					else
					{
						// Outside the control, the packet itself is not recorded; the pen instead
						// moves the real cursor to the logical point and presses or releases the
						// left button.
						Cursor.Position = new Point(point.x, point.y);
						if (raiseOnStrokeChangedSignaturePacket.Pressure > 0)
						{
							// pressure is present ==> user is signing ==> left mouse button down is needed
							if (!mouseButtonDown)
							{
								uint MOUSE_LEFTDOWN = 0x0002;
								MouseEvent(MOUSE_LEFTDOWN, (uint)Cursor.Position.X, (uint)Cursor.Position.Y, 0, IntPtr.Zero);
								mouseButtonDown = true;
							}
						}
						else
						{
							// pressure is missing ==> user lifts pen or wants to air move ==> left mouse button up is needed
							mouseButtonDown = false;

							// A release is sent for every zero-pressure packet outside the
							// control, not only the first.
							uint MOUSE_LEFTUP = 0x0004;
							MouseEvent(MOUSE_LEFTUP, (uint)Cursor.Position.X, (uint)Cursor.Position.Y, 0, IntPtr.Zero);
						}

						// Zero coordinates mean no inside packet has been seen yet, because
						// signatureBounds starts at 1, so no pen-up packet is added in that case.
						if (zeroPressurePacketPending && lastInsideX > 0 && lastInsideY > 0)
						{
							zeroPressurePacketPending = false; // wait till user has sign inside again

							// user is currently signing somewhere outside the control
							// create a 0 pressure packet inside the control that is unique (for windows forms control) for the raiseOnStrokeChanged

							RawSignaturePacket zeroPressurePacket = new RawSignaturePacket
							{
								X = lastInsideX,
								Y = lastInsideY,
								Pressure = 0,
								BulkId = lastInsideBulkId,
								TimerTime = lastInsideTimerTime,
								DeviceTime = lastInsideDeviceTime
							};

							// It repeats the last inside position and times, so the stroke inside
							// the control ends at the point where the pen left.
							packets.Add(zeroPressurePacket);
						}
					}
				}
			}

			// return the empty list in case ntotalPackets < 1
			return packets;
		}

		/// <summary>
		/// Caches the control and form handles and opens the WinTab context with the description
		/// read by DoConnectionOpen; before that runs, logContext still holds its default value.
		/// Throws ApplicationException when the control is not placed on a form.
		/// </summary>
		protected override void DoPerformStartSigningInitializeDeviceBeforeThreadStart(Image signingBackgroundImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
		{
			this.controlHandle = control.Handle;

			Form parent = control.FindForm();
			if (parent == null)
				throw new ApplicationException("Parent has to be a form");

			formHandle = parent.Handle;

			contextHandle = WinTabHelper.WinTabOpenSigningContext(logContext);
		}

		protected override void DoPerformStartSigningInitializeDeviceAfterThreadStart(Image signingBackgroundImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
		{
		}

		protected override void DoInitializeDeviceInThreadStart()
		{
		}

		/// <summary>
		/// Same preparation as the signing start: caches the handles, requires a parent form and
		/// opens the context.
		/// </summary>
		protected override void DoPerformStartWaitingForConfirmationDevice(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds)
		{
			this.controlHandle = control.Handle;

			Form parent = control.FindForm();
			if (parent == null)
				throw new ApplicationException("Parent has to be a form");

			formHandle = parent.Handle;

			contextHandle = WinTabHelper.WinTabOpenSigningContext(logContext);
		}

		/// <summary>
		/// Fills deviceInformation from the driver and prepares the capture state: the pressure
		/// maximum, the output context, outputBottom, signatureBounds and the pinned packet buffer
		/// are all set here. Throws NoDeviceDetectedException when WinTab reports no device.
		/// </summary>
		protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
		{
			if (!WinTabHelper.DeviceAvailable())
				throw new NoDeviceDetectedException();

			// A null or blank configured name falls back to the name the driver reports.
			deviceInformation.General.Name = deviceName != null && deviceName.Trim().Length > 0
												 ? deviceName
												 : WinTabHelper.GetDeviceName();
			deviceInformation.General.DeviceIdentifier = WinTabHelper.GetPnpId() ?? string.Empty;

			ReadZAxisInformation(deviceInformation);

			deviceInformation.Pressure = WinTabHelper.WinTabGetPressure();
			// Stored for the pressure clamp in the packet loop.
			maximumPressure = deviceInformation.Pressure.Maximum;

			Size physicalSizeInMetricUnit;
			// An override taken from detection wins over the size computed from the X and Y axes.
			if (overridePhysicalSize.HasValue)
			{
				physicalSizeInMetricUnit = overridePhysicalSize.Value;
			}
			else
			{
				var physicalWidthAxis = WinTabHelper.WinTabGetXAxis();
				var physicalHeightAxis = WinTabHelper.WinTabGetYAxis();

				int physicalWidthInMetricUnits =
					WinTabHelper.CalculatePhysicalWidthInPoints(physicalWidthAxis);
				int physicalHeightInMetricUnits =
					WinTabHelper.CalculatePhysicalHeightInPoints(physicalHeightAxis);

				physicalSizeInMetricUnit = new Size(
					physicalWidthInMetricUnits,
					physicalHeightInMetricUnits);
			}

			logContext = WinTabHelper.WinTabGetSigningContext(vendorIdMatches);
			// Example: output origin Y 0 and extent 1080 give 1080.
			outputBottom = logContext.OutOrgY + logContext.OutExtY;

			deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Pixels;
			// Screen mode: the signature area is the control size in hundredths of a pixel,
			// matching the packet scaling. The physical size is scaled by the control's share of
			// its display, e.g. width 520 on a 1920-wide display with a 960-wide control gives
			// ceil(520 × 0.5) = 260.
			if (isScreen)
			{
				deviceInformation.SignatureArea.Location = new Point(0, 0);
				deviceInformation.SignatureArea.Size =
					new Size(control.Width * 100, control.Height * 100);

				DisplayInfo.ResetCache(); // prevent outdated display scaling to be used for the rest of the signing process
				DisplayInfo remoteDisplayInfo = DisplayInfo.FindMatchingDisplayInfo(Screen.FromControl(control));

				deviceInformation.PhysicalSizeInMetricUnit = new Size(
					(int)Math.Ceiling(physicalSizeInMetricUnit.Width * ( (double)control.Width / remoteDisplayInfo.Bounds.Width )),
					(int)Math.Ceiling(physicalSizeInMetricUnit.Height * ((double)control.Height / remoteDisplayInfo.Bounds.Height)));
			}
			else
			{
				// Tablet mode: the area is the full output extent, and the whole tablet size is
				// reported.
				deviceInformation.SignatureArea.Location = new Point(0, 0);
				deviceInformation.SignatureArea.Size =
					new Size(
						logContext.OutExtX,
						logContext.OutExtY);

				deviceInformation.PhysicalSizeInMetricUnit = physicalSizeInMetricUnit;
			}

			deviceInformation.Time.Supported                    = true;
			deviceInformation.Time.FixedSamplingRate            = false;
			deviceInformation.Time.TimeSupportDuringAirmoves    = true;

			// Inset by one unit on each side, e.g. a 40000 by 20000 area gives a rectangle at
			// (1,1) sized 39998 by 19998; Rectangle.Contains excludes its right and bottom edges.
			signatureBounds = new Rectangle(new Point(deviceInformation.SignatureArea.Location.X + 1, deviceInformation.SignatureArea.Location.Y + 1),
								new Size(deviceInformation.SignatureArea.Size.Width - 2, deviceInformation.SignatureArea.Size.Height - 2));


			// Pinned so WTPacketsGet can write to a fixed address; this must happen before any
			// packet read.
			packetBufferHandle = GCHandle.Alloc(packetBuffer, GCHandleType.Pinned);
		}

		/// <summary>
		/// Tries three ways to build the result, each only after the previous plausibility check
		/// threw: the timer-corrected packets, then the original packets with the check flag false,
		/// then the original packets rebuilt through strokes. Checks are skipped when
		/// CapturesBiometricData is false, and an exception from the last check reaches the caller.
		/// </summary>
		protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
		{
			ISignatureDataContainer signatureDataContainer;

			try
			{
				// Device times are corrected using the timer times; the fallbacks below work on
				// the uncorrected packets.
				IList<RawSignaturePacket> validatedPackets = SignatureDataProcessing.ResolveWrongDeviceTimeScaleWithTimerTimes(packets);

				if (CapturesBiometricData)
					SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, validatedPackets, true);

				signatureDataContainer = new SignatureDataContainer
				{
					DeviceInformation = deviceInformation,
					SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(validatedPackets, true),
					Binding = binding
				};
			}

			// If strict plausibility checks fail, the checks are repeated with less strict variants.

			catch (SignaturePlausibilityException)
			{
				// 1. Check the plausibility of the original packets plausibility but allow for packets outside the area.
				//    If this succeeds, then we want to use the original packets.
				try
				{
					if (CapturesBiometricData)
						SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, packets, false);

					signatureDataContainer = new SignatureDataContainer
					{
						DeviceInformation = deviceInformation,
						SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, false),
						Binding = binding
					};
				}
				catch (SignaturePlausibilityException)
				{
					// 2. If step 1 fails, the original packets are converted to strokes and back to packets.
					//    We check the plausiblity of this.
					//    If this succeeds, then we want to use the reconstructed packets.
					IList<RawSignaturePacket> reconstructedPackets =
						SignatureDataProcessing.ConvertStrokesToRawSignaturePackets(
							SignatureDataProcessing.ConvertRawSignaturePacketsToStrokes(packets));
					if (CapturesBiometricData)
						SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, reconstructedPackets, false);

					signatureDataContainer = new SignatureDataContainer
					{
						DeviceInformation = deviceInformation,
						SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(reconstructedPackets, false),
						Binding = binding
					};
				}
			}

			return signatureDataContainer;
		}

		/// <summary>
		/// Closing the connection, cancelling and stopping all release the context in the same way.
		/// </summary>
		protected override void DoConnectionCloseDevice()
		{
			if (!contextHandle.Equals(IntPtr.Zero))
				CloseContext();
		}

		protected override void DoPerformCancelDevice()
		{
			if (!contextHandle.Equals(IntPtr.Zero))
				CloseContext();
		}

		protected override void DoPerformStopSigningDevice()
		{
			DoPerformCancelDevice();
		}

		/// <summary>
		/// Screen mode only: scales the control-space area by the ratio of signature area to
		/// control size and rounds half up, e.g. with a 400-pixel control and a 40000-unit area,
		/// left 12 maps to 1200.
		/// </summary>
		protected override Rectangle DoMapClickableAreaToDeviceCoordinates(
			DeviceInformation deviceInformation, ClickableArea clickableArea)
		{
			if (!isScreen)
				throw new NotSupportedException(@"Mapping the areas is not supported when using local devices.");

			int left = (int)Math.Floor((clickableArea.Area.Left * ( (float)deviceInformation.SignatureArea.Width / control.Width ) ) + 0.5f);
			int top = (int)Math.Floor((clickableArea.Area.Top * ((float)deviceInformation.SignatureArea.Height / control.Height)) + 0.5f);
			int width = (int)Math.Floor((clickableArea.Area.Width * ((float)deviceInformation.SignatureArea.Width / control.Width)) + 0.5f);
			int height = (int)Math.Floor((clickableArea.Area.Height * ((float)deviceInformation.SignatureArea.Height / control.Height)) + 0.5f);
			return new Rectangle(left, top, width, height);
		}

		/// <summary>
		/// Reset and information display are not supported for these devices.
		/// </summary>
		protected override void DoPerformReset()
		{
			throw new NotSupportedException();
		}

		protected override void DoPerformShowInformation(Image informationImage)
		{
			throw new NotSupportedException();
		}


		/// <summary>
		/// Safe to call repeatedly: a failed WTClose is only traced, and the handle is cleared
		/// either way, so later calls do nothing.
		/// </summary>
		private void CloseContext()
		{
			if (contextHandle.Equals(IntPtr.Zero))
				return;

			if (!WinTabWrapper.WTClose(contextHandle))
				TraceMethod(@"WinTab", "Failed to close context");

			contextHandle = IntPtr.Zero;
		}

		/// <summary>
		/// Fills the Z axis range when WTInfo returns data; on a zero result,
		/// deviceInformation.zAxis is left unchanged.
		/// </summary>
		private void ReadZAxisInformation(DeviceInformation deviceInformation)
		{
			const uint WTI_DEVICES = 100;

			const uint WTI_DDCTXS_EXT = 14;

			WinTabWrapper.Axis zAxis = new WinTabWrapper.Axis();
			if (WinTabWrapper.WTInfo(WTI_DEVICES, WTI_DDCTXS_EXT, ref zAxis) != 0)
			{
				deviceInformation.zAxis.Supported = true;
				deviceInformation.zAxis.Minimum   = zAxis.Min;
				deviceInformation.zAxis.Maximum   = zAxis.Max;
			}
		}

		/// <summary>
		/// Always allows the signature-finished event to be raised.
		/// </summary>
		protected override bool CanRaiseSigFinish()
		{
			return true;
		}
	}
}
