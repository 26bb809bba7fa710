using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.QuatevioDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native;
using QuatevioTabletCoreDriver = quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native.ViewSonicTabletCoreDriver;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.ImageProcessing;

namespace quateza.Sdk.Biometric.Signature.Devices.QuatevioDevice
{
	public class NT5010DeviceImplementation : DeviceImplementationEventDriven, IDeviceImplementationQuatevioPadExtension
	{
		#region Private members

		private readonly QuatevioTabletCoreDriver.VSCallBack mVsCallback;

        private static readonly object mGeneralSyncObject = new object();

		private bool _openConnectionWasCalled;
		private bool _signingWaitingForConfirmation;
		private bool _penDown;

		#endregion Private members

		#region Public properties

	    public override bool IsScreenDevice => false;
        public override string UniqueDeviceTypeIdentifier => WellKnownDevices.QuatevioNT5010.UniqueDeviceTypeIdentifier;
        public override string FriendlyName => WellKnownDevices.QuatevioNT5010.FriendlyName;

		#endregion Public properties

		#region Constructor

		public NT5010DeviceImplementation(DeviceControl deviceControl)
			: base(deviceControl, new Size(800, 480), false) // fixed resolution 800x480 (WIDTHXHEIGHT), does not supply airmoves, not sending its own confirm event
		{
			mVsCallback = OnVsCallback;
		}

		#endregion Constructor

		#region Private methods

		public bool QuatevioPadConnectionIsOpen()
		{
			lock (mGeneralSyncObject)
			{
				if (_openConnectionWasCalled)
					return QuatevioTabletCoreDriver.IsConnected();
			}

			// no valid connection is available
			return false;
		}

		/// <summary>
		/// Runs on the native driver's thread for every pen sample. Nothing may escape it, which is
		/// why the whole body sits in a catch-all and it always returns true.
		/// </summary>
		private bool OnVsCallback(QuatevioTabletCoreDriver.VS_PENINPUT penSample, IntPtr userData)
		{
			ClickableArea clickedButton = null;

			// Once a confirm button was hit, later samples are dropped so nothing is added to the
			// signature after confirmation.
			if (_signingWaitingForConfirmation)
				return true; // already confirmed -> no further checks are required

			try
			{
				// The packet has to be added before the button check, because
				// AddSignaturePacketsEventDriven is what reports a clicked confirm area through
				// clickedButton.
				AddSignaturePacketsEventDriven(new[] { new RawSignaturePacket
				{
					X = penSample.X,
					Y = penSample.Y,
					Pressure = (short)penSample.Pressure,
					BulkId = GetBulkId(),
					DeviceTime = (long)0, // no device time is supported by this device
					TimerTime = GetTimestamp() // device will provide no timestamps -> calculate timestamps on our own
				}}, out clickedButton); // this is initially called when the user presses or releases the pen, so check this

				// While the pen presses, the control is refreshed without forcing. On the first
				// sample with zero pressure after contact it is forced so the finished stroke
				// shows at once.
				if (penSample.Pressure > 0)
					RefreshDeviceControl(false);
				else if (_penDown)
					RefreshDeviceControl(true); // draw it immediately when the pen released the pad

				// Updated after the refresh so the check above still sees the previous pen state
				// and can spot the release.
				_penDown = penSample.Pressure > 0;
				
				if (clickedButton != null) // if a confirm button was clicked, we have nothing more to do:
				{
					// Set before stopping capture so that any callback still arriving is ignored
					// by the check at the top.
					_signingWaitingForConfirmation = true; // inform client driver to avoid further signature calculation

					// inform user
					DoPerformStopSigning();

					// Disconnect and close pad connection
					try
					{
						// The connection is closed before the click handler starts, so the handler
						// never runs while the pad is still capturing.
						ConnectionClose();
						// Runs on a background thread so the handler does not block the native
						// callback and does not keep the process alive.
						new Thread(clickedButton.OnClickedEvent) { IsBackground = true }.Start(); // start the ClickedEvent in another thread
					}
					catch (Exception ex)
					{
						// A failed close is only logged, so the handler thread is not started in
						// that case.
						SdkLogging.Log($"{GetType().FullName}.DoConnectionClose: Close connection failed [{ex}].");
					}
				}
			}
			catch { } // don't care what happens -> must catch and suppress anything inside this native callback
			return true;
		}

		#endregion Private methods

		#region Public methods

