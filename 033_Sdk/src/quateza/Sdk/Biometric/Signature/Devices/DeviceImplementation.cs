using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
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
using quateza.Sdk.ImageProcessing.Licensing.Tools;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types;

namespace quateza.Sdk.Biometric.Signature.Devices
{
    public abstract partial class DeviceImplementation : IDeviceImplementation, ISignatureCache
    {
        #region Fields

        private readonly bool _cancelOnIdle;
        private readonly List<RawSignaturePacket> _rawSignaturePackets;
        protected readonly DeviceControl DeviceControl;
        private readonly System.Threading.Timer _noUserInteractionTimer;
        private SignatureCache _signatureCache;
        private volatile ClockwiseRotation _absoluteClockwiseRotation;
        private volatile IConnectionSettings _connectionSettings;
        private DeviceInformation _deviceInformation;
        private IBinding _usedBinding;
        private DeviceInformation _signingDeviceInformation;
        private readonly ExpectedImageSizeSpec _expectedImageSizeSpec;
        private bool _userInteractionStarted;
        private bool _signatureStartedTriggered;
        private bool _expectedImageSizeSwapped;
        private ClickableArea _lastClickableArea;
        private long _lastTimeStampForRefresh;
        private volatile bool _invokeRefreshIsPending;
        private long _counter;
        protected uint _signatureAbortTimeout;
        private readonly System.Threading.Timer _signatureAbortTimer;
        private DateTime _lastSignatureTime;
        protected uint _signatureFinishedTimeoutInMilliseconds;
        private readonly object _timestampLock = new object();

        #endregion

        #region Public Readonly Fields

        public abstract string UniqueDeviceTypeIdentifier { get; }

        public abstract bool IsScreenDevice { get; }

        public virtual string MonitorFriendlyName { get { return string.Empty; } }

        public abstract string FriendlyName { get; }

        #endregion

        #region Public Fields

        public Size ExpectedImageSize { get; protected set; }

        public States State { get; protected set; }

        public ClockwiseRotation AbsoluteClockwiseRotation
        {
            get => _absoluteClockwiseRotation;
            set
            {
                // Rotation is locked while idle because images, clickable areas and packet
                // coordinates of a running session were all converted with the old value.
                lock (this)
                {
                    EnsureIdle();
                    _absoluteClockwiseRotation = value;
                }
            }
        }

        public virtual bool CapturesBiometricData
        {
            get { return DeviceControl?.CapturesBiometricData ?? false; }
        }
        #endregion

        #region Delegates

        protected List<ClickableArea> ClickableAreas { get; private set; }

        #endregion

        #region Events

        public event ConnectionEvent AfterConnectionClose;

        public event ConnectionEvent AfterConnectionOpen;

        public event ConnectionEvent BeforeConnectionClose;

        public event ConnectionEvent BeforeConnectionOpen;

        public event DeviceCommunicationErrorEvent DeviceCommunicationError;

        public event TimeoutEvent NoUserInteractionTimeoutReached;

        public event TimeoutEvent SigningAbortedTimeoutReached;

        public event TimeoutEvent SignatureFinishedTimeoutReached;

        public event SignatureStartedEvent SignatureStarted;

        #endregion

        #region Properties

        protected IDeviceImplementation SenderForEvents { get; private set; }

        #endregion

        #region Defines and Constructors For Derived Classes

