using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Events;
using quateza.Sdk.Biometric.Signature.Exceptions;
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
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types;
using quateza.Sdk.Utilities.Enumerations;

namespace quateza.Sdk.Biometric.Signature.Devices
{
    /// <summary>
    /// <para>DeviceImplementation is a partial implementation of <see cref="IDeviceImplementation"/>.</para>
    /// <para>This class is meant to be inherited from. It implements all generic methods and properties, so that only specific methods for a certain type of device need to be implemented.</para>
    /// </summary>
    public abstract partial class DeviceImplementation : IDeviceImplementation, ISignatureCache
    {
        private readonly bool _cancelOnIdle;
        private readonly List<RawSignaturePacket> _signaturePackets;

        /// <summary>
        /// The control this device implementation is attached to (or null if none).
        /// </summary>
        protected readonly DeviceControl DeviceControl;

        private readonly System.Threading.Timer _noUserInteractionTimer;
        private readonly System.Threading.Timer _abortSigningTimer;
        private SignatureCache _capturedSignatures;
        private volatile ClockwiseRotation _absoluteClockwiseRotation;
        private volatile IConnectionSettings _connectionSettings;
        private DeviceInformation _deviceInformation;
        private IBinding _binding;
        private DeviceInformation _deviceInformationAtSigningStart;
        private Size _expectedImageSize;
        private bool _isExpectedImageSizeSwapped;
        private readonly ExpectedImageSizeSpec _expectedImageSizeSpec;
        private bool _isSigningStarted;
        private bool _isSignatureStarted;
        private ClickableArea _lastStrokeButtonPressedOnClickableArea;
        private long _numberOfPackagesSent;
        private volatile bool _skipUntilMouseUp;
        private long _packagesCounter;
        /// <summary>
        /// Type desfines a Timeout in milliseconds when the device should stop waiting for a signature.
        /// </summary>
        protected uint _signatureAbortTimeout;
        private DateTime _startTime;
        /// <summary>
        /// Type desfines a Timeout in milliseconds when the device has finished with signing.
        /// </summary>
        protected uint _signatureFinishedTimeoutInMilliseconds;

        private List<ClickableArea> _clickableAreas;

        private readonly object _lockTimestampt = new object();

        /// <summary>
        /// Initializes the generic part of a device implementation.
        /// </summary>
        /// <param name="deviceControl">The control this device implementation is attached to (or null if none).</param>
        /// <param name="expectedImageSize">The expected size (width and height) of the images (in pixels).</param>
        /// <param name="cancelOnIdle">Defines whether a cancel shall also be sent to the device when it is idle.</param>
        /// <param name="expectedImageSizeSpec">Defines how the expected image size is checked.</param>
        protected DeviceImplementation(DeviceControl deviceControl, Size expectedImageSize, bool cancelOnIdle, ExpectedImageSizeSpec expectedImageSizeSpec)
        {
            // The attached control, not this object, is the sender of every event when one is
            // given, so handlers see the control the application knows.
            IDeviceImplementation sender = deviceControl;
            SenderForEvents = sender ?? this;
            DeviceControl = deviceControl;
            _capturedSignatures = new SignatureCache();
            State = States.Idle;
            _absoluteClockwiseRotation = ClockwiseRotation.NoRotation;
            // Both timers are created disarmed (no due time). They are armed only by the start
            // methods or by the first pen-down, and disarmed again in ConnectionClose.
            _noUserInteractionTimer = new System.Threading.Timer(OnNoUserInteractionTimer);
            _abortSigningTimer = new System.Threading.Timer(OnAbortSigningTimer);
            _signaturePackets = new List<RawSignaturePacket>();
            ClickableAreas = new List<ClickableArea>();
            _cancelOnIdle = cancelOnIdle;
            _expectedImageSize = expectedImageSize;
            _expectedImageSizeSpec = expectedImageSizeSpec;
        }

        /// <summary>
        /// Opens the connection to the physical device and fills in the device information.
        /// </summary>
        /// <param name="deviceInformation">The device information to be filled in.</param>
        protected abstract void DoConnectionOpen(ref DeviceInformation deviceInformation);

        /// <summary>
        /// Closes the connection to the physical device.
        /// </summary>
        protected abstract void DoConnectionClose();

        /// <summary>
        /// Finalizes the captured signature packets and checks their plausibility.
        /// </summary>
        /// <param name="deviceInformation">The device information at signing start.</param>
        /// <param name="packets">The captured signature packets.</param>
        /// <param name="binding">The binding of the signer to the signature data.</param>
        /// <returns>The finalized signature data.</returns>
        protected abstract ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding);

        /// <summary>
        /// Cancels the current operation on the physical device.
        /// </summary>
        protected abstract void DoPerformCancel();

        /// <summary>
        /// Stops the signing on the physical device.
        /// </summary>
        protected abstract void DoPerformStopSigning();