		public void QuatevioPadOpenConnection(IntPtr? hwnd = null, int? nPort = null, int? deviceId = null, uint? deviceUid = null)
		{
			// Checked outside the lock, because QuatevioPadConnectionIsOpen takes the same lock
			// itself.
			if (QuatevioPadConnectionIsOpen())
				return; // no need to open the connection twice

			SdkLogging.Log("NT5010DeviceImplementation.QuatevioPadOpenConnection: Opening Quatevio pad connection and requesting device information.");

			lock (mGeneralSyncObject) // locking this objekt prevents parallel commands, however all native calls after OpenConnection seem to work asynchronously (callbacks, wait for answers, etc.).
			{
				// Cleared first so a failed connect, which throws from CheckResult, leaves the
				// flag false.
				_openConnectionWasCalled = false;

				// The boolean connect result is turned into a VS_Error so CheckResult can throw
				// the driver exception. ConnectByUid is used only when a UID is given, and missing
				// arguments default to zero.
				QuatevioTabletCoreDriverException.CheckResult(nameof(DoConnectionOpen), deviceUid.HasValue
					? QuatevioTabletCoreDriver.ConnectByUid(hwnd ?? IntPtr.Zero, nPort ?? 0, deviceId ?? 0, deviceUid.Value) ? VS_Error.VS_SUCCESS : VS_Error.VS_INVALID_VSCONTROL_HANDLE
					: QuatevioTabletCoreDriver.Connect(hwnd ?? IntPtr.Zero, nPort ?? 0) ? VS_Error.VS_SUCCESS : VS_Error.VS_INVALID_VSCONTROL_HANDLE);

				_openConnectionWasCalled = true;
			}

			SdkLogging.Log("NT5010DeviceImplementation.QuatevioPadOpenConnection: Opening Quatevio pad connection and device information DONE.");
		}

		public void QuatevioPadCloseConnection()
		{
			if (!QuatevioPadConnectionIsOpen())
				return; // nothing to close

			SdkLogging.Log("NT5010DeviceImplementation.QuatevioPadCloseConnection: Closing Quatevio pad connection.");

			lock (mGeneralSyncObject)
			{
				// Disconnect counts as success only for a positive return value. If it throws, the
				// flag stays true.
				QuatevioTabletCoreDriverException.CheckResult(nameof(QuatevioTabletCoreDriver.Disconnect), QuatevioTabletCoreDriver.Disconnect() > 0 ? VS_Error.VS_SUCCESS : VS_Error.VS_INVALID_VSCONTROL_HANDLE);

				_openConnectionWasCalled = false;
			}

			SdkLogging.Log("NT5010DeviceImplementation.QuatevioPadCloseConnection: Closing Quatevio pad connection DONE.");
		}

		#endregion Public methods
		#region DeviceImplementation implementation

		/// <summary>
		/// Reads the UID and capabilities under the lock and fills deviceInformation from them. A
		/// failed capability query throws before any pressure or size values are written.
		/// </summary>
		protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
		{
			SdkLogging.Log("NT5010DeviceImplementation.DoConnectionOpen: Trying to open connection to device ...");

			lock (mGeneralSyncObject)
			{
				var deviceUid = QuatevioTabletCoreDriver.GetUID();
				deviceInformation.General.Name = $"{FriendlyName} (Serial {deviceUid})";
				deviceInformation.General.DeviceIdentifier = deviceUid.ToString();
				deviceInformation.General.DeviceVersion = string.Empty;

				var caps = QuatevioTabletCoreDriver.GetCapabilities();
				// A null result or GotCapabilities below 1 fails here, and that is what keeps
				// caps.Value below from being read on null.
				QuatevioTabletCoreDriverException.CheckResult("VS_GetCaps", caps?.GotCapabilities >= 1 ? VS_Error.VS_SUCCESS : VS_Error.VS_INVALID_VSCONTROL_HANDLE);

				// Pressure
				deviceInformation.Pressure.Minimum = 0;
				deviceInformation.Pressure.Maximum = (short)caps.Value.MaxPressure;
				// When the pad reports a maximum pressure of 0, pressure counts as unsupported,
				// and BeginCapture later gets that flag.
				deviceInformation.Pressure.Supported = deviceInformation.Pressure.Maximum > deviceInformation.Pressure.Minimum;
				deviceInformation.Pressure.AirmovesSupported = true;

				// Time support
				try
				{
					// Time support is switched on here and switched off again in
					// DoConnectionCloseDevice. Any driver error only marks time as unsupported and
					// does not fail the open.
					deviceInformation.Time.Supported = QuatevioTabletCoreDriver.EnableTimecount(out var error);
					QuatevioTabletCoreDriverException.CheckResult("VS_EnableTimecount", error);
				}
                catch (QuatevioTabletCoreDriverException)
                {
                    deviceInformation.Time.Supported = false;
                }
                deviceInformation.Time.FixedSamplingRate = true;
				deviceInformation.Time.SamplingRatePointsPerSecond = 150; // observed during tests, no public info was found
				deviceInformation.Time.TimeSupportDuringAirmoves = true;

				// Device physical properties
				var padSize = new Size(caps.Value.MaxX, caps.Value.MaxY);
				var displaySize = new Size(caps.Value.LcdWidth, caps.Value.LcdHeight);
				deviceInformation.SignatureArea.Location = Point.Empty;
				// A pad reporting 0x0 falls back to the fixed 800x480 passed to the base
				// constructor.
				deviceInformation.SignatureArea.Size = !padSize.IsEmpty ? padSize : new Size(800, 480);
				// The physical size is the LCD resolution in pixels, not a length in mm.
				deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Points; // measured in pixels instead of mm
				deviceInformation.PhysicalSizeInMetricUnit = !displaySize.IsEmpty ? displaySize : new Size(800, 480);
			}

			SdkLogging.Log("NT5010DeviceImplementation.DoConnectionOpen: Connection to device is open.");
		}

