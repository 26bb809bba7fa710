using System.Drawing;
using System.Security;
using System.Windows.Forms;

using quateza.Sdk.ImageProcessing;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Biometric.Signature.Events;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Connection;


namespace quateza.Sdk.Biometric.Signature.Devices
{
	/// <summary>
	/// DeviceControl base
	/// </summary>
	public abstract partial class DeviceControl : DeviceControlBase
	{
		/// <summary>
		/// Creates the control; <paramref name="capturesBiometricData"/> tells the device whether biometric data is captured.
		/// </summary>
		protected DeviceControl(bool capturesBiometricData)
			: base(capturesBiometricData)
		{
		}

		/// <summary>
		/// DeviceImplementation
		/// </summary>
		public IDeviceImplementation DeviceImplementation
		{
			get
			{
				return m_implementation;
			}
		}
		/// <summary>
		/// This stays null until a subclass calls SetImplementation. Until then, every member below
		/// that dereferences it without a null check throws a NullReferenceException.
		/// </summary>
		private IDeviceImplementation m_implementation = null;

		#region property implementation

		/// <summary>
		/// Unique device ID
		/// </summary>
		public override string UniqueDeviceTypeIdentifier
		{
			get
			{
				// There is no null check here, unlike MonitorFriendlyName and State. It throws if
				// no implementation has been set.
				return m_implementation.UniqueDeviceTypeIdentifier;
			}
		}

		/// <summary>
		/// Is device a screen device
		/// </summary>
		public override bool IsScreenDevice
		{
			get
			{
				return m_implementation.IsScreenDevice;
			}
		}

		/// <summary>
		/// FriendlyName
		/// </summary>
		public override string FriendlyName
		{
			get
			{
				return m_implementation.FriendlyName;
			}
		}

		/// <summary>
		/// MonitorFriendlyName
		/// </summary>
		public override string MonitorFriendlyName
		{
			get
			{
				// This is one of only two members that tolerate a missing implementation. It
				// returns null instead of throwing.
				if (m_implementation != null)
					return m_implementation.MonitorFriendlyName;

				return null;
			}
		}

		/// <summary>
		/// In what clockwise rotation we are dealing with a tablet
		/// </summary>
		public override ClockwiseRotation AbsoluteClockwiseRotation
		{
			get
			{
				return m_implementation.AbsoluteClockwiseRotation;
			}
			set
			{
				// The rotation is stored only in the implementation. This control keeps no copy,
				// so switching the implementation loses the value.
				m_implementation.AbsoluteClockwiseRotation = value;
			}
		}

		/// <summary>
		/// ConnectionSettings
		/// </summary>
		public override IConnectionSettings ConnectionSettings
		{
			get
			{
				// This goes through the DeviceImplementation property, but it reads the same
				// field, so it has the same null behaviour as the direct accesses.
				return this.DeviceImplementation.ConnectionSettings;
			}
			set
			{
				this.DeviceImplementation.ConnectionSettings = value;
			}
		}

		/// <inheritdoc />
		public override Size ExpectedImageSize
		{
			get
			{
				return m_implementation.ExpectedImageSize;
			}
		}

		/// <summary>
		/// Current state of the device
		/// </summary>
		public override States State
		{
			get
			{
				// we have been deleted
				if (null == m_implementation)
				{
					// With no implementation, the control reports Idle rather than throwing.
					// Callers polling State after teardown therefore see Idle, not an error.
					return States.Idle;
				}
				return this.m_implementation.State;
			}
		}

		#endregion

		#region method implementation

		/// <summary>
		/// Stop an ongoing signing. Discards the signature.
		/// Blocking for maximum 2 seconds.
		/// </summary>
		public override int FinishSigning()
		{
			// The int result from the implementation is passed back unchanged. This class gives it
			// no meaning of its own.
			return this.DeviceImplementation.FinishSigning();
		}

		/// <summary>
		/// Stop an ongoing signing (call when a user clicks on "Cancel"). Discards the signature.
		/// Blocking until finished.
		/// </summary>
		public override void PerformCancel()
		{
			// The device is cancelled first, and only then is the on-screen realtime image
			// cleared. If cancelling throws, the image is left as it was.
			this.DeviceImplementation.PerformCancel();
			ClearRealtimeSignatureImage();
		}

		/// <summary>
		/// Stop an ongoing signing. Does not discard the signature.
		/// Blocking for maximum 2 seconds.
		/// </summary>
		public override void StopSigning()
		{
			this.DeviceImplementation.StopSigning();
		}

