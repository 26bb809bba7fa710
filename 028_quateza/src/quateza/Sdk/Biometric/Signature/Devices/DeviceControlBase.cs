using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Events;
using quateza.Sdk.Biometric.Signature.Rendering;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Licensing;
using quateza.Sdk.Licensing.Components;
using quateza.Sdk.Licensing.Tools;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Enumerations;

namespace quateza.Sdk.Biometric.Signature.Devices
{
    /// <summary>
    /// This class represents the base of any signing control (embedded), being mouse, tablet, screen or WinTabt.
    /// </summary>
    public abstract class DeviceControlBase : UserControl, IDeviceImplementation, ISignatureCache
    {
        #region Private Members

        /// <summary>
        /// Private backing field for <see cref="ForceFullRepaintInPaint"/>
        /// </summary>
        private bool m_bForceFullRepaintInPaint;
        /// <summary>
        /// Private backing field for <see cref="RealtimeSignatureRenderer"/>
        /// </summary>
        private RealtimeSignatureRenderer m_realtimeSignatureRenderer;
        /// <summary>
        /// Private backing field for <see cref="CapturesBiometricData"/>
        /// </summary>
        private bool m_bCapturesBiometricData;

        /// <summary>
        /// Private backing field for <see cref="AfterConnectionClose"/>
        /// </summary>
        private ConnectionEvent m_AfterConnectionCloseEventHandlerListing;
        /// <summary>
        /// Private backing field for <see cref="AfterConnectionOpen"/>
        /// </summary>
        private ConnectionEvent m_AfterConnectionOpenEventHandlerListing;
        /// <summary>
        /// Private backing field for <see cref="BeforeConnectionClose"/>
        /// </summary>
        private ConnectionEvent m_BeforeConnectionCloseEventHandlerListing;
        /// <summary>
        /// Private backing field for <see cref="BeforeConnectionOpen"/>
        /// </summary>
        private ConnectionEvent m_BeforeConnectionOpenEventHandlerListing;
        /// <summary>
        /// Private backing field for <see cref="DeviceCommunicationError"/>
        /// </summary>
        private DeviceCommunicationErrorEvent m_DeviceCommunicationErrorEventHandlerListing;
        /// <summary>
        /// Private backing field for <see cref="NoUserInteractionTimeoutReached"/>
        /// </summary>
        private TimeoutEvent m_NoUserInteractionTimeoutReachedEventHandlerListing;
        /// <summary>
        /// Private backing field for <see cref="SignatureFinishedTimeoutReached"/>
        /// </summary>
        private TimeoutEvent m_SignatureFinishedTimeoutReachedEventHandlerListing;
        /// <summary>
        /// Private backing field for <see cref="SigningAbortedTimeoutReached"/>
        /// </summary>
        private TimeoutEvent m_SigningAbortedTimeoutReachedEventHandlerListing;
        /// <summary>
        /// Private backing field for <see cref="SignatureStarted"/>
        /// </summary>
        private SignatureStartedEvent m_SignatureStartedEventHandlerListing;
        /// <summary>
        /// Container for the components of this control.
        /// </summary>
        private IContainer components;

        #endregion
        #region Public Properties From IDeviceImplementation

        /// <summary>
        /// Gets the user friendly name of the device.
        /// </summary>
        public abstract string FriendlyName { get; }

        /// <summary>
        /// Gets a value indicating whether the device is a screen device.
        /// </summary>
        public abstract bool IsScreenDevice { get; }

        /// <summary>
        /// Gets the friendly name of the monitor the screen device is bound to.
        /// </summary>
        public abstract string MonitorFriendlyName { get; }

        /// <summary>
        /// Gets a unique identifier for the device type, to be able to connect all different device writing technologies together.
        /// </summary>
        public abstract string UniqueDeviceTypeIdentifier { get; }

