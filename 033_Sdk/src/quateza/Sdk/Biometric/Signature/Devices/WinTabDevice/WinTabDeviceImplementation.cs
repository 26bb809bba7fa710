/*
 * Captures pen signatures from a WinTab tablet or pen display and turns its packets into signature
 * packets for the thread-driven base class. A constructor fixes the device kind and name.
 * DoConnectionOpen then reads pressure, axes and the signing context, sets the signature area and
 * pins the packet buffer. The start methods open a WinTab context on the control's window with
 * that signing context. The base class polls GetSignaturePacketsFromDevice, which reads packets
 * into the pinned buffer and maps them to control or tablet units, and cancel or stop close the
 * context again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Native;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.WinTabDevice
{
	public class WinTabDeviceImplementation : DeviceImplementationThreadDriven
	{
		#region members

		/// <summary>
		/// The control whose handle receives the WinTab context and whose size in pixels sets the
		/// screen signature area and the click mapping.
		/// </summary>
		private readonly Control _windowsControl;

		[DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		private static extern void mouse_event(UInt32 dwFlags, UInt32 dx, UInt32 dy, UInt32 cButtons, IntPtr dwData);

		/// <summary>
		/// Handle of the capture control; screen points are converted into its client coordinates.
		/// </summary>
		private IntPtr _windowHandle;
		/// <summary>
		/// Handle of the form holding the control, passed to TransformPhysicalToLogical before the
		/// client conversion.
		/// </summary>
		private IntPtr _lastWindowHandle;
		/// <summary>
		/// Context passed to WTOpen; the constructors set an empty one and DoConnectionOpen
		/// replaces it with the helper's signing context, so DoConnectionOpen must run before a
		/// start method opens the context.
		/// </summary>
		private WinTabWrapper.LogContext _signingContext;
		/// <summary>
		/// Receives up to 42 packets per poll; DoConnectionOpen pins it so WTPacketsGet writes
		/// straight into it.
		/// </summary>
		private readonly WinTabWrapper.Packet[] _wintabPackets = new WinTabWrapper.Packet[42];
		/// <summary>
		/// Sum of OutOrgY and OutExtY, used to flip the Y axis of screen packets.
		/// </summary>
		private int _outputExtentY;
		/// <summary>
		/// Open WinTab context handle, or IntPtr.Zero while closed; the close and top-most methods
		/// check for zero first.
		/// </summary>
		private IntPtr _deviceContext;
		/// <summary>
		/// Pin of _wintabPackets; AddrOfPinnedObject is only valid after DoConnectionOpen has
		/// allocated it.
		/// </summary>
		private GCHandle _packetsHandle;
		/// <summary>
		/// Pressure maximum read at connection open; packets reporting one above it are clamped to
		/// it.
		/// </summary>
		private short _deviceMaxPressure;
		private readonly bool _isScreen;
		private readonly string _friendlyName;
		private readonly string _deviceName;
		/// <summary>
		/// True when the matched device's VID equals "056A" ignoring case; passed to
		/// WinTabGetSigningContext.
		/// </summary>
		private readonly bool _isRightHanded;

		//members for mouse support
		private Rectangle _signatureArea;
		/// <summary>
		/// _isWaiting marks that the last screen packet fell inside the signature area, the _last
		/// fields keep that packet so a closing zero-pressure packet can be emitted when the pen
		/// leaves, and _mouseDown tracks the synthesized left button.
		/// </summary>
		private bool _isWaiting;
		private int _lastX;
		private int _lastY;
		private byte _lastBulkId;
		private long _lastTimerTime;
		private long _lastDeviceTime;
		private bool _mouseDown;
		/// <summary>
		/// Physical size override from a matched screen device; when set, DoConnectionOpen uses it
		/// instead of computing the size from the axes.
		/// </summary>
		private readonly Size? _screenDevicePhysicalSize;

		#endregion members

		#region constructors

		/// <summary>
		/// Takes the first detected WinTab or WinTab screen device, or, when wellKnownDevice is
		/// given, only a detected device of the same kind equal to it. If nothing matches, the
		/// device stays a screen device named "WinTab" with no device name, so DoConnectionOpen
		/// falls back to the name WinTab reports.
		/// </summary>
		public WinTabDeviceImplementation(DeviceControl deviceControl, WellKnownDevice wellKnownDevice = null)
			: base(deviceControl, Size.Empty, false, 1, 10)
		{
			if (deviceControl == null)
			{
				throw new ArgumentNullException("deviceControl");
			}

			_windowsControl = deviceControl;

			_friendlyName = "WinTab";
			_signingContext = new WinTabWrapper.LogContext();
			_deviceName = null;
			_isScreen = true;

			var detectionParameters = new DeviceDetectionParameters
			{
				DetectWinTab = true,
				DetectHidDevices = true,
				DetectNonHidUsbDevices = true
			};
			var devices = DeviceDetector.DetectWellKnownDevices(null); 
			// For each device the tablet check runs before the screen check, and the first match
			// ends the loop.
			foreach (var device in devices)
			{
				if (device.WellKnownDevice.GetWellKnownDeviceType() == WellKnownDeviceType.WinTab)
				{
					var wellKnownWinTabDevice = wellKnownDevice as WellKnownWinTabDevice;
					if (wellKnownDevice == null 
						|| (wellKnownWinTabDevice != null && wellKnownWinTabDevice.Equals(device.WellKnownDevice)))
					{
						_isScreen = false;
						_deviceName = device.WellKnownDevice.FriendlyName;
						_friendlyName = device.WellKnownDevice.FriendlyName;
						_isRightHanded = "056A".Equals(device.WellKnownDevice.GetVid(), StringComparison.InvariantCultureIgnoreCase);
						break;
					}
				}

				if (device.WellKnownDevice.GetWellKnownDeviceType() == WellKnownDeviceType.WinTabScreen)
				{
					var wellKnownWinTabScreenDevice = wellKnownDevice as WellKnownWinTabScreenDevice;
					if (wellKnownDevice == null
						|| (wellKnownWinTabScreenDevice != null && wellKnownWinTabScreenDevice.Equals(device.WellKnownDevice)))
					{
						_isScreen = true;
						_deviceName = device.WellKnownDevice.FriendlyName;
						_friendlyName = device.WellKnownDevice.FriendlyName;
						// Only screen devices supply a physical size override; the tablet branch
						// leaves it null.
						_screenDevicePhysicalSize = (device.WellKnownDevice as WellKnownWinTabScreenDevice)?.OverridePhysicalSize;
						_isRightHanded = "056A".Equals(device.WellKnownDevice.GetVid(), StringComparison.InvariantCultureIgnoreCase);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Configures the device without detection; a blank name is replaced by the localized class
		/// name for the chosen kind, and the handedness flag and size override keep their defaults.
		/// </summary>
		public WinTabDeviceImplementation(DeviceControl deviceControl, bool isScreen, string friendlyName)
			: base(deviceControl, Size.Empty, false, 1, 10)
		{
			if (deviceControl == null)
			{
				throw new ArgumentNullException("deviceControl");
			}

			_windowsControl = deviceControl;
			if (string.IsNullOrWhiteSpace(friendlyName))
			{
				friendlyName = isScreen ? CommonResourceHandling.GetMessageText(CommonResources.Device_ClassName_wintab_screen) : CommonResourceHandling.GetMessageText(CommonResources.Device_ClassName_wintab);
			}
			_friendlyName = friendlyName;
			_deviceName = friendlyName;
			_isScreen = isScreen;
			_signingContext = new WinTabWrapper.LogContext();
		}
		#endregion constructors

		#region DeviceImplementationBase implementation

		public override string UniqueDeviceTypeIdentifier
		{
			get { return _isScreen ? "WinTabScreen" : "WinTab"; }
		}

		public override bool IsScreenDevice
		{
			get
			{
				return _isScreen;
			}
		}

		public override string FriendlyName
		{
			get
			{
				return _friendlyName;
			}
		}

		public override string MonitorFriendlyName
		{
			get
			{
				// Drops the first space-separated word of the friendly name, e.g. "Pen Display 13"
				// gives "Display 13"; a single-word name is returned whole.
				if (_isScreen)
				{
					var splits = FriendlyName.Split(' ');
					if (splits.Length > 1)
					{
						var returns = new string[splits.Length - 1];
						Array.Copy(splits, 1, returns, 0, splits.Length - 1);
						return string.Join(" ", returns);
					}
					return FriendlyName;
				}
				return base.MonitorFriendlyName;
			}
		}

		/// <summary>
		/// Acts only on a WinTab overlap message for the open context named in WParam, and only
		/// when bit 0x04 of LParam is clear; it then puts the context back on top.
		/// </summary>
		public void KeepWintabContextTopMost(Message msg)
		{
			if (_deviceContext == IntPtr.Zero)
			{
				return;
			}

			if (msg.Msg != (int) WinTabWrapper.Message.WtOverlap)
			{
				return;
			}

			if (msg.WParam != _deviceContext)
			{
				return;
			}

			if ((msg.LParam.ToInt32() & 0x04) != 0)
			{
				return;
			}

			KeepWintabContextTopMost();
		}

		public void KeepWintabContextTopMost()
		{
			if (_deviceContext == IntPtr.Zero)
			{
				return;
			}

			// Passing true moves the context to the top of the WinTab overlap order.
			WinTabWrapper.WTOverlap(_deviceContext, true);
		}

		/// <summary>
		/// All packets read in one call share one bulk id and one timer timestamp, while DeviceTime
		/// comes from each packet.
		/// </summary>
		protected override ICollection<RawSignaturePacket> GetSignaturePacketsFromDevice()
		{
			var list = new List<RawSignaturePacket>();

			IntPtr wintabPackets = _packetsHandle.AddrOfPinnedObject();
			int numberOfPackets = WinTabWrapper.WTPacketsGet(_deviceContext, _wintabPackets.Length, wintabPackets);

			if (numberOfPackets > 0)
			{
				byte bulkId = GetBulkId();
				long timeStamp = GetTimestamp();

				for (int i = 0; i < numberOfPackets; i++)
				{
					short pressure = (short)_wintabPackets[i].NormalPressure;
					// A reading of exactly maximum plus one is clamped, e.g. with a maximum of
					// 1023 a value of 1024 becomes 1023.
					if (pressure == _deviceMaxPressure + 1)
					{
						pressure = _deviceMaxPressure;
					}

					// Screen packets are mapped to control client pixels; tablet packets are only
					// shifted by the output origin and Y-flipped, e.g. OutOrgY 0, OutExtY 10000
					// and raw Y 2500 give Y 7500.
					if (_isScreen)
					{
						// https://www.wacomeng.com/windows/docs/Wintab_v140.htm at chaptor
						// "Coordinate Data Types, Units and Origins" describes that Y axis is up to down
						POINT point = new POINT(_wintabPackets[i].X, _outputExtentY - _wintabPackets[i].Y + _signingContext.OutOrgY);

						// Packets whose point cannot be transformed through the form's handle are
						// dropped.
						if (User32.TransformPhysicalToLogical(_lastWindowHandle, ref point))
						{
							var ctrlPoint = new POINT(point);
							User32.ThreadSavePointToClient(_windowHandle, ref ctrlPoint);

							// Client pixels are scaled by 100 to match the signature area, which
							// DoConnectionOpen sets to the control size times 100.
							var rawSignaturePacket = new RawSignaturePacket
							{
								X = ctrlPoint.x * 100,
								Y = ctrlPoint.y * 100,
								Pressure = pressure,
								BulkId = bulkId,
								DeviceTime = _wintabPackets[i].Time,
								TimerTime = timeStamp
							};

							// The area is inset by one unit on each side, so points on the border
							// count as outside and take the mouse path.
							if (_signatureArea.Contains(rawSignaturePacket.X, rawSignaturePacket.Y))
							{
								_isWaiting = true;
								_mouseDown = false;
								_lastX = rawSignaturePacket.X;
								_lastY = rawSignaturePacket.Y;
								_lastBulkId = rawSignaturePacket.BulkId;
								_lastTimerTime = rawSignaturePacket.TimerTime;
								_lastDeviceTime = rawSignaturePacket.DeviceTime;
								list.Add(rawSignaturePacket);
							}
							else
							{
								// Outside the area the pen drives the Windows cursor at the
								// logical screen point, pressing the left button (flag 2) once on
								// contact and releasing it (flag 4) on every packet without
								// pressure.
								Cursor.Position = new Point(point.x, point.y);
								if (rawSignaturePacket.Pressure > 0)
								{
									if (!_mouseDown)
									{
										mouse_event(2, (uint)Cursor.Position.X, (uint)Cursor.Position.Y, 0, IntPtr.Zero);
										_mouseDown = true;
									}
								}
								else
								{
									_mouseDown = false;
									mouse_event(4, (uint)Cursor.Position.X, (uint)Cursor.Position.Y, 0, IntPtr.Zero);
								}
								// On the first outside packet after inside ones, a zero-pressure
								// copy of the last inside packet is added so the stroke ends
								// there; it is skipped while the stored X or Y is not positive.
								if (_isWaiting && _lastX > 0 && _lastY > 0)
								{
									_isWaiting = false;
									list.Add(new RawSignaturePacket
									{
										X = _lastX,
										Y = _lastY,
										Pressure = 0,
										BulkId = _lastBulkId,
										TimerTime = _lastTimerTime,
										DeviceTime = _lastDeviceTime
									});
								}
							}
						}
					}
					else
					{
						// https://www.wacomeng.com/windows/docs/Wintab_v140.htm at chaptor
						// "Coordinate Data Types, Units and Origins" describes that Y axis is up to down
						list.Add(new RawSignaturePacket
						{
							X = _wintabPackets[i].X - _signingContext.OutOrgX,
							Y = _signingContext.OutExtY - (_wintabPackets[i].Y - _signingContext.OutOrgY),
							Pressure = pressure,
							BulkId = bulkId,
							DeviceTime = _wintabPackets[i].Time,
							TimerTime = timeStamp
						});
					}
				}
			}

			return list;
		}

		/// <summary>
		/// Binds the context to the control and its form, then opens WinTab with the signing
		/// context; a missing form throws before WTOpen, and a zero handle is reported with the
		/// last Win32 error.
		/// </summary>
		protected override void DoPerformStartSigningInitializeDeviceBeforeThreadStart(Image signingBackgroundImage, uint noUserInteractionTimeoutInMilliseconds,
																					  uint signatureFinishedTimeoutInMilliseconds,
																					  IBinding binding, DeviceInformation deviceInformation)
		{
			_windowHandle = _windowsControl.Handle;
			_lastWindowHandle = (_windowsControl.FindForm() ?? throw new ApplicationException("Failed to find the application window")).Handle;

			_deviceContext = WinTabWrapper.WTOpen(_windowHandle, ref _signingContext, true);
			if (_deviceContext.Equals(IntPtr.Zero))
			{
				throw new SigningInitializationFailedException(Marshal.GetLastWin32Error());
			}
		}

		protected override void DoPerformStartSigningInitializeDeviceAfterThreadStart(Image signingBackgroundImage, uint noUserInteractionTimeoutInMilliseconds,
																					 uint signatureFinishedTimeoutInMilliseconds,
																					 IBinding binding, DeviceInformation deviceInformation)
		{
		}

		protected override void DoInitializeDeviceInThreadStart()
		{
		}

		/// <summary>
		/// Same opening sequence as for signing, but a failed WTOpen raises a connection-open
		/// failure instead.
		/// </summary>
		protected override void DoPerformStartWaitingForConfirmationDevice(Image confirmationImage,
																		   uint noUserInteractionTimeoutInMilliseconds)
		{
			_windowHandle = _windowsControl.Handle;
			_lastWindowHandle = (_windowsControl.FindForm() ?? throw new ApplicationException("Failed to find the application window")).Handle;

			_deviceContext = WinTabWrapper.WTOpen(_windowHandle, ref _signingContext, true);
			if (_deviceContext.Equals(IntPtr.Zero))
			{
				throw new DeviceConnectionOpenFailedException(Marshal.GetLastWin32Error());
			}
		}

		/// <summary>
		/// Sets the pressure maximum, signing context, Y extent and signature area that the packet
		/// reader relies on, and pins the buffer. Throws NoDeviceDetectedException when WinTab
		/// reports no device.
		/// </summary>
		protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
		{
			if (!WinTabHelper.DeviceAvailable())
			{
				throw new NoDeviceDetectedException();
			}

			// A device name set at construction wins over the name WinTab reports.
			deviceInformation.General.Name = !string.IsNullOrWhiteSpace(_deviceName) ? _deviceName : WinTabHelper.GetDeviceName();
			deviceInformation.General.DeviceIdentifier = WinTabHelper.GetPnpId() ?? string.Empty;

			DoPerformStart(deviceInformation);

			deviceInformation.Pressure = WinTabHelper.WinTabGetPressure();
			_deviceMaxPressure = deviceInformation.Pressure.Maximum;

			Size physicalSize;
			if (_screenDevicePhysicalSize != null)
			{
				physicalSize = _screenDevicePhysicalSize.Value;
			}
			else
			{
				var x = WinTabHelper.WinTabGetXAxis();
				var y = WinTabHelper.WinTabGetYAxis();

				int resX = WinTabHelper.CalculatePhysicalWidthInPoints(x);
				int resY = WinTabHelper.CalculatePhysicalHeightInPoints(y);

				physicalSize = new Size(resX, resY);
			}

			// The start methods open the context with this value.
			_signingContext = WinTabHelper.WinTabGetSigningContext(_isRightHanded);
			_outputExtentY = _signingContext.OutOrgY + _signingContext.OutExtY;

			deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Point;
			if (_isScreen)
			{
				deviceInformation.SignatureArea.Location = new Point(0, 0);
				// The screen signature area is in hundredths of control pixels, matching the
				// packet scaling.
				deviceInformation.SignatureArea.Size = new Size(_windowsControl.Width * 100, _windowsControl.Height * 100);

				DisplayInfo.ResetCache();
				DisplayInfo displayInfo = DisplayInfo.FindMatchingDisplayInfo(Screen.FromControl(_windowsControl));

				// Physical size is scaled by the control's share of its display and rounded up,
				// e.g. 1000 points across a 1920-pixel display with a 960-pixel-wide control gives
				// 500.
				deviceInformation.PhysicalSizeInMetricUnit = new Size(
					(int)Math.Ceiling(physicalSize.Width * ((double)_windowsControl.Width / displayInfo.Bounds.Width)),
					(int)Math.Ceiling(physicalSize.Height * ((double)_windowsControl.Height / displayInfo.Bounds.Height)));
			}
			else
			{
				deviceInformation.SignatureArea.Location = new Point(0, 0);
				// The tablet signature area equals the output extents, matching the tablet packet
				// coordinates.
				deviceInformation.SignatureArea.Size = new Size(_signingContext.OutExtX, _signingContext.OutExtY);
				deviceInformation.PhysicalSizeInMetricUnit = physicalSize;
			}

			deviceInformation.Time.Supported = true;
			deviceInformation.Time.FixedSamplingRate = false;
			deviceInformation.Time.TimeSupportDuringAirmoves = true;

			// Inset by one on each side, e.g. a 40000 by 20000 area gives a rectangle at (1,1)
			// sized 39998 by 19998.
			_signatureArea = new Rectangle(new Point(deviceInformation.SignatureArea.Location.X + 1, deviceInformation.SignatureArea.Location.Y + 1),
										   new Size(deviceInformation.SignatureArea.Size.Width - 2, deviceInformation.SignatureArea.Size.Height - 2));

			// Pins the packet buffer for the pointer read in GetSignaturePacketsFromDevice.
			_packetsHandle = GCHandle.Alloc(_wintabPackets, GCHandleType.Pinned);
		}

		/// <summary>
		/// Tries three packet sets in turn, moving on only on a SignaturePlausibilityException:
		/// packets with device times rebuilt from timer times, then the raw packets, then the raw
		/// packets round-tripped through strokes. The flag passed to the check and conversion is
		/// true only for the first set, plausibility is checked only when CapturesBiometricData is
		/// set, and an exception from the last attempt propagates.
		/// </summary>
		protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
		{
			ISignatureDataContainer signatureDataContainer;
			try
			{
				var fixedPackets = SignatureDataProcessing.ResolveWrongDeviceTimeScaleWithTimerTimes(packets);

				if (CapturesBiometricData)
				{
					SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, fixedPackets, true);
				}

				signatureDataContainer = new SignatureDataContainer
										 {
											 DeviceInformation = deviceInformation,
											 SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(fixedPackets, true),
											 Binding = binding
										 };
			}
			catch (SignaturePlausibilityException)
			{
				try
				{
					if (CapturesBiometricData)
					{
						SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, packets, false);
					}

					signatureDataContainer = new SignatureDataContainer
											 {
												 DeviceInformation = deviceInformation,
												 SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, false),
												 Binding = binding
											 };
				}
				catch (SignaturePlausibilityException)
				{
					var testPackets = SignatureDataProcessing.ConvertRawSignaturePacketsToStrokes(packets);
					var testPackets1 = SignatureDataProcessing.ConvertStrokesToRawSignaturePackets(testPackets);

					if (CapturesBiometricData)
					{
						SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, testPackets1, false);
					}

					signatureDataContainer = new SignatureDataContainer
											 {
												 DeviceInformation = deviceInformation,
												 SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(testPackets1, false),
												 Binding = binding
											 };
				}
			}

			return signatureDataContainer;
		}

		/// <summary>
		/// Closes the context only if it is open; stopping a signature takes the same path.
		/// </summary>
		protected override void DoPerformCancelDevice()
		{
			if (!_deviceContext.Equals(IntPtr.Zero))
			{
				CloseDevice();
			}
		}

		protected override void DoPerformStopSigningDevice()
		{
			DoPerformCancelDevice();
		}

		/// <summary>
		/// Scales a control-pixel rectangle into signature-area units and rounds each value to the
		/// nearest integer, e.g. a 40000-unit area over a 400-pixel control maps a left edge of 12
		/// to 1200. Tablet devices throw NotSupportedException.
		/// </summary>
		protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
		{
			if (_isScreen == false)
			{
				throw new NotSupportedException("WinTab device is not configured to be a screen device.");
			}

			int x = (int)Math.Floor(clickableArea.Area.Left * ((float)deviceInformation.SignatureArea.Width / _windowsControl.Width) + 0.5f);
			int y = (int)Math.Floor(clickableArea.Area.Top * ((float)deviceInformation.SignatureArea.Height / _windowsControl.Height) + 0.5f);
			int width = (int)Math.Floor(clickableArea.Area.Width * ((float)deviceInformation.SignatureArea.Width / _windowsControl.Width) + 0.5f);
			int height = (int)Math.Floor(clickableArea.Area.Height * ((float)deviceInformation.SignatureArea.Height / _windowsControl.Height) + 0.5f);

			return new Rectangle(x, y, width, height);
		}
		#endregion DeviceImplementationBase implementation
		
		#region Helper methods

		private void CloseDevice()
		{
			if (_deviceContext.Equals(IntPtr.Zero))
			{
				return;
			}

			// A failed WTClose is only traced; the handle is cleared either way so later calls see
			// a closed context.
			if (!WinTabWrapper.WTClose(_deviceContext))
			{
				TraceMethod("CloseDevice", "Error closing device context");
			}
			_deviceContext = IntPtr.Zero;
		}

		private void DoPerformStart(DeviceInformation deviceInformation)
		{
			var zAxis = new WinTabWrapper.Axis();
			// A non-zero WTInfo result marks the z axis supported and copies its range.
			if (WinTabWrapper.WTInfo(WinTabWrapper.WTI_DEVICES, WinTabWrapper.DVC_ZAXIS, ref zAxis) != 0)
			{
				deviceInformation.zAxis.Supported = true;
				deviceInformation.zAxis.Minimum = zAxis.Min;
				deviceInformation.zAxis.Maximum = zAxis.Max;
			}
		}
		#endregion Helper methods

		protected override bool CanRaiseSigFinish()
		{
			return true;
		}
	}
}