		/// <summary>
		/// Get device info
		/// </summary>
		/// <returns>a structure containing device informations</returns>
		public override DeviceInformation PerformGetDeviceInformation()
		{
			return m_implementation.PerformGetDeviceInformation();
		}

		/// <summary>
		/// Resets the internal state of the device to its initial state
		/// Blocking until reset is finished.
		/// </summary>
		public override void PerformReset()
		{
			// As with cancel, the realtime image is cleared only after the device reset has
			// returned without throwing.
			this.DeviceImplementation.PerformReset();
			ClearRealtimeSignatureImage();
		}

		/// <summary>
		/// Show a information image (to the user and not where he should write).
		/// Does not log on display, and does not capture data from device.
		/// Blocking until finished.
		/// </summary>
		/// <param name="informationImage">Image with information to show (not the signing background image and not the confirmation image)</param>
		/// <exception cref="DeviceNotConnectedException">thrown when the device is not connected</exception>
		/// <exception cref="DeviceInformationImageNotSetException">thrown when the information image is null</exception>
		/// <exception cref="OutOfRangeException">thrown when the information image has a wrong resolution</exception>
		/// <exception cref="DeviceCommunicationException">thrown when communication with the device fails</exception>
		/// <exception cref="DeviceInternalErrorException">thrown when there was an internal device error</exception>
		/// <exception cref="DeviceStateDoesNotAllowExecutionException">thrown when the device is not in a state that it can execute this command</exception>
		public override void PerformShowInformation(Image informationImage)
		{
			this.DeviceImplementation.PerformShowInformation(informationImage);
		}

		/// <summary>
		/// Non-blocking method call to start a signing process.
		/// The device will send to the notification sink the reached state, for example, when the sign begins, or an error occurred, or the sign is finished.
		/// When the sign is finished captured data will be sent to the SignatureCacheParser class (and a database if used) with the sign process id.
		/// 
		/// Note: during signing you can dynamically change the signing image:
		/// DeviceControl.SigningBackgroundImage = newImage;
		/// </summary>
		/// <param name="signingBackgroundImage">Image to show as background while capturing biometric data. This may be null, if no background image shall be shown</param>
		/// <param name="clickableAreasOnImage">Clickable areas on the signing background image</param>
		/// <param name="binding">Binding. May not be null</param>
		/// <exception cref="DeviceNotConnectedException">thrown when the device is not connected</exception>
		/// <exception cref="DeviceCommunicationException">thrown when communication with the device fails</exception>
		/// <exception cref="DeviceInternalErrorException">thrown when there was an internal device error</exception>
		/// <exception cref="DeviceStateDoesNotAllowExecutionException">thrown when the device is not in a state that it can execute this command</exception>
		public override void PerformStartSigning(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, IBinding binding)
		{
			// The start call is non-blocking and the device reports progress through events. So
			// the old realtime image is cleared and the renderer prepared before the device
			// starts, which keeps new strokes off the previous drawing and away from an unprepared
			// renderer.
			ClearRealtimeSignatureImage();
			InitializeSignatureRenderer();
			this.DeviceImplementation.PerformStartSigning(signingBackgroundImage, clickableAreasOnImage, binding);
		}

		/// <summary>
		/// Non-blocking method call to start a signing process.
		/// The device will send to the notification sink the reached state, for example, when the sign begins, or an error occurred, or the sign is finished.
		/// When the sign is finished captured data will be sent to the SignatureCacheParser class (and a database if used) with the given sign process id.
		/// 
		/// Note: during signing you can dynamically change the signing image:
		/// DeviceControl.SigningBackgroundImage = newImage;
		/// </summary>
		/// <param name="signingBackgroundImage">Image to show as background while capturing biometric data. This may be null, if no background image shall be shown</param>
		/// <param name="clickableAreasOnImage">Clickable areas on the signing background image</param>
		/// <param name="noUserInteractionTimeoutInMilliseconds">the timeout for no user interaction; if set to 0 it is unlimited</param>
		/// <param name="signatureFinishedTimeoutInMilliseconds">the timeout for when the signature was completed, a small value to give the user time to start writing</param>
		/// <param name="binding">Binding. May not be null</param>
		/// <exception cref="DeviceNotConnectedException">thrown when the device is not connected</exception>
		/// <exception cref="DeviceCommunicationException">thrown when communication with the device fails</exception>
		/// <exception cref="DeviceInternalErrorException">thrown when there was an internal device error</exception>
		/// <exception cref="DeviceStateDoesNotAllowExecutionException">thrown when the device is not in a state that it can execute this command</exception>
		public override void PerformStartSigningUsingTimeouts(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding)
		{
			// This overload adds 0 as the abort timeout and delegates to the six-argument
			// overload, so the clearing and renderer setup happen there only once.
			this.PerformStartSigningUsingTimeouts(signingBackgroundImage, clickableAreasOnImage, noUserInteractionTimeoutInMilliseconds, signatureFinishedTimeoutInMilliseconds, 0U, binding);
		}