        /// <summary>
        ///     Initializes a new instance of the <see cref="DeviceImplementation" /> class.
        /// </summary>
        /// <param name="deviceControl">The device control.</param>
        /// <param name="expectedImageSize">Size of the expected image.</param>
        /// <param name="cancelOnIdle">The cancel on idle.</param>
        /// <param name="expectedImageSizeSpec">The ExpectedImageSizeSpec.</param>
        protected DeviceImplementation(DeviceControl deviceControl, Size expectedImageSize, bool cancelOnIdle,
            ExpectedImageSizeSpec expectedImageSizeSpec)
        {
            // Events name the DeviceControl as sender when one is given, otherwise this instance.
            // Clickable areas receive the same sender.
            SenderForEvents = deviceControl ?? (IDeviceImplementation)this;
            DeviceControl = deviceControl;
            _signatureCache = new SignatureCache();
            State = States.Idle;
            _absoluteClockwiseRotation = ClockwiseRotation.NoRotation;
            // Both timers are created without a due time, so they stay inactive until Change arms
            // them.
            _noUserInteractionTimer = new System.Threading.Timer(OnNoUserInteractionTimerCallback);
            _signatureAbortTimer = new System.Threading.Timer(e =>
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    var lockTaken = false;
                    try
                    {
                        Monitor.Enter(this, ref lockTaken);
                        ConnectionClose();
                    }
                    finally
                    {
                        if (lockTaken)
                        {
                            Monitor.Exit(this);
                        }
                    }

                    // The event is raised after the lock is released, so handlers can call back
                    // into the device.
                    OnSigningAbortedTimeoutReached();

                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                }
            });
            _rawSignaturePackets = new List<RawSignaturePacket>();
            ClickableAreas = new List<ClickableArea>();
            _cancelOnIdle = cancelOnIdle;
            ExpectedImageSize = expectedImageSize;
            _expectedImageSizeSpec = expectedImageSizeSpec;
        }

        #endregion

        #region IDevice Members

        /// <summary>
        ///     Abstract method that opens a connection and fills the device information.
        /// </summary>
        /// <param name="deviceInformation">The device information.</param>
        protected abstract void DoConnectionOpen(ref DeviceInformation deviceInformation);

        /// <summary>
        ///     Abstract method that closes an open connection.
        /// </summary>
        protected abstract void DoConnectionClose();

        /// <summary>
        ///     Finalizes and checks the signature.
        /// </summary>
        /// <param name="deviceInformation">The device information.</param>
        /// <param name="packets">The packets.</param>
        /// <param name="binding">The binding.</param>
        /// <exception cref="SignaturePlausibilityException">Thrown if the signature is not plausible.</exception>
        protected abstract ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation,
            List<RawSignaturePacket> packets, IBinding binding);

        /// <summary>
        ///     Abstract method that performs the device cancel operation.
        /// </summary>
        protected abstract void DoPerformCancel();

        /// <summary>
        ///     Abstract method that performs the device StopSigning operation.
        /// </summary>
        protected abstract void DoPerformStopSigning();

        #endregion

        #region virtual

        /// <summary>
        ///     Maps the clickable area to device coordinates.
        /// </summary>
        /// <param name="deviceInformation">The device information.</param>
        /// <param name="clickableArea">The clickable area.</param>
        /// <returns>A rectangle object that reflects the mapped clickable area.</returns>
        protected abstract Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation,
            ClickableArea clickableArea);

        /// <summary>
        ///     Abstract method that performs the device reset operation.
        /// </summary>
        protected abstract void DoPerformReset();

        #endregion

        #region URF Members

        /// <summary>
        ///     Abstract method that performs device tft information.
        /// </summary>
        /// <param name="informationImage">The information image.</param>
        protected abstract void DoPerformShowInformation(Image informationImage);

        /// <summary>
        ///     Abstract method that performs device start signing.
        /// </summary>
        /// <param name="signingBackgroundImage">The signing background image.</param>
        /// <param name="noUserInteractionTimeoutInMilliseconds">The _no user interaction timeout in milliseconds.</param>
        /// <param name="signatureFinishedTimeoutInMilliseconds"></param>
        /// <param name="binding">The binding.</param>
        /// <param name="deviceInformation">The device information.</param>
        protected abstract void DoPerformStartSigningInitialize(Image signingBackgroundImage,
            ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds,
            IBinding binding, DeviceInformation deviceInformation);

        /// <summary>
        ///     Abstract method that performs waiting for confirmation.
        /// </summary>
        /// <param name="confirmationImage">The confirmation image.</param>
        /// <param name="noUserInteractionTimeoutInMilliseconds">Timeout.</param>
        /// <param name="deviceInformation">The device information.</param>
        protected abstract void DoPerformStartWaitingForConfirmation(Image confirmationImage,
            uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation);

        #endregion

        #region IDevice Members

        /// <summary>
        ///     Renders the captured signature as it would be drawn with a physical pen.
        /// </summary>
        /// <param name="signatureIndex"></param>
        /// <param name="sizeInPixels">The size of the resulting image in pixels.</param>
        /// <param name="absoluteBrushWidthInPixel">Width of the brush in pixels (for example pen width).</param>
        /// <param name="pressureMode"></param>
        /// <param name="renderQuality"></param>
        /// <param name="penColor"></param>
        /// <param name="backgroundColor"></param>
        public Bitmap RenderCapturedSignatureAsDrawnOnTheTablet(int signatureIndex, Size sizeInPixels,
            int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality,
            Color penColor, Color backgroundColor)
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    var bitmap = _signatureCache.RenderCapturedSignatureAsDrawnOnTheTablet(signatureIndex, sizeInPixels, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor, backgroundColor);

                    // The watermark is drawn onto the returned bitmap when the rendering component
                    // is unlicensed.
                    if (!SdkLicense.IsLicensed(Licensing.Components.LicensedComponent.DeviceSdk))
                    {
                        UnlicensedWatermarkRenderer.RenderUnlicensedText(bitmap, Color.Red);
                    }

                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                    return bitmap;
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        public Bitmap RenderCapturedSignatureOnly(int signatureIndex, Size sizeInPixels,
            int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality,
            Color penColor, Color backgroundColor)
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {

                    var bitmap = _signatureCache.RenderCapturedSignatureOnly(signatureIndex, sizeInPixels,
                        absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor, backgroundColor);

                    if (!SdkLicense.IsLicensed(Licensing.Components.LicensedComponent.DeviceSdk))
                    {
                        UnlicensedWatermarkRenderer.RenderUnlicensedText(bitmap, Color.Red);
                    }

                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                    return bitmap;
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        public Bitmap RenderCapturedSignatureOnBackgroundImage(int signatureIndex, Bitmap backgroundImageToDrawTo,
            Rectangle areaInPixelsOnBackgroundImageToDrawTo, int absoluteBrushWidthInPixel, PressureMode pressureMode,
            RenderQuality renderQuality, Color penColor)
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    var bitmap = _signatureCache.RenderCapturedSignatureOnBackgroundImage(signatureIndex, backgroundImageToDrawTo,
                        areaInPixelsOnBackgroundImageToDrawTo, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor);

                    // The watermark is drawn on the returned bitmap's full size, not only the
                    // target area.
                    using (var g = ComponentRendererUtils.CreateHighQualityGraphics(bitmap))
                    {
                        if (!SdkLicense.IsLicensed(Licensing.Components.LicensedComponent.DeviceSdk))
                        {
                            UnlicensedWatermarkRenderer.RenderUnlicensedText(g, bitmap.Size, Color.Red);
                        }
                    }
                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                    return bitmap;
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        ///     Gets a real size information object (if the hardware has enough information) about a captured signature. The sizes
        ///     will be measured in 0.01 millimeter.
        /// </summary>
        /// <param name="signatureIndex"></param>
        public SignatureRealSize GetRealSizeInformationOfSignature(int signatureIndex)
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    var result = _signatureCache.GetRealSizeInformationOfSignature(signatureIndex);
                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                    return result;
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        #endregion

        #region IDevice Implementation

        /// <summary>
        ///     Clears the captured signatures.
        /// </summary>
        public void ClearCapturedSignatures()
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    // A new cache replaces the old one. Objects previously returned by
                    // GetCapturedSignatures keep the old data.
                    _signatureCache = new SignatureCache();
                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        ///     Returns a signature data container of a specific signature (if any). Only the index of one signature must be
        ///     specified. The specified index is inclusive.
        /// </summary>
        /// <param name="signatureIndex"></param>
        /// <returns>
        ///     A signature data container or null, if no data exists. The actual type of the returned container depends on the
        ///     used device type and on the license.
        /// </returns>
        public ISignatureDataContainer GetSignature(int signatureIndex)
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    // Returns null when the device does not capture biometric data, even if the
                    // cache holds signatures.
                    var result = CapturesBiometricData ? _signatureCache.GetSignature(signatureIndex) : null;
                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                    return result;
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        public bool IsSignatureComplexEnough(int signatureIndex, int level)
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    // Without biometric data every signature counts as complex enough.
                    var result = !CapturesBiometricData ||
                                 _signatureCache.IsSignatureComplexEnough(signatureIndex, level);
                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                    return result;
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        ///     Gets a rectangle in a given area that has (if possible) the same aspect ratio as the specified signature.
        /// </summary>
        /// <param name="signatureIndex"></param>
        /// <param name="area">The area.</param>
        /// <returns>A new rectangle.</returns>
        public Rectangle GetMaximumRectangleInAreaWithCorrectAspectRatio(int signatureIndex, Size area)
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    var result = _signatureCache.GetMaximumRectangleInAreaWithCorrectAspectRatio(signatureIndex, area);
                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                    return result;
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        ///     Gets the number of captured signatures.
        /// </summary>
        /// <returns></returns>
        public int GetCapturedSignaturesCount()
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    var result = _signatureCache.GetCapturedSignaturesCount();
                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                    return result;
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        ///     Returns the duration of one signature in milliseconds.
        /// </summary>
        /// <param name="signatureIndex"></param>
        /// <returns></returns>
        public int GetSignatureDurationInMilliseconds(int signatureIndex)
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    var result = _signatureCache.GetSignatureDurationInMilliseconds(signatureIndex);
                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                    return result;
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        ///     Returns the approximated length of all raw signature packets of one signature in pixels.
        /// </summary>
        /// <param name="signatureIndex"></param>
        /// <returns></returns>
        public int GetSignaturePacketsLength(int signatureIndex)
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    var result = _signatureCache.GetSignaturePacketsLength(signatureIndex);
                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                    return result;
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        ///     Gets or sets the connection settings.
        /// </summary>
        /// <value>The connection settings.</value>
        public IConnectionSettings ConnectionSettings
        {
            get => _connectionSettings;
            set
            {
                lock (this)
                {
                    // Settings can only be replaced while idle. The getter reads the volatile
                    // field without taking the lock.
                    EnsureIdle();
                    _connectionSettings = value;
                }
            }
        }

        /// <summary>
        ///     Finishes a signature.<br />
        ///     A signature that has been finished (via FinishSignature) can be cancelled by calling PerformCancel before
        ///     a next signature has been started. To stop waiting for confirmation, please call PerformCancel.
        ///     Please don't call this method when CapturesBiometricData is false.
        /// </summary>
        public int FinishSigning()
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    // Finishing is allowed in every state except Busy, so it may run while
                    // signing, while confirming, or when already idle.
                    EnsureNotBusy();

                    // The hook runs while the connection is still open. It learns whether any
                    // packets were collected before trimming.
                    OnFinishSignature(_rawSignaturePackets != null && _rawSignaturePackets.Any());

                    // The connection is closed before the packets are processed, so no new packets
                    // reach the list while it is trimmed and finalized. Closing nulls
                    // _deviceInformation and sets the state to Idle, which is why the snapshot
                    // taken at start is used below.
                    if (State != States.Idle)
                    {
                        ConnectionClose();
                    }

                    // -1 is returned when nothing was added to the cache, whether because there
                    // were no packets, only zero-pressure packets, or no device snapshot.
                    var result = -1;

                    if (_rawSignaturePackets != null && _rawSignaturePackets.Count > 0 && _signingDeviceInformation != null)
                    {
                        var pressureOccured = false;

                        // remove finishing packets which have a pressure equal to 0 from the end, but remember that there was
                        // a pressure greater 0 before at all
                        for (var i = _rawSignaturePackets.Count - 1; i >= 0; i--)
                        {
                            if (_rawSignaturePackets[i].Pressure > 0)
                            {
                                pressureOccured = true;

                                if (i >= _rawSignaturePackets.Count - 2)
                                    break; // do nothing

                                _rawSignaturePackets.RemoveRange(i + 1, _rawSignaturePackets.Count - i - 1);
                                break;
                            }
                        }

                        // If no packet ever had pressure, the whole list counts as empty. No
                        // signature is added and the method returns -1.
                        if (!pressureOccured) _rawSignaturePackets.Clear();

                        if (_rawSignaturePackets.Count > 0)
                        {
                            try
                            {
                                var finalizedContainer = FinalizeAndCheckSignature(_signingDeviceInformation,
                                    _rawSignaturePackets, _usedBinding);

                                TraceMethod(MethodBase.GetCurrentMethod().Name,
                                    "FinishSigning - packets ok and plausible -> add signature");
                                // The index returned by the cache is the value FinishSigning
                                // passes back to the caller.
                                result = _signatureCache.AddSignature(finalizedContainer);
                                TraceMethod(MethodBase.GetCurrentMethod().Name,
                                    string.Format("FinishSigning - added, index is {0}", result));
                            }
                            catch (SignaturePlausibilityException ex)
                            {
                                // A failed plausibility check is turned into an inconsistency
                                // exception that carries the raw packets and device information,
                                // so the caller still gets the data that was rejected.
                                RawSignatureDataContainer container = null;

                                if (_signingDeviceInformation != null && _rawSignaturePackets != null)
                                    container = new RawSignatureDataContainer
                                    {
                                        DeviceInformation = _signingDeviceInformation,
                                        SignaturePackets = _rawSignaturePackets.ToArray()
                                    };

                                throw new SignatureDataIsInconsistentException(container, ex.Message);
                            }
                        }
                    }
                    else
                    {
                        TraceMethod(MethodBase.GetCurrentMethod().Name,
                            "FinishSigning - no packets available -> ignore, and return -1");
                    }

                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                    return result;
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        protected virtual void OnFinishSignature(bool hasSignaturePackets)
        {}

        /// <summary>
        ///     Performs the cancel operation.<br />
        ///     A signature that has been finished (via FinishSignature) can be cancelled by calling PerformCancel before a next
        ///     signature has been started. To stop waiting for confirmation, please call PerformCancel.
        /// </summary>
        public void PerformCancel()
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    // When idle, cancel runs only if cancelOnIdle is set. In that case a
                    // connection is opened just to send the cancel.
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
                            // Packets are cleared and the connection is closed even if the driver
                            // cancel throws.
                            _rawSignaturePackets.Clear();
                            ConnectionClose();
                        }
                    }

                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        ///     Performs the StopSigning operation.<br />
        ///     After a call 'StopSigning'-the device must be in a state that accepts a subsequent 'PerformStartSigning'-call!
        /// </summary>
        public void StopSigning()
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    // Does nothing unless signing. While waiting for confirmation, PerformCancel
                    // is the way to stop.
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

                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        ///     Performs the get device information operation. A connection settings object must be set.
        /// </summary>
        /// <returns>DeviceInfo.</returns>
        /// <exception cref="InvalidStateException">Can only perform this action while the device is idle.</exception>
        public DeviceInformation PerformGetDeviceInformation()
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    EnsureIdle();
                    ConnectionOpen();
                    DeviceInformation result;
                    try
                    {
                        // The information is read while the connection is open, because closing
                        // sets it to null.
                        result = _deviceInformation;
                    }
                    finally
                    {
                        ConnectionClose();
                    }

                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                    return result;
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        ///     Performs the reset operation. A connection settings object must be set.
        /// </summary>
        /// <exception cref="InvalidStateException">Can only perform this action while the device is idle.</exception>
        public void PerformReset()
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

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

                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        ///     Performs a task that displays an image on the device (tft). A connection settings object must be set.
        /// </summary>
        /// <param name="informationImage">The information image.</param>
        /// <exception cref="InvalidStateException">Can only perform this action while the device is idle.</exception>
        /// <exception cref="System.ArgumentNullException">Image must not null</exception>
        /// <exception cref="ImageSizeException">ExpectedImageSize</exception>
        public void PerformShowInformation(Image informationImage)
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    if (informationImage == null)
                    {
                        throw new ArgumentNullException(nameof(informationImage), "Image must not null");
                    }

                    EnsureIdle();
                    ConnectionOpen();
                    try
                    {
                        CheckImageSize(informationImage);

                        using (var roatedInformationImage = RotateImage(informationImage, (int)AbsoluteClockwiseRotation))
                        {
                            DoPerformShowInformation(roatedInformationImage);
                        }

                    }
                    finally
                    {
                        ConnectionClose();
                    }

                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        ///     Starts a signing without timeouts.<br />To end the signing process without getting a signature packet set,
        ///     StopSigning has to be called!
        /// </summary>
        /// <param name="signingBackgroundImage">The signing background image, can be null.</param>
        /// <param name="clickableAreasOnImage">The clickable areas.</param>
        /// <param name="binding">The binding, can be null.</param>
        public void PerformStartSigning(Image signingBackgroundImage,
            ClickableArea[] clickableAreasOnImage, IBinding binding)
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    EnsureIdle();
                    // Both timeouts are 0, so no inactivity or abort timer is armed.
                    PerformStartSigningUsingTimeouts(signingBackgroundImage, clickableAreasOnImage, 0, 0, binding);
                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        public void PerformStartSigningUsingTimeouts(Image signingBackgroundImage,
                    ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding)
        {
            // Overload without an abort timeout; 0 disables it.
            PerformStartSigningUsingTimeouts(signingBackgroundImage, clickableAreasOnImage, noUserInteractionTimeoutInMilliseconds, signatureFinishedTimeoutInMilliseconds, 0, binding);
        }

        /// <summary>
        ///     Used to start a signing using timeouts.<br />To end the signing process without getting a signature packet set,
        ///     StopSigning has to be called!
        /// </summary>
        /// <param name="signingBackgroundImage">The signing background image, can be null.</param>
        /// <param name="clickableAreasOnImage">The clickable areas.</param>
        /// <param name="noUserInteractionTimeoutInMilliseconds">
        ///     Time the device waits for a first user interaction. If the timeout is reached, the connection is closed and the
        ///     NoUserInteractionTimeoutReached event is triggered. 0 means that no timeout will be set.
        /// </param>
        /// <param name="signatureFinishedTimeoutInMilliseconds">The signature finished timeout, passed to the device.</param>
        /// <param name="signatureAbortTimeoutInMilliseconds">
        ///     Time after the first pen contact after which the signing is aborted and the SigningAbortedTimeoutReached event is
        ///     triggered. 0 means that no timeout will be set.
        /// </param>
        /// <param name="binding">The binding, can be null.</param>
        public void PerformStartSigningUsingTimeouts(Image signingBackgroundImage,
            ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds,
            uint signatureFinishedTimeoutInMilliseconds, uint signatureAbortTimeoutInMilliseconds, IBinding binding)
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    EnsureIdle();
                    try
                    {
                        ConnectionOpen();
                        try
                        {
                            // -1 marks that no refresh has run yet, so the first
                            // RefreshDeviceControl call is never throttled.
                            _lastTimeStampForRefresh = -1;
                            _invokeRefreshIsPending = false;
                            _usedBinding = binding;
                            _rawSignaturePackets.Clear();
                            // Snapshot of the device information for this session. ConnectionClose
                            // sets _deviceInformation to null, but FinishSigning needs it after
                            // the close.
                            _signingDeviceInformation = _deviceInformation;
                            // The abort timer is not started here. AddSignaturePackets starts it
                            // on the first pen contact. 0 disables it.
                            _signatureAbortTimeout = signatureAbortTimeoutInMilliseconds;

                            CheckImageSize(signingBackgroundImage);
                            MapClickableAreasToDeviceCoordinates(_deviceInformation, clickableAreasOnImage);

                            using (var rotatedSigningBackgroundImage = RotateImage(signingBackgroundImage, (int)AbsoluteClockwiseRotation))
                            {
                                // This is the reference point for GetTimestamp. Packet timestamps
                                // count from here.
                                _lastSignatureTime = DateTime.Now;
                                // State is set before the driver starts, so packets that arrive
                                // during DoPerformStartSigningInitialize are already accepted by
                                // AddSignaturePackets.
                                State = States.PerformingSigning;

                                // The driver may change both timeouts through ref. The timer below
                                // is armed with the value after the driver's change.
                                DoPerformStartSigningInitialize(rotatedSigningBackgroundImage,
                                    ref noUserInteractionTimeoutInMilliseconds, ref signatureFinishedTimeoutInMilliseconds,
                                    binding, _signingDeviceInformation);

                                // 0 means no inactivity timer. The timer fires once and is stopped
                                // on the first pen contact or when the connection closes.
                                if (noUserInteractionTimeoutInMilliseconds > 0)
                                {
                                    TraceMethod(nameof(PerformStartSigning),
                                        string.Format("noUserInteractionTimeoutInMilliseconds {0}", noUserInteractionTimeoutInMilliseconds));
                                    _noUserInteractionTimer.Change(noUserInteractionTimeoutInMilliseconds, Timeout.Infinite);
                                }
                            }
                        }
                        catch
                        {
                            // Any failure after the connection opened closes it again, which puts
                            // the device back to Idle so a new start can be tried.
                            ConnectionClose();
                            throw;
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceMethod(nameof(PerformStartSigning), ex.ToString());
                        throw;
                    }

                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        ///     Starts waiting for confirmation. Please note: once a confirmation has been started, a subsequent signing can not be
        ///     started. As long as the device converts packets into clicks, a subsequent call to FinishSigning will not generate
        ///     packets related to the initial signature, and it will return -1;</summary>
        /// <param name="confirmationImage">The confirmation image.</param>
        /// <param name="clickableAreasOnImage">The clickable areas.</param>
        /// <exception cref="Exceptions.InvalidStateException">Can only perform this action while the device is idle.</exception>
        public void PerformStartWaitingForConfirmation(Image confirmationImage, ClickableArea[] clickableAreasOnImage)
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    EnsureIdle();
                    // 0 means no inactivity timeout.
                    PerformStartWaitingForConfirmationUsingTimeout(confirmationImage, clickableAreasOnImage, 0);
                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        ///     Starts waiting for confirmation using a no user interaction timeout.
        /// </summary>
        /// <param name="confirmationImage">The confirmation image.</param>
        /// <param name="clickableAreasOnImage">The clickable areas.</param>
        /// <param name="noUserInteractionTimeoutInMilliseconds">The no user interaction timeout, 0 means no timeout.</param>
        /// <exception cref="Exceptions.InvalidStateException">Can only perform this action while the device is idle.</exception>
        public void PerformStartWaitingForConfirmationUsingTimeout(Image confirmationImage,
            ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds)
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    EnsureIdle();
                    ConnectionOpen();
                    try
                    {
                        CheckImageSize(confirmationImage);
                        MapClickableAreasToDeviceCoordinates(_deviceInformation, clickableAreasOnImage);

                        using (var rotatedConfirmationImage = RotateImage(confirmationImage, (int)AbsoluteClockwiseRotation))
                        {
                            _lastSignatureTime = DateTime.Now;
                            // In this state packets are only checked for clicks.
                            // AddSignaturePackets stores none.
                            State = States.PerformingConfirmation;

                            DoPerformStartWaitingForConfirmation(rotatedConfirmationImage,
                                noUserInteractionTimeoutInMilliseconds, _deviceInformation);

                            if (noUserInteractionTimeoutInMilliseconds > 0)
                            {
                                TraceMethod(MethodBase.GetCurrentMethod().Name,
                                    string.Format("noUserInteractionTimeoutInMilliseconds {0}", noUserInteractionTimeoutInMilliseconds));
                                _noUserInteractionTimer.Change(noUserInteractionTimeoutInMilliseconds, Timeout.Infinite);
                            }
                        }
                    }
                    catch
                    {
                        ConnectionClose();
                        throw;
                    }

                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        #endregion

        #region DeviceBase Members

        /// <summary>
        ///     Gets all captured signatures.
        /// </summary>
        /// <returns>SignatureCache, or null if the device does not capture biometric data.</returns>
        public SignatureCache GetCapturedSignatures()
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                    // The live cache is returned without a copy. Changes to it show up in this
                    // device.
                    return CapturesBiometricData ? _signatureCache : null;
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        ///     Sets the captured signatures. If the signature cache is null or the device does not capture biometric data, the
        ///     captured signatures are only cleared.
        /// </summary>
        /// <param name="signatureCache">The signature cache.</param>
        public void SetCapturedSignatures(SignatureCache signatureCache)
        {
            lock (this)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

                try
                {
                    ClearCapturedSignatures();

                    if (signatureCache != null && CapturesBiometricData)
                    {
                        // The given cache is stored as a reference, not copied.
                        _signatureCache = signatureCache;
                    }

                    TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
                }
                catch (Exception ex)
                {
                    TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    throw;
                }
            }
        }


        #endregion

        #region Protected Methods

        /// <summary>
        ///     Ensures the state is idle by throwing an <see cref="InvalidStateException" />
        /// </summary>
        /// <exception cref="InvalidStateException">Can only perform this action while the device is idle.</exception>
        protected void EnsureIdle()
        {
            if (State != States.Idle)
                throw new InvalidStateException(State, States.Idle);
        }

        /// <summary>
        ///     Ensures the device is not busy by throwing an <see cref="InvalidStateException" />
        /// </summary>
        /// <exception cref="InvalidStateException">Thrown while the device is busy.</exception>
        protected void EnsureNotBusy()
        {
            // The expected state in the exception is Idle, although any state other than Busy
            // passes.
            if (State == States.Busy)
                throw new InvalidStateException(State, States.Idle);
        }

        /// <summary>
        ///     Opens a connection.
        /// </summary>
        /// <exception cref="InvalidStateException">Can only perform this action while the device is idle.</exception>
        protected void ConnectionOpen()
        {
            // Opening is only allowed from Idle. Interaction flags and the packet counter are
            // reset for the new session.
            EnsureIdle();
            _userInteractionStarted = false;
            _signatureStartedTriggered = false;
            _counter = 0;

            OnBeforeConnectionOpen();

            // Fresh device information is created on every open. It records this type's full name
            // and the assembly version as the capturing component before the driver fills in the
            // rest.
            _deviceInformation = new DeviceInformation
            {
                CapturingComponent =
                {
                    Name = GetType().FullName,
                    Version = Assembly.GetExecutingAssembly().GetName().Version.ToString()
                }
            };

            DoConnectionOpen(ref _deviceInformation);

            // A zero or negative physical size is rejected because real-size calculations depend
            // on it.
            if ((_deviceInformation.PhysicalSizeInMetricUnit.Width <= 0) ||
                (_deviceInformation.PhysicalSizeInMetricUnit.Height <= 0))
                throw new ApplicationException(
                    string.Format(
                        "There was a problem with one of the device sizes (width: {0}, height: {1}), please contact the manufacturer of the device!",
                        _deviceInformation.PhysicalSizeInMetricUnit.Width,
                        _deviceInformation.PhysicalSizeInMetricUnit.Height));

            // For 90 and 270 degrees the expected image size, the signature area and the physical
            // size swap width and height, so later checks work in the rotated orientation. The
            // expected image size is swapped back on close.
            if (AbsoluteClockwiseRotation == ClockwiseRotation.By90Degrees || AbsoluteClockwiseRotation == ClockwiseRotation.By270Degrees)
            {
                ExpectedImageSize = new Size(ExpectedImageSize.Height, ExpectedImageSize.Width);
                _expectedImageSizeSwapped = true;
                _deviceInformation.SignatureArea.Location = new Point(_deviceInformation.SignatureArea.Location.Y, _deviceInformation.SignatureArea.Location.X);
                _deviceInformation.SignatureArea.Size = new Size(_deviceInformation.SignatureArea.Size.Height, _deviceInformation.SignatureArea.Size.Width);
                _deviceInformation.PhysicalSizeInMetricUnit = new Size(_deviceInformation.PhysicalSizeInMetricUnit.Height, _deviceInformation.PhysicalSizeInMetricUnit.Width);
            }

            OnAfterConnectionOpen();
        }

        /// <summary>
        ///     Closes an open connection.
        /// </summary>
        protected void ConnectionClose()
        {
            TraceMethod(MethodBase.GetCurrentMethod().Name, string.Format("pressureCountForThisSignature {0}", _counter));

            _counter = 0;
            // Both timers are stopped before the driver closes, so neither fires for a session
            // that is ending.
            _noUserInteractionTimer.Change(Timeout.Infinite, Timeout.Infinite);
            _signatureAbortTimer.Change(Timeout.Infinite, Timeout.Infinite);

            try
            {
                OnBeforeConnectionClose();
                DoConnectionClose();
            }
            finally
            {
                // Runs even if the driver close throws, so the device always ends Idle with no
                // device information. AfterConnectionClose is raised only when closing succeeded.
                _deviceInformation = null;
                State = States.Idle;
                if (_expectedImageSizeSwapped)
                {
                    _expectedImageSizeSwapped = false;
                    ExpectedImageSize = new Size(ExpectedImageSize.Height, ExpectedImageSize.Width);
                }
            }

            OnAfterConnectionClose();
        }

        /// <summary>
        ///     Computes a coordinate in respect to the specified angle.
        /// </summary>
        /// <param name="packet">The packet.</param>
        /// <param name="deviceRotation"></param>
        private void ComputeAbsoluteCoordinateFromRawPacket(RawSignaturePacket packet,
            ClockwiseRotation deviceRotation)
        {
            // Rewrites the packet's X and Y in place, so any raw device value still needed later
            // has to be read before this call. The device area's Top is treated as the larger Y
            // value, and the result runs from that edge downwards.
            if (deviceRotation == ClockwiseRotation.By180Degrees)
            {
                // Under 180 degrees X is mirrored against the area's Right edge and Y keeps its
                // raw value. Example: Right 2000 and raw X 300 give X 1700.
                packet.X = _deviceInformation.SignatureArea.Right - packet.X;
                packet.Y = packet.Y;

                return;
            }

            if (deviceRotation == ClockwiseRotation.By270Degrees)
            {
                var x = packet.X;
                // Under 270 degrees the axes swap: the new X is raw Y measured from the area's
                // Left, and the new Y is raw X. Example: Left 100, raw X 300 and raw Y 400 give X
                // 300 and Y 300.
                packet.X = packet.Y - _deviceInformation.SignatureArea.Left;
                packet.Y = x;

                return;
            }

            if (deviceRotation == ClockwiseRotation.By90Degrees)
            {
                var x = packet.X;
                // Under 90 degrees the axes swap against Right and Top. Example: Right 2000, Top
                // 1000, raw X 300 and raw Y 400 give X 1600 and Y 700.
                packet.X = _deviceInformation.SignatureArea.Right - packet.Y;
                packet.Y = _deviceInformation.SignatureArea.Top - x;

                return;
            }

            // Default rotation = 0;
            packet.Y = _deviceInformation.SignatureArea.Top - packet.Y;
        }

        private Image RotateImage(Image image, int rotation)
        {
            // A null image stays null, so drivers may receive null when no background is given.
            if (image == null)
            {
                return null;
            }
            // The angle is negated because GDI+ rotates clockwise for positive angles and the
            // image is turned the other way from the device. The canvas keeps the input's width
            // and height.
            var degree = -rotation;

            var bitmap = new Bitmap(image.Width, image.Height);
            bitmap.SetResolution(image.VerticalResolution, image.HorizontalResolution);
            using (var graphics = ComponentRendererUtils.CreateHighQualityGraphics(bitmap))
            {
                graphics.TranslateTransform(bitmap.Width / 2.0f, bitmap.Height / 2.0f);
                graphics.RotateTransform(degree);
                graphics.TranslateTransform(-bitmap.Width / 2.0f, -bitmap.Height / 2.0f);
                graphics.DrawImage(image, 0, 0, image.Width, image.Height);

                // When the rendering component is unlicensed, every image sent to the pad carries
                // the watermark.
                if (!SdkLicense.IsLicensed(Licensing.Components.LicensedComponent.DeviceSdk))
                {
                    UnlicensedWatermarkRenderer.RenderUnlicensedText(graphics, image.Size, Color.Red);
                }

            }

            // A new bitmap is returned. Callers dispose it after the driver has used it.
            return bitmap;
        }

        /// <summary>
        ///     Throws an <see cref="ImageSizeException" />, if the specified image does not have the same size like expected.
        /// </summary>
        /// <param name="image">The image.</param>
        protected void CheckImageSize(Image image)
        {
            // A null image passes without checks, which matches the optional background image.
            if (image == null)
                return;

            if ((image.Width <= 0) || (image.Height <= 0))
                throw new ArgumentException(
                    "There was a problem with one of the image sizes, please contact the manufacturer of the device!",
                    "image");

            // Exactly needs both sides equal, MaxSize allows smaller images, and MinSize allows
            // larger ones. Any other value skips the check.
            switch (_expectedImageSizeSpec)
            {
                case ExpectedImageSizeSpec.Exactly:
                    if (image.Width != ExpectedImageSize.Width || image.Height != ExpectedImageSize.Height)
                        throw new ImageSizeException(ExpectedImageSize, image.Size);
                    break;
                case ExpectedImageSizeSpec.MaxSize:
                    if (image.Width > ExpectedImageSize.Width || image.Height > ExpectedImageSize.Height)
                        throw new ImageMaxSizeException(ExpectedImageSize, image.Size);
                    break;
                case ExpectedImageSizeSpec.MinSize:
                    if (image.Width < ExpectedImageSize.Width || image.Height < ExpectedImageSize.Height)
                        throw new ImageMinSizeException(ExpectedImageSize, image.Size);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        ///     Gets the timestamp in milliseconds that has already elapsed since a signature has been triggered.
        /// </summary>
        /// <returns>System.Int64.</returns>
        protected long GetTimestamp()
        {
            lock (_timestampLock)
            {
                // Milliseconds since signing or confirmation started, based on local DateTime.Now.
                return (long)DateTime.Now.Subtract(_lastSignatureTime).TotalMilliseconds;
            }
        }

        /// <summary>
        ///     Clears the signature packets.
        /// </summary>
        protected void ClearSignaturePackets()
        {
            _rawSignaturePackets.Clear();
            _userInteractionStarted = false;
            _signatureStartedTriggered = false;
            _lastClickableArea = null;

            if (DeviceControl != null)
            {
                if (DeviceControl.IsHandleCreated)
                {
                    // Invoke runs the clear on the UI thread and waits for it. It is skipped
                    // before the control handle exists.
                    DeviceControl.Invoke(new MethodInvoker(DeviceControl.ClearRealtimeSignatureImage));
                }
            }
        }

        /// <summary>
        ///     Gets the current bulk id.
        /// </summary>
        /// <returns>System.Byte.</returns>
        protected byte GetBulkId()
        {
            if (_rawSignaturePackets == null || _rawSignaturePackets.Count <= 0)
            {
                return 0;
            }

            var lastPacket = _rawSignaturePackets[_rawSignaturePackets.Count - 1];

            // The bulk id wraps after 255 back to 0. An empty list also starts at 0. Example: last
            // id 41 gives 42.
            if (lastPacket.BulkId >= byte.MaxValue)
            {
                return 0;
            }

            return (byte)(lastPacket.BulkId + 1);
        }

        /// <summary>
        ///     Handles the signature packets.
        /// </summary>
        /// <param name="signaturePackets">The signature packets.</param>
        /// <param name="clickedArea">The clicked area - null if no area has been clicked.</param>
        /// <returns></returns>
        protected bool AddSignaturePackets(IEnumerable<RawSignaturePacket> signaturePackets,
            out ClickableArea clickedArea)
        {
            // Counts every call, including calls ignored because of the state. The count is logged
            // every 50th call and reset when the connection opens or closes.
            _counter++;
            if (_counter % 50 == 0)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, string.Format("pressureCountForThisSignature {0}", _counter));
            }

            clickedArea = null;

            // Packets outside signing or confirmation are dropped and never reported as a click.
            if (State != States.PerformingConfirmation && State != States.PerformingSigning)
                return false;

            var screenPackets = new List<RawSignaturePacket>();

            foreach (var packet in signaturePackets)
            {
                // The first packet with pressure ends the wait for user interaction. It stops the
                // inactivity timer and, if configured, starts the one-shot abort timer. This
                // happens only once per session, because the flag is reset only on open or on
                // ClearSignaturePackets.
                if (!_userInteractionStarted && packet.Pressure > 0)
                {
                    _userInteractionStarted = true;
                    _noUserInteractionTimer.Change(Timeout.Infinite, Timeout.Infinite);

                    // the abort timeout starts with the first pen contact, if it is set at all
                    if (_signatureAbortTimeout > 0)
                    {
                        var stopSignatureDelayInMilliseconds = _signatureAbortTimeout;

                        TraceMethod(MethodBase.GetCurrentMethod().Name, string.Format("pre signature-stop-timeot stopSignatureDelayInMilliseconds {0}", stopSignatureDelayInMilliseconds));

                        _signatureAbortTimer.Change(stopSignatureDelayInMilliseconds, Timeout.Infinite);
                    }
                }

                // the clickable areas are mapped to device coordinates, so the y value of the device is used for hit testing
                var deviceY = packet.Y;

                ComputeAbsoluteCoordinateFromRawPacket(packet, AbsoluteClockwiseRotation);
                // For 90 and 270 degrees raw Y gave the converted X, so Y is the converted Y
                // measured down from the top of the area.
                if (AbsoluteClockwiseRotation == ClockwiseRotation.By90Degrees || AbsoluteClockwiseRotation == ClockwiseRotation.By270Degrees)
                {
                    deviceY = _deviceInformation.SignatureArea.Top - packet.Y;
                }

                var wasClicked = false;
                var addThisPacket = true;

                foreach (var clickableArea in ClickableAreas)
                {
                    // X is tested after conversion and Y as set above, since MappedArea holds device
                    // Y values. Both edges count as inside.
                    var isInside =
                        packet.X >= clickableArea.MappedArea.X && packet.X <= clickableArea.MappedArea.X + clickableArea.MappedArea.Width &&
                        deviceY >= clickableArea.MappedArea.Y && deviceY <= clickableArea.MappedArea.Y + clickableArea.MappedArea.Height;

                    if (!isInside)
                    {
                        // pen has been moved away from the clickable area
                        if (_lastClickableArea != null && _lastClickableArea.Name.Equals(clickableArea.Name))
                        {
                            _lastClickableArea = null;
                        }

                        continue;
                    }

                    // Areas that need signature data ignore hits until at least one packet has
                    // been stored. The packet that hit such an area is not stored either.
                    if (clickableArea.NeedsSignatureData && _rawSignaturePackets.Count <= 0)
                    {
                        addThisPacket = false;
                        continue;
                    }

                    wasClicked = true;
                    // A lift (pressure 0) inside an area only arms it. The click is reported when
                    // a later pressed packet lands in the same area.
                    if (packet.Pressure <= 0)
                    {
                        // point is released above clickable area -> possible click
                        _lastClickableArea = clickableArea;

                        break;
                    }

                    // mouse is still above the clickableArea, but already has been moving around
                    if (_lastClickableArea == null ||
                        !_lastClickableArea.Name.Equals(clickableArea.Name)) break;

                    // Returns at once, so the rest of this batch is neither stored nor drawn.
                    clickedArea = _lastClickableArea;
                    TraceMethod(MethodBase.GetCurrentMethod().Name, "clickable area " + clickedArea.Name + " has been clicked");
                    return true; // don't add that packet
                }

                if (!addThisPacket) continue;

                // A packet is stored when it hit no area, or when it hit an area that has not yet
                // been armed by a lift.
                if (!wasClicked || _lastClickableArea == null)
                {
                    // SignatureStarted is raised once per session, on the first stored-path packet
                    // that has pressure. This also happens during confirmation, even though no
                    // packets are stored there.
                    if (!_signatureStartedTriggered && packet.Pressure > 0)
                    {
                        _signatureStartedTriggered = true;
                        OnSignatureStarted();
                    }

                    if (State == States.PerformingSigning)
                    {
                        // Packets are stored only while signing. Zero-pressure packets are skipped
                        // until the first pressed one, so hovering before the stroke adds nothing.
                        if (packet.Pressure > 0 || _rawSignaturePackets.Count > 0)
                        {
                            _rawSignaturePackets.Add(packet);
                            screenPackets.Add(packet);
                        }
                    }
                }
            }

            // Only packets stored in this call are sent to the realtime image, using the current
            // device information.
            if (DeviceControl?.RealtimeSignatureRenderer != null && screenPackets.Count > 0)
            {
                DeviceControl.RealtimeSignatureRenderer.DrawSignaturePacketsToRealtimeImage(
                    screenPackets, _deviceInformation);
            }

            return false;
        }

        /// <summary>
        ///     Called when the no user interaction timeout occurred.
        /// </summary>
        /// <param name="state">The state.</param>
        private void OnNoUserInteractionTimerCallback(object state)
        {
            TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");

            try
            {
                var lockTaken = false;
                try
                {
                    Monitor.Enter(this, ref lockTaken);
                    ConnectionClose();
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(this);
                    }
                }

                OnNoUserInteractionTimeoutReached();

                TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
            }
            catch (Exception ex)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
            }
        }

        /// <summary>
        ///     Called when the Device Communication Error occurred.
        /// </summary>
        protected void OnDeviceCommunicationError(Exception ex)
        {
            try
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");
                if (DeviceCommunicationError != null)
                {
                    DeviceCommunicationError(SenderForEvents, ex);
                }

                TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
            }
            catch (Exception exception)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, exception.ToString());
                throw;
            }
        }

        /// <summary>
        ///     Called when the no user interaction timeout has been reached.
        /// </summary>
        protected void OnNoUserInteractionTimeoutReached()
        {
            try
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");
                if (NoUserInteractionTimeoutReached != null)
                {
                    NoUserInteractionTimeoutReached(SenderForEvents);
                }

                TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
            }
            catch (Exception ex)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                throw;
            }
        }

        /// <summary>
        ///     Called when the signature aborted timeout has been reached.
        /// </summary>
        protected void OnSigningAbortedTimeoutReached()
        {
            try
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");
                if (SigningAbortedTimeoutReached != null)
                {
                    SigningAbortedTimeoutReached(SenderForEvents);
                }

                TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
            }
            catch (Exception ex)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                throw;
            }
        }

        /// <summary>
        ///     Called when the signature finished timeout has been reached.
        /// </summary>
        protected void OnSignatureFinishedTimeoutReached()
        {
            try
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");
                if (SignatureFinishedTimeoutReached != null)
                {
                    SignatureFinishedTimeoutReached(SenderForEvents);
                }

                TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
            }
            catch (Exception ex)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                throw;
            }
        }

        /// <summary>
        ///     Called after the connection has been closed.
        /// </summary>
        protected void OnAfterConnectionClose()
        {
            try
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");
                if (AfterConnectionClose != null)
                {
                    AfterConnectionClose(SenderForEvents);
                }

                TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
            }
            catch (Exception ex)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                throw;
            }
        }

        /// <summary>
        ///     Called after the connection has been opened.
        /// </summary>
        protected void OnAfterConnectionOpen()
        {
            try
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");
                if (AfterConnectionOpen != null)
                {
                    AfterConnectionOpen(SenderForEvents);
                }

                TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
            }
            catch (Exception ex)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                throw;
            }
        }

        /// <summary>
        ///     Called before the connection has been closed.
        /// </summary>
        protected void OnBeforeConnectionClose()
        {
            try
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");
                if (BeforeConnectionClose != null)
                {
                    BeforeConnectionClose(SenderForEvents);
                }

                TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
            }
            catch (Exception ex)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                throw;
            }
        }

        /// <summary>
        ///     Called before the connection has been opened.
        /// </summary>
        protected void OnBeforeConnectionOpen()
        {
            try
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");
                if (BeforeConnectionOpen != null)
                {
                    BeforeConnectionOpen(SenderForEvents);
                }

                TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
            }
            catch (Exception ex)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                throw;
            }
        }

        /// <summary>
        ///     Called when the signature has started.
        /// </summary>
        protected void OnSignatureStarted()
        {
            try
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, "enter");
                if (SignatureStarted != null)
                {
                    SignatureStarted(SenderForEvents);
                }

                TraceMethod(MethodBase.GetCurrentMethod().Name, "exit");
            }
            catch (Exception ex)
            {
                TraceMethod(MethodBase.GetCurrentMethod().Name, ex.ToString());
                throw;
            }
        }

        #endregion

        #region DeviceControl

        protected void RefreshDeviceControl(bool force = false)
        {
            // Refreshes happen only while signing and only when a control is attached.
            if (DeviceControl == null || !State.Equals(States.PerformingSigning))
                return;

            if (_lastTimeStampForRefresh > -1)
            {
                // Calls within 40 ms of the last refresh are skipped unless forced. The comparison
                // uses milliseconds derived from ticks.
                if ((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - _lastTimeStampForRefresh < 40)
                {
                    if (!force)
                        return;
                }
            }

            // While a refresh is still queued, no second one is queued.
            if (_invokeRefreshIsPending)
                return;

            // Off the UI thread the refresh is queued with BeginInvoke and does not wait. Before
            // the handle exists, or on the UI thread, it runs directly.
            if (DeviceControl.IsHandleCreated && DeviceControl.InvokeRequired)
            {
                DeviceControl.BeginInvoke(new MethodInvoker(DoRefreshDeviceControl));
            }
            else
            {
                DoRefreshDeviceControl();
            }
        }

        private void DoRefreshDeviceControl()
        {
            _invokeRefreshIsPending = false;
            _lastTimeStampForRefresh = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            DeviceControl.Invalidate();
        }

        #endregion

        #region ITracer Members

        protected void TraceMethod(string methodName, string action)
        {
            // Every trace line has the form "method >> action".
            SdkLogging.Log(methodName + " >> " + action);
        }

        #endregion

        #region Private members - clickableareas

        /// <summary>
        ///     Maps the clickable areas to device coordinates.
        /// </summary>
        /// <param name="deviceInformation"></param>
        /// <param name="clickableAreas">The clickable areas.</param>
        private void MapClickableAreasToDeviceCoordinates(DeviceInformation deviceInformation,
            ICollection<ClickableArea> clickableAreas)
        {
            // The list is cleared first, so a null or empty input leaves no active areas from an
            // earlier session.
            ClickableAreas.Clear();

            if (clickableAreas == null || clickableAreas.Count <= 0) return;

            var names = new List<string>();
            foreach (var clickableArea in clickableAreas)
            {
                // Names must be non-empty and unique, because click tracking compares areas by
                // name.
                if (string.IsNullOrEmpty(clickableArea.Name))
                    throw new ArgumentNullException(nameof(clickableArea) + ".Name");

                if (names.Contains(clickableArea.Name))
                    throw new ArgumentException(
                        "clickableArea with name " + clickableArea.Name + " already exists, please check!");
                names.Add(clickableArea.Name);

                var clickableAreaRectangle = clickableArea.Area;

                // consider image rotation when enrolling as well 
                var rotation = AbsoluteClockwiseRotation;
                switch (rotation)
                {
                    case ClockwiseRotation.By90Degrees:
                    case ClockwiseRotation.By270Degrees:
                        // do nothing
                        break;
                    case ClockwiseRotation.By180Degrees:
                        var c = clickableArea;
                        var areaForRotation = new Rectangle();
                        areaForRotation.X = clickableArea.Area.X;
                        // Under 180 degrees the area is flipped vertically inside the expected
                        // image. Example: height 480, Y 400 and area height 50 give Y 30.
                        areaForRotation.Y = ExpectedImageSize.Height - clickableArea.Area.Y - clickableArea.Area.Height;
                        areaForRotation.Width = clickableArea.Area.Width;
                        areaForRotation.Height = clickableArea.Area.Height;
                        c.Area = areaForRotation;
                        break;
                    default:
                        break;
                }
                clickableArea.MappedArea = DoMapClickableAreaToDeviceCoordinates(deviceInformation, clickableArea);

                // check the calculation
                if (deviceInformation.SignatureArea.Left > clickableArea.MappedArea.Left ||
                    deviceInformation.SignatureArea.Right < clickableArea.MappedArea.Right ||
                    deviceInformation.SignatureArea.Top < clickableArea.MappedArea.Bottom ||
                    deviceInformation.SignatureArea.Bottom > clickableArea.MappedArea.Top)
                    throw new ClickableAreaOutOfBoundsException(deviceInformation, clickableArea);

                // retrieve initial clickable area
                clickableArea.Area = clickableAreaRectangle;
                clickableArea.Sender = SenderForEvents;

                // add clickable area to list
                ClickableAreas.Add(clickableArea);
            }
        }

        #endregion
    }
}