		protected override void DoConnectionCloseDevice()
		{
			SdkLogging.Log("NT5010DeviceImplementation.DoConnectionCloseDevice: Attempting to close device connection ...");

			lock (mGeneralSyncObject)
			{
				try
				{
					// Errors go to OnDeviceCommunicationError and are not thrown, so closing
					// always goes on.
					QuatevioTabletCoreDriver.DisableTimecount(out var error);
                    QuatevioTabletCoreDriverException.CheckResult("VS_DisableTimecount", error);
				}
				catch (Exception ex)
				{
					OnDeviceCommunicationError(ex);
				}
			}

			SdkLogging.Log("NT5010DeviceImplementation.DoConnectionCloseDevice: Attempting to close device connection done.");
		}

		/// <summary>
		/// Scales the area from image coordinates to pad coordinates, rounding half up. For
		/// example, with an image width of 800, a pad width of 1600 and Left = 100, 100 * 2.0 + 0.5
		/// floors to x = 200.
		/// </summary>
		protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
		{
			SdkLogging.Log("NT5010DeviceImplementation.MapClickableAreaToDeviceCoordinates: Mapping clickable area coordinates to device coordinates ...");

			var x = (int)Math.Floor(clickableArea.Area.Left * ((float)deviceInformation.SignatureArea.Width / ExpectedImageSize.Width) + 0.5f);
			var y = (int)Math.Floor(clickableArea.Area.Top * ((float)deviceInformation.SignatureArea.Height / ExpectedImageSize.Height) + 0.5f);
			var width = (int)Math.Floor(clickableArea.Area.Width * ((float)deviceInformation.SignatureArea.Width / ExpectedImageSize.Width) + 0.5f);
			var height = (int)Math.Floor(clickableArea.Area.Height * ((float)deviceInformation.SignatureArea.Height / ExpectedImageSize.Height) + 0.5f);

			SdkLogging.Log("NT5010DeviceImplementation.MapClickableAreaToDeviceCoordinates: Mapping clickable area coordinates to device coordinates done.");
			return new Rectangle(x, y, width, height);
		}

		protected override void DoPerformCancel()
		{
			SdkLogging.Log("NT5010DeviceImplementation.DoPerformCancel: Performing cancel operation ...");

			// stop the plug-in signing
			DoPerformStopSigning();

			SdkLogging.Log("NT5010DeviceImplementation.DoPerformCancel: Performing cancel operation done.");
		}

		protected override void DoPerformReset()
		{
			SdkLogging.Log("NT5010DeviceImplementation.DoPerformReset: Performing reset operation ...");

			DoPerformCancel();

			SdkLogging.Log("NT5010DeviceImplementation.DoPerformReset: Performing reset operation done.");
		}

		protected override void DoPerformShowInformation(Image informationImage)
		{
			SdkLogging.Log("NT5010DeviceImplementation.DoPerformShowInformation: Showing information ...");

			if (informationImage != null)
				SetImage(informationImage);

			// Called without waiting for an answer, and it clears ink even when no image was
			// given.
			QuatevioTabletCoreDriver.ClearWriting(); // erase previous drawings, then do not go further waiting for async answer. A running draw update is automatically interrupted. See documentation.

			SdkLogging.Log("NT5010DeviceImplementation.DoPerformShowInformation: Showing information done.");
		}

		protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
		{
			SdkLogging.Log("NT5010DeviceImplementation.DoPerformStartSigningInitializeDevice: Initializing device signing process ...");

			lock (mGeneralSyncObject)
			{
				// Both flags are reset under the lock, so the callback from a new capture never
				// sees a stale pen-down or confirmed state from the last one.
				_penDown = false;
				_signingWaitingForConfirmation = false; // initial value for new process
				try
				{
					// Show image
					DoPerformShowInformation(signingBackgroundImage);

					// Set the pen width to which is used to draw realtime signature
					if (DeviceControl?.RealtimeSignatureRenderer != null)
						SetDrawingProperties((uint)DeviceControl.RealtimeSignatureRenderer.LineWidth, (uint)DeviceControl.RealtimeSignatureRenderer.PenColor.ConverToRgb565());

					// Start signing
					QuatevioTabletCoreDriverException.CheckResult(nameof(QuatevioTabletCoreDriver.onCDllCallback_ext), QuatevioTabletCoreDriver.onCDllCallback_ext(mVsCallback, IntPtr.Zero) > 0 ? VS_Error.VS_SUCCESS : VS_Error.VS_ERROR);
					// The rectangle is passed as left, bottom, right, top, and this order must be
					// kept for the driver call. setError is not checked.
					QuatevioTabletCoreDriver.SetHandwritingArea(deviceInformation.SignatureArea.Left, deviceInformation.SignatureArea.Bottom, deviceInformation.SignatureArea.Right, deviceInformation.SignatureArea.Top, out var setError); // Note: left, top, right, bottom values defined as up-right-down-left, whereas Point has a bottom-right origin
					// The order matters here. The callback is registered and the area set before
					// inking starts, and BeginCapture comes last so no sample arrives before the
					// callback exists.
					QuatevioTabletCoreDriver.SetInkingMode(1); // enables LCD support
					QuatevioTabletCoreDriver.BeginCapture(deviceInformation.Pressure.Supported, 0, out var captureError);
					QuatevioTabletCoreDriverException.CheckResult(nameof(QuatevioTabletCoreDriver.BeginCapture), captureError);
				}
				catch (Exception ex)
				{
					OnDeviceCommunicationError(ex);
				}
			}

			SdkLogging.Log("NT5010DeviceImplementation.DoPerformStartSigningInitializeDevice: Initializing device signing process done.");
		}

		protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation)
		{
			SdkLogging.Log("NT5010DeviceImplementation.DoPerformStartWaitingForConfirmation: Starting confirmation phase ...");

			// Cleared before stopping so later samples are handled as normal again. Stopping
			// capture means no pen samples arrive in the meantime.
			_signingWaitingForConfirmation = false; // initial value for new process
			DoPerformStopSigning();

			if (confirmationImage != null)
				DoPerformShowInformation(confirmationImage);

			SdkLogging.Log("NT5010DeviceImplementation.DoPerformStartWaitingForConfirmation: Starting confirmation phase done.");
		}

		protected override void DoPerformStopSigning()
		{
			SdkLogging.Log("NT5010DeviceImplementation.DoPerformStopSigning: Stopping device signing process ...");

			lock (mGeneralSyncObject)
			{
				try
				{
					QuatevioTabletCoreDriver.EndCapture(out var error);
					QuatevioTabletCoreDriverException.CheckResult(nameof(QuatevioTabletCoreDriver.EndCapture), error);
					// This only runs when EndCapture succeeds. If EndCapture fails, the inking
					// mode stays as it was.
					QuatevioTabletCoreDriver.SetInkingMode(0); // free LCD display for own rendering
				}
				catch (Exception ex)
				{
					OnDeviceCommunicationError(ex);
				}
			}

			SdkLogging.Log("NT5010DeviceImplementation.DoPerformStopSigning: Stopping device signing process done.");
		}

		protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
		{
			SdkLogging.Log("NT5010DeviceImplementation.FinalizeAndCheckSignature: Finalizing and checking signature data ...");

			lock (mGeneralSyncObject)
			{
				// Calculate time offset between packets (done here to log error before anything else is performed)
				var timerIntervalInMilliseconds = 1000 / deviceInformation.Time.SamplingRatePointsPerSecond;

				// Resolve time stamps (if the device does not support time)
				var processedPackets = SignatureDataProcessing.ResolveTimerTimesBulks(packets, timerIntervalInMilliseconds);

				// Check signature plausibility
				SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, processedPackets, false);

				// Prepare return value
				SdkLogging.Log("NT5010DeviceImplementation.FinalizeAndCheckSignature: Finalizing and checking signature data done.");
				// The packets that are returned are the processed packets that passed the
				// plausibility check.
				return new SignatureDataContainer
				{
					DeviceInformation = deviceInformation,
					SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(processedPackets, false),
					Binding = binding
				};
			}
		}
		#endregion DeviceImplementation implementation
		#region Custom methods

		/// <summary>
		/// Gets the currently set pen width.
		/// </summary>
		public uint GetPenWidth()
		{
			var props = GetPenProperties();
			// Used when the driver returns no pen properties.
			return props?.Width ?? 1; // fallback value from driver file
		}

		/// <summary>
		/// Gets the currently set pen color as RGB565.
		/// </summary>
		public uint GetPenColorAsRGB565()
		{
			var props = GetPenProperties();
			return props?.Color ?? 0; // fallback value from driver file
		}

		private QuatevioTabletCoreDriver.VS_PENPROPERTIES? GetPenProperties()
		{
			lock (mGeneralSyncObject)
			{
				return QuatevioTabletCoreDriver.GetPenProperties();
			}
		}

		private bool SetDrawingProperties(uint width, uint rgb565)
		{
			lock (mGeneralSyncObject)
			{
				return QuatevioTabletCoreDriver.SetPenProperties(width, rgb565);
			}
		}

		/// <summary>
		/// Sets the pen width.
		/// </summary>
		/// <param name="penWidth">The pen width to set.</param>
		/// <remarks>
		/// Changes the pen size only, keeps the color.
		/// </remarks>
		public bool SetPenWidth(uint penWidth)
		{
			// Reads the current colour first, then writes both, because the driver sets width and
			// colour together. This is two separate locks, so the two steps are not atomic.
			return SetDrawingProperties(penWidth, GetPenColorAsRGB565());
		}

		/// <summary>
		/// Sets the pen color.
		/// </summary>
		/// <param name="rgb565">The pen color in RGB565 to set.</param>
		/// <remarks>
		/// Changes the pen color only, keeps the pen width.
		/// </remarks>
		public bool SetPenColor(uint rgb565)
		{
			// Keeps the current width. Like SetPenWidth, the read and the write are not done as
			// one atomic step.
			return SetDrawingProperties(GetPenWidth(), rgb565);
		}
		/// <summary>
		/// Sets the preview image.
		/// </summary>
		/// <param name="image">The image to be used when displaying information.</param>
		public bool SetImage(Image image)
		{
			lock (mGeneralSyncObject)
			{
				if (image == null)
					throw new ArgumentNullException("image");

				if (image.Width <= 0)
					throw new ArgumentException("Failed to set image. The image width is invalid!");

				if (image.Height <= 0)
					throw new ArgumentException("Failed to set image. The image height is invalid!");

				// Images larger than ExpectedImageSize are refused, while smaller ones are passed
				// through as they are.
				if (image.Width > ExpectedImageSize.Width)
					throw new ArgumentException($"Failed to set image. The resolution should be less or equal to {ExpectedImageSize.Width}x{ExpectedImageSize.Height}!");

				if (image.Height > ExpectedImageSize.Height)
					throw new ArgumentException($"Failed to set image. The resolution should be less or equal to {ExpectedImageSize.Width}x{ExpectedImageSize.Height}!");

				using (var ms = new MemoryStream())
				{
					// The image is sent to the driver as PNG bytes. A driver failure returns false
					// and does not throw.
					image.Save(ms, ImageFormat.Png);
					var res = QuatevioTabletCoreDriver.SetnoZImage(ms.ToArray());
					if (!res)
						SdkLogging.Log($"NT5010DeviceImplementation.SetImage: Setting image failed.");
					return res;
				}
			}
		}

		public bool VideoLoad(byte[] data, QuatevioTabletCoreDriver.VSProgressCallBack progressCallBack)
		{
			lock (mGeneralSyncObject)
			{
				// A null buffer returns false and does not reach the driver.
				return data == null ? false : QuatevioTabletCoreDriver.VideoLoad(data, progressCallBack);
			}
		}

		public bool VideoPlay()
		{
			lock (mGeneralSyncObject)
			{
				return QuatevioTabletCoreDriver.VideoPlay();
			}
		}

		public bool VideoPause()
		{
			lock (mGeneralSyncObject)
			{
				return QuatevioTabletCoreDriver.VideoPause();
			}
		}

		public bool VideoStop()
		{
			lock (mGeneralSyncObject)
			{
				return QuatevioTabletCoreDriver.VideoStop();
			}
		}

		public bool VideoClear()
		{
			lock (mGeneralSyncObject)
			{
				return QuatevioTabletCoreDriver.VideoClear();
			}
		}

		public bool IsVideoPlaying()
		{
			lock (mGeneralSyncObject)
			{
				return QuatevioTabletCoreDriver.IsVideoPlaying();
			}
		}
        #endregion Custom methods
    }
}