		/// <summary>
		/// Non-blocking method call to start a signing process.
		/// The device will send to the notification sink the reached state, for example, when the sign begins, or an error occurred, or the sign is finished.
		/// When the sign is finished captured data will be sent to the SignatureCacheParser class (and a database if used) with the given sign process id.
		/// 
		/// Note: during signing you can dynamically change the signing image:
		/// DeviceControl.SigningBackgroundImage = newImage;
		/// </summary>
		/// <param name="signingBackgroundImage">Image to show as background while capturing biometric data. This may be null, if no background image shall be shown</param>
		/// <param name="clickableAreasOnImage">Clickable areas on the signing background image</param>
		/// <param name="noUserInteractionTimeoutInMilliseconds">the timeout for no user interaction; if set to 0 it is unlimited</param>
		/// <param name="signatureFinishedTimeoutInMilliseconds">the timeout for when the signature was completed, a small value to give the user time to start writing</param>
		/// <param name="signatureAbortTimeoutInMilliseconds">the timeout for when a signature is aborted, this value allows to delay the completion</param>
		/// <param name="binding">Binding. May not be null</param>
		/// <exception cref="DeviceNotConnectedException">thrown when the device is not connected</exception>
		/// <exception cref="DeviceCommunicationException">thrown when communication with the device fails</exception>
		/// <exception cref="DeviceInternalErrorException">thrown when there was an internal device error</exception>
		/// <exception cref="DeviceStateDoesNotAllowExecutionException">thrown when the device is not in a state that it can execute this command</exception>
		public override void PerformStartSigningUsingTimeouts(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, uint signatureAbortTimeoutInMilliseconds, IBinding binding)
		{
			// The same order as PerformStartSigning: reset the local rendering state before the
			// device starts sending data.
			ClearRealtimeSignatureImage();
			InitializeSignatureRenderer();
			this.DeviceImplementation.PerformStartSigningUsingTimeouts(signingBackgroundImage, clickableAreasOnImage, noUserInteractionTimeoutInMilliseconds, signatureFinishedTimeoutInMilliseconds, signatureAbortTimeoutInMilliseconds, binding);
		}

		/// <summary>
		/// Non-blocking method call to start the signature capture process, where the
		/// end of the capture process is indicated to the application via events.
		/// The device will send to the notification sink the reached state, for example, when the sign begins, or an error occurred.
		/// This method is useful for situations where no signature should be captured, but something like cancel, confirm, a smiley and a traffic light is shown.
		/// 
		/// For example:
		/// You show a document, and the confirmation image is a pdf file with a checked check box, which indicates the consent of the person.
		/// Then the user has to confirm in the document, or abort.
		/// 
		/// No signature, uncompressed signature, and no biometric data will be captured.
		/// </summary>
		/// <param name="confirmationImage">the image showing the instructions</param>
		/// <param name="clickableAreasOnImage">Clickable areas on the signing background image; can be the same as on the signing background image</param>
		/// <exception cref="DeviceNotConnectedException">thrown when the device is not connected</exception>
		/// <exception cref="DeviceCommunicationException">thrown when communication with the device fails</exception>
		/// <exception cref="DeviceInternalErrorException">thrown when there was an internal device error</exception>
		/// <exception cref="DeviceStateDoesNotAllowExecutionException">thrown when the device is not in a state that it can execute this command</exception>
		public override void PerformStartWaitingForConfirmation(Image confirmationImage, ClickableArea[] clickableAreasOnImage)
		{
			// Unlike the signing calls, this does not clear the realtime image or initialise the
			// renderer, because no signature is captured here.
			this.DeviceImplementation.PerformStartWaitingForConfirmation(confirmationImage, clickableAreasOnImage);
		}