        /// <summary>
        /// Maps the given clickable area to device coordinates.
        /// </summary>
        /// <param name="deviceInformation">The device information.</param>
        /// <param name="clickableArea">The clickable area to map.</param>
        /// <returns>The area in device coordinates.</returns>
        protected abstract Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea);

        /// <summary>
        /// Resets the physical device.
        /// </summary>
        protected abstract void DoPerformReset();

        /// <summary>
        /// Shows the given image on the physical device.
        /// </summary>
        /// <param name="informationImage">The image to show.</param>
        protected abstract void DoPerformShowInformation(Image informationImage);

        /// <summary>
        /// Initializes the signing on the physical device.
        /// </summary>
        /// <param name="signingBackgroundImage">The image displayed while signing.</param>
        /// <param name="noUserInteractionTimeoutInMilliseconds">The timeout for no user interaction.</param>
        /// <param name="signatureFinishedTimeoutInMilliseconds">The timeout after the signature has been finished.</param>
        /// <param name="binding">The binding of the signer to the signature data.</param>
        /// <param name="deviceInformation">The device information.</param>
        protected abstract void DoPerformStartSigningInitialize(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation);

        /// <summary>
        /// Starts waiting for a confirmation on the physical device.
        /// </summary>
        /// <param name="confirmationImage">The image displayed for confirmation.</param>
        /// <param name="noUserInteractionTimeoutInMilliseconds">The timeout for no user interaction.</param>
        /// <param name="deviceInformation">The device information.</param>
        protected abstract void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation);

        /// <summary>
        /// Gets the clickable areas which are tracked while signing.
        /// </summary>
        protected List<ClickableArea> ClickableAreas
        {
            get { return _clickableAreas; }
            private set { _clickableAreas = value; }
        }

        /// <summary>
        /// Gets an unique (and human readable) identifier for this type of device (e.g. "cardPool" for cardPool device implementation).
        /// </summary>
        public abstract string UniqueDeviceTypeIdentifier { get; }

        /// <summary>
        /// Gets a value that determines whether the current device implementation is a screen device or not.
        /// </summary>
        public abstract bool IsScreenDevice { get;}

        /// <summary>
        /// Gets or sets this object used to send events
        /// </summary>
        protected IDeviceImplementation SenderForEvents { get; private set; }

        /// <summary>
        /// Gets or sets the friendly name of this device (e.g. "signotec pad" for cardPool device implementation).
        /// </summary>
        public abstract string FriendlyName { get;}

        /// <summary>
        /// Gets or sets the human readable name useful for monitoring of this device (e.g. "tcp://10.0.2.108:1234" for cardPool device implementation).
        /// </summary>
        public virtual string MonitorFriendlyName
        {
            get { return _monitorFriendlyName; }
        }

        private readonly string _monitorFriendlyName = string.Empty;

        /// <summary>
        /// Gets or sets the expected size (width and height) of the image (in pixels).
        /// </summary>
        public Size ExpectedImageSize
        {
            get { return _expectedImageSize; }
            protected set { _expectedImageSize = value; }
        }

        /// <summary>
        /// Gets or sets the current state of this device instance.
        /// </summary>
        public States State { get; protected set; }

        /// <summary>
        /// <para>Gets or sets at what angle (in clockwise rotation) all the following signature activities will be displayed, captured and managed.</para>
        /// </summary>
        public ClockwiseRotation AbsoluteClockwiseRotation
        {
            get { return _absoluteClockwiseRotation; }
            set
            {
                // Rotation, like the connection settings, can only change while Idle, because an
                // open session relies on the swapped sizes from ConnectionOpen.
                lock (this)
                {
                    EnsureIdle();
                    _absoluteClockwiseRotation = value;
                }
            }
        }

        /// <summary>
        /// Gets if the current device instance actually captures biometric data.
        /// </summary>
        public virtual bool CapturesBiometricData 
        {
            get
            {
                return DeviceControl?.CapturesBiometricData == true;
            }
        }

        /// <summary>
        /// Draws a signature that was previously captured (as a bitmap).
        /// </summary>
        /// <param name="signatureIndex">Specifies which signature should be rendered.</param>
        /// <param name="sizeInPixels">Defines the size of the bitmap which will be returned.</param>
        /// <param name="absoluteBrushWidthInPixel">This object defines the width of the single stroke segments.</param>
        /// <param name="pressureMode">Defines the desired pressure mode that shall be used for rendering.</param>
        /// <param name="renderQuality">Defines the quality of the used antialiasing.</param>
        /// <param name="penColor">Defines which colour shall be used for the signature image.</param>
        /// <param name="backgroundColor">Defines which colour shall be used for the background of the image.</param>
        /// <returns>The signature as a rendered Bitmap.</returns>
        public Bitmap RenderCapturedSignatureOnly(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor, Color backgroundColor)
        {
            lock (this)
            {
                TraceMethod("RenderCapturedSignatureOnly", "Enter");
                try
                {
                    // Each render runs under the instance lock against the current cache object.
                    // ClearCapturedSignatures swaps that object rather than emptying it.
                    Bitmap singatureBitmap = _capturedSignatures.RenderCapturedSignatureOnly(signatureIndex, sizeInPixels, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor, backgroundColor);
                    // Unlicensed output carries a red watermark drawn onto the returned bitmap
                    // itself.
                    if (!SdkLicense.IsLicensed(LicensedComponent.DeviceSdk))
                    {
                        UnlicensedWatermarkRenderer.RenderUnlicensedText(singatureBitmap, Color.Red);
                    }
                    TraceMethod("RenderCapturedSignatureOnly", "Leave");
                    return singatureBitmap;
                }
                catch (Exception ex)
                {
                    TraceMethod("RenderCapturedSignatureOnly", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Draws a signature that was previously captured (as a bitmap), as it is actually visible on the signing tablet itself.
        /// </summary>
        /// <param name="signatureIndex">Specifies which signature should be rendered.</param>
        /// <param name="sizeInPixels">Defines the size of the bitmap which will be returned.</param>
        /// <param name="absoluteBrushWidthInPixel">This object defines the width of the single stroke segments.</param>
        /// <param name="pressureMode">Defines the desired pressure mode that shall be used for rendering.</param>
        /// <param name="renderQuality">Defines the quality of the used antialiasing.</param>
        /// <param name="penColor">Defines which colour shall be used for the signature image.</param>
        /// <param name="backgroundColor">Defines which colour shall be used for the background of the image.</param>
        /// <returns>The signature as a rendered Bitmap.</returns>
        public Bitmap RenderCapturedSignatureAsDrawnOnTheTablet(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor, Color backgroundColor)
        {
            lock (this)
            {
                TraceMethod("RenderCapturedSignatureAsDrawnOnTheTablet", "Enter");
                try
                {
                    Bitmap bitmap = _capturedSignatures.RenderCapturedSignatureAsDrawnOnTheTablet(signatureIndex, sizeInPixels, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor, backgroundColor);
                    if (!SdkLicense.IsLicensed(LicensedComponent.DeviceSdk))
                    {
                        UnlicensedWatermarkRenderer.RenderUnlicensedText(bitmap, Color.Red);
                    }
                    TraceMethod("RenderCapturedSignatureAsDrawnOnTheTablet", "Leave");
                    return bitmap;
                }
                catch (Exception ex)
                {
                    TraceMethod("RenderCapturedSignatureAsDrawnOnTheTablet", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Draws a signature (previously captured and) as a bitmap onto the background image (in the specified location, area and on rendering quality).
        /// </summary>
        /// <param name="signatureIndex">Specifies which signature should be rendered.</param>
        /// <param name="backgroundImageToDrawTo">Defines the background image where the signature shall be drawn onto.</param>
        /// <param name="areaInPixelsOnBackgroundImageToDrawTo">Defines the area where the signature shall be drawn onto.</param>
        /// <param name="absoluteBrushWidthInPixel">This object defines the width of the single stroke segments.</param>
        /// <param name="pressureMode">Defines the desired pressure mode that shall be used for rendering.</param>
        /// <param name="renderQuality">Defines the quality of the used antialiasing.</param>
        /// <param name="penColor">Defines which colour shall be used for the signature image that will be drawn ontp the background image.</param>
        public Bitmap RenderCapturedSignatureOnBackgroundImage(int signatureIndex, Bitmap backgroundImageToDrawTo, Rectangle areaInPixelsOnBackgroundImageToDrawTo, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor)
        {
            lock (this)
            {
                TraceMethod("RenderCapturedSignatureOnBackgroundImage", "Enter");
                try
                {
                    Bitmap bitmap = _capturedSignatures.RenderCapturedSignatureOnBackgroundImage(signatureIndex, backgroundImageToDrawTo, areaInPixelsOnBackgroundImageToDrawTo, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor);
                    // The watermark is drawn through a Graphics on the composed bitmap. The
                    // Graphics is disposed before the bitmap is returned.
                    using (Graphics renderTarget = bitmap.CreateHighQualityGraphics())
                    {
                        if (!SdkLicense.IsLicensed(LicensedComponent.DeviceSdk))
                        {
                            UnlicensedWatermarkRenderer.RenderUnlicensedText(renderTarget, bitmap.Size, Color.Red);
                        }
                    }
                    TraceMethod("RenderCapturedSignatureOnBackgroundImage", "Leave");
                    return bitmap;
                }
                catch (Exception ex)
                {
                    TraceMethod("RenderCapturedSignatureOnBackgroundImage", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns real world size information regarding a captured signature, such as how wide and high is the signature and how large the dots are.
        /// </summary>
        /// <param name="signatureIndex">Specifies which signature should be said information be returned.</param>
        public SignatureRealSize GetRealSizeInformationOfSignature(int signatureIndex)
        {
            lock (this)
            {
                TraceMethod("GetRealSizeInformationOfSignature", "Enter");
                try
                {
                    var returnValue = _capturedSignatures.GetRealSizeInformationOfSignature(signatureIndex);
                    TraceMethod("GetRealSizeInformationOfSignature", "Leave");
                    return returnValue;
                }
                catch (Exception ex)
                {
                    TraceMethod("GetRealSizeInformationOfSignature", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Clears all captured signatures.
        /// </summary>
        public void ClearCapturedSignatures()
        {
            lock (this)
            {
                TraceMethod("ClearCapturedSignatures", "Enter");
                try
                {
                    _capturedSignatures = new SignatureCache();
                    TraceMethod("ClearCapturedSignatures", "Leave");
                }
                catch (Exception ex)
                {
                    TraceMethod("ClearCapturedSignatures", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns a captured signature (as it was transferred from the physical device).
        /// </summary>
        /// <param name="signatureIndex">Specifies which signature should be returned.</param>
        public ISignatureDataContainer GetSignature(int signatureIndex)
        {
            lock (this)
            {
                TraceMethod("GetSignature", "Enter");
                try
                {
                    // Without biometric capture, no raw signature data is handed out and the
                    // result is null.
                    var result = CapturesBiometricData ? _capturedSignatures.GetSignature(signatureIndex) : null;
                    TraceMethod("GetSignature", "Leave");
                    return result;
                }
                catch (Exception ex)
                {
                    TraceMethod("GetSignature", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Checks the complexity of the specified signature.
        /// </summary>
        /// <param name="signatureIndex">Specifies which signature should be returned.</param>
        /// <param name="level">Specifies the level to evaluate the complexity.</param>
        /// <returns>Returns true if the signature has the specified complexity; otherwise false.</returns>
        public bool IsSignatureComplexEnough(int signatureIndex, int level)
        {
            lock (this)
            {
                TraceMethod("IsSignatureComplexEnough", "Enter");
                try
                {
                    // Without biometric capture there is no data to judge, so the check passes.
                    var result = !CapturesBiometricData || _capturedSignatures.IsSignatureComplexEnough(signatureIndex, level);
                    TraceMethod("IsSignatureComplexEnough", "Leave");
                    return result;
                }
                catch (Exception ex)
                {
                    TraceMethod("IsSignatureComplexEnough", ex.ToString());
                    throw;
                }
            }
        }
        /// <summary>
        /// Get the &quot;best fit&quot; area with correct aspect ratio for the captured signature.
        /// </summary>
        /// <param name="signatureIndex">Specifies which signature the rectangle shall be computed for.</param>
        /// <param name="area">Specifies the area that will house the drawn signature.</param>
        public Rectangle GetMaximumRectangleInAreaWithCorrectAspectRatio(int signatureIndex, Size area)
        {
            lock (this)
            {
                TraceMethod("GetMaximumRectangleInAreaWithCorrectAspectRatio", "Enter");
                try
                {
                    var result = _capturedSignatures.GetMaximumRectangleInAreaWithCorrectAspectRatio(signatureIndex, area);
                    TraceMethod("GetMaximumRectangleInAreaWithCorrectAspectRatio", "Leave");
                    return result;
                }
                catch (Exception ex)
                {
                    TraceMethod("GetMaximumRectangleInAreaWithCorrectAspectRatio", ex.ToString());
                    throw;
                }
            }
        }
        /// <summary>
        /// Queries the number of captured signatures.
        /// </summary>
        public int GetCapturedSignaturesCount()
        {
            lock (this)
            {
                TraceMethod("GetCapturedSignaturesCount", "Enter");
                try
                {
                    var result = _capturedSignatures.GetCapturedSignaturesCount();
                    TraceMethod("GetCapturedSignaturesCount", "Leave");
                    return result;
                }
                catch (Exception ex)
                {
                    TraceMethod("GetCapturedSignaturesCount", ex.ToString());
                    throw;
                }
            }
        }
        /// <summary>
        /// Queries the duration of the signature (in milliseconds).
        /// </summary>
        /// <param name="signatureIndex">Specifies which signature the duration shall be computed for.</param>
        public int GetSignatureDurationInMilliseconds(int signatureIndex)
        {
            lock (this)
            {
                TraceMethod("GetSignatureDurationInMilliseconds", "Enter");
                try
                {
                    var result = _capturedSignatures.GetSignatureDurationInMilliseconds(signatureIndex);
                    TraceMethod("GetSignatureDurationInMilliseconds", "Leave");
                    return result;
                }
                catch (Exception ex)
                {
                    TraceMethod("GetSignatureDurationInMilliseconds", ex.ToString());
                    throw;
                }
            }
        }
        /// <summary>
        /// Gets the Signaturepackages Length
        /// </summary>
        /// <param name="signatureIndex">Retrieves this packages</param>
        /// <returns>The number of signature packets of the specified signature.</returns>
        public int GetSignaturePacketsLength(int signatureIndex)
        {
            lock (this)
            {
                TraceMethod("GetSignaturePacketsLength", "Enter");
                try
                {
                    var result = _capturedSignatures.GetSignaturePacketsLength(signatureIndex);
                    TraceMethod("GetSignaturePacketsLength", "Leave");
                    return result;
                }
                catch (Exception ex)
                {
                    TraceMethod("GetSignaturePacketsLength", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// <para>EventHandler for event AfterConnectionClose.</para>
        /// <para>Please use OnAfterConnectionClose in your class when overriding this OnChange.</para>
        /// </summary>
        public event ConnectionEvent AfterConnectionClose;

        /// <summary>
        /// <para>EventHandler for event AfterConnectionOpen.</para>
        /// <para>Please use OnAfterConnectionOpen in your class when overriding this OnChange.</para>
        /// </summary>
        public event ConnectionEvent AfterConnectionOpen;

        /// <summary>
        /// <para>EventHandler for event BeforeConnectionClose.</para>
        /// <para>Please use OnBeforeConnectionClose in your class when overriding this OnChange.</para>
        /// </summary>
        public event ConnectionEvent BeforeConnectionClose;

        /// <summary>
        /// <para>EventHandler for event BeforeConnectionOpen.</para>
        /// <para>Please use OnBeforeConnectionOpen in your class when overriding this OnChange.</para>
        /// </summary>
        public event ConnectionEvent BeforeConnectionOpen;

        /// <summary>
        /// <para>EventHandler for event DeviceCommunicationError.</para>
        /// <para>Please use OnDeviceCommunicationError in your class when overriding this OnChange.</para>
        /// </summary>
        public event DeviceCommunicationErrorEvent DeviceCommunicationError;

        /// <summary>
        /// <para>EventHandler for event NoUserInteractionTimeoutReached.</para>
        /// <para>Please use OnNoUserInteractionTimeoutReached in your class when overriding this OnChange.</para>
        /// </summary>
        public event TimeoutEvent NoUserInteractionTimeoutReached;

        /// <summary>
        /// <para>EventHandler for event SigningAbortedTimeoutReached.</para>
        /// <para>Please use OnSigningAbortedTimeoutReached in your class when overriding this OnChange.</para>
        /// </summary>
        public event TimeoutEvent SigningAbortedTimeoutReached;

        /// <summary>
        /// <para>EventHandler for event SignatureFinishedTimeoutReached.</para>
        /// <para>Please use OnSignatureFinishedTimeoutReached in your class when overriding this OnChange.</para>
        /// </summary>
        public event TimeoutEvent SignatureFinishedTimeoutReached;

        /// <summary>
        /// <para>EventHandler for event SignatureStarted.</para>
        /// <para>Please use OnSignatureStarted in your class when overriding this OnChange.</para>
        /// </summary>
        public event SignatureStartedEvent SignatureStarted;

        /// <summary>
        /// Starts the signing progress of this device instance
        /// (this will NOT block, but immediately go into accepting stroke data).
        /// </summary>
        /// <param name="signingBackgroundImage">Defines what image will be displayed on the physical device while signing.</param>
        /// <param name="clickableAreasOnImage">Defines the clickable areas on the background image.</param>
        /// <param name="binding">Defines the id-technical binding of the signer to the signature data.</param>
        public void PerformStartSigning(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, IBinding binding)
        {
            lock (this)
            {
                TraceMethod("PerformStartSigning", "Enter");
                try
                {
                    EnsureIdle();
                    this.PerformStartSigningUsingTimeouts(signingBackgroundImage, clickableAreasOnImage, 0, 0, binding);
                    TraceMethod("PerformStartSigning", "Leave");
                }
                catch (Exception ex)
                {
                    TraceMethod("PerformStartSigning", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Starts the signing progress of this device instance
        /// (this will NOT block, but immediately go into accepting stroke data).
        /// </summary>
        /// <param name="confirmationImage">Defines what image will be displayed on the physical device when the document shall be confirmed.</param>
        /// <param name="clickableAreasOnImage">Defines the clickable areas on the background image.</param>
        public void PerformStartWaitingForConfirmation(Image confirmationImage, ClickableArea[] clickableAreasOnImage)
        {
            lock (this)
            {
                TraceMethod("PerformStartWaitingForConfirmation", "Enter");
                try
                {
                    EnsureIdle();
                    PerformStartWaitingForConfirmationUsingTimeout(confirmationImage, clickableAreasOnImage, 0);
                    TraceMethod("PerformStartWaitingForConfirmation", "Leave");
                }
                catch (Exception ex)
                {
                    TraceMethod("PerformStartWaitingForConfirmation", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns all cached signatures.
        /// </summary>
        public SignatureCache GetCapturedSignatures()
        {
            lock (this)
            {
                TraceMethod("GetCapturedSignatures", "Enter");
                try
                {
                    TraceMethod("GetCapturedSignatures", "Leave");
                    // Null is returned when the control does not capture biometric data, even if
                    // signatures are cached.
                    return CapturesBiometricData ? _capturedSignatures : null;
                }
                catch (Exception ex)
                {
                    TraceMethod("GetCapturedSignatures", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets all cached signatures.
        /// </summary>
        /// <param name="signatureCache">Defines the signature cache to be set to the device instance.</param>
        public void SetCapturedSignatures(SignatureCache signatureCache)
        {
            lock (this)
            {
                TraceMethod("SetCapturedSignatures", "Enter");
                try
                {
                    // The cache is always replaced. A null cache, or no biometric capture, leaves
                    // it empty.
                    ClearCapturedSignatures();
                    if (null != signatureCache && CapturesBiometricData)
                    {
                        _capturedSignatures = signatureCache;
                    }
                    TraceMethod("SetCapturedSignatures", "Leave");
                }
                catch (Exception ex)
                {
                    TraceMethod("SetCapturedSignatures", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets or sets the connection settings of this device instance (e.g. port to use, share name to use, etc.).
        /// </summary>
        public IConnectionSettings ConnectionSettings
        {
            get { return _connectionSettings; }
            set
            {
                lock (this)
                {
                    EnsureIdle();
                    _connectionSettings = value;
                }
            }
        }

        /// <summary>
        /// Call this method to a) Tell the device that signing shall be finished (Which will trigger the actual bianry finalization of the signature data and it's transfer to your application; OR b) To get ready for the next signature.
        /// </summary>
        public int FinishSigning()
        {
            lock (this)
            {
                TraceMethod("FinishSigning", "Enter");
                try
                {
                    // Unlike the start methods, finishing is allowed from any state except Busy.
                    EnsureNotBusy();
                    // The flag passed down is whether any packets were captured before trimming.
                    this.OnFinishSignature(this._signaturePackets != null && CollectionChecks.HasItems(this._signaturePackets));

                    // The connection is closed before finalizing. ConnectionClose nulls
                    // _deviceInformation, so finalizing relies on the snapshot taken at signing
                    // start.
                    if (State != States.Idle)
                    {
                        ConnectionClose();
                    }

                    int returnValue = -1;

                    // A signature is finalized only when packets exist and a start snapshot was
                    // taken. Otherwise the method returns -1 without touching the cache.
                    if (_signaturePackets != null && _signaturePackets.Count > 0 && null != _deviceInformationAtSigningStart)
                    {
                        bool hasVarPressure = false;

                        // This walks back from the newest packet to the last one with pressure.
                        // Everything after it, except one trailing pen-up packet, is dropped.
                        // Example: 10 packets whose last pressure is at index 6 keep indices 0 to
                        // 6. If it is at index 8 of 10, no packet is removed.
                        for (int i = _signaturePackets.Count - 1; i >= 0; i--)
                        {
                            if (_signaturePackets[i].Pressure > 0)
                            {
                                hasVarPressure = true;

                                if (i < _signaturePackets.Count - 2)
                                {
                                    _signaturePackets.RemoveRange(i + 1, _signaturePackets.Count - i - 1);
                                }
                                break;
                            }
                        }

                        // If no packet ever had pressure, the capture counts as empty. No
                        // signature is stored and -1 is returned.
                        if (!hasVarPressure)
                        {
                            _signaturePackets.Clear();
                        }

                        if (_signaturePackets.Count > 0)
                        {
                            try
                            {
                                var signatureData = FinalizeAndCheckSignature(_deviceInformationAtSigningStart, _signaturePackets, _binding);
                                TraceMethod("FinishSigning", "FinalizeAndCheckSignature done!");
                                // The index returned by the cache becomes the return value. It
                                // stays -1 when nothing valid was captured.
                                returnValue = _capturedSignatures.AddSignature(signatureData);
                                TraceMethod("FinishSigning", $"AddSignature done. Stored as index number {returnValue}.");
                            }
                            catch (SignaturePlausibilityException ex)
                            {
                                // The plausibility failure is rethrown with the raw packets and
                                // the device information at start, so the caller can still inspect
                                // the rejected data.
                                RawSignatureDataContainer signatureData = null;

                                if (_deviceInformationAtSigningStart != null && _signaturePackets != null)
                                {
                                    signatureData = new RawSignatureDataContainer()
                                    {
                                        DeviceInformation = _deviceInformationAtSigningStart,
                                        SignaturePackets = _signaturePackets.ToArray()
                                    };
                                }

                                throw new SignatureDataIsInconsistentException(signatureData, ex.Message);
                            }
                        }
                    }
                    else
                    {
                        TraceMethod("FinishSigning", "Not a valid signature.");
                    }
                    TraceMethod("FinishSigning", "Leave");
                    return returnValue;
                }
                catch (Exception ex)
                {
                    TraceMethod("FinishSigning", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// <para>Called when the signing is being finished.</para>
        /// </summary>
        /// <param name="hasSignaturePackets">True if signature packets have been captured; otherwise false.</param>
        protected virtual void OnFinishSignature(bool hasSignaturePackets)
        {
        }

        /// <summary>
        /// <para>Cancels the current operation of this device instance.</para>
        /// </summary>
        public void PerformCancel()
        {
            lock (this)
            {
                TraceMethod("PerformCancel", "Enter");
                try
                {
                    // With cancelOnIdle, the device is opened just to send the cancel, then closed
                    // again.
                    if (State != States.Idle || _cancelOnIdle)
                    {
                        if (State == States.Idle)
                        {
                            ConnectionOpen();
                        }
                        try
                        {
                            DoPerformCancel();
                        }
                        finally
                        {
                            _signaturePackets.Clear();
                            ConnectionClose();
                        }
                    }
                    TraceMethod("PerformCancel", "Leave");
                }
                catch (Exception ex)
                {
                    TraceMethod("PerformCancel", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// <para>Stops the signing of signature data.</para>
        /// </summary>
        public void StopSigning()
        {
            lock (this)
            {
                TraceMethod("StopSigning", "Enter");
                try
                {
                    // Outside a signing session, stopping does nothing.
                    if (State == States.PerformingSigning)
                    {
                        try
                        {
                            DoPerformStopSigning();
                        }
                        finally 
                        {
                            ConnectionClose();
                        }
                    }
                    TraceMethod("StopSigning", "Leave");
                }
                catch (Exception ex)
                {
                    TraceMethod("StopSigning", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// <para>Gets the capabilities of the device.</para>
        /// </summary>
        /// <returns>The device's capabilities.</returns>
        public DeviceInformation PerformGetDeviceInformation()
        {
            lock (this)
            {
                TraceMethod("PerformGetDeviceInformation", "Enter");
                try
                {
                    EnsureIdle();
                    ConnectionOpen();
                    DeviceInformation information;
                    try
                    {
                        // The information is read while connected, because closing sets the field
                        // to null. The returned reference stays valid afterwards.
                        information = _deviceInformation;
                    }
                    finally
                    {
                        ConnectionClose();
                    }
                    TraceMethod("PerformGetDeviceInformation", "Leave");
                    return information;
                }
                catch (Exception ex)
                {
                    TraceMethod("PerformGetDeviceInformation", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// <para>Tells the device to clear all picture data</para>
        /// </summary>
        public void PerformReset()
        {
            lock (this)
            {
                TraceMethod("PerformReset", "Enter");
                try
                {
                    EnsureIdle();
                    ConnectionOpen();
                    try
                    {
                        DoPerformReset();
                    }
                    finally
                    {
                        ConnectionClose();
                    }
                    TraceMethod("PerformReset", "Leave");
                }
                catch (Exception ex)
                {
                    TraceMethod("PerformReset", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// <para>Shows the given image on the device.</para>
        /// </summary>
        /// <param name="informationImage">Defines the image which will be dsiplayed on the physical device.</param>
        public void PerformShowInformation(Image informationImage)
        {
            lock (this)
            {
                TraceMethod("PerformShowInformation", "Enter");
                try
                {
                    // The null check comes before the state check, so a null image fails with
                    // ArgumentNullException even when the device is busy.
                    if (null == informationImage)
                    {
                        throw new ArgumentNullException("informationImage", "The information image must not be null.");
                    }
                    EnsureIdle();
                    ConnectionOpen();
                    try
                    {
                        CheckImageSize(informationImage);

                        // The rotated copy is a new bitmap and is disposed once the device has
                        // been given it.
                        using (Image rotatedInformationImage = DoRotateImageAbsolute(informationImage, AbsoluteClockwiseRotation))
                        {
                            DoPerformShowInformation(rotatedInformationImage);
                        }
                    }
                    finally
                    {
                        ConnectionClose();
                    }
                    TraceMethod("PerformShowInformation", "Leave");
                }
                catch (Exception ex)
                {
                    TraceMethod("PerformShowInformation", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Starts the signing progress of this device instance
        /// (this will NOT block, but immediately go into accepting stroke data).
        /// </summary>
        /// <param name="signingBackgroundImage">Defines what image will be displayed on the physical device while signing.</param>
        /// <param name="clickableAreasOnImage">Defines the clickable areas on the background image.</param>
        /// <param name="noUserInteractionTimeoutInMilliseconds">How long to wait until the device should time out when no interaction by the user can be detected. Value 0 will wait indefinetly. Only use this parameter if a binding is involved and you want to return to your application after a rebinding send.</param>
        /// <param name="signatureFinishedTimeoutInMilliseconds">How long to wait after the user lifted the pen from the signing area until the device should time out when no interaction by the user can be detected. Value 0 will wait indefinetly. Only use this parameter if a binding is involved and you want to return to your application after a rebinding send.</param>
        /// <param name="binding">Defines the id-technical binding of the signer to the signature data.</param>
        public void PerformStartSigningUsingTimeouts(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding)
        {
            // An abort timeout of 0 means the abort timer is never armed.
            PerformStartSigningUsingTimeouts(signingBackgroundImage, clickableAreasOnImage, noUserInteractionTimeoutInMilliseconds, signatureFinishedTimeoutInMilliseconds, 0, binding);
        }

        /// <summary>
        /// Starts the signing progress of this device instance
        /// (this will NOT block, but immediately go into accepting stroke data).
        /// </summary>
        /// <param name="signingBackgroundImage">Defines what image will be displayed on the physical device while signing.</param>
        /// <param name="clickableAreasOnImage">Defines the clickable areas on the background image.</param>
        /// <param name="noUserInteractionTimeoutInMilliseconds">How long to wait until the device should time out when no interaction by the user can be detected. Value 0 will wait indefinetly. Only use this parameter if a binding is involved and you want to return to your application after a rebinding send.</param>
        /// <param name="signatureFinishedTimeoutInMilliseconds">How long to wait after the user lifted the pen from the signing area until the device should time out when no interaction by the user can be detected. Value 0 will wait indefinetly. Only use this parameter if a binding is involved and you want to return to your application after a rebinding send.</param>
        /// <param name="signatureAbortTimeoutInMilliseconds">How long to wait after the user wants to sign but only did strokes until the device should time out. Only use this parameter if a binding is involved and you want to return to your application after a rebinding send.</param>
        /// <param name="binding">Defines the id-technical binding of the signer to the signature data.</param>
        public void PerformStartSigningUsingTimeouts(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, uint signatureAbortTimeoutInMilliseconds, IBinding binding)
        {
            lock (this)
            {
                TraceMethod("PerformStartSigningUsingTimeouts", "Enter");
                try
                {
                    EnsureIdle();

                    try
                    {
                        ConnectionOpen();
                        try
                        {
                            // -1 turns off the 40 ms refresh throttle in RefreshDeviceControl for
                            // the new session.
                            _numberOfPackagesSent = -1;
                            _skipUntilMouseUp = false;
                            _binding = binding;
                            _signaturePackets.Clear();
                            // This is a reference copy taken while connected. It survives
                            // ConnectionClose, which only nulls the _deviceInformation field.
                            _deviceInformationAtSigningStart = _deviceInformation;
                            _signatureAbortTimeout = signatureAbortTimeoutInMilliseconds;
                            CheckImageSize(signingBackgroundImage);

                            SetClickableAreas(_deviceInformation, clickableAreasOnImage);

                            using (Image rotatedSigningImage = DoRotateImageAbsolute(signingBackgroundImage, AbsoluteClockwiseRotation))
                            {
                                // The start time is the zero point for GetTimestamp, so packet
                                // timestamps are relative to this moment.
                                this._startTime = DateTime.Now;
                                // The state must be PerformingSigning before the device is
                                // initialized, because packets can arrive at once and
                                // AddSignaturePackets ignores them in any other state.
                                State = States.PerformingSigning;
                                // The subclass may change both timeouts through ref. Only the
                                // possibly changed no-interaction value is used below to arm the
                                // timer.
                                DoPerformStartSigningInitialize(rotatedSigningImage, ref noUserInteractionTimeoutInMilliseconds, ref signatureFinishedTimeoutInMilliseconds, binding, _deviceInformationAtSigningStart);

                                // Zero means wait without limit, so the timer is left disarmed.
                                if (noUserInteractionTimeoutInMilliseconds > 0)
                                {
                                    TraceMethod("PerformStartSigning", $"Session timeup in {noUserInteractionTimeoutInMilliseconds} ms.");
                                    _noUserInteractionTimer.Change(noUserInteractionTimeoutInMilliseconds, Timeout.Infinite);
                                }
                            }
                        }
                        catch
                        {
                            ConnectionClose();
                            throw;
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceMethod("PerformStartSigning", ex.ToString());
                        throw;
                    }
                    TraceMethod("PerformStartSigningUsingTimeouts", "Leave");
                }
                catch (Exception ex)
                {
                    TraceMethod("PerformStartSigningUsingTimeouts", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Starts the signing progress of this device instance
        /// (this will NOT block, but immediately go into accepting stroke data).
        /// </summary>
        /// <param name="confirmationImage">Defines what image will be displayed on the physical device when the document shall be confirmed.</param>
        /// <param name="clickableAreasOnImage">Defines the clickable areas on the background image.</param>
        /// <param name="noUserInteractionTimeoutInMilliseconds">This parameter defines for how many milliseconds the device is waiting for user signing session to start. If the timeout is reached the device will be put back into state Idle. This timeout is only meant for tethered devices! Value 0 will wait for ever.</param>
        public void PerformStartWaitingForConfirmationUsingTimeout(Image confirmationImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds)
        {
            lock (this)
            {
                TraceMethod("PerformStartWaitingForConfirmationUsingTimeout", "Enter");
                try
                {
                    EnsureIdle();
                    ConnectionOpen();
                    try
                    {
                        CheckImageSize(confirmationImage);

                        SetClickableAreas(_deviceInformation, clickableAreasOnImage);

                        using (Image rotatedSigningImage = DoRotateImageAbsolute(confirmationImage, AbsoluteClockwiseRotation))
                        {
                            this._startTime = DateTime.Now;

                            // Confirmation uses the same packet path, but AddSignaturePackets
                            // stores no packets in this state. Only button clicks are reported.
                            State = States.PerformingConfirmation;
                            DoPerformStartWaitingForConfirmation(rotatedSigningImage, noUserInteractionTimeoutInMilliseconds, _deviceInformation);

                            if (noUserInteractionTimeoutInMilliseconds > 0)
                            {
                                TraceMethod("PerformStartWaitingForConfirmationUsingTimeout", $"Session timeup in {noUserInteractionTimeoutInMilliseconds} ms.");
                                _noUserInteractionTimer.Change(noUserInteractionTimeoutInMilliseconds, Timeout.Infinite);
                            }
                        }
                    }
                    catch
                    {
                        ConnectionClose();
                        throw;
                    }

                    TraceMethod("PerformStartWaitingForConfirmationUsingTimeout", "Leave");
                }
                catch (Exception ex)
                {
                    TraceMethod("PerformStartWaitingForConfirmationUsingTimeout", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// <para>Ensures that the current state is State.Idle, otherwise an exception will be thrown.</para>
        /// </summary>
        protected void EnsureIdle()
        {
            if (State != States.Idle)
            {
                throw new InvalidStateException(State, States.Idle);
            }
        }

        /// <summary>
        /// <para>Ensures that the current state is not State.Busy, otherwise an exception will be thrown.</para>
        /// </summary>
        protected void EnsureNotBusy()
        {
            if (State == States.Busy)
            {
                // The exception reports Idle as the expected state, although any non-Busy state is
                // accepted here.
                throw new InvalidStateException(State, States.Idle);
            }
        }

        /// <summary>
        /// <para>Opens the connection to the device.</para>
        /// </summary>
        protected void ConnectionOpen()
        {
            // Opening is allowed only from Idle. Every public path that opens a connection first
            // ensures Idle, or, in PerformCancel, opens only while Idle.
            EnsureIdle();
            this._isSigningStarted = false;
            this._isSignatureStarted = false;
            _packagesCounter = 0;
            OnBeforeConnectionOpen();
            // A fresh DeviceInformation is built on each open, with the capturing component set to
            // this concrete type and the executing assembly's version. The subclass then fills in
            // the rest.
            _deviceInformation = new DeviceInformation()
            {
                CapturingComponent =
                    {
                        Name = GetType().FullName,
                        Version = Assembly.GetExecutingAssembly().GetName().Version.ToString()
                    }
            };

            DoConnectionOpen(ref _deviceInformation);

            // A zero or negative physical size would make metric sizes of signatures meaningless,
            // so opening fails before the rotation swap.
            if (_deviceInformation.PhysicalSizeInMetricUnit.Width <= 0 || _deviceInformation.PhysicalSizeInMetricUnit.Height <= 0)
            {
                throw new ApplicationException(string.Format("Invalid physical signature area (in metric units): {0} x {1}(w x h) (in mm).", _deviceInformation.PhysicalSizeInMetricUnit.Width, _deviceInformation.PhysicalSizeInMetricUnit.Height));
            }

            // For 90 and 270 degrees, width and height trade places in the expected image size,
            // the signature area location and size, and the physical size. Example: an expected
            // 640x480 becomes 480x640. _expectedImageSize is swapped on every open and is
            // swapped back in ConnectionClose.
            if (AbsoluteClockwiseRotation == ClockwiseRotation.By90Degrees || AbsoluteClockwiseRotation == ClockwiseRotation.By270Degrees)
            {
                _expectedImageSize = new Size(_expectedImageSize.Height, _expectedImageSize.Width);
                _isExpectedImageSizeSwapped = true;
                _deviceInformation.SignatureArea.Location = new Point(_deviceInformation.SignatureArea.Location.Y, _deviceInformation.SignatureArea.Location.X);
                _deviceInformation.SignatureArea.Size = new Size(_deviceInformation.SignatureArea.Size.Height, _deviceInformation.SignatureArea.Size.Width);
                _deviceInformation.PhysicalSizeInMetricUnit = new Size(_deviceInformation.PhysicalSizeInMetricUnit.Height, _deviceInformation.PhysicalSizeInMetricUnit.Width);
            }

            OnAfterConnectionOpen();
        }

        /// <summary>
        /// <para>Closes the connection to the device.</para>
        /// </summary>
        protected void ConnectionClose()
        {
            // The count logged is the number of AddSignaturePackets calls since the last open.
            TraceMethod(nameof(ConnectionClose), $"quateza_SDK_device_SlowPacket_MethodsCall_ConnectionClose: {_packagesCounter} packages.");
            _packagesCounter = 0;

            // Both timers are disarmed before the device is told to close, so neither fires after
            // the session has ended.
            this._noUserInteractionTimer.Change(Timeout.Infinite, Timeout.Infinite);
            this._abortSigningTimer.Change(Timeout.Infinite, Timeout.Infinite);

            // State returns to Idle and the device information is cleared even if the subclass
            // close throws. AfterConnectionClose is raised only if it does not throw.
            try
            {
                OnBeforeConnectionClose();
                DoConnectionClose();
            }
            finally
            {
                if (_isExpectedImageSizeSwapped)
                {
                    _expectedImageSize = new Size(_expectedImageSize.Height, _expectedImageSize.Width);
                    _isExpectedImageSizeSwapped = false;
                }
                _deviceInformation = null;
                State = States.Idle;
            }

            OnAfterConnectionClose();
        }

        /// <summary>
        /// <para>Rotates the coordinates of the given signature packet's data according to the specified rotation.</para>
        /// </summary>
        /// <param name="signaturePacket">The signature packet whose coordinates should be rotated. Beware that the existing X/Y values of this packet will be overwritten by their new rotated coordinates value.</param>
        /// <param name="rotation">The rotation angle.</param>
        private void RotateCoordinates(RawSignaturePacket signaturePacket, ClockwiseRotation rotation)
        {
            // Packets are rewritten in place, against the signature area of the current
            // connection, so _deviceInformation must still be set while packets arrive.
            if (rotation == ClockwiseRotation.By180Degrees)
            {
                signaturePacket.X = _deviceInformation.SignatureArea.Right - signaturePacket.X;
                signaturePacket.Y = signaturePacket.Y;
            }
            else if (rotation == ClockwiseRotation.By270Degrees)
            {
                int newX = signaturePacket.X;
                signaturePacket.X = signaturePacket.Y - _deviceInformation.SignatureArea.Left;
                signaturePacket.Y = newX;
            }
            else if (rotation == ClockwiseRotation.By90Degrees)
            {
                int newX = signaturePacket.X;
                signaturePacket.X = _deviceInformation.SignatureArea.Right - signaturePacket.Y;
                signaturePacket.Y = _deviceInformation.SignatureArea.Top - newX;
            }
            else
            {
                signaturePacket.Y = _deviceInformation.SignatureArea.Top - signaturePacket.Y;
            }
        }

        /// <summary>
        /// <para>Rotates given image.</para>
        /// </summary>
        /// <param name="image">The image to rotate.</param>
        /// <param name="rotation">The rotation value.</param>
        /// <returns>The rotated image.</returns>
        private Image DoRotateImageAbsolute(Image image, ClockwiseRotation rotation)
        {
            if (null == image)
            {
                return null;
            }

            // The image is turned counter-clockwise by the configured angle, so it appears upright
            // on a pad mounted rotated clockwise.
            int rotationAbsolute = -(int)rotation;

            // The output keeps the source width and height, not swapped. For 90 and 270 degrees,
            // content outside the centred square is cut off.
            Bitmap imageOut = new Bitmap(image.Width, image.Height);
            // The resolution arguments are passed as vertical then horizontal, to match the
            // swapped orientation.
            imageOut.SetResolution(image.VerticalResolution, image.HorizontalResolution);


            using (Graphics g = imageOut.CreateHighQualityGraphics())
            {
                g.TranslateTransform((float)imageOut.Width / 2, (float)imageOut.Height / 2); //set the rotation point as the center into the matrix
                g.RotateTransform(rotationAbsolute); //rotate
                g.TranslateTransform(-(float)imageOut.Width / 2, -(float)imageOut.Height / 2); //restore rotation point into the matrix
                g.DrawImage(image, 0, 0, image.Width, image.Height);

                // When the SDK is unlicensed, the watermark is burned into the image sent to the
                // pad as well as into the rendered results.
                if (!SdkLicense.IsLicensed(LicensedComponent.DeviceSdk))
                {
                    UnlicensedWatermarkRenderer.RenderUnlicensedText(g, image.Size, Color.Red);
                }
            }

            return imageOut;
        }

        /// <summary>
        /// <para>Checks the given image's size against the expected image size and throws an exception in case of a violation.</para>
        /// </summary>
        /// <param name="image">The image to check.</param>
        protected void CheckImageSize(Image image)
        {
            if (null == image)
            {
                return;
            }

            // A non-positive width or height is rejected whatever the size spec is. A null image
            // was already let through above.
            if (image.Width <= 0 || image.Height <= 0)
            {
                throw new ArgumentException("Image width and height must be zero or greater", "image");
            }

            switch (_expectedImageSizeSpec)
            {
                case ExpectedImageSizeSpec.Exactly:
                    if (image.Width != _expectedImageSize.Width || image.Height != _expectedImageSize.Height)
                    {
                        throw new ImageSizeException(_expectedImageSize, image.Size);
                    }
                    break;

                case ExpectedImageSizeSpec.MaxSize:
                    if (image.Width > _expectedImageSize.Width || image.Height > _expectedImageSize.Height)
                    {
                        throw new ImageMaxSizeException(_expectedImageSize, image.Size);
                    }
                    break;

                case ExpectedImageSizeSpec.MinSize:
                    if (image.Width < _expectedImageSize.Width || image.Height < _expectedImageSize.Height)
                    {
                        throw new ImageMinSizeException(_expectedImageSize, image.Size);
                    }
                    break;
            }
        }

        /// <summary>
        /// <para>Gets the current timestamp.</para>
        /// </summary>
        /// <returns>Current timestamp.</returns>
        protected long GetTimestamp()
        {
            // The lock serialises readers of _startTime, which can be called from device callback
            // threads.
            lock (_lockTimestampt)
            {
                return (long)DateTime.Now.Subtract(_startTime).TotalMilliseconds;
            }
        }

        /// <summary>
        /// <para>Clears the internal signature packets.</para>
        /// </summary>
        protected void ClearSignaturePackets()
        {
            _signaturePackets.Clear();
            _isSigningStarted = false;
            _isSignatureStarted = false;
            _lastStrokeButtonPressedOnClickableArea = null;
            
            if (this.DeviceControl != null)
            {
                if (this.DeviceControl.IsHandleCreated)
                {
                    // Invoke blocks until the UI thread has cleared the live image. It runs only
                    // once the control's handle exists, since Invoke needs one.
                    this.DeviceControl.Invoke(new MethodInvoker(this.DeviceControl.ClearRealtimeSignatureImage));
                }
            }
        }

        /// <summary>
        /// <para>Returns a unique BulkId for the next package.</para>
        /// </summary>
        /// <returns>Unique BulkId for next package.</returns>
        protected byte GetBulkId()
        {
            // BulkId starts at 0 for the first packet, increases by one for each packet, and wraps
            // from 255 back to 0.
            if (null == _signaturePackets || _signaturePackets.Count <= 0)
            {
                return 0;
            }

            RawSignaturePacket lastSignaturePacket = _signaturePackets[_signaturePackets.Count - 1];

            if (lastSignaturePacket.BulkId >= byte.MaxValue)
            {
                return 0;
            }

            return (byte)(lastSignaturePacket.BulkId + 1);
        }

        /// <summary>
        /// <para>Adds the given signature packets.</para>
        /// </summary>
        /// <param name="signaturePackets">The signature packets to add.</param>
        /// <param name="clickedArea">The clickable area which has been clicked (or null if none).</param>
        /// <returns>True if one of the clickable areas has been clicked, false in any other case.</returns>
        protected bool AddSignaturePackets(IEnumerable<RawSignaturePacket> signaturePackets, out ClickableArea clickedArea)
        {
            this._packagesCounter++;
            if (this._packagesCounter % 50 == 0)
            {
                TraceMethod("AddSignaturePackets", $"quateza_SDK_SlowPacket_Dump: BuildedUpPacketsCount: {this._packagesCounter}.");
            }

            clickedArea = null;

            // Packets arriving outside a signing or confirmation session are counted but otherwise
            // dropped.
            if (State != States.PerformingConfirmation && State != States.PerformingSigning)
            {
                return false;
            }

            Rectangle tmpRectangle;

            List<RawSignaturePacket> currentPacketsToDraw = new List<RawSignaturePacket>();
            foreach (var rawPacket in signaturePackets)
            {
                // The first packet with pressure ends the no-interaction wait and, if an abort
                // timeout is set, starts the abort countdown. Later packets do not re-arm it.
                if (!this._isSigningStarted)
                {
                    if (rawPacket.Pressure > 0)
                    {
                        this._noUserInteractionTimer.Change(Timeout.Infinite, Timeout.Infinite);
                        if (this._signatureAbortTimeout > 0)
                        {
                            this._abortSigningTimer.Change(_signatureAbortTimeout, Timeout.Infinite);
                            TraceMethod("AddSignaturePackets", $"quateza_SDK_timeout_abort_Start_call {_signatureAbortTimeout} ms");
                        }
                        this._isSigningStarted = true;
                    }
                }

                // The pre-rotation Y is kept for the hit test against MappedArea, which is in
                // device coordinates. X is tested after rotation.
                int yValue = rawPacket.Y;

                // correct current rawPacket coordinates in case we're a tethered device that got connected to a rotated signing tablet
                this.RotateCoordinates(rawPacket, _absoluteClockwiseRotation);

                bool hit = false;
                bool clickableAreaNeedsSignatureData = true;

                foreach (ClickableArea area in this.ClickableAreas)
                {
                    tmpRectangle = area.MappedArea;

                    if (rawPacket.X >= tmpRectangle.X && rawPacket.X <= tmpRectangle.X + tmpRectangle.Width && yValue >= tmpRectangle.Y && yValue <= tmpRectangle.Y + tmpRectangle.Height)
                    {
                        // An area that needs signature data is ignored until at least one packet
                        // has been stored. Such a packet is then neither a hit nor stored.
                        if (area.NeedsSignatureData)
                        {
                            if (_signaturePackets.Count <= 0)
                            {
                                clickableAreaNeedsSignatureData = false;
                                continue;
                            }
                        }

                        hit = true;

                        // A pen-up inside an area arms it. A later pen-down inside the same area
                        // (matched by name) counts as the click and returns at once. The rest of
                        // the batch is not stored or drawn.
                        if (rawPacket.Pressure <= 0)
                        {
                            _lastStrokeButtonPressedOnClickableArea = area;
                            break;
                        }
                        else
                        {
                            if (_lastStrokeButtonPressedOnClickableArea != null && _lastStrokeButtonPressedOnClickableArea.Name.Equals(area.Name))
                            {
                                clickedArea = _lastStrokeButtonPressedOnClickableArea;
                                TraceMethod("AddSignaturePackets", "ClickableArea '" + clickedArea.Name + "' is pressed!");
                                return true;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Leaving the armed area with the pen disarms it, so a press has to start
                        // and end inside the same area.
                        if (_lastStrokeButtonPressedOnClickableArea != null)
                        {
                            if (_lastStrokeButtonPressedOnClickableArea.Name.Equals(area.Name))
                            {
                                _lastStrokeButtonPressedOnClickableArea = null;
                            }
                        }
                    }
                }

                if (clickableAreaNeedsSignatureData)
                {
                    // Packets are stored when they are outside every area, or when no area is
                    // armed.
                    if (!hit || _lastStrokeButtonPressedOnClickableArea == null)
                    {
                        if (!this._isSignatureStarted)
                        {
                            if (rawPacket.Pressure > 0 )
                            {
                                this._isSignatureStarted = true;
                                this.OnSignatureStarted();
                            }
                        }
                        if (State == States.PerformingSigning)
                        {
                            // Leading pen-up packets are skipped until the first pressure. After
                            // that, pen-up packets are kept to mark stroke breaks. Confirmation
                            // sessions never store packets.
                            if (rawPacket.Pressure > 0 || _signaturePackets.Count > 0)
                            {
                                _signaturePackets.Add(rawPacket);
                                currentPacketsToDraw.Add(rawPacket);
                            }
                        }
                    }
                }
            }

            // Only the packets stored from this batch are drawn live, in device coordinates.
            if (this.DeviceControl != null)
            {
                if (this.DeviceControl.RealtimeSignatureRenderer != null && currentPacketsToDraw.Count > 0)
                {
                    this.DeviceControl.RealtimeSignatureRenderer.DrawSignaturePacketsToRealtimeImage(currentPacketsToDraw, _deviceInformation);
                }
            }

            return false;
        }

        /// <summary>
        /// <para>EventHandler for OnNoUserInteractionTimeoutReached.</para>
        /// </summary>
        /// <param name="tmp">Unused timer state.</param>
        private void OnNoUserInteractionTimer(object tmp)
        {
            TraceMethod("OnNoUserInteractionTimer", "Enter");
            try
            {
                // Closing runs under the instance lock so it cannot interleave with a public call.
                // The event is raised after the lock is released.
                lock (this)
                {
                    ConnectionClose();
                }

                OnNoUserInteractionTimeoutReached();
                TraceMethod("OnNoUserInteractionTimer", "Leave");
            }
            catch (Exception ex)
            {
                TraceMethod("OnNoUserInteractionTimer", ex.ToString());
            }
        }

        /// <summary>
        /// <para>EventHandler for OnSigningAbortedTimeoutReached.</para>
        /// </summary>
        /// <param name="tmp">Unused timer state.</param>
        private void OnAbortSigningTimer(object tmp)
        {
            TraceMethod("OnAbortSigningTimer", "Enter");
            try
            {
                // The same order applies here as for the no-interaction timer: close under the
                // lock, then raise the event outside it.
                lock (this)
                {
                    ConnectionClose();
                }

                OnSigningAbortedTimeoutReached();
                TraceMethod("OnAbortSigningTimer", "Leave");
            }
            catch (Exception ex)
            {
                TraceMethod("OnAbortSigningTimer", ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// <para>Raises the DeviceCommunicationError event.</para>
        /// </summary>
        /// <param name="ex">Exception information with details of the failure.</param>
        protected void OnDeviceCommunicationError(Exception ex)
        {
            try
            {
                TraceMethod("OnDeviceCommunicationError", "Enter");
                // The delegate is copied to a local, so a concurrent unsubscribe between the null
                // check and the call cannot cause a null call.
                DeviceCommunicationErrorEvent handler = this.DeviceCommunicationError;
                if (handler != null)
                {
                    handler(SenderForEvents, ex);
                }
                TraceMethod("OnDeviceCommunicationError", "Leave");
            }
            catch (Exception error)
            {
                TraceMethod("OnDeviceCommunicationError", error.ToString());
            }
        }

        /// <summary>
        /// <para>Raises the NoUserInteractionTimeoutReached event.</para>
        /// </summary>
        protected void OnNoUserInteractionTimeoutReached()
        {
            try
            {
                TraceMethod("OnNoUserInteractionTimeoutReached", "Enter");
                TimeoutEvent handler = this.NoUserInteractionTimeoutReached;
                if (handler != null)
                {
                    handler(SenderForEvents);
                }
                TraceMethod("OnNoUserInteractionTimeoutReached", "Leave");
            }
            catch (Exception error)
            {
                TraceMethod("OnNoUserInteractionTimeoutReached", error.ToString());
            }
        }

        /// <summary>
        /// <para>Raises the SigningAbortedTimeoutReached event.</para>
        /// </summary>
        protected void OnSigningAbortedTimeoutReached()
        {
            try
            {
                TraceMethod("OnSigningAbortedTimeoutReached", "Enter");
                TimeoutEvent handler = this.SigningAbortedTimeoutReached;
                if (handler != null)
                {
                    handler(SenderForEvents);
                }
                TraceMethod("OnSigningAbortedTimeoutReached", "Leave");
            }
            catch (Exception error)
            {
                TraceMethod("OnSigningAbortedTimeoutReached", error.ToString());
            }
        }

        /// <summary>
        /// <para>Raises the SignatureFinishedTimeoutReached event</para>
        /// </summary>
        protected void OnSignatureFinishedTimeoutReached()
        {
            try
            {
                TraceMethod("OnSignatureFinishedTimeoutReached", "Enter");
                TimeoutEvent handler = this.SignatureFinishedTimeoutReached;
                if (handler != null)
                {
                    handler(SenderForEvents);
                }
                TraceMethod("OnSignatureFinishedTimeoutReached", "Leave");
            }
            catch (Exception error)
            {
                TraceMethod("OnSignatureFinishedTimeoutReached", error.ToString());
            }
        }

        /// <summary>
        /// <para>Raises the AfterConnectionClose event.</para>
        /// </summary>
        protected void OnAfterConnectionClose()
        {
            try
            {
                TraceMethod("OnAfterConnectionClose", "Enter");
                ConnectionEvent handler = this.AfterConnectionClose;
                if (handler != null)
                {
                    handler(SenderForEvents);
                }
                TraceMethod("OnAfterConnectionClose", "Leave");
            }
            catch (Exception error)
            {
                TraceMethod("OnAfterConnectionClose", error.ToString());
            }
        }

        /// <summary>
        /// <para>Raises the AfterConnectionOpen event.</para>
        /// </summary>
        protected void OnAfterConnectionOpen()
        {
            try
            {
                TraceMethod("OnAfterConnectionOpen", "Enter");
                ConnectionEvent handler = this.AfterConnectionOpen;
                if (handler != null)
                {
                    handler(SenderForEvents);
                }
                TraceMethod("OnAfterConnectionOpen", "Leave");
            }
            catch (Exception error)
            {
                TraceMethod("OnAfterConnectionOpen", error.ToString());
            }
        }

        /// <summary>
        /// <para>Raises the BeforeConnectionClose event.</para>
        /// </summary>
        protected void OnBeforeConnectionClose()
        {
            try
            {
                TraceMethod("OnBeforeConnectionClose", "Enter");
                ConnectionEvent handler = this.BeforeConnectionClose;
                if (handler != null)
                {
                    handler(SenderForEvents);
                }
                TraceMethod("OnBeforeConnectionClose", "Leave");
            }
            catch (Exception error)
            {
                TraceMethod("OnBeforeConnectionClose", error.ToString());
            }
        }

        /// <summary>
        /// <para>Raises the BeforeConnectionOpen event.</para>
        /// </summary>
        protected void OnBeforeConnectionOpen()
        {
            try
            {
                TraceMethod("OnBeforeConnectionOpen", "Enter");
                ConnectionEvent handler = this.BeforeConnectionOpen;
                if (handler != null)
                {
                    handler(SenderForEvents);
                }
                TraceMethod("OnBeforeConnectionOpen", "Leave");
            }
            catch (Exception error)
            {
                TraceMethod("OnBeforeConnectionOpen", error.ToString());
            }
        }

        /// <summary>
        /// <para>Raises the SignatureStarted event.</para>
        /// </summary>
        protected void OnSignatureStarted()
        {
            try
            {
                TraceMethod("OnSignatureStarted", "Enter");
                SignatureStartedEvent handler = this.SignatureStarted;
                if (handler != null)
                {
                    handler(SenderForEvents);
                }
                TraceMethod("OnSignatureStarted", "Leave");
            }
            catch (Exception error)
            {
                TraceMethod("OnSignatureStarted", error.ToString());
            }
        }

        /// <summary>
        /// <para>Refreshes the device control associated with this device implementation.</para>
        /// </summary>
        protected void RefreshDeviceControl(bool force)
        {
            if (this.DeviceControl == null || !this.State.Equals(States.PerformingSigning))
            {
                return;
            }

            if (this._numberOfPackagesSent > -1)
            {
                // DateTime.Now.Ticks / 10000 gives wall-clock milliseconds, so refreshes closer
                // than 40 ms apart are dropped unless forced. Example: a last send at 1000 ms and
                // now 1030 ms gives 30 < 40, so the refresh is skipped. The check applies only
                // once _numberOfPackagesSent is no longer -1, the value set at signing start.
                if (DateTime.Now.Ticks / 10000 - _numberOfPackagesSent < 40)
                {
                    if (!force)
                    {
                        return;
                    }
                }
            }

            // While _skipUntilMouseUp is set, no refresh happens at all, forced or not.
            if (_skipUntilMouseUp)
            {
                return;
            }

            // From a non-UI thread the refresh is posted with BeginInvoke, so the packet thread
            // does not wait for the UI. Otherwise it runs inline.
            if (this.DeviceControl.IsHandleCreated && this.DeviceControl.InvokeRequired)
            {
                this.DeviceControl.BeginInvoke(new MethodInvoker(DoRefreshDeviceControl));
            }
            else
            {
                DoRefreshDeviceControl();
            }
        }

        /// <summary>
        /// <para>Traces the method call.</para>
        /// </summary>
        /// <param name="methodName">The name of the method.</param>
        /// <param name="action">The desired action.</param>
        protected void TraceMethod(string methodName, string action)
        {
            SdkLogging.Log(methodName + ": " + action, null);
        }

        /// <summary>
        /// <para>Sets the clickable areas which shall be tracked while signing.</para>
        /// </summary>
        /// <param name="deviceInformation">The device information.</param>
        /// <param name="inputClickableAreas">The desired clickable areas.</param>
        private void SetClickableAreas(DeviceInformation deviceInformation, ICollection<ClickableArea> inputClickableAreas)
        {
            ClickableArea tmp;
            ClockwiseRotation rotation;
            Rectangle area;

            // The old areas are always cleared, so null or empty input leaves no areas tracked.
            this.ClickableAreas.Clear();

            if (null == inputClickableAreas || inputClickableAreas.Count <= 0)
            {
                return;
            }


            List<string> allNames = new List<string>();

            foreach (ClickableArea element in inputClickableAreas)
            {
                tmp = element;

                // Names must be non-empty and unique, because a click is matched by comparing area
                // names.
                if (string.IsNullOrEmpty(tmp.Name))
                {
                    throw new ArgumentNullException("One of the clickable areas does not have a name.");
                }

                if (allNames.Contains(tmp.Name))
                {
                    throw new ArgumentException("Cannot add two clickable areas with the same name '" + tmp.Name + "', please choose unique names for each clickable area.");
                }

                allNames.Add(tmp.Name);

                area = tmp.Area;

                rotation = AbsoluteClockwiseRotation;

                // Only 180 degrees flips the area vertically inside the expected image. Example:
                // height 480 with an area at Y 40, height 60 gives Y 380. Other rotations are
                // passed to the mapper unchanged.
                switch (rotation)
                {
                    case ClockwiseRotation.By180Degrees:

                        tmp.Area = new Rectangle()
                        {
                            X = tmp.Area.X,
                            Y = _expectedImageSize.Height - tmp.Area.Y - tmp.Area.Height,
                            Width = tmp.Area.Width,
                            Height = tmp.Area.Height,
                        };

                        break;
                }

                // The mapping uses the area that may have been flipped. The caller's Area is
                // restored afterwards, so only MappedArea holds device coordinates.
                tmp.MappedArea = DoMapClickableAreaToDeviceCoordinates(deviceInformation, tmp);

                // The bounds check reads _deviceInformation, the open connection, not the
                // deviceInformation parameter. Top and Bottom are compared as in device
                // coordinates.
                if (_deviceInformation.SignatureArea.Left > tmp.MappedArea.Left || _deviceInformation.SignatureArea.Right < tmp.MappedArea.Right || _deviceInformation.SignatureArea.Top < tmp.MappedArea.Bottom || _deviceInformation.SignatureArea.Bottom > tmp.MappedArea.Top)
                {
                    throw new ClickableAreaOutOfBoundsException(_deviceInformation, tmp);
                }

                // The caller's array elements are changed in place. MappedArea and Sender stay set
                // on them after this call.
                tmp.Area = area;

                tmp.Sender = SenderForEvents;

                this.ClickableAreas.Add(tmp);
            }
        }
    }
}