        /// <summary>
        /// Gets or sets the absolute <see cref="ClockwiseRotation"/>, this connected device is mounted in.
        /// </summary>
        public abstract ClockwiseRotation AbsoluteClockwiseRotation { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="IConnectionSettings"/> object.
        /// </summary>
        public abstract IConnectionSettings ConnectionSettings { get; set; }

        /// <summary>
        /// Returns the expected size for returned images, if the color display is used. 
        /// </summary>
        public abstract Size ExpectedImageSize { get; }

        /// <summary>
        /// Returns the current <see cref="States"/> state this device is in.
        /// </summary>
        public abstract States State { get; }

        #endregion

        /// <summary>
        /// Main constructor for this class.
        /// </summary>
        /// <param name="capturesBiometricData">Indicates if this connected device captures biometric data.</param>
        protected DeviceControlBase(bool capturesBiometricData)
        {
            // The components container is created before the flag is set, so the container already
            // exists before anything else uses it.
            InitializeComponent();
            SetMembersForClass(capturesBiometricData);
        }

        /// <summary>
        /// Sets the forceful repaint in paint method renderering flag.
        /// </summary>
        public bool ForceFullRepaintInPaint { get { return m_bForceFullRepaintInPaint; } set { m_bForceFullRepaintInPaint = value; } }

        /// <summary>
        /// Returns the <see cref="RealtimeSignatureRenderer"/> object responsible for this device instance.
        /// </summary>
        public RealtimeSignatureRenderer RealtimeSignatureRenderer { get { return m_realtimeSignatureRenderer; } set { m_realtimeSignatureRenderer = value; } }

        /// <summary>
        /// Returns whether or not this connected device captures biometric data.
        /// </summary>
        public bool CapturesBiometricData { get { return m_bCapturesBiometricData; } }

        /// <summary>
        /// Adds the representing member(s) for this class.
        /// </summary>
        /// <param name="capturesBiometricData">Indicates if this connected device captures biometric data.</param>
        private void SetMembersForClass(bool capturesBiometricData)
        {
            // This flag is set only once, here in the constructor, and the public property has no
            // setter.
            m_bCapturesBiometricData = capturesBiometricData;
        }

        /// <summary>
        /// Fires when the connection of a connected signature device has been closed.
        /// </summary>
        public event ConnectionEvent AfterConnectionClose
        {
            add { m_AfterConnectionCloseEventHandlerListing += value; }
            remove { m_AfterConnectionCloseEventHandlerListing -= value; }
        }

        /// <summary>
        /// Fires after the connection of a connected signature device has been established.
        /// </summary>
        public event ConnectionEvent AfterConnectionOpen
        {
            add { m_AfterConnectionOpenEventHandlerListing += value; }
            remove { m_AfterConnectionOpenEventHandlerListing -= value; }
        }

        /// <summary>
        /// Fires before the connection of a connected signature device is closed.
        /// </summary>
        public event ConnectionEvent BeforeConnectionClose
        {
            add { m_BeforeConnectionCloseEventHandlerListing += value; }
            remove { m_BeforeConnectionCloseEventHandlerListing -= value; }
        }

        /// <summary>
        /// Fires before a connection to a connected signature device is established.
        /// </summary>
        public event ConnectionEvent BeforeConnectionOpen
        {
            add { m_BeforeConnectionOpenEventHandlerListing += value; }
            remove { m_BeforeConnectionOpenEventHandlerListing -= value; }
        }

        /// <summary>
        /// Fires if a communication error happens.
        /// </summary>
        public event DeviceCommunicationErrorEvent DeviceCommunicationError
        {
            add { m_DeviceCommunicationErrorEventHandlerListing += value; }
            remove { m_DeviceCommunicationErrorEventHandlerListing -= value; }
        }

        /// <summary>
        /// Fires if the No User Interaction Timeout is reached in Signing.
        /// </summary>
        public event TimeoutEvent NoUserInteractionTimeoutReached
        {
            add { m_NoUserInteractionTimeoutReachedEventHandlerListing += value; }
            remove { m_NoUserInteractionTimeoutReachedEventHandlerListing -= value; }
        }

        /// <summary>
        /// Fires after the signature has been finished.
        /// </summary>
        /// <remarks>
        /// The SignatureFinished timeout is indepently of the NoUserInteraction timeout.
        /// If you want to wait for signing finished and an always present signature renderer, you can simply use very big timeout, e.g. Timeout.Infinite.
        /// Timeout.Infinite = -1: Set this timeout value to Timeout.Infinite to disable the timeout.
        /// </remarks>
        public event TimeoutEvent SignatureFinishedTimeoutReached
        {
            add { m_SignatureFinishedTimeoutReachedEventHandlerListing += value; }
            remove { m_SignatureFinishedTimeoutReachedEventHandlerListing -= value; }
        }

        /// <summary>
        /// Fires if the SigningAborted timeout is reached.
        /// This only happens, if the SigningAborted timeout is greater than 0.
        /// </summary>
        public event TimeoutEvent SigningAbortedTimeoutReached
        {
            add { m_SigningAbortedTimeoutReachedEventHandlerListing += value; }
            remove { m_SigningAbortedTimeoutReachedEventHandlerListing -= value; }
        }

        /// <summary>
        /// Fires if the tablet starts to record a signature.
        /// </summary>
        public event SignatureStartedEvent SignatureStarted
        {
            add { m_SignatureStartedEventHandlerListing += value; }
            remove { m_SignatureStartedEventHandlerListing -= value; }
        }

        /// <summary>
        /// Clears the control by removing background image and realtime signature image.
        /// </summary>
        public void ClearControl()
        {
            BackgroundImage = null;
            // The background image is dropped before the realtime image is cleared, so the refresh
            // triggered inside ClearRealtimeSignatureImage already sees neither image.
            ClearRealtimeSignatureImage();
            // ImmediateRefresh does nothing when there is no parent, so the control is also
            // invalidated directly to make the cleared state appear either way.
            Invalidate();
        }

        /// <summary>
        /// Initializes the <see cref="RealtimeSignatureRenderer"/> for this device instance.
        /// </summary>
        protected void InitializeSignatureRenderer()
        {
            // Devices that never assign a renderer skip realtime rendering, and OnPaint then falls
            // back to the plain background path.
            if (RealtimeSignatureRenderer != null)
            {
                RealtimeSignatureRenderer.InitRealtimeRenderingForControl(this);
            }
        }

        /// <summary>
        /// Overrides <see cref="OnPaintBackground"/> to prevent flickering on repaints by children controls.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // prevent flickering by not repainting the background
        }