		/// <summary>
		/// Non-blocking method call to start the confirmation capture process, where the
		/// end of the capture process is indicated to the application via events.
		/// The device will send to the notification sink the reached state, for example, when the confirmation begins, or an error occurred.
		/// This method is useful for situations where nosignature should be captured, but something like cancel, confirm, a smiley and a traffic light is shown.
		///
		/// For example:
		/// You show a document, and the confirmation image is a pdf file with a checked check box, which indicates the consent of the person.
		/// Then the user has to confirm in the document, or abort (when using the listOfClickableAreas).
		/// 
		/// No signature, uncompressed signature, and no biometric data will be captured.
		/// </summary>
		/// <param name="confirmationImage">the image showing the instructions</param>
		/// <param name="clickableAreasOnImage">Clickable areas on the signing background image; can be the same as on the signing background image</param>
		/// <param name="noUserInteractionTimeoutInMilliseconds">the timeout for no user interaction; if set to 0 it is unlimited</param>
		/// <exception cref="DeviceNotConnectedException">thrown when the device is not connected</exception>
		/// <exception cref="DeviceCommunicationException">thrown when communication with the device fails</exception>
		/// <exception cref="DeviceInternalErrorException">thrown when there was an internal device error</exception>
		/// <exception cref="DeviceStateDoesNotAllowExecutionException">thrown when the device is not in a state that it can execute this command</exception>
		public override void PerformStartWaitingForConfirmationUsingTimeout(Image confirmationImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds)
		{
			this.DeviceImplementation.PerformStartWaitingForConfirmationUsingTimeout(confirmationImage, clickableAreasOnImage, noUserInteractionTimeoutInMilliseconds);
		}

		/// <summary>
		/// Renders the signature, perfectly reproducing the captured data with the correct pen width, exact path (no jitter).
		/// 
		/// Note: the location of the signature depends on RealtimeVisualFeedback and on the use of, if the signature has alrady been rendered (for rendering without background or with background)
		/// </summary>
		/// <param name="signatureIndex">the index of the signature</param>
		/// <param name="sizeInPixels">Width and height of the resulting bitmap in pixels</param>
		/// <param name="absoluteBrushWidthInPixel">The absolute with of the brush in pixel</param>
		/// <param name="pressureMode">Whether the pressure mode should be in no pressure mode (which produces uniform line widths) or in enable pressure mode</param>
		/// <param name="renderQuality">The rendering quality you want</param>
		/// <param name="penColor">The pen color of the signature</param>
		/// <param name="backgroundColor">The background color of the signature</param>
		/// <returns>Signature without any software capabilities such as the realtime visual feedback.</returns>
		public override Bitmap RenderCapturedSignatureOnly(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, Rendering.CubicSpline.PressureMode pressureMode, Rendering.CubicSpline.RenderQuality renderQuality, Color penColor, Color backgroundColor)
		{
			// All rendering and signature cache calls pass the index through unchecked. Range
			// checking, if any, is left to the implementation.
			return this.DeviceImplementation.RenderCapturedSignatureOnly(signatureIndex, sizeInPixels, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor, backgroundColor);
		}

		/// <summary>
		/// Same as RenderCapturedSignatureOnly, but the signature will have the real-time left shifting, or it will use the correct offset when sign was captured in mouse mode.
		/// 
		/// This gives you a signature which looks exactly like as it was shown on the device.
		/// </summary>
		/// <param name="signatureIndex">the index of the signature</param>
		/// <param name="sizeInPixels">Width and height of the resulting bitmap in pixels</param>
		/// <param name="absoluteBrushWidthInPixel">The absolute with of the brush in pixel</param>
		/// <param name="pressureMode">Whether the pressure mode should be in no pressure mode (which produces uniform line widths) or in enable pressure mode</param>
		/// <param name="renderQuality">The rendering quality you want</param>
		/// <param name="penColor">The pen color of the signature</param>
		/// <param name="backgroundColor">The background color of the signature</param>
		/// <returns>
		/// the signature rendered, such that it looks the same as the real-time visual feedback.
		/// </returns>
		/// <remarks>
		/// The signature will be exactly as it has been signed on the tablet.
		/// </remarks>
		public override Bitmap RenderCapturedSignatureAsDrawnOnTheTablet(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, Rendering.CubicSpline.PressureMode pressureMode, Rendering.CubicSpline.RenderQuality renderQuality, Color penColor, Color backgroundColor)
		{
			return this.DeviceImplementation.RenderCapturedSignatureAsDrawnOnTheTablet(signatureIndex, sizeInPixels, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor, backgroundColor);
		}

