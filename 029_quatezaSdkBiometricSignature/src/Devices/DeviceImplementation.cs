namespace quateza.Sdk.Biometric.Signature.Devices {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Threading;
	using Licensing;
	using Licensing.Components;
	using ImageProcessing.Licensing.Tools;
	using Types.Binding;
	using Types.Connection;
	using Types.Device;
	using Events;
	using System.Linq;
	using System.Windows.Forms;
	using Exceptions;
	using Rendering.CubicSpline;
	using Types;
	using Signature;
	using Signature.Types;
	using System.Reflection;
	using Types.Signature;
	using Utilities.Enumerations;
	using Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types;
	using Timer = System.Threading.Timer;

	/// <summary>
	/// Abstract class for device implementations respectively drivers for devices for writing images to i.e.: LED and LCD-Monitor-Devices and for capturing signatures from capable devices.<para/>
	/// This class is used for abstracting the implementation of the lowlevel monitor- and capture functionality.<para/>
	/// More abstract as this class, there is only the interface <see cref="IDeviceImplementation"/> which describes only functions which must be implemented by a device.
	/// </summary>
	public abstract partial class DeviceImplementation : IDeviceImplementation, ISignatureCache {
		/// <summary>
		/// The unique identifier for this device type. If you write a device implementation for i.e. WACOM or TOPAZ, you should provide a unique identifier here. This is useful for i.e. GUIs so it's easy to decide which
		/// devices are compatible with which device type and to have a persisted information about this device, which can be later on recreated.
		/// </summary>
		/// <value>The unique device type identifier.</value>
		public abstract string UniqueDeviceTypeIdentifier {
			get;
		}

		/// <summary>
		/// If this is a screen device, it usually has an attached monitor and may be the screen itself, which is a device for monitoring only - no signature capturing possible.
		/// </summary>
		/// <value>If this is a screen device, the value is <c>true</c>, otherwise <c>false</c>.</value>
		public abstract bool IsScreenDevice { get; }

		/// <summary>
		/// Gets a descriptive, friendly name also for non-English speaking readers.
		/// </summary>
		/// <value>The name of the localized friendly.</value>
		public abstract string FriendlyName { get; }

		#region Implementation-Abstraction-Methods
		/// <summary>
		/// Does the actual, implementation-specific connection open. It's not necessary to take invocation conditions into account because that's done by the driver facade interface.
		/// </summary>
		/// <param name="deviceInformation">The device information object created by the DeviceProvider (getting available device information) methods</param>
		protected abstract void DoConnectionOpen(ref DeviceInformation deviceInformation);
		/// <summary>
		/// Actual implementation for closing the connection if it does not catch an exception.
		/// </summary>
		protected abstract void DoConnectionClose();
		/// <summary>
		/// Finalizes the signature (filters raw packets) and checks it shortly after the finish.
		/// </summary>
		/// <param name="deviceInformation">The device information.</param>
		/// <param name="packets">The packets.</param>
		/// <param name="binding">Provide a binding which is found in the produced signature and will be checked.</param>
		/// <returns></returns>
		protected abstract ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding);
		/// <summary>
		/// Performs the cancel operation (device specific)
		/// </summary>
		protected abstract void DoPerformCancel();

		/// <summary>
		/// Performs the stop signing operation (device specific).
		/// </summary>
		protected abstract void DoPerformStopSigning();
		/// <summary>
		/// Maps the source coordinates as in their resolution and in the orientation they were found i.e. in devices or in files.
		/// </summary>
		/// <param name="deviceInformation">The device information.</param>
		/// <param name="clickableArea">The clickable area, which already has the orientation of the intended/used final image.</param>
		/// <returns></returns>
		protected abstract Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea);

		/// <summary>
		/// Performs the device specific reset to be able to restart the signature system.
		/// </summary>
		protected abstract void DoPerformReset();

		/// <summary>
		/// Show information on display without setting sign state.
		/// </summary>
		/// <param name="informationImage">The background image.</param>
		protected abstract void DoPerformShowInformation(Image informationImage);

		/// <summary>
		/// Performs the preparation for the signing process.
		/// </summary>
		/// <param name="signingBackgroundImage">The base image on which the signature control is drawing (i.e. a document or a demobox)</param>
		/// <param name="noUserInteractionTimeoutInMilliseconds">Optionally: Can be used for setting a timeout parameter in this subsystem (default: 0). Only use the first-overload of start signing method to keep this parameter 0.</param>
		/// <param name="signatureFinishedTimeoutInMilliseconds">Optionally: Can be used for setting a timeout parameter in this subsystem (default: 0). Only use the first-overload of start signing method to keep this parameter 0.</param>
		/// <param name="binding">Optionally: Can be used to bind additional information to the data.</param>
		/// <param name="deviceInformation">The device information.</param>
		protected abstract void DoPerformStartSigningInitialize(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation);

		/// <summary>
		/// Performs the preparation for the confirmation-waiting process.
		/// </summary>
		/// <param name="confirmationImage">The preliminary confirmation image.</param>
		/// <param name="noUserInteractionTimeoutInMilliseconds">Only needed if a non-zero is given. Value will be ignored if it's 0.</param>
		/// <param name="deviceInformation">The device information.</param>
		protected abstract void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation);
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceImplementation"/> class.
		/// </summary>
		/// <param name="deviceControl">The device control containing this device. In derived classes, the pixel format of the image provided for <c>DoPerformStartSigning</c> must have a pixel format matching
		/// to what <c>deviceControl.RealtimeSignatureRenderer</c> uses - if it's not null.</param>
		/// <param name="expectedImageSize">Size of the expected image.</param>
		/// <param name="cancelOnIdle">If set to <c>true</c> cancel operation will be performed also if system is idle (i.e. finishing a status image used after confirmation failure).</param>
		/// <param name="expectedImageSizeSpec">The expected image size spec.</param>
		protected DeviceImplementation(DeviceControl deviceControl, Size expectedImageSize, bool cancelOnIdle,
			ExpectedImageSizeSpec expectedImageSizeSpec) {
			// Events and clickable areas report the owning DeviceControl as sender when there is
			// one, and this instance otherwise.
			this.SenderForEvents = (IDeviceImplementation)deviceControl ?? this;

			this.DeviceControl = deviceControl;

			_signatureCache = new SignatureCache();

			this.State = States.Idle;
			this._absoluteClockwiseRotation = ClockwiseRotation.Rotate0Degrees;

			this._connectionTimeoutTimer = new Timer(NoUserInteractionTimeoutCallback);
			// This timer closes the connection and raises SigningAbortedTimeoutReached. It is
			// armed with the abort timeout at the first pen-down.
			this._signatureFinishedTimeoutTimer = new Timer(delegate {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					// The lock is released before the event is raised, so handlers can call back
					// into this driver without blocking on this lock.
					lock (this) {
						this.ConnectionClose();
					}
					this.OnSigningAbortedTimeoutReached();
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
				}
			});

			this._signatureRawData = new List<RawSignaturePacket>();

			this._mappedClickableAreas = new List<ClickableArea>();

			_cancelOnIdle = cancelOnIdle;
			ExpectedImageSize = expectedImageSize;
			_expectedImageSizeSpec = expectedImageSizeSpec;
		}

		/// <summary>
		/// Gets the clickable areas which are currently active.
		/// </summary>
		/// <value>The clickable areas.</value>
		protected List<ClickableArea> ClickableAreas {
			get {
				return this._mappedClickableAreas;
			}
		}

		/// <summary>
		/// Gets the sender object for all events called.
		/// </summary>
		/// <value>The sender object.</value>
		protected IDeviceImplementation SenderForEvents { get; private set; }

		#region Properties
		/// <summary>
		/// Gets a unique, non-localized friendly name in monitor mode (useful for i.e. log output).
		/// </summary>
		/// <value>The name of the monitor friendly.</value>
		public virtual string MonitorFriendlyName {
			get {
				return this._emptyString;
			}
		}


		/// <summary>
		/// Gets or sets the size (on screen or on real size paper) which is the exact match/image size of the tablet capability to display and capture. Currently, this will only be provided by the SignatureControl to this class before any operation.
		/// </summary>
		/// <value>The size of the expected image, may be 0 in width or 0 in height (then the image size is determined by the size of delivered images, but has to be unique then).</value>
		public Size ExpectedImageSize { get; protected set; }

		/// <summary>
		/// Gets the current state of the driver.
		/// </summary>
		/// <value>The current state.</value>
		/// <seealso cref="States"/>
		public States State { get; protected set; }

		/// <summary>
		/// To avoid effects of different monitoring, tablets, and screens, the input and output data should be rendered for the obvious absolute size:<para/>
		/// i.e. size of tablet and monitor at maximum resolution decribing 16:10 but a user desktop of 4:3. If an application wants the output to be rendered obvious, a swapping of
		/// width and height at the expected output image can be done by the SDK client. Another way of doing this is done by using <see cref="AbsoluteClockwiseRotation"/>.
		/// </summary>
		/// <value>The absolute clockwise rotation of the output image to or from the tablet.</value>
		public ClockwiseRotation AbsoluteClockwiseRotation {
			get {
				return this._absoluteClockwiseRotation;
			}
			set {
				lock (this) {
					// Rotation can only change while idle, because open sessions and mapped areas
					// depend on it.
					this.EnsureIdle();
					this._absoluteClockwiseRotation = value;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the hardware can record biometric data.
		/// </summary>
		/// <value><c>true</c> if device can capture biometric data; otherwise, <c>false</c>.</value>
		public virtual bool CapturesBiometricData {
			get {
				if (this.DeviceControl != null) {
					return this.DeviceControl.CapturesBiometricData;
				}

				return false;
			}
		}

		/// <summary>
		/// Renders the signature image using the actual signature only, no other background image.
		/// </summary>
		/// <param name="signatureIndex">The index of the signature (0..n)</param>
		/// <param name="sizeInPixels">Optional: The size of the generated signature image in pixels. Do not set or set to Empty to determine the size using the assumption of the correct aspect ratio of the signature and min/max pixel sizes.</param>
		/// <param name="absoluteBrushWidthInPixel">The absolute brush width in pixels.</param>
		/// <param name="pressureMode">The pressure mode.</param>
		/// <param name="renderQuality">The render quality.</param>
		/// <param name="penColor">The pen color.</param>
		/// <param name="backgroundColor">The color of the background (transparent in most cases).</param>
		/// <returns>a <see cref="System.Drawing.Bitmap"/> which contains the image of the signature</returns>
		/// <seealso cref="ISignatureCache.GetCapturedSignatures()"/>
		/// <seealso cref="ISignatureCache.GetCapturedSignaturesCount()"/>
		/// <seealso cref="IDeviceImplementation"/>
		public Bitmap RenderCapturedSignatureOnly(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor, Color backgroundColor) {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					Bitmap resultImage = this._signatureCache.RenderCapturedSignatureOnly(signatureIndex, sizeInPixels, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor, backgroundColor);
					// The watermark is drawn into the returned bitmap itself on every call while
					// the Biometric component is unlicensed.
					if (!SdkLicense.IsLicensed(LicensedComponent.Biometric)) {
						UnlicensedWatermarkRenderer.RenderUnlicensedText(resultImage, Color.Red);
					}
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
					return resultImage;
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Renders the signature image using the actual signature only, no other background image.
		/// </summary>
		/// <param name="signatureIndex">The index of the signature (0..n)</param>
		/// <param name="sizeInPixels">Optional: The size of the generated signature image in pixels. Do not set or set to Empty to determine the size using the assumption of the correct aspect ratio of the signature and min/max pixel sizes.</param>
		/// <param name="absoluteBrushWidthInPixel">The absolute brush width in pixels.</param>
		/// <param name="pressureMode">The pressure mode.</param>
		/// <param name="renderQuality">The render quality.</param>
		/// <param name="penColor">The pen color.</param>
		/// <param name="backgroundColor">The color of the background (transparent in most cases).</param>
		/// <returns>a <see cref="System.Drawing.Bitmap"/> which contains the image of the signature</returns>
		/// <seealso cref="ISignatureCache.GetCapturedSignatures()"/>
		/// <seealso cref="ISignatureCache.GetCapturedSignaturesCount()"/>
		/// <seealso cref="IDeviceImplementation"/>
		public Bitmap RenderCapturedSignatureAsDrawnOnTheTablet(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor, Color backgroundColor) {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					Bitmap resultImage = this._signatureCache.RenderCapturedSignatureAsDrawnOnTheTablet(signatureIndex, sizeInPixels, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor, backgroundColor);
					if (!SdkLicense.IsLicensed(LicensedComponent.Biometric)) {
						UnlicensedWatermarkRenderer.RenderUnlicensedText(resultImage, Color.Red);
					}
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
					return resultImage;
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Renders the signature image on the background image.
		/// </summary>
		/// <param name="signatureIndex">The index of the signature (0..n)</param>
		/// <param name="backgroundImageToDrawTo">The background image to draw to.</param>
		/// <param name="areaInPixelsOnBackgroundImageToDrawTo">The area in pixels on background image to draw to in.</param>
		/// <param name="absoluteBrushWidthInPixel">The absolute brush width in pixels.</param>
		/// <param name="pressureMode">The pressure mode.</param>
		/// <param name="renderQuality">The render quality.</param>
		/// <param name="penColor">The pen color.</param>
		/// <returns></returns>
		/// <seealso cref="ISignatureCache.GetCapturedSignatures()"/>
		/// <seealso cref="ISignatureCache.GetCapturedSignaturesCount()"/>
		/// <seealso cref="IDeviceImplementation"/>
		public Bitmap RenderCapturedSignatureOnBackgroundImage(int signatureIndex, Bitmap backgroundImageToDrawTo, Rectangle areaInPixelsOnBackgroundImageToDrawTo, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor) {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					Bitmap resultImage = this._signatureCache.RenderCapturedSignatureOnBackgroundImage(signatureIndex, backgroundImageToDrawTo, areaInPixelsOnBackgroundImageToDrawTo, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor);
					// The watermark is drawn over the whole result image, not just the target
					// area.
					using (Graphics graphics = ComponentRendererUtils.CreateHighQualityGraphics(resultImage)) {
						if (!SdkLicense.IsLicensed(LicensedComponent.Biometric)) {
							UnlicensedWatermarkRenderer.RenderUnlicensedText(graphics, resultImage.Size, Color.Red);
						}
					}

					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
					return resultImage;
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the real size information of the signature: The size of the box in which the signature was signed on the tablet and the size of the box at minimum possible brush width
		/// without interruption.
		/// </summary>
		/// <param name="signatureIndex">The index of the signature (0..n)</param>
		/// <returns>an <see cref="SignatureRealSize"/> object which contains the information</returns>
		/// <remarks>The real size (brush width and pen up/down tags) is normalized for cases where devices wrongly adjust to the image boundaries after generating the signature.</remarks>
		/// <seealso cref="ISignatureCache.GetCapturedSignatures()" />
		/// <seealso cref="ISignatureCache.GetCapturedSignaturesCount()" />
		/// <seealso cref="IDeviceImplementation" />
		public SignatureRealSize GetRealSizeInformationOfSignature(int signatureIndex) {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					SignatureRealSize result = _signatureCache.GetRealSizeInformationOfSignature(signatureIndex);
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
					return result;
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Clears all signatures from the current cache.
		/// </summary>
		/// <seealso cref="ISignatureCache.GetCapturedSignatures()" />
		/// <seealso cref="ISignatureCache.GetCapturedSignaturesCount()" />
		/// <seealso cref="IDeviceImplementation" />
		public void ClearCapturedSignatures() {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					// A new cache instance replaces the old one, so references obtained earlier
					// through GetCapturedSignatures keep the old signatures.
					_signatureCache = new SignatureCache();
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}
		/// <summary>
		/// Gets the signature data container. All permanent changes will be immediately reflected to the signature stored in the cache (but not persistently, therefore if needed you need to serialize the 
		/// complete signature cache).
		/// </summary>
		/// <param name="signatureIndex">The index of the signature (0..n)</param>
		/// <returns>
		/// an <see cref="ISignatureDataContainer"/> object which contains the information
		/// </returns>
		public ISignatureDataContainer GetSignature(int signatureIndex) {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					// Without biometric capture this returns null rather than reading the cache.
					var result = CapturesBiometricData ? _signatureCache.GetSignature(signatureIndex) : null;

					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
					return result;
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Determines whether the signature has a certain level of complexity according to the level parameter.
		/// </summary>
		/// <param name="signatureIndex">The index of the signature (0..n)</param>
		/// <param name="level">0..255, in fact a complexity ratio, whereas 0 means at least one unit has been interpolated (or no interpolation has been done) and 255 means 100%, whereas 100% means every point is a different location.</param>
		/// <returns>
		///   <c>true</c> if the locations are sufficient unique; otherwise, <c>false</c>.
		/// </returns>
		public bool IsSignatureComplexEnough(int signatureIndex, int level) {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					// Without biometric capture every signature counts as complex enough.
					bool result = !CapturesBiometricData || _signatureCache.IsSignatureComplexEnough(signatureIndex, level);
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
					return result;
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}
		/// <summary>
		/// Gets the maximum rectangle within an area with correct aspect ratio to the orginal target signature (rendered is usually only within this rectangle, the rest is spacings).
		/// </summary>
		/// <param name="signatureIndex">The index of the signature (0..n)</param>
		/// <param name="area">The area given to analyze.</param>
		/// <returns>the <see cref="Rectangle"/> which contains the maximum area for the area given with the correct aspect ratio</returns>
		public Rectangle GetMaximumRectangleInAreaWithCorrectAspectRatio(int signatureIndex, Size area) {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					Rectangle result = _signatureCache.GetMaximumRectangleInAreaWithCorrectAspectRatio(signatureIndex, area);
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
					return result;
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}
		/// <summary>
		/// Gets the number of captured signatures.
		/// </summary>
		/// <returns>the amount of captured signatures (0..n)</returns>
		public int GetCapturedSignaturesCount() {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					int result = _signatureCache.GetCapturedSignaturesCount();
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
					return result;
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}
		/// <summary>
		/// Gets the signature duration in ms.
		/// </summary>
		/// <param name="signatureIndex">The index of the signature (0..n)</param>
		/// <returns>
		/// duration of signature in ms
		/// </returns>
		public int GetSignatureDurationInMilliseconds(int signatureIndex) {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					int result = _signatureCache.GetSignatureDurationInMilliseconds(signatureIndex);
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
					return result;
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the signature packets length.
		/// </summary>
		/// <param name="signatureIndex">The index of the signature (0..n)</param>
		/// <returns>
		/// length of signature packets
		/// </returns>
		public int GetSignaturePacketsLength(int signatureIndex) {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					int result = _signatureCache.GetSignaturePacketsLength(signatureIndex);
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
					return result;
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Occurs after the connection to the device was closed.
		/// </summary>
		public event ConnectionEvent AfterConnectionClose;

		/// <summary>
		/// Occurs after the connection was opened.
		/// </summary>
		public event ConnectionEvent AfterConnectionOpen;

		/// <summary>
		/// Occurs before the connection to the device is closed.
		/// </summary>
		public event ConnectionEvent BeforeConnectionClose;

		/// <summary>
		/// Occurs before the connection is opened.
		/// </summary>
		public event ConnectionEvent BeforeConnectionOpen;

		/// <summary>
		/// Occurs when there is a communication error with a capable device.
		/// </summary>
		public event DeviceCommunicationErrorEvent DeviceCommunicationError;

		/// <summary>
		/// Occurs when no user interaction for a specified time is noticed.
		/// </summary>
		public event TimeoutEvent NoUserInteractionTimeoutReached;

		/// <summary>
		/// Occurs when the abort timeout, started at the first pen-down, has elapsed.
		/// </summary>
		public event TimeoutEvent SigningAbortedTimeoutReached;

		/// <summary>
		/// Occurs after a short period of time when a signature is finished (so not maybe signature overwrites exist).
		/// </summary>
		public event TimeoutEvent SignatureFinishedTimeoutReached;

		/// <summary>
		/// Occurs when a signature starts.
		/// </summary>
		public event SignatureStartedEvent SignatureStarted;
		#endregion

		#region Public Methods

		/// <summary>
		/// Performs the start of the electronic signature for fixed clickable areas (only buttons change or disappear while signature screen is active).
		/// </summary>
		/// <param name="signingBackgroundImage">The document or demobox image on which the signature should be performed.</param>
		/// <param name="clickableAreasOnImage">An optional parameter containing clickable areas which have to be transormed from the image coordinates into device coordinates. It's a good practise to limit the areas to certain controls and the document - if there is no area defined the user must use a control. You may set to null if no details needed.</param>
		/// <param name="binding">Can be used to optionally bind additional information to the tablet input data stream.</param>
		public void PerformStartSigning(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, IBinding binding) {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					// A timeout value of 0 means no no-user-interaction and no finished timeout.
					EnsureIdle();
					PerformStartSigningUsingTimeouts(signingBackgroundImage, clickableAreasOnImage, 0, 0, binding);
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Performs the start signing using timeouts.
		/// </summary>
		/// <param name="signingBackgroundImage">Background image to which the signature is later on applied to (the tablet works and renders in a resolution and orientation which is converted internally).</param>
		/// <param name="clickableAreasOnImage">An optional parameter containing clickable areas which have to be transormed from the image coordinates into device coordinates. It's a good practise to limit the areas to certain controls and the document - if there is no area defined the user must use a control. You may set to null if no details needed.</param>
		/// <param name="noUserInteractionTimeoutInMilliseconds">Leave at 0 to have an infinite wait for signature. Otherwise no user interaction (device touch) will cause a timeout after the desired period of time.</param>
		/// <param name="signatureFinishedTimeoutInMilliseconds">Just in some customer cases. Leave 0 to ignore. Finishes pen-up-signatures and closes the device early. Becomes useful if a customer wants to have several signatures at a tablet. The timeout will fire after a short period of time when the signature is finished.</param>
		/// <param name="signatureAbortTimeoutInMilliseconds">If you give this (e.g. some seconds) the signature process is aborted after this timeout and subscribe to SigningAbortedTimeoutReached</param>
		/// <param name="binding">Can be used to optionally bind additional information to the tablet input data stream.</param>
		public void PerformStartSigningUsingTimeouts(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, uint signatureAbortTimeoutInMilliseconds, IBinding binding) {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					this.EnsureIdle();
					try {
						this.ConnectionOpen();
						try {
							// -1 means no realtime refresh has happened yet, so the first
							// RefreshDeviceControl is not throttled.
							_lastRealtimeSignatureImageUpdateTicks = -1L;
							_callingRealtimeUpdateEvents = false;
							this._binding = binding;
							this._signatureRawData.Clear();
							// The device information is copied to a separate field because
							// ConnectionClose sets _deviceInformation to null.
							// FinalizeAndCheckSignature still needs it after close.
							_signatureDeviceInformationContainingTabletDataOfRawData = _deviceInformation;
							_signatureAbortTimeout = signatureAbortTimeoutInMilliseconds;
							CheckImageSize(signingBackgroundImage);
							MapClickableAreasToDeviceCoordinates(_deviceInformation, clickableAreasOnImage);
							// The rotated copy is disposed when this block ends, so the driver
							// must not keep a reference to it after
							// DoPerformStartSigningInitialize returns.
							using (var rotatedImage = RotateImageForDevice(signingBackgroundImage, (int)AbsoluteClockwiseRotation)) {
								_signatureStarted = DateTime.Now;
								// The state must be PerformingSigning before the driver starts.
								// Packets that arrive in any other state are dropped by
								// AddSignaturePackets.
								if (State != States.PerformingSigning) {
									this.State = States.PerformingSigning;
								}
								// The timeouts are passed by reference, so the driver may change
								// them. The check below uses the changed value.
								DoPerformStartSigningInitialize(rotatedImage, ref noUserInteractionTimeoutInMilliseconds, ref signatureFinishedTimeoutInMilliseconds, binding, _signatureDeviceInformationContainingTabletDataOfRawData);

								if (noUserInteractionTimeoutInMilliseconds > 0) {
									this.TraceMethod(SDK_METHOD, string.Format("Setting up new timeout timer for {0} ms.", noUserInteractionTimeoutInMilliseconds));
									// A period of -1 makes the timer one-shot. A value of 0 leaves
									// the timer disabled, which means waiting without limit.
									this._connectionTimeoutTimer.Change(noUserInteractionTimeoutInMilliseconds, -1);
								}
							}
						}
						catch {
							// Any failure after the connection is open closes it again, which
							// returns the state to Idle before the exception propagates.
							this.ConnectionClose();
							throw;
						}
					}
					catch (Exception ex) {
						this.TraceMethod(SDK_METHOD, ex.ToString());
						throw;
					}
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Performs the start signing using timeout.
		/// </summary>
		/// <param name="confirmationImage">The confirmation image containing also possible clickable area defintions i.e. for cancel or the signature area (if button style is to be used).</param>
		/// <param name="clickableAreasOnImage">An optional parameter containing clickable areas which have to be transormed from the image coordinates into device coordinates. It's a good practise to limit the areas to certain controls and the document - if there is no area defined the user must use a control. You may set to null if no details needed.</param>
		public void PerformStartWaitingForConfirmation(Image confirmationImage, ClickableArea[] clickableAreasOnImage) {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					this.EnsureIdle();
					this.PerformStartWaitingForConfirmationUsingTimeout(confirmationImage, clickableAreasOnImage, 0);
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the signature cache (for an easier usage of modern SDK methods to i.e. add signatures of a signing process).
		/// </summary>
		/// <remarks>
		/// If you do not want to have captured signatures at all for this DeviceImplementation instance call <see cref="DeviceProvider.AddCreator(string, DeviceCreator)"/> with parameter captureMetadata = false before creating a new instance of a driver.
		/// </remarks>
		/// <returns></returns>
		public SignatureCache GetCapturedSignatures() {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
					// Non-capturing devices return null instead of the cache.
					return this.CapturesBiometricData ? _signatureCache : null;
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Sets any signature cache (for an easier usage of modern SDK methods to i.e. add signatures to a loaded signing process).
		/// </summary>
		/// <remarks>
		/// If you do not want to have captured signatures at all for this DeviceImplementation instance call <see cref="DeviceProvider.AddCreator(string, DeviceCreator)"/> with parameter captureMetadata = false before creating a new instance of a driver.
		/// </remarks>
		public void SetCapturedSignatures(SignatureCache signatureCache) {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					// The cache is cleared first, so passing null, or calling this on a
					// non-capturing device, leaves an empty cache.
					this.ClearCapturedSignatures();
					if ((signatureCache != null) && this.CapturesBiometricData) {
						this._signatureCache = signatureCache;
					}
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Gets or sets the connection settings for all connection parameters of a signature (tablets).
		/// </summary>
		/// <value>The connection settings.</value>
		/// <seealso cref="IDeviceImplementation.PerformGetDeviceInformation()"/>
		public IConnectionSettings ConnectionSettings {
			get {
				return this._connectionSettings;
			}
			set {
				lock (this) {
					// Settings can only change while idle, so an open connection keeps the
					// settings it was opened with.
					this.EnsureIdle();
					this._connectionSettings = value;
				}
			}
		}

		/// <summary>
		/// Performs any operations necesseary for finishing a signature. Must only be called if not idle and not busy.
		/// </summary>
		/// <returns>The index of the signature which was captured (or -1 if there was no signature or it was not saved - at least one point registered as pen-down must be contained in a signature)</returns>
		/// <exception cref="InvalidStateException">Is thrown when no active connection is available for signature capture.</exception>
		/// <exception cref="SignatureDataIsInconsistentException">Is thrown when the hashsum of the signature doesn't match or a device had wrong(inconsistent) timing within the signature</exception>
		/// <seealso cref="IDeviceImplementation.PerformStartSigning(Image, ClickableArea[], IBinding)"/>
		/// <seealso cref="IDeviceImplementation.PerformCancel()"/>
		/// <seealso cref="IDeviceImplementation.PerformStopSigning()"/>
		public int FinishSigning() {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					this.EnsureNotBusy();
					// The derived hook runs before the connection is closed, while device state is
					// still available. Its argument tells it whether any raw packets were
					// recorded.
					this.OnFinishSignature(_signatureRawData?.Count > 0);

					// The connection is closed only when a session is active. Calling this on an
					// idle driver still processes any raw data left from the last session.
					if (this.State != States.Idle) {
						this.ConnectionClose();
					}

					int result = -1;
					// The device information snapshot taken at start is required here.
					// ConnectionClose above has already set _deviceInformation to null.
					if ((_signatureRawData != null) && (_signatureRawData.Count > 0) && (_signatureDeviceInformationContainingTabletDataOfRawData != null)) {
						// remove from signature all remaining pen up data (around event pen up)
						bool hasDownTags = false;
						// Trailing pen-up packets are trimmed from the end. With 10 packets and
						// the last pressure packet at index 6, indices 7 to 9 are removed and 7
						// remain. With the last pressure packet at index 8 (Count - 2), nothing is
						// removed, so one trailing pen-up packet stays. If no packet has pressure,
						// the whole list is cleared below, and the result stays -1.
						for (int i = (_signatureRawData.Count - 1); i >= 0; i--) {
							if (_signatureRawData[i].Pressure > 0) {
								hasDownTags = true;
								if (i < (_signatureRawData.Count - 2)) {
									_signatureRawData.RemoveRange(i + 1, _signatureRawData.Count - i - 1);
								}
								break;
							}
						}
						if (!hasDownTags) {
							_signatureRawData.Clear();
						}

						// does the signature containing at least one point and is not filtered away?
						if (_signatureRawData.Count > 0) {
							try {
								ISignatureDataContainer container = FinalizeAndCheckSignature(_signatureDeviceInformationContainingTabletDataOfRawData, _signatureRawData, _binding);
								this.TraceMethod(SDK_METHOD, "Adding signature to cache...");
								result = _signatureCache.AddSignature(container);
								this.TraceMethod(SDK_METHOD, string.Format("...added signature with new index #{0}.", result));
							}
							catch (SignaturePlausibilityException ex) {
								RawSignatureDataContainer data = null;
								if ((_signatureDeviceInformationContainingTabletDataOfRawData != null) && (_signatureRawData != null)) {
									data = new RawSignatureDataContainer {
										DeviceInformation = _signatureDeviceInformationContainingTabletDataOfRawData,
										SignaturePackets = _signatureRawData.ToArray()
									};
								}
								throw new SignatureDataIsInconsistentException(data, ex.Message);
							}
						}
					}
					else {
						this.TraceMethod(SDK_METHOD, "Raw data is not available or not enough data available in finish.");
					}

					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
					return result;
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Can be implemented to do special finish operations after the default finish with base class operation.
		/// </summary>
		protected virtual void OnFinishSignature(bool hasSignaturePackets) { }


		/// <summary>
		/// Performs the cancel operation.
		/// </summary>
		public void PerformCancel() {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					var state = this.State;
					// Cancel also runs on an idle driver when _cancelOnIdle is set. A connection
					// is then opened just for the cancel call.
					if ((state != States.Idle) || _cancelOnIdle) {
						if (state == States.Idle) {
							this.ConnectionOpen();
						}
						try {
							this.DoPerformCancel();
						}
						finally {
							// Raw data is discarded and the connection closed even when the driver
							// cancel throws, so a later FinishSigning returns -1.
							this._signatureRawData.Clear();
							this.ConnectionClose();
						}
					}
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Performs a stop signing process, which internally may be the same as cancel for a capable device (and must be identical for all non-capable devices - e.g. screen devices), but means that you are not interested in the signature - just want to try to cancel the process.
		/// </summary>
		public void StopSigning() {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					// Only an active signing session is stopped. Confirmation and idle states are
					// left unchanged.
					if (this.State == States.PerformingSigning) {
						try {
							this.DoPerformStopSigning();
						}
						finally {
							this.ConnectionClose();
						}
					}
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Performs the get device information. Also use <see cref="ConnectionSettings"/> to set device specific connection data (i.e. in case of tablets).
		/// </summary>
		/// <returns>DeviceInformation object containing all information about this device.</returns>
		/// <seealso cref="DeviceInformation"/>
		public DeviceInformation PerformGetDeviceInformation() {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					EnsureIdle();
					this.ConnectionOpen();
					DeviceInformation deviceInformation;
					try {
						// The connection is closed before returning, and closing sets
						// _deviceInformation to null. The object returned here stays valid because
						// only the field is cleared.
						deviceInformation = this._deviceInformation;
					}
					finally {
						this.ConnectionClose();
					}
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
					return deviceInformation;
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Performs a device reset for getting the system back into idle state in emergencies.
		/// </summary>
		public void PerformReset() {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					EnsureIdle();
					this.ConnectionOpen();
					try {
						this.DoPerformReset();
					}
					finally {
						this.ConnectionClose();
					}
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Shows information without setting sign state. Call <see cref="DeviceImplementation.PerformReset"/> before, if the device might be in signature state.
		/// </summary>
		public void PerformShowInformation(Image informationImage) {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					if (informationImage == null) {
						// The null check runs before EnsureIdle, so a null image throws even when
						// the driver is not idle.
						throw new ArgumentNullException("confirmationImage", "No image to show was given.");
					}
					EnsureIdle();
					this.ConnectionOpen();
					try {
						this.CheckImageSize(informationImage);
						using (var rotatedImage = RotateImageForDevice(informationImage, (int)AbsoluteClockwiseRotation)) {
							this.DoPerformShowInformation(rotatedImage);
						}
					}
					finally {
						this.ConnectionClose();
					}
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}
		#endregion

		#region internal methods
		/// <summary>
		/// Performs the start signing using timeouts.
		/// </summary>
		/// <param name="signingBackgroundImage">Background image to which the signature is later on applied to (the tablet works and renders in a resolution and orientation which is converted internally).</param>
		/// <param name="clickableAreasOnImage">An optional parameter containing clickable areas which have to be transormed from the image coordinates into device coordinates. It's a good practise to limit the areas to certain controls and the document - if there is no area defined the user must use a control. You may set to null if no details needed.</param>
		/// <param name="noUserInteractionTimeoutInMilliseconds">Leave at 0 to have an infinite wait for signature. Otherwise no user interaction (device touch) will cause a timeout after the desired period of time.</param>
		/// <param name="signatureFinishedTimeoutInMilliseconds">Just in some customer cases. Leave 0 to ignore. Finishes pen-up-signatures and closes the device early. Becomes useful if a customer wants to have several signatures at a tablet.</param>
		/// <param name="binding">Can be used to optionally bind additional information to the tablet input data stream.</param>
		public void PerformStartSigningUsingTimeouts(Image signingBackgroundImage,
			ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds,
			uint signatureFinishedTimeoutInMilliseconds, IBinding binding) {
			this.PerformStartSigningUsingTimeouts(signingBackgroundImage, clickableAreasOnImage, noUserInteractionTimeoutInMilliseconds, signatureFinishedTimeoutInMilliseconds, 0, binding);
		}

		/// <summary>
		/// Performs the start signing using timeout.
		/// </summary>
		/// <param name="confirmationImage">The confirmation image containing also possible clickable area defintions i.e. for cancel or the signature area (if button style is to be used).</param>
		/// <param name="clickableAreasOnImage">An optional parameter containing clickable areas which have to be transormed from the image coordinates into device coordinates. It's a good practise to limit the areas to certain controls and the document - if there is no area defined the user must use a control. You may set to null if no details needed.</param>
		/// <param name="noUserInteractionTimeoutInMilliseconds">Leave at 0 to have an infinite wait for signature. Otherwise no user interaction (device touch) will cause a timeout after the desired period of time.</param>
		public void PerformStartWaitingForConfirmationUsingTimeout(Image confirmationImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds) {
			lock (this) {
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
				try {
					this.EnsureIdle();
					this.ConnectionOpen();
					try {
						this.CheckImageSize(confirmationImage);
						this.MapClickableAreasToDeviceCoordinates(_deviceInformation, clickableAreasOnImage);
						using (var rotatedImage = this.RotateImageForDevice(confirmationImage, (int)this.AbsoluteClockwiseRotation)) {
							this._signatureStarted = DateTime.Now;
							this.State = States.PerformingConfirmation;
							this.DoPerformStartWaitingForConfirmation(rotatedImage, noUserInteractionTimeoutInMilliseconds, this._deviceInformation);

							if (noUserInteractionTimeoutInMilliseconds > 0) {
								this.TraceMethod(SDK_METHOD, string.Format("Setting up new timeout timer for {0} ms.", noUserInteractionTimeoutInMilliseconds));
								this._connectionTimeoutTimer.Change(noUserInteractionTimeoutInMilliseconds, -1);
							}
						}
					}
					catch {
						this.ConnectionClose();
						throw;
					}
					this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
				}
				catch (Exception ex) {
					this.TraceMethod(SDK_METHOD, ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Ensures the driver is in idle state, if not an <see cref="InvalidStateException"/> is thrown.
		/// </summary>
		protected void EnsureIdle() {
			if (State != States.Idle) {
				throw new InvalidStateException(State, States.Idle);
			}
		}

		/// <summary>
		/// Ensures the driver is not busy, if it is so an <see cref="InvalidStateException"/> is thrown.
		/// </summary>
		protected void EnsureNotBusy() {
			if (State == States.Busy) {
				throw new InvalidStateException(State, States.Idle);
			}
		}

		/// <summary>
		/// Opens the connection to the device. If the device is already opened, the connection will be NOT opened again (it's already opened).
		/// </summary>
		protected void ConnectionOpen() {
			// Opening requires Idle, so an open session cannot be opened again. A second open
			// throws InvalidStateException.
			EnsureIdle();

			// These per-session flags are reset before the driver opens, so the first-touch and
			// signature-started logic fire once per session.
			this._touchAlreadyOccured = false;
			this._signatureAlreadyStartedForNotify = false;
			_signaturePacketCount = 0;

			this.OnBeforeConnectionOpen();
			// A fresh information object is created for each open. DoConnectionOpen may replace it
			// through the ref parameter.
			this._deviceInformation = new DeviceInformation {
				CapturingComponent = {
					Name = GetType().FullName,
					Version = Assembly.GetExecutingAssembly().GetName().Version.ToString()
				}
			};
			this.DoConnectionOpen(ref this._deviceInformation);
			// The driver must report a positive physical size. Otherwise the open fails after
			// DoConnectionOpen has run.
			if ((this._deviceInformation.PhysicalSizeInMetricUnit.Width <= 0) || (this._deviceInformation.PhysicalSizeInMetricUnit.Height <= 0)) {
				throw new ApplicationException(string.Format("Invalid physical device size reported (height: {0}mm, width: {1}mm).", this._deviceInformation.PhysicalSizeInMetricUnit.Width, this._deviceInformation.PhysicalSizeInMetricUnit.Height));
			}

			// For 90 and 270 degrees, the expected size, the signature area and the physical size
			// swap width and height on every open. Later size checks and area mapping see the
			// swapped values. The expected size is swapped back on close.
			if ((AbsoluteClockwiseRotation == ClockwiseRotation.Rotate90Degrees) ||
				(AbsoluteClockwiseRotation == ClockwiseRotation.Rotate270Degrees)) {
				this.ExpectedImageSize = new Size(this.ExpectedImageSize.Height, this.ExpectedImageSize.Width);
				this._expectedImageSizeSwapped = true;
				this._deviceInformation.SignatureArea.Location = new Point(this._deviceInformation.SignatureArea.Location.Y, this._deviceInformation.SignatureArea.Location.X);
				this._deviceInformation.SignatureArea.Size = new Size(this._deviceInformation.SignatureArea.Size.Height, this._deviceInformation.SignatureArea.Size.Width);
				this._deviceInformation.PhysicalSizeInMetricUnit = new Size(this._deviceInformation.PhysicalSizeInMetricUnit.Height, this._deviceInformation.PhysicalSizeInMetricUnit.Width);
			}
			this.OnAfterConnectionOpen();
		}

		/// <summary>
		/// Closes the connection to the device.
		/// </summary>
		protected void ConnectionClose() {
			// This may run without a prior open. The timers are stopped and the state returns to
			// Idle regardless.
			this.TraceMethod(SDK_METHOD, string.Format("Connection close: {0} signature packets were processed.", _signaturePacketCount));
			// no matter if close without open - just try:
			_signaturePacketCount = 0;

			// disable timers
			this._connectionTimeoutTimer.Change(-1, -1);
			// A period of -1 together with a due time of -1 disables both timers, so no timeout
			// fires after close.
			this._signatureFinishedTimeoutTimer.Change(-1, -1);

			// The finally block guarantees Idle state and a null _deviceInformation even when the
			// driver close throws. AfterConnectionClose is raised only when no exception occurred.
			try {
				this.OnBeforeConnectionClose();
				this.DoConnectionClose();
			}
			finally {
				this._deviceInformation = null;
				this.State = States.Idle;
				if (this._expectedImageSizeSwapped) {
					this._expectedImageSizeSwapped = false;
					this.ExpectedImageSize = new Size(this.ExpectedImageSize.Height, this.ExpectedImageSize.Width);
				}
			}
			this.OnAfterConnectionClose();
		}

		/// <summary>
		/// Transforms absolute orientation according to internal configuration.
		/// </summary>
		private void AbsoluteTransformation(RawSignaturePacket packet, ClockwiseRotation rotation) {
			if (rotation == ClockwiseRotation.Rotate180Degrees) {
				// point mirroring at top, right is used since y operation is the same for all
				packet.X = this._deviceInformation.SignatureArea.Right - packet.X;
				packet.Y = packet.Y;
			}
			else if (rotation == ClockwiseRotation.Rotate270Degrees) {
				// x and y swapped
				int tempBackup = packet.X;
				// The 270 degree case swaps the axes, with the new X offset by the left edge of
				// the signature area.
				packet.X = packet.Y - this._deviceInformation.SignatureArea.Left;
				packet.Y = tempBackup;
			}
			else if (rotation == ClockwiseRotation.Rotate90Degrees) {
				// x and y swapped
				int tempBackup = packet.X;
				// The 90 degree case swaps the axes and mirrors them against the right and top
				// edges.
				packet.X = this._deviceInformation.SignatureArea.Right - packet.Y;
				packet.Y = this._deviceInformation.SignatureArea.Top - tempBackup;
			}
			else {
				// top and bottom swapped (y = top - y)
				packet.Y = this._deviceInformation.SignatureArea.Top - packet.Y;
			}
		}

		/// <summary>
		/// Rotates the image for the device.
		/// </summary>
		/// <param name="image">The image to rotate.</param>
		/// <param name="clockwise">The number of degrees to rotate the image in clockwise order.</param>
		/// <returns></returns>
		private Image RotateImageForDevice(Image image, int clockwise) {
			if (image == null) {
				return null;
			}

			// Graphics.RotateTransform treats positive angles as clockwise, so the negated value
			// rotates the image back against the configured clockwise rotation. The canvas keeps
			// the source width and height.
			var rotation = -clockwise;
			var rotatedImage = new Bitmap(image.Width, image.Height);
			rotatedImage.SetResolution(image.VerticalResolution, image.HorizontalResolution);

			using (Graphics g = ComponentRendererUtils.CreateHighQualityGraphics(rotatedImage)) {
				g.TranslateTransform(rotatedImage.Width / 2f, rotatedImage.Height / 2f);

				g.RotateTransform(rotation);
				g.TranslateTransform(-(rotatedImage.Width / 2f), -(rotatedImage.Height / 2f));

				g.DrawImage(image, 0, 0, image.Width, image.Height);

				// The unlicensed watermark is also drawn onto the image sent to the device, so the
				// device display shows it.
				if (!SdkLicense.IsLicensed(LicensedComponent.Biometric)) {
					UnlicensedWatermarkRenderer.RenderUnlicensedText(g, image.Size, Color.Red);
				}
			}

			return rotatedImage;
		}

		/// <summary>
		/// Checks the image size according to the <seealso cref="DeviceImplementation.ExpectedImageSize"/>. You need to set the <seealso cref="DeviceImplementation.ExpectedImageSize"/> before this operation will work.
		/// </summary>
		/// <param name="image">The image.</param>
		protected void CheckImageSize(Image image) {
			if (image == null) {
				// A null image is accepted without any check.
				return; // there is nothing to check - valid case
			}
			if ((image.Width <= 0) || (image.Height <= 0)) {
				throw new ArgumentException(@"The background image is valid but its size information is zero or one dimension is negative (e.g. width=400 height=-85).", "image");
			}
			// Any other spec value performs no size comparison.
			switch (this._expectedImageSizeSpec) {
				case ExpectedImageSizeSpec.Exactly:
					if ((image.Width != ExpectedImageSize.Width) || (image.Height != ExpectedImageSize.Height)) {
						throw new ImageSizeException(ExpectedImageSize, image.Size);
					}
					break;
				case ExpectedImageSizeSpec.MaxSize: // image should not exceed the expected image size
					if ((image.Width > ExpectedImageSize.Width) || (image.Height > ExpectedImageSize.Height)) {
						throw new ImageMaxSizeException(ExpectedImageSize, image.Size);
					}
					break;
				case ExpectedImageSizeSpec.MinSize: // image should at least have the expected image size
					if ((image.Width < ExpectedImageSize.Width) || (image.Height < ExpectedImageSize.Height)) {
						throw new ImageMinSizeException(ExpectedImageSize, image.Size);
					}
					break;
			}
		}

		/// <summary>
		/// Gets the timestamp of the device in milli seconds' resolution.
		/// </summary>
		/// <returns></returns>
		protected long GetTimestamp() {
			// The timestamp is the number of milliseconds since the session start, set when the
			// background image is sent.
			lock (_signatureStartedLock) {
				return (long)DateTime.Now.Subtract(this._signatureStarted).TotalMilliseconds;
			}
		}

		/// <summary>
		/// Removes all previously acquired signature packets.
		/// </summary>
		protected void ClearSignaturePackets() {
			this._signatureRawData.Clear();
			this._touchAlreadyOccured = false;
			this._signatureAlreadyStartedForNotify = false;
			this._lastClickableAreaTouched = null;
			if (DeviceControl != null) {
				if (DeviceControl.IsHandleCreated) {
					// Invoke blocks until the UI thread has cleared the realtime image. It is
					// skipped when the control has no window handle yet.
					DeviceControl.Invoke(new MethodInvoker(DeviceControl.ClearRealtimeSignatureImage));
				}
			}
		}

		/// <summary>
		/// Gets the current bulk id for this signature. Use this returned value and use it to add one to each packet of the current signature.
		/// </summary>
		/// <returns></returns>
		protected byte GetBulkId() {
			if ((this._signatureRawData != null) && (this._signatureRawData.Count > 0)) {
				RawSignaturePacket lastPacket = this._signatureRawData[this._signatureRawData.Count - 1];
				// Bulk ids wrap from 255 back to 0, so 254 becomes 255 and 255 becomes 0. An empty
				// packet list starts at 0.
				return (byte)(lastPacket.BulkId >= 255 ? 0 : lastPacket.BulkId + 1);
			}
			return 0;
		}

		/// <summary>
		/// Adds raw signature packets to the internal memory and forwards these packets to the realtime signature bitmap. Also sets the time of the last user interaction for tracking timeouts.
		/// </summary>
		/// <param name="signaturePackets">The signature packets.</param>
		/// <param name="clickedArea">If the pen was within a clickable area, this delegate will be called with the <see cref="ClickableArea"/>. This is only done for the previous unknown area.</param>
		/// <returns><c>true</c> if the signature packets were within a clickable area and the signature should not be accepted, <c>false</c> otherwise.</returns>
		protected bool AddSignaturePackets(IEnumerable<RawSignaturePacket> signaturePackets, out ClickableArea clickedArea) {
			_signaturePacketCount++;
			// This counts calls, not individual packets, and logs every 50th call.
			if ((_signaturePacketCount % 50) == 0) {
				this.TraceMethod(SDK_METHOD, string.Format("Now being at internal packet #{0}.", _signaturePacketCount));
			}
			clickedArea = null;
			// Packets that arrive outside a signing or confirmation session are ignored entirely,
			// and no area is reported.
			if ((this.State != States.PerformingConfirmation) && (this.State != States.PerformingSigning)) {
				return false;
			}

			var rawSignaturePackets = new List<RawSignaturePacket>();
			foreach (RawSignaturePacket packet in signaturePackets) {
				// The first pressure packet of a session stops the no-user-interaction timer. If
				// an abort timeout was given, it also starts that timeout as a one-shot on the
				// second timer.
				if (!this._touchAlreadyOccured && (packet.Pressure > 0)) {
					// first touch of the user, so stop the no user interaction timeout now
					this._touchAlreadyOccured = true;
					this._connectionTimeoutTimer.Change(-1, -1);

					// check if user waiting for signature packets
					if (this._signatureAbortTimeout > 0) {
						this.TraceMethod(SDK_METHOD, string.Format("Ok, now still waiting for pen down but set already started for another {0} ms.", this._signatureAbortTimeout));
						this._signatureFinishedTimeoutTimer.Change(this._signatureAbortTimeout, -1);
					}
				}
				// For 0 and 180 degrees, X is used after the rotation transform for the hit test
				// against mapped areas and Y is compared in its raw device form. For 90 and 270
				// degrees Y is the transformed Y measured down from the top of the area.
				int untransformedY = packet.Y;
				AbsoluteTransformation(packet, this.AbsoluteClockwiseRotation);
				if ((this.AbsoluteClockwiseRotation == ClockwiseRotation.Rotate90Degrees) ||
					(this.AbsoluteClockwiseRotation == ClockwiseRotation.Rotate270Degrees)) {
					untransformedY = this._deviceInformation.SignatureArea.Top - packet.Y;
				}

				// check if in clickable area
				bool workedWithNoClickableArea = false;
				bool animationsFinished = true;
				foreach (ClickableArea area in this.ClickableAreas) {
					if ((packet.X >= area.MappedArea.X) && (packet.X <= area.MappedArea.X + area.MappedArea.Width) &&
						(untransformedY >= area.MappedArea.Y) && (untransformedY <= area.MappedArea.Y + area.MappedArea.Height)) {

						// special case area with signature data only: animations have to be finished before usage
						if (area.NeedsSignatureData && (this._signatureRawData.Count <= 0)) {
							// skip this area - user tried to use another control (usually the big signature box) before accepting the animations
							animationsFinished = false;
							continue;
						}

						// area match in check mode
						workedWithNoClickableArea = true;
						// A pen-up over an area only remembers that area. A later pen-down inside
						// an area with the same name counts as a button press: the method returns
						// true and that packet is not recorded.
						if (packet.Pressure <= 0) { // we don't need to send up packets of the control and cannot save the control area before saving down packets of drawing area
							_lastClickableAreaTouched = area;
							break;
						}
						else {
							if ((_lastClickableAreaTouched != null) && (_lastClickableAreaTouched.Name.Equals(area.Name))) {
								// valid clickable area
								clickedArea = _lastClickableAreaTouched;
								this.TraceMethod(SDK_METHOD, "Repurposed down packet to button '" + clickedArea.Name + "'.");
								return true;
							}

							break;
						}
					}
					// clear last clickable area if other clickable area captures packets AND there is the same name of the control we're currently on
					if ((_lastClickableAreaTouched != null) && (_lastClickableAreaTouched.Name.Equals(area.Name))) {
						_lastClickableAreaTouched = null;
					}
				}

				// packet was either down-press from/on a clickable area or pen was up and device has not recognized per hardware, so ignore it - also hide the pen down animation from the application (it is not yet defined if the application wants to work on the normal drawing area with this packet)
				if (animationsFinished && (!workedWithNoClickableArea || (_lastClickableAreaTouched == null))) {
					if (!_signatureAlreadyStartedForNotify && (packet.Pressure > 0)) {
						_signatureAlreadyStartedForNotify = true;
						this.OnSignatureStarted();
					}
					if (this.State == States.PerformingSigning) {
						// Recording begins at the first pressure packet. Pen-up packets before it
						// are dropped, and those after it are kept until FinishSigning trims the
						// tail.
						if ((packet.Pressure > 0) || (_signatureRawData.Count > 0)) {
							_signatureRawData.Add(packet);
							rawSignaturePackets.Add(packet);
						}
					}
				}
			}

			// add packets to the image
			if (this.DeviceControl != null && (this.DeviceControl.RealtimeSignatureRenderer != null) && (rawSignaturePackets.Count > 0)) {
				this.DeviceControl.RealtimeSignatureRenderer.DrawSignaturePacketsToRealtimeImage(rawSignaturePackets, _deviceInformation);
			}

			return false;
		}

		/// <summary>
		/// Timeout callback of the no user interaction timer.
		/// </summary>
		/// <param name="state">Unused very untypical .NET method parameter (must be present)</param>
		private void NoUserInteractionTimeoutCallback(object state) {
			this.TraceMethod(SDK_METHOD, TRACE_TEXT_ENTERING);
			try {
				// The connection is closed under the lock, and the event is raised outside it, so
				// handlers may start a new session.
				lock (this) {
					this.ConnectionClose();
				}
				this.OnNoUserInteractionTimeoutReached();
				this.TraceMethod(SDK_METHOD, TRACE_TEXT_LEAVING);
			}
			catch (Exception ex) {
				this.TraceMethod(SDK_METHOD, ex.ToString());
			}
		}

		/// <summary>
		/// Fires the DeviceCommunicationError event after all checks.
		/// </summary>
		/// <param name="ex">The exception raised by the driver.</param>
		protected void OnDeviceCommunicationError(Exception ex) {
			// Exceptions from event handlers are logged and swallowed, so a failing subscriber
			// never interrupts the driver. The same rule applies to all On* raisers below.
			try {
				this.TraceMethod(SDK_METHOD, "Entering.");
				if (this.DeviceCommunicationError != null) {
					this.DeviceCommunicationError(this.SenderForEvents, ex);
				}
				this.TraceMethod(SDK_METHOD, "Leaving.");
			}
			catch (Exception ex2) {
				this.TraceMethod(SDK_METHOD, ex2.ToString());
			}
		}

		/// <summary>
		/// Fires the NoUserInteractionTimeoutReached event.
		/// </summary>
		protected void OnNoUserInteractionTimeoutReached() {
			try {
				this.TraceMethod(SDK_METHOD, "Entering.");
				if (this.NoUserInteractionTimeoutReached != null) {
					this.NoUserInteractionTimeoutReached(this.SenderForEvents);
				}
				this.TraceMethod(SDK_METHOD, "Leaving.");
			}
			catch (Exception ex) {
				this.TraceMethod(SDK_METHOD, ex.ToString());
			}
		}

		/// <summary>
		/// Called when the AbortTimeout (e.g. ``<see cref="PerformStartSigningUsingTimeouts(Image, ClickableArea[], uint, uint, uint, IBinding)"/>``) for the signatur happens.
		/// </summary>
		protected void OnSigningAbortedTimeoutReached() {
			try {
				this.TraceMethod(SDK_METHOD, "Entering.");
				if (this.SigningAbortedTimeoutReached != null) {
					this.SigningAbortedTimeoutReached(this.SenderForEvents);
				}
				this.TraceMethod(SDK_METHOD, "Leaving.");
			}
			catch (Exception ex) {
				this.TraceMethod(SDK_METHOD, ex.ToString());
			}
		}

		/// <summary>
		/// Fires the SignatureFinishedTimeoutReached event.
		/// </summary>
		protected void OnSignatureFinishedTimeoutReached() {
			try {
				this.TraceMethod(SDK_METHOD, "Entering.");
				if (this.SignatureFinishedTimeoutReached != null) {
					this.SignatureFinishedTimeoutReached(this.SenderForEvents);
				}
				this.TraceMethod(SDK_METHOD, "Leaving.");
			}
			catch (Exception ex) {
				this.TraceMethod(SDK_METHOD, ex.ToString());
			}
		}

		/// <summary>
		/// Fires the AfterConnectionClose event.
		/// </summary>
		protected void OnAfterConnectionClose() {
			try {
				this.TraceMethod(SDK_METHOD, "Entering.");
				if (this.AfterConnectionClose != null) {
					this.AfterConnectionClose(this.SenderForEvents);
				}
				this.TraceMethod(SDK_METHOD, "Leaving.");
			}
			catch (Exception ex) {
				this.TraceMethod(SDK_METHOD, ex.ToString());
			}
		}

		/// <summary>
		/// Fires the AfterConnectionOpen event.
		/// </summary>
		protected void OnAfterConnectionOpen() {
			try {
				this.TraceMethod(SDK_METHOD, "Entering.");
				if (this.AfterConnectionOpen != null) {
					this.AfterConnectionOpen(this.SenderForEvents);
				}
				this.TraceMethod(SDK_METHOD, "Leaving.");
			}
			catch (Exception ex) {
				this.TraceMethod(SDK_METHOD, ex.ToString());
			}
		}

		/// <summary>
		/// Fires the BeforeConnectionClose event.
		/// </summary>
		protected void OnBeforeConnectionClose() {
			try {
				this.TraceMethod(SDK_METHOD, "Entering.");
				if (this.BeforeConnectionClose != null) {
					this.BeforeConnectionClose(this.SenderForEvents);
				}
				this.TraceMethod(SDK_METHOD, "Leaving.");
			}
			catch (Exception ex) {
				this.TraceMethod(SDK_METHOD, ex.ToString());
			}
		}

		/// <summary>
		/// Fires the BeforeConnectionOpen event.
		/// </summary>
		protected void OnBeforeConnectionOpen() {
			try {
				this.TraceMethod(SDK_METHOD, "Entering.");
				if (this.BeforeConnectionOpen != null) {
					this.BeforeConnectionOpen(this.SenderForEvents);
				}
				this.TraceMethod(SDK_METHOD, "Leaving.");
			}
			catch (Exception ex) {
				this.TraceMethod(SDK_METHOD, ex.ToString());
			}
		}

		/// <summary>
		/// Fires the SignatureStarted event.
		/// </summary>
		protected void OnSignatureStarted() {
			try {
				this.TraceMethod(SDK_METHOD, "Entering.");
				if (this.SignatureStarted != null) {
					this.SignatureStarted(this.SenderForEvents);
				}
				this.TraceMethod(SDK_METHOD, "Leaving.");
			}
			catch (Exception ex) {
				this.TraceMethod(SDK_METHOD, ex.ToString());
			}
		}

		/// <summary>
		/// Refreshes the screen if related to device control.
		/// </summary>
		/// <param name="force">If set to <c>true</c> force refresh.</param>
		protected void RefreshDeviceControl(bool force) {
			if ((DeviceControl == null) || !State.Equals(States.PerformingSigning)) {
				return;
			}
			if (_lastRealtimeSignatureImageUpdateTicks > -1L) {
				// Refreshes are throttled to one per 40 ms, about 25 per second, unless force is
				// set. Ticks are converted to milliseconds for the comparison.
				if ((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - _lastRealtimeSignatureImageUpdateTicks < 40L) {
					if (!force) {
						return;
					}
				}
			}
			if (_callingRealtimeUpdateEvents) {
				return;
			}

			// The refresh is marshalled to the UI thread asynchronously when called from another
			// thread. Without a window handle it runs directly on the calling thread.
			if (DeviceControl.IsHandleCreated && DeviceControl.InvokeRequired) {
				DeviceControl.BeginInvoke(new MethodInvoker(this.DoRefreshDeviceControl));
			}
			else {
				this.DoRefreshDeviceControl();
			}
		}

		/// <summary>
		/// Shows method trace information with method name, entering or leaving, exception etc...
		/// </summary>
		/// <param name="methodName">Method name.</param>
		/// <param name="action">What is going on.</param>
		protected void TraceMethod(String methodName, String action) {
			SdkLogging.Log(methodName + ": " + action, null);
		}
		#endregion

		#region private methods

		/// <summary>
		/// Map the clickable areas of the image to the device specific coordinates. Changes the tablet orientation according to the absolute rotation of the device implementation (means the client image does not have to be rotated for example).
		/// </summary>
		/// <param name="deviceInformation">The device information.</param>
		/// <param name="clickableAreas">The clickable areas.</param>
		private void MapClickableAreasToDeviceCoordinates(DeviceInformation deviceInformation, ICollection<ClickableArea> clickableAreas) {
			ClickableAreas.Clear();
			// Mapping always clears the previous areas first, so a null or empty list leaves no
			// active areas.
			if ((clickableAreas == null) || (clickableAreas.Count <= 0)) {
				return; // nothing to do - nothing wrong - no clickable areas defined
			}

			// check unique names and names givens and transfer clickable areas into Device coordinates
			var uniqueNames = new List<String>();
			foreach (ClickableArea clickableArea in clickableAreas) {
				if (String.IsNullOrEmpty(clickableArea.Name)) {
					throw new System.ArgumentNullException(@"One of your clickable areas has no name assigned. You need to assign a unique name for each clickable area.");
				}
				// Names must be non-empty and unique, compared with default string equality. A
				// failure leaves the areas added so far in the list.
				if (uniqueNames.Contains(clickableArea.Name)) {
					throw new System.ArgumentException(@"Clickable area '" + clickableArea.Name + "' has already been added as an area with the same name before.");
				}
				uniqueNames.Add(clickableArea.Name);

				// transform areas into real Device coordinates:
				Rectangle rotatedArea = clickableArea.Area;
				ClockwiseRotation rotationOfImage = this.AbsoluteClockwiseRotation;
				if (rotationOfImage == ClockwiseRotation.Rotate180Degrees) {
					// For 180 degrees the area is mirrored vertically within the expected image
					// height. For example, with height 480, Y 400 and height 50, the new Y is 480
					// - 400 - 50 = 30.
					clickableArea.Area = new Rectangle(clickableArea.Area.X, this.ExpectedImageSize.Height -
						clickableArea.Area.Y - clickableArea.Area.Height, clickableArea.Area.Width,
						clickableArea.Area.Height);
				}

				// transform the clickable area to the internal tablet coordinates
				clickableArea.MappedArea = DoMapClickableAreaToDeviceCoordinates(deviceInformation, clickableArea);
				// A mapped area that is not inside the device signature area throws, and no areas
				// from the call remain active after that.
				if ((deviceInformation.SignatureArea.Left > clickableArea.MappedArea.Left) || (deviceInformation.SignatureArea.Right < clickableArea.MappedArea.Right) ||
					(deviceInformation.SignatureArea.Top < clickableArea.MappedArea.Bottom) || (deviceInformation.SignatureArea.Bottom > clickableArea.MappedArea.Top)) {
					throw new ClickableAreaOutOfBoundsException(deviceInformation, clickableArea);
				}

				// The caller's Area is restored after mapping. MappedArea and Sender stay changed
				// on the caller's objects, and those same objects are kept in the list.
				clickableArea.Area = rotatedArea;
				clickableArea.Sender = this.SenderForEvents;
				ClickableAreas.Add(clickableArea);
			}
		}
		#endregion


		/// <summary>
		/// temporary member for storing the control, last touched within a signature process.
		/// </summary>
		ClickableArea _lastClickableAreaTouched = null;

		readonly object _signatureStartedLock = new object();
		readonly bool _cancelOnIdle;
		bool _signatureAlreadyStartedForNotify;
		bool _touchAlreadyOccured;
		bool _expectedImageSizeSwapped;

		// stuff for signature cache
		SignatureCache _signatureCache;

		readonly List<RawSignaturePacket> _signatureRawData;
		readonly string _emptyString = string.Empty;

		volatile ClockwiseRotation _absoluteClockwiseRotation;
		volatile IConnectionSettings _connectionSettings;
		DeviceInformation _deviceInformation;
		IBinding _binding;

		DeviceInformation _signatureDeviceInformationContainingTabletDataOfRawData;

		readonly ExpectedImageSizeSpec _expectedImageSizeSpec;

		volatile bool _callingRealtimeUpdateEvents;
		long _lastRealtimeSignatureImageUpdateTicks;
		long _signaturePacketCount;
		protected uint _signatureAbortTimeout;
		readonly Timer _connectionTimeoutTimer;
		DateTime _signatureStarted;
		protected uint _signatureFinishedTimeoutInMilliseconds;
		protected readonly DeviceControl DeviceControl;
		readonly Timer _signatureFinishedTimeoutTimer;
		List<ClickableArea> _mappedClickableAreas;
	}
}