        /// <summary>
        /// Overrides <see cref="OnPaint"/> to paint the image.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // When a renderer with an image exists, the background is never painted here
            // (OnPaintBackground is empty), so the renderer image must cover every pixel the
            // control needs; otherwise stale content from earlier frames stays visible.
            if (RealtimeSignatureRenderer != null && RealtimeSignatureRenderer.RealtimeSignatureImage != null)
            {
                // only do rendering when this control is not performing a force repaint within the realtime renderer
                lock (RealtimeSignatureRenderer.RealtimeSignatureRendererPaintLock)
                {
                    // The paint lock is held for the whole draw so the renderer cannot change or
                    // replace the image while it is being copied onto the screen. In full repaint
                    // mode the whole image is drawn at its own size from the top-left corner and
                    // the pending changed rectangle is left untouched.
                    if (ForceFullRepaintInPaint)
                    {
                        // draw image
                        e.Graphics.DrawImage(RealtimeSignatureRenderer.RealtimeSignatureImage,
                            0, 0, RealtimeSignatureRenderer.RealtimeSignatureImage.Width, RealtimeSignatureRenderer.RealtimeSignatureImage.Height);
                        return;
                    }

                    // draw only desired realtime rendering region
                    if (RealtimeSignatureRenderer.HasRectangleChanged)
                    {
                        // get changing region
                        var updateRegion = RealtimeSignatureRenderer.GetChangingRectangle();
                        // draw invalidated image region into our graphics object
                        e.Graphics.DrawImage(
                            RealtimeSignatureRenderer.RealtimeSignatureImage,
                            updateRegion, // Destination Rectangle
                            updateRegion, // Source Rectangle
                            GraphicsUnit.Pixel);

                        // The changed rectangle is cleared only after it has been drawn, and still
                        // inside the lock. If it were cleared earlier, or outside the lock, points
                        // added between the draw and the reset would be dropped and never painted.
                        RealtimeSignatureRenderer.ResetPoints();
                    }
                }
            }
            else
            {
                // With no renderer or no image there is nothing to draw, so the background that
                // the override suppresses is painted here by calling the base implementation
                // directly. This keeps an idle control from showing leftover pixels.
                base.OnPaintBackground(e);
                base.OnPaint(e);

                // The watermark is drawn only in the branch without a realtime image, on top of
                // the painted background, so live ink is never covered by it.
                if (!SdkLicense.IsLicensed(LicensedComponent.DeviceSdk))
                {
                    UnlicensedWatermarkRenderer.RenderUnlicensedText(e.Graphics, Size, Color.Red);
                }
            }
        }

        /// <summary>
        /// Clears the realtime signature image of this connected device and its <see cref="RealtimeSignatureRenderer"/>.
        /// </summary>
        public void ClearRealtimeSignatureImage()
        {
            if (RealtimeSignatureRenderer != null)
            {
                RealtimeSignatureRenderer.ClearRealtimeImage();
            }
            // The refresh runs even when no renderer exists, so a cleared control is repainted in
            // every case.
            ImmediateRefresh();
        }

        /// <summary>
        /// Performs an immediate refresh of the parent control by calling <see cref="Control.Invalidate"/> with "true" as a parameter
        /// </summary>
        protected void ImmediateRefresh()
        {
            if (Parent != null)
            {
                // The parent invalidates this control's own bounds in parent coordinates with
                // children included, so the area behind the control and the control itself both
                // repaint. When there is no parent this does nothing and the control is not
                // invalidated.
                Parent.Invalidate(new Rectangle(Location, Size), true);
            }
        }

        /// <summary>
        /// Try to invoke the <see cref="AfterConnectionClose"/> event.
        /// </summary>
        protected void OnAfterConnectionClose(object sender)
        {
            // The delegate is copied to a local first, so a handler unsubscribing on another
            // thread between the null check and the call cannot cause a null reference. This
            // handler runs on the caller's thread and is not marshalled to the UI thread.
            var handler = m_AfterConnectionCloseEventHandlerListing;
            if (handler != null)
            {
                handler(sender);
            }
        }

        /// <summary>
        /// Try to invoke the <see cref="AfterConnectionOpen"/> event.
        /// </summary>
        protected void OnAfterConnectionOpen(object sender)
        {
            // The delegate is copied before the null check for the same reason as in
            // OnAfterConnectionClose. This handler also runs on the caller's thread.
            var handler = m_AfterConnectionOpenEventHandlerListing;
            if (handler != null)
            {
                handler(sender);
            }
        }

        /// <summary>
        /// Try to invoke the <see cref="BeforeConnectionClose"/> event.
        /// </summary>
        protected void OnBeforeConnectionClose(object sender)
        {
            // The delegate is copied before the null check for the same reason as in
            // OnAfterConnectionClose. This handler also runs on the caller's thread.
            var handler = m_BeforeConnectionCloseEventHandlerListing;
            if (handler != null)
            {
                handler(sender);
            }
        }

        /// <summary>
        /// Try to invoke the <see cref="BeforeConnectionOpen"/> event.
        /// </summary>
        protected void OnBeforeConnectionOpen(object sender)
        {
            // The delegate is copied before the null check for the same reason as in
            // OnAfterConnectionClose. This handler also runs on the caller's thread.
            var handler = m_BeforeConnectionOpenEventHandlerListing;
            if (handler != null)
            {
                handler(sender);
            }
        }

        /// <summary>
        /// Try to invoke the <see cref="SignatureStarted"/> event.
        /// </summary>
        protected void OnSignatureStarted(object sender)
        {
            // The delegate is copied before the null check for the same reason as in
            // OnAfterConnectionClose. This handler also runs on the caller's thread, and it is not
            // marshalled to the UI thread.
            var handler = m_SignatureStartedEventHandlerListing;
            if (handler != null)
            {
                handler(sender);
            }
        }