		/// <summary>
		/// Draw a signature on a background image.
		/// This method does not change the background image, it draws onto a copy of the background image.
		/// </summary>
		/// <remarks>
		/// <para>This method needs a Graphics device which supports double buffering, for example a bitmap.
		/// The result of this method will be completely rendered on the background image if it is possible (the Graphics support buffering).</para>
		/// </remarks>
		/// <param name="signatureIndex">The index of the signature to be drawn</param>
		/// <param name="backgroundImageToDrawTo">The image which is the background</param>
		/// <param name="areaInPixelsOnBackgroundImageToDrawTo">the rectangle on the background image to draw to. Can be bigger or smaller than the background image; smaller shrinks, bigger expands the drawing</param>
		/// <param name="absoluteBrushWidthInPixel">The absolute with of the brush in pixel</param>
		/// <param name="pressureMode">Whether the pressure mode should be in no pressure mode (which produces uniform line widths) or in enable pressure mode</param>
		/// <param name="renderQuality">The rendering quality you want</param>
		/// <param name="penColor">The pen color of the signature</param>
		/// <returns>
		/// The background image with the signature drawn on it; with the rectangle the signature was originally rendered on fullfilled.
		/// </returns>
		public override Bitmap RenderCapturedSignatureOnBackgroundImage(int signatureIndex, Bitmap backgroundImageToDrawTo, Rectangle areaInPixelsOnBackgroundImageToDrawTo, int absoluteBrushWidthInPixel, Rendering.CubicSpline.PressureMode pressureMode, Rendering.CubicSpline.RenderQuality renderQuality, Color penColor)
		{
			return this.DeviceImplementation.RenderCapturedSignatureOnBackgroundImage(signatureIndex, backgroundImageToDrawTo, areaInPixelsOnBackgroundImageToDrawTo, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor);
		}

		/// <summary>
		/// Retrieves the real size in millimeter and the ratio of the captured signature, and the bounding box of the signature as well.
		/// This method allows to calculate the real size of the signature (using the density in pixel per inch of a display, or by measuring it with a ruler)
		/// and to add a e.g. red dot to the signature, which is exactly the responder crossing mark for the signature (good for legally binding documents).
		/// 
		/// For further information about measureing a red cross (it is not just signing, measure left-most point, and time it down):
		/// http://www.oasis-open.org/committees/download.php/49457/DSS-X-ResponderCrossingAppendix-0.4.pdf
		/// (OASIS DSS-X Responder Crossing Appendix)
		/// 
		/// Some usefull links:
		/// Pixel Pitch: http://www.tftcentral.co.uk/articles/contrast_ratio.htm
		/// Quickies: http://www.pocketpcmag.com/_archives/jan00/ce4.aspx and http://www.pocketpcmag.com/_archives/jan00/ce5.aspx#quickie3
		/// </summary>
		/// <param name="signatureIndex">the index in the signature cache</param>
		/// <returns>the real size information</returns>
		public override SignatureRealSize GetRealSizeInformationOfSignature(int signatureIndex)
		{
			return this.DeviceImplementation.GetRealSizeInformationOfSignature(signatureIndex);
		}

		/// <summary>
		/// Discards all captured signatures
		/// </summary>
		public override void ClearCapturedSignatures()
		{
			// This only clears the implementation's signature cache. The realtime image on this
			// control is not touched.
			this.DeviceImplementation.ClearCapturedSignatures();
		}

		/// <summary>
		/// Returns one signature by given index
		/// </summary>
		/// <param name="signatureIndex">the index of a given signature</param>
		/// <returns>one signature</returns>
		public override ISignatureDataContainer GetSignature(int signatureIndex)
		{
			return this.DeviceImplementation.GetSignature(signatureIndex);
		}

		/// <summary>
		/// Determines whether the signature is complex enough or not
		/// 
		/// Example: user signs with a finger and a finger is a two-dimensional mouse, then it is usually ok, but a user shouldn't be able to sign
		/// with just a thick horizontal line (a line just needs ) - there are two numbers in the packet structure, but they contain nearly always
		/// just redundant data in such cases (e.g. y-coordinates = const).
		/// </summary>
		/// <param name="signatureIndex">the signatureIndex</param>
		/// <param name="level">the level of complexity: 0=very dumb pressure signatures are allowed; 1=low, 2=medium, 3=high (even numerical signatures are disallowed)</param>
		/// <returns>if the signature is complex enough</returns>
		public override bool IsSignatureComplexEnough(int signatureIndex, int level)
		{
			return this.DeviceImplementation.IsSignatureComplexEnough(signatureIndex, level);
		}

		/// <summary>
		/// Returns the maximum rectangle in an area that has the correct aspect ratio, i.e. it does not distort the signature
		/// 
		/// This method is useful to get a centered signature image (or one that is calculated as large as possible).
		/// </summary>
		/// <param name="signatureIndex">the signature index</param>
		/// <param name="area">the area you want to have your signature centered in (or your signature drawn to as far as possible)</param>
		/// <returns>the maximal rectangle the signature can be drawn within without being distorted</returns>
		public override Rectangle GetMaximumRectangleInAreaWithCorrectAspectRatio(int signatureIndex, Size area)
		{
			return this.DeviceImplementation.GetMaximumRectangleInAreaWithCorrectAspectRatio(signatureIndex, area);
		}

		/// <summary>
		/// Returns the number of cached signatures
		/// </summary>
		/// <returns>the number of cached signatures</returns>
		public override int GetCapturedSignaturesCount()
		{
			return this.DeviceImplementation.GetCapturedSignaturesCount();
		}

		/// <summary>
		/// Returns all captured signatures
		/// </summary>
		/// <returns>a container with all captured signatures</returns>
		public override SignatureCache GetCapturedSignatures()
		{
			return this.DeviceImplementation.GetCapturedSignatures();
		}

		/// <summary>
		/// Set captured signatures
		/// </summary>
		/// <param name="signatureCache">signature cache containing serialized signatures</param>
		public override void SetCapturedSignatures(SignatureCache signatureCache)
		{
			// This replaces the cache held by the implementation. The indexes used by the getters
			// and render calls then refer to the new cache.
			this.DeviceImplementation.SetCapturedSignatures(signatureCache);
		}

		/// <summary>
		/// Returns the time the signature took
		/// </summary>
		/// <param name="signatureIndex">the signature index</param>
		/// <returns>the duration of the signature</returns>
		public override int GetSignatureDurationInMilliseconds(int signatureIndex)
		{
			return this.DeviceImplementation.GetSignatureDurationInMilliseconds(signatureIndex);
		}

		/// <summary>
		/// Returns the amount of packets of a signature
		/// </summary>
		/// <param name="signatureIndex">the signature index</param>
		/// <returns>number of packets</returns>
		public override int GetSignaturePacketsLength(int signatureIndex)
		{
			return this.DeviceImplementation.GetSignaturePacketsLength(signatureIndex);
		}

		#endregion

		#region initialiser

		/// <summary>
		/// Switches the implementation
		/// </summary>
		/// <param name="implementation">implementation</param>
		protected void SetImplementation(IDeviceImplementation implementation)
		{
			// The field is assigned before any subscription. If implementation is null, the field
			// is still overwritten and the next line throws a NullReferenceException.
			m_implementation = implementation;
			// Handlers are only added here, never removed. Calling this again subscribes this
			// control to the new implementation as well, while the previous implementation still
			// holds its handlers.
			m_implementation.NoUserInteractionTimeoutReached += new TimeoutEvent(this.OnNoUserInteractionTimeoutReached);
			m_implementation.SignatureFinishedTimeoutReached += new TimeoutEvent(this.OnSignatureFinishedTimeoutReached);
			m_implementation.SigningAbortedTimeoutReached += new TimeoutEvent(this.OnSigningAbortedTimeoutReached);
			m_implementation.DeviceCommunicationError += new DeviceCommunicationErrorEvent(this.OnDeviceCommunicationError);
			// The connection open and close events are forwarded in pairs, before and after, so
			// listeners on this control see the same sequence the implementation raises.
			m_implementation.BeforeConnectionOpen += new ConnectionEvent(this.OnBeforeConnectionOpen);
			m_implementation.AfterConnectionOpen += new ConnectionEvent(this.OnAfterConnectionOpen);
			m_implementation.BeforeConnectionClose += new ConnectionEvent(this.OnBeforeConnectionClose);
			m_implementation.AfterConnectionClose += new ConnectionEvent(this.OnAfterConnectionClose);
			// Every implementation event this control forwards must be wired here. Events that are
			// not subscribed never reach the On… handlers of this control.
			m_implementation.SignatureStarted += new SignatureStartedEvent(this.OnSignatureStarted);
			
		}
		#endregion
	}
}