        /// <summary>
        /// Try to invoke the <see cref="DeviceCommunicationError"/> event.
        /// </summary>
        protected void OnDeviceCommunicationError(object sender, Exception exception)
        {
            // The field is read again inside the lambda after Invoke has moved to the UI thread,
            // so a handler list that changes in between is the one that gets called. Invoke blocks
            // the device thread until the handlers return.
            if (m_DeviceCommunicationErrorEventHandlerListing != null)
            {
                // Check if we are calling across threads
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(() => m_DeviceCommunicationErrorEventHandlerListing(sender, exception)));
                    // return to prevent the handler from being called twice
                    return;
                }
                    
                m_DeviceCommunicationErrorEventHandlerListing(sender, exception);
            }
        }

        /// <summary>
        /// Try to invoke the <see cref="NoUserInteractionTimeoutReached"/> event.
        /// </summary>
        protected void OnNoUserInteractionTimeoutReached(object sender)
        {
            // The handler is raised on the UI thread. Invoke is synchronous, so the calling device
            // thread waits until every handler has finished.
            if (m_NoUserInteractionTimeoutReachedEventHandlerListing != null)
            {
                // Check if we are calling across threads
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(() => m_NoUserInteractionTimeoutReachedEventHandlerListing(sender)));
                    // return to prevent the handler from being called twice
                    return;
                }
                    
                m_NoUserInteractionTimeoutReachedEventHandlerListing(sender);
            }
        }

        /// <summary>
        /// Try to invoke the <see cref="SignatureFinishedTimeoutReached"/> event.
        /// </summary>
        protected void OnSignatureFinishedTimeoutReached(object sender)
        {
            // The handler is raised on the UI thread through a blocking Invoke, so a handler that
            // waits on the device thread would deadlock.
            if (m_SignatureFinishedTimeoutReachedEventHandlerListing != null)
            {
                // Check if we are calling across threads
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(() => m_SignatureFinishedTimeoutReachedEventHandlerListing(sender)));
                    // return to prevent the handler from being called twice
                    return;
                }
                    
                m_SignatureFinishedTimeoutReachedEventHandlerListing(sender);
            }
        }

        /// <summary>
        /// Try to invoke the <see cref="SigningAbortedTimeoutReached"/> event.
        /// </summary>
        protected void OnSigningAbortedTimeoutReached(object sender)
        {
            // The handler is raised on the UI thread through a blocking Invoke, in the same way as
            // the other timeout events.
            if (m_SigningAbortedTimeoutReachedEventHandlerListing != null)
            {
                // Check if we are calling across threads
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(() => m_SigningAbortedTimeoutReachedEventHandlerListing(sender)));
                    // return to prevent the handler from being called twice
                    return;
                }
                    
                m_SigningAbortedTimeoutReachedEventHandlerListing(sender);
            }
        }

        /// <summary>
        /// Checks if <paramref name="display"/> has the same <see cref="DisplayInfo.MonitorFriendlyName"/> as the current screen device instance.
        /// </summary>
        public bool IsDisplayInfoForScreenDevice(DisplayInfo display)
        {
            // A match is possible only for screen devices with a non-empty monitor name; every
            // other case returns false, including a null display.
            string deviceOrMonitorNameWithoutNdSuffix = MonitorFriendlyName;
            if (IsScreenDevice && !string.IsNullOrEmpty(deviceOrMonitorNameWithoutNdSuffix))
            {
                // The exact name is compared first, ignoring case. A null display yields a null
                // name, which never equals a non-empty string.
                if (deviceOrMonitorNameWithoutNdSuffix.Equals(display?.MonitorFriendlyName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }

                // As a fallback, every "#2" in the device name is removed and the result compared
                // again. For example, "Monitor#2" matches a display named "Monitor". Only the
                // device side is stripped, so a display name that itself contains "#2" is compared
                // as it is.
                return deviceOrMonitorNameWithoutNdSuffix
                    .Replace("#2", string.Empty)
                    .Equals(display?.MonitorFriendlyName, StringComparison.InvariantCultureIgnoreCase);
            }
            return false;
        }

        /// <summary>
        /// Fires after the user has finished signing.
        /// </summary>
        public abstract int FinishSigning();

        /// <summary>
        /// Performs a hard cancel on the signature device.
        /// </summary>
        public abstract void PerformCancel();

        /// <summary>
        /// Performs a hard cancel on the signature device and clears any given image.
        /// In case that a signature is in progress, the current SignatureCache and the current SignatureDataContainer will be cleared.
        /// </summary>
        public abstract void StopSigning();

        /// <inheritdoc />
        public abstract DeviceInformation PerformGetDeviceInformation();

        /// <remarks>
        /// Please note.
        /// If Signing has been finished due to timeout using <see cref="FinishSigning"/>, you can retrieve a signature (<see cref="GetSignature"/>).
        /// If you want to sign again (<see cref="PerformStartSigning"/>) without retrieving the signature, you have to call this method (<see cref="PerformReset"/>) in between.
        /// </remarks>
        public abstract void PerformReset();

        /// <summary>
        /// Performs information showing on the device.
        /// </summary>
        /// <param name="informationImage">Contains the image to show during information. May be <c>null</c>, if the attached signing device does not show a picture, such as the
        /// <see cref="SigPlusSerialDevice"/>.</param>
        public abstract void PerformShowInformation(Image informationImage);

        /// <summary>
        /// <para>Performs the start of signing on the tablet using no timeouts for user interaction and finished operations.
        /// <para><see cref="DeviceControlBase.FinishSigning"/> can be used to stop the signing manually.</para>
        /// </summary>
        /// <param name="signingBackgroundImage">Contains the signing image as background, while the signature is rendered in signer-friendly colors (<see cref="DeviceControlBase.ForeColor"/>). May be <c>null</c>, if the attached signing device does not show a picture, such as the
        /// <see cref="SigPlusSerialDevice"/>.</param>
        /// <param name="clickableAreasOnImage">
        /// <para>Specify an Array of <see cref="ClickableArea"/>, which can be clicked/tapped on the device, during signing. May be <c>null</c>.</para>
        /// <para>In case <see cref="ClickableArea"/> is set, the lcd or black area around the picture might not be tapped or clicked and therefore the <paramref name="clickableAreasOnImage"/> will be "stretched" around the given image. In case an <see cref="ClickableArea"/> exists at the very boundaries of the image, this can't be clicked, because of the "stretching mechanism".</para>
        /// <para>If your device displays <see cref="ClickableArea"/>s on the tablet's surface (e.g. signotec Omega), the <see cref="FriendlyNameOfClickableArea"/> will be displayed on the tablets surface, which could be handy for performing a discrete "Cancel" operation at different positions on the tablets surface. Another use case is a dedicated area for confirmation of the entered signature.</para>
        /// </param>
        /// <param name="binding">
        /// <para>Specify the <see cref="IBinding"/> to be used for this connected device. May be <c>null</c>, if the attached signing device does not support biometrics, such as the <see cref="SigPlusSerialDevice"/>.</para>
        /// <para>In case your device doesn't capture biometric data, you can now still create a cryptographically signed document (<see cref="Document.Documents.DocumentPades"/>) which additionally to the document itself also contains the signature information.</para>
        /// </param>
        public abstract void PerformStartSigning(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, IBinding binding);

        /// <summary>
        /// <para>Performs the start of signing on the tablet.
        /// </summary>
        /// <param name="signingBackgroundImage">Contains the signing image as background, while the signature is rendered in signer-friendly colors (<see cref="DeviceControlBase.ForeColor"/>). May be <c>null</c>, if the attached signing device does not show a picture, such as the
        /// <see cref="SigPlusSerialDevice"/>.</param>
        /// <param name="clickableAreasOnImage">
        /// <para>Specify an Array of <see cref="ClickableArea"/>, which can be clicked/tapped on the device, during signing. May be <c>null</c>.</para>
        /// <para>In case <see cref="ClickableArea"/> is set, the lcd or black area around the picture might not be tapped or clicked and therefore <paramref name="clickableAreasOnImage"/> will be "stretched" around the given image. In case a <see cref="ClickableArea"/> exists at the very boundaries of the image, this can't be clicked due to the "stretching mechanism".</para>
        /// <para>If your device that displays <see cref="ClickableArea"/>s on the tablet's surface (e.g. signotec Omega), the <see cref="FriendlyNameOfClickableArea"/> will be displayed on the tablets surface, which could be handy for performing a discrete "Cancel" operation at different positions on the tablets surface. Another use case is a dedicated area for confirmation of the entered signature.</para>
        /// </param>
        /// <param name="noUserInteractionTimeoutInMilliseconds">How many milliseconds without user interaction on the given tablet/device should pass, till <see cref="DeviceControlBase.FinishSigning"/> will be called automatically? 0 for no timeout, waiting for the user/signer to finish its signature.</param>
        /// <param name="signatureFinishedTimeoutInMilliseconds">How many milliseconds should pass after the <see cref="DeviceControlBase.FinishSigning"/> has been performed? 0 for no timeout, must be greater than zero to clear any content from the lcd tablet after the signature has been saved.</param>
        /// <param name="binding">
        /// <para>Specify the <see cref="IBinding"/> to be used for this connected device. May be <c>null</c>, if the attached signing device does not support biometrics, such as the <see cref="SigPlusSerialDevice"/>.</para>
        /// <para>In case your device doesn't capture biometric data, you can now still create a cryptographically signed document (<see cref="Document.Documents.DocumentPades"/>) which additionally to the document itself also contains the signature information.</para>
        /// </param>
        public abstract void PerformStartSigningUsingTimeouts(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding);

        /// <summary>
        /// <para>Performs the start of signing on the tablet.
        /// </summary>
        /// <param name="signingBackgroundImage">Contains the signing image as background, while the signature is rendered in signer-friendly colors (<see cref="DeviceControlBase.ForeColor"/>). May be <c>null</c>, if the attached signing device does not show a picture, such as the
        /// <see cref="SigPlusSerialDevice"/>.</param>
        /// <param name="clickableAreasOnImage">
        /// <para>Specify an Array of <see cref="ClickableArea"/>, which can be clicked/tapped on the device, during signing. May be <c>null</c>.</para>
        /// <para>In case <see cref="ClickableArea"/> is set, the lcd or black area around the picture might not be tapped or clicked and therefore <paramref name="clickableAreasOnImage"/> will be "stretched" around the given image. In case a <see cref="ClickableArea"/> exists at the very boundaries of the image, this can't be clicked due to the "stretching mechanism".</para>
        /// <para>If your device that displays <see cref="ClickableArea"/>s on the tablet's surface (e.g. signotec Omega), the <see cref="FriendlyNameOfClickableArea"/> will be displayed on the tablets surface, which could be handy for performing a discrete "Cancel" operation at different positions on the tablets surface. Another use case is a dedicated area for confirmation of the entered signature.</para>
        /// </param>
        /// <param name="noUserInteractionTimeoutInMilliseconds">How many milliseconds without user interaction on the given tablet/device should pass, till <see cref="DeviceControlBase.FinishSigning"/> will be called automatically? 0 for no timeout, waiting for the user/signer to finish its signature.</param>
        /// <param name="signatureFinishedTimeoutInMilliseconds">How many milliseconds should pass after the <see cref="DeviceControlBase.FinishSigning"/> has been performed? 0 for no timeout, must be greater than zero to clear any content from the lcd tablet after the signature has been saved.</param>
        /// <param name="signatureAbortTimeoutInMilliseconds">How many milliseconds should pass before to call <see cref="StopSigning"/>? 0 disables this feature, must be greate than zero. This value is useful to clear any content from the lcd tablet if the signature has been aborted (e.g. <see cref="NoUserInteractionTimeoutReached"/>).</param>
        /// <param name="binding">
        /// <para>Specify the <see cref="IBinding"/> to be used for this connected device. May be <c>null</c>, if the attached signing device does not support biometrics, such as the <see cref="SigPlusSerialDevice"/>.</para>
        /// <para>In case your device doesn't capture biometric data, you can now still create a cryptographically signed document (<see cref="Document.Documents.DocumentPades"/>) which additionally to the document itself also contains the signature information.</para>
        /// </param>
        public abstract void PerformStartSigningUsingTimeouts(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, uint signatureAbortTimeoutInMilliseconds, IBinding binding);

        /// <summary>
        /// Performs the start of waiting for confirmation on the device. In this state the device only listens for confirmation gestures.
        /// </summary>
        /// <param name="confirmationImage">
        /// <para>The confirmation image to be displayed on the device, if color rendering is supported.</para>
        /// <para>May be <c>null</c>, if the attached signing device does not show a picture, such as the <see cref="SigPlusSerialDevice"/>.</para>
        /// </param>
        /// <param name="clickableAreasOnImage">
        /// <para>Specify an Array of <see cref="ClickableArea"/>, which can be clicked/tapped on the device during waiting for confirmation. Actions can be provided to perform any task on the connected device depending on the type of the <see cref="ClickableArea"/>.</para>
        /// <para>In case <see cref="ClickableArea"/> is set, the lcd or black area around the picture might not be tapped or clicked and therefore <paramref name="clickableAreasOnImage"/> will be "stretched" around the given image. In case a <see cref="ClickableArea"/> exists at the very boundaries of the image, this can't be clicked due to the "stretching mechanism".</para>
        /// <para>If your device that displays <see cref="ClickableArea"/>s on the tablet's surface (e.g. signotec Omega), the <see cref="FriendlyNameOfClickableArea"/> will be displayed on the tablets surface, which could be handy for performing a discrete "Cancel" operation at different positions on the tablets surface.</para>
        /// </param>
        public abstract void PerformStartWaitingForConfirmation(Image confirmationImage, ClickableArea[] clickableAreasOnImage);

        /// <summary>
        /// Performs the start of waiting for confirmation on the device. In this state the device only listens for confirmation gestures.
        /// </summary>
        /// <param name="confirmationImage">
        /// <para>The confirmation image to be displayed on the device, if color rendering is supported.</para>
        /// <para>May be <c>null</c>, if the attached signing device does not show a picture, such as the <see cref="SigPlusSerialDevice"/>.</para>
        /// </param>
        /// <param name="clickableAreasOnImage">
        /// <para>Specify an Array of <see cref="ClickableArea"/>, which can be clicked/tapped on the device during waiting for confirmation. Actions can be provided to perform any task on the connected device depending on the type of the <see cref="ClickableArea"/>.</para>
        /// <para>In case <see cref="ClickableArea"/> is set, the lcd or black area around the picture might not be tapped or clicked and therefore <paramref name="clickableAreasOnImage"/> will be "stretched" around the given image. In case a <see cref="ClickableArea"/> exists at the very boundaries of the image, this can't be clicked due to the "stretching mechanism".</para>
        /// <para>If your device that displays <see cref="ClickableArea"/>s on the tablet's surface (e.g. signotec Omega), the <see cref="FriendlyNameOfClickableArea"/> will be displayed on the tablets surface, which could be handy for performing a discrete "Cancel" operation at different positions on the tablets surface.</para>
        /// </param>
        /// <param name="noUserInteractionTimeoutInMilliseconds">How many milliseconds without user interaction on the given tablet/device should pass, till <see cref="DeviceControlBase.FinishSigning"/> will be called automatically? 0 for no timeout, waiting for the user/signer to finish its signature.</param>
        public abstract void PerformStartWaitingForConfirmationUsingTimeout(Image confirmationImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds);

        #region Public Abstract Methods From ISignatureCache

        /// <summary>
        /// Returns the retrieved <see cref="SignatureCache"/> of signatures.
        /// </summary>
        public abstract SignatureCache GetCapturedSignatures();

        /// <summary>
        /// Replaces the <see cref="SignatureCache"/> of signatures.
        /// </summary>
        /// <param name="signatureCache">The signature cache</param>
        public abstract void SetCapturedSignatures(SignatureCache signatureCache);

        /// <summary>
        /// Clears the stored <see cref="SignatureCache"/> of signatures.
        /// </summary>
        public abstract void ClearCapturedSignatures();

        #endregion
        #region Public Abstract Render Methods

        /// <summary>
        /// <para>Renders the captured signature on a white background with the given color, without considering the background image used to grab the signature.</para>
        /// <para>In case a <see langword="null"/> reference is passed as an <paramref name="sizeInPixels"/> parameter, nor <paramref name="absoluteBrushWidthInPixel"/> or <paramref name="pressureMode"/> are valid values, the captured signature gets rendered onto a white background,
        /// with black color at the same size as it was retrieved by the (connected dependent fixed) capture resolution.</para>
        /// <para><see cref="CubicSplineSignatureTools.AcquireRealSizeForSignatureByIndex"/> can be used to acquire the width and height of a signature.</para>
        /// </summary>
        /// <param name="signatureIndex">The 0 based index of the signature object contained in the <see cref="Types.SignatureCache"/>.</param>
        /// <param name="sizeInPixels">This can be the width and height of the image to render onto. Can be empty if the default capture resolution should be used.</param>
        /// <param name="absoluteBrushWidthInPixel">
        /// <para>Specifies the thickness of the line. Please note, that you can assign a pressure factor to every single <see cref="SignaturePoint"/> of this signature (if recorded)&#160;which affects the size of the pen at that given point.</para>
        /// <para>Every calculation for brush width for every point (between 0..65536) in every signature will always be considered in relation to the given <paramref name="absoluteBrushWidthInPixel"/>.</para>
        /// </param>
        /// <param name="pressureMode">Defines to what extent the captured pressure values should influence the brush width. From none to an emphasized version.</param>
        /// <param name="renderQuality">
        /// <para>The render quality of the signature.</para>
        /// <para>&#160;</para>
        /// <para>The cubic spline algorithm might become a bit slow at very high render qualities on very slower machines, however it would require an callback when refreshing the screen all the time while rendering sample points. Often it simply renders on a 2-dimensional, stretchable vector for a whole bunch of sample points - depending on the render quality parameter.</para>
        /// </param>
        /// <param name="penColor">The color of the pen for the signature.</param>
        /// <param name="backgroundColor">The color for the background.</param>
        public abstract Bitmap RenderCapturedSignatureOnly(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor, Color backgroundColor);

        /// <summary>
        /// <para>Renders the captured signature that has been drawn on the tablet surface onto a white background with the given color and with the same ratio as it has been captured with.</para>
        /// </summary>
        /// <param name="signatureIndex">The 0 based index of the signature object contained in the <see cref="Types.SignatureCache"/>.</param>
        /// <param name="sizeInPixels">This can be the width and height of the image to render onto. Can be empty if the default capture resolution should be used.</param>
        /// <param name="absoluteBrushWidthInPixel">
        /// <para>Specifies the thickness of the line. Please note, that you can assign a pressure factor to every single <see cref="SignaturePoint"/> of this signature (if recorded)&#160;which affects the size of the pen at that given point.</para>
        /// <para>Every calculation for brush width for every point (between 0..65536) in every signature will always be considered in relation to the given <paramref name="absoluteBrushWidthInPixel"/>.</para>
        /// </param>
        /// <param name="pressureMode">Defines to what extent the captured pressure values should influence the brush width. From none to an emphasized version.</param>
        /// <param name="renderQuality">
        /// <para>The render quality of the signature.</para>
        /// <para>&#160;</para>
        /// <para>The cubic spline algorithm might become a bit slow at very high render qualities on very slower machines, however it would require an callback when refreshing the screen all the time while rendering sample points. Often it simply renders on a 2-dimensional, stretchable vector for a whole bunch of sample points - depending on the render quality parameter.</para>
        /// </param>
        /// <param name="penColor">The color of the pen for the signature.</param>
        /// <param name="backgroundColor">The color for the background.</param>
        public abstract Bitmap RenderCapturedSignatureAsDrawnOnTheTablet(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor, Color backgroundColor);

        /// <summary>
        /// <para>Renders the captured signature on the <paramref name="backgroundImageToDrawTo"/> to the given <paramref name="areaInPixelsOnBackgroundImageToDrawTo"/> with the given <paramref name="penColor"/>.<para>In case a <see langword="null"/> reference is passed as a parameter for the <paramref name="backgroundImageToDrawTo"/> and an empty <see cref="Rectangle"/> reference is passed as the <paramref name="areaInPixelsOnBackgroundImageToDrawTo"/>, the image currently shown in the signing control is taken as the background image instead.
        /// The captured signature gets rendered with the given thickness and <paramref name="penColor"/>.</para>
        /// <para><see cref="CubicSplineSignatureTools.AcquireRealSizeForSignatureByIndex"/> can be used to acquire the width and height of a signature.</para>
        /// </summary>
        /// <param name="signatureIndex">The 0 based index of the signature object contained in the <see cref="Types.SignatureCache"/>.</param>
        /// <param name="backgroundImageToDrawTo">Set this to <see langword="null"/> to use the image as currently shown in the signing device as the background.</param>
        /// <param name="areaInPixelsOnBackgroundImageToDrawTo">Set an empty <see cref="Rectangle"/> reference for this, to render the signature to the whole <see cref="BitmapSource"/>. Values for <see cref="Rectangle.X"/> and <see cref="Rectangle.Y"/> can be greater zero for <see cref="BitmapSource"/> objects only, <see cref="Metafile"/> objects does not support "non-zero" offsets.</param>
        /// <param name="absoluteBrushWidthInPixel">
        /// <para>Specifies the thickness of the line. Please note, that you can assign a pressure factor to every single <see cref="SignaturePoint"/> of this signature (if recorded)&#160;which affects the size of the pen at that given point.</para>
        /// <para>Every calculation for brush width for every point (between 0..65536) in every signature will always be considered in relation to the given <paramref name="absoluteBrushWidthInPixel"/>.</para>
        /// </param>
        /// <param name="pressureMode">Defines to what extent the captured pressure values should influence the brush width. From none to an emphasized version.</param>
        /// <param name="renderQuality">
        /// <para>The render quality of the signature.</para>
        /// <para>&#160;</para>
        /// <para>The cubic spline algorithm might become a bit slow at very high render qualities on very slower machines, however it would require an callback when refreshing the screen all the time while rendering sample points. Often it simply renders on a 2-dimensional, stretchable vector for a whole bunch of sample points - depending on the render quality parameter.</para>
        /// </param>
        /// <param name="penColor">The color of the pen for the signature.</param>
        public abstract Bitmap RenderCapturedSignatureOnBackgroundImage(int signatureIndex, Bitmap backgroundImageToDrawTo, Rectangle areaInPixelsOnBackgroundImageToDrawTo, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor);

        #endregion

        /// <summary>
        /// Returns the size, the signature must have during the capturing process in millimeters and <see cref="SizeUnit.Mm_100th"/> to be able to be re-sized in higher aspect ratios.
        /// </summary>
        /// <param name="signatureIndex">The 0 based index of the signature object contained in the <see cref="Types.SignatureCache"/>.</param>
        public abstract SignatureRealSize GetRealSizeInformationOfSignature(int signatureIndex);

        /// <summary>
        /// Allows direct access to the <see cref="SignatureDataContainer"/> for editing members of this specific signature.
        /// </summary>
        /// <param name="signatureIndex">The 0 based index of the signature object contained in the <see cref="Types.SignatureCache"/>.</param>
        public abstract ISignatureDataContainer GetSignature(int signatureIndex);

        /// <summary>
        /// Checks a given signature directly for a given complexity <paramref name="level"/>.
        /// </summary>
        /// <param name="signatureIndex">The 0 based index of the signature object contained in the <see cref="Types.SignatureCache"/> to check for complexity.</param>
        /// <param name="level">The level of complexity to check for. From zero to <see cref="uint.MaxValue"/>, but no longer then 5 - 10 seconds of enterprise signing.</param>
        /// <returns><see langword="true"/> if the signature has been identified as complex according to the given <paramref name="level"/>, otherwise <see langword="false"/>.</returns>
        /// <remarks>
        /// In order to save system resources, please call this method only once on the very same signature (signatureIndex-Parameter), since results of each call will be cached.
        /// </remarks>
        public abstract bool IsSignatureComplexEnough(int signatureIndex, int level);

        /// <summary>
        /// Returns the maximum rectange that has the same aspect ratio as <paramref name="area"/> and is most likely to be inside the background image probably being fit for printing.
        /// </summary>
        /// <param name="signatureIndex">The 0 based index of the signature object contained in the <see cref="Types.SignatureCache"/>. Can be left at zero.</param>
        /// <param name="area">The area we might print to.</param>
        /// <returns>The maximum rectange that has the same aspect ratio as <paramref name="area"/> and is most likely to be inside the background image probably being fit for printing.</returns>
        public abstract Rectangle GetMaximumRectangleInAreaWithCorrectAspectRatio(int signatureIndex, Size area);

        /// <summary>
        /// Returns the number of signatures stored in the signature Cache.
        /// </summary>
        public abstract int GetCapturedSignaturesCount();

        #region Public Abstract Data Access Methods

        /// <summary>
        /// Returns the duration of signature in milliseconds. This method is missing the <see cref="SignatureDataContainer"/> approach on purpose, because from all methods this is the most performance critical one.
        /// </summary>
        /// <param name="signatureIndex">The 0 based index of the signature object contained in the <see cref="Types.SignatureCache"/>.</param>
        public abstract int GetSignatureDurationInMilliseconds(int signatureIndex);

        /// <summary>
        /// This method returns the number of sample points captured for this signature. This method is missing the <see cref="SignatureDataContainer"/> approach on purpose, because from all methods this would be the only one who can return that value.
        /// </summary>
        /// <param name="signatureIndex">The 0 based index of the signature object contained in the <see cref="Types.SignatureCache"/>.</param>
        public abstract int GetSignaturePacketsLength(int signatureIndex);

        #endregion

        /// <summary>
        /// Releases the resources used by this control.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release managed resources as well.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the component container is released here. Renderer and device resources are not
            // disposed by this base class.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the components of this control.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
