/*
 * Keeps one device control per signature device, keyed by the lookup id of the detected device,
 * and relays the controls' callbacks to subscribers as static events that carry the detected
 * device. Initialize must run first, because it builds the page controller and the signature bar
 * form that the handlers and the display methods use. GetOrCreateDevice builds and wires a control
 * on first request and stores the detected device in its Tag. It then opens the control's
 * connection, closing other open connections of the same kind first. When events are forwarded,
 * GetDetectedDevice reads that Tag back. CancelAllDevices cancels every control that is not idle
 * and drops each one whose cancel threw, and the named handlers log their own exceptions instead
 * of rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using log4net;

using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Events;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.BezierSpline;
using quateza.DeviceService.DataTypes.Types;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice;
using quateza.Sdk.Biometric.Signature.Devices.WinTabDevice;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native;
using quateza.Sdk.Biometric.Signature.Devices.MouseDevice;
using SignotecDevices = quateza.Sdk.Biometric.Signature.Devices.SignotecDevice;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice;
using quateza.Sdk.Biometric.Signature.Devices.AxiomDevice;
using quateza.Sdk.Biometric.Signature.Devices.QuatevioDevice;
using quateza.DeviceService.DataTypes.Types.DocView;
using Point = System.Drawing.Point;

/// <summary>
/// Provides methods to perform biometric operations on various devices.
/// </summary>
internal static class SignatureDeviceManager
{
    #region private fields
    private static readonly ILog LOG = LogManager.GetLogger(typeof(SignatureDeviceManager));

    /// <summary>
    /// Registry of device controls keyed by DetectedDevice_v1.LookupId. Entries are added only in
    /// GetOrCreateDevice and removed only by CancelAllDevices, when a control's cancel throws.
    /// </summary>
    private static readonly Dictionary<string, DeviceControl> Devices = new Dictionary<string, DeviceControl>();

    /// <summary>
    /// CloseOtherEnSignConnections and the EnSign branch of GetOrCreateDevice both check and change
    /// EnSign connection state while holding this lock. Because of that, an is-open test and the
    /// open or close that follows it are not interleaved with the other path.
    /// </summary>
    private static readonly object m_enSignDriverLockObject = new object();

    /// <summary>
    /// Set by Initialize. The display methods at the end call it with null-conditional access, so
    /// before Initialize they do nothing.
    /// </summary>
    private static StepOverPageController pageController;

    /// <summary>
    /// Created in Initialize and null until then. Most handlers dereference it inside their try
    /// blocks, so an event that arrives before Initialize only produces a logged error.
    /// </summary>
    private static SignatureBarForm mainForm;
    #endregion

    #region private events
    /// <summary>
    /// Raised when a retry button sends a command, or when a clickable area that reports itself
    /// active is clicked.
    /// </summary>
    private static event DeviceEventHandler AreaActionRequested;

    /// <summary>
    /// Raised only from DeviceControlDeviceCommunicationError. That handler receives control
    /// errors, page-controller communication failures and unmapped StepOver button values.
    /// </summary>
    private static event DeviceErrorHandler ErrorOccurred;

    /// <summary>
    /// Raised only when the finished timeout fires while the form is hidden or all its buttons are
    /// idle.
    /// </summary>
    private static event DeviceEventHandler FinishedTimedOut;

    private static event DeviceEventHandler SigningAborted;

    private static event DeviceEventHandler NoUserInteractionTimedOut;

    /// <summary>
    /// Carries the clicked area's name, or an empty string when the area is null.
    /// </summary>
    private static event DeviceStringHandler ClickableAreaClicked;

    /// <summary>
    /// Carries form commands that are not retry commands, with a null command replaced by an empty
    /// string.
    /// </summary>
    private static event DeviceStringHandler DeviceMessageReceived;

    /// <summary>
    /// Raised by the form's cancel handler, Device_DisconnectButtonClicked.
    /// </summary>
    private static event DeviceEventHandler SessionOpened;

    /// <summary>
    /// Raised only through NotifyVisibilityChanged, which passes its arguments through unchanged.
    /// </summary>
    private static event VisibilityChangedHandler VisibilityChanged;

    private static event StepOverButtonHandler StepOverButtonPressed;

    /// <summary>
    /// Fed by the page controller's AreaRendered callback.
    /// </summary>
    private static event DisplayMessageHandler DisplayMessageShown;

    /// <summary>
    /// Fed by the page controller's AreaRenderFailed callback, with kind, title and text passed
    /// through.
    /// </summary>
    private static event TextOverlayHandler TextOverlayShown;

    /// <summary>
    /// Fed by the page controller's PageChanged callback with the new viewport.
    /// </summary>
    private static event ViewportChangedHandler ViewportChanged;

    private static event DeviceStateChangedHandler DeviceStateChanged;
    #endregion

    #region event registration
    /// <summary>
    /// Each Add/Remove pair exposes one private event. As with any multicast delegate, removing a
    /// handler that was never added leaves the event unchanged, and adding the same handler twice
    /// makes it run twice.
    /// </summary>
    public static void AddAreaActionRequested(DeviceEventHandler handler)
    {
        AreaActionRequested += handler;
    }

    public static void RemoveAreaActionRequested(DeviceEventHandler handler)
    {
        AreaActionRequested -= handler;
    }

    public static void AddErrorOccurred(DeviceErrorHandler handler)
    {
        ErrorOccurred += handler;
    }

    public static void RemoveErrorOccurred(DeviceErrorHandler handler)
    {
        ErrorOccurred -= handler;
    }

    public static void AddFinishedTimedOut(DeviceEventHandler handler)
    {
        FinishedTimedOut += handler;
    }

    public static void RemoveFinishedTimedOut(DeviceEventHandler handler)
    {
        FinishedTimedOut -= handler;
    }

    public static void AddSigningAborted(DeviceEventHandler handler)
    {
        SigningAborted += handler;
    }

    public static void RemoveSigningAborted(DeviceEventHandler handler)
    {
        SigningAborted -= handler;
    }

    public static void AddNoUserInteractionTimedOut(DeviceEventHandler handler)
    {
        NoUserInteractionTimedOut += handler;
    }

    public static void RemoveNoUserInteractionTimedOut(DeviceEventHandler handler)
    {
        NoUserInteractionTimedOut -= handler;
    }

    public static void AddClickableAreaClicked(DeviceStringHandler handler)
    {
        ClickableAreaClicked += handler;
    }

    public static void RemoveClickableAreaClicked(DeviceStringHandler handler)
    {
        ClickableAreaClicked -= handler;
    }

    public static void AddDeviceMessageReceived(DeviceStringHandler handler)
    {
        DeviceMessageReceived += handler;
    }

    public static void RemoveDeviceMessageReceived(DeviceStringHandler handler)
    {
        DeviceMessageReceived -= handler;
    }

    public static void AddSessionOpened(DeviceEventHandler handler)
    {
        SessionOpened += handler;
    }

    public static void RemoveSessionOpened(DeviceEventHandler handler)
    {
        SessionOpened -= handler;
    }

    public static void AddVisibilityChanged(VisibilityChangedHandler handler)
    {
        VisibilityChanged += handler;
    }

    public static void RemoveVisibilityChanged(VisibilityChangedHandler handler)
    {
        VisibilityChanged -= handler;
    }

    public static void AddStepOverButtonPressed(StepOverButtonHandler handler)
    {
        StepOverButtonPressed += handler;
    }

    public static void RemoveStepOverButtonPressed(StepOverButtonHandler handler)
    {
        StepOverButtonPressed -= handler;
    }

    public static void AddDisplayMessageShown(DisplayMessageHandler handler)
    {
        DisplayMessageShown += handler;
    }

    public static void RemoveDisplayMessageShown(DisplayMessageHandler handler)
    {
        DisplayMessageShown -= handler;
    }

    public static void AddTextOverlayShown(TextOverlayHandler handler)
    {
        TextOverlayShown += handler;
    }

    public static void RemoveTextOverlayShown(TextOverlayHandler handler)
    {
        TextOverlayShown -= handler;
    }

    public static void AddViewportChanged(ViewportChangedHandler handler)
    {
        ViewportChanged += handler;
    }

    public static void RemoveViewportChanged(ViewportChangedHandler handler)
    {
        ViewportChanged -= handler;
    }

    public static void AddDeviceStateChanged(DeviceStateChangedHandler handler)
    {
        DeviceStateChanged += handler;
    }

    public static void RemoveDeviceStateChanged(DeviceStateChangedHandler handler)
    {
        DeviceStateChanged -= handler;
    }
    #endregion

    #region public methods
    /// <summary>
    /// Returns null until Initialize has run.
    /// </summary>
    public static SignatureBarForm GetMainForm()
    {
        return mainForm;
    }

    /// <summary>
    /// Called only from Initialize.
    /// </summary>
    private static void SetMainForm(SignatureBarForm form)
    {
        mainForm = form;
    }

    /// <summary>
    /// Builds the page controller and the signature bar form and hooks their callbacks. Call it
    /// before GetOrCreateDevice: the fallback path there passes GetMainForm() to
    /// CreateDeviceControl, and that value is null until this method runs.
    /// </summary>
    public static void Initialize()
    {
        pageController = new StepOverPageController();
        pageController.AddStepOverPageButtonClicked(StepOverPageButtonClicked);
        // The page-controller lambdas resolve the device through GetDetectedDevice(sender). A
        // sender that is not a Control tagged with a DetectedDevice_v1 reaches subscribers as a
        // null device.
        pageController.AddAreaRendered((sender, kind, text) => DisplayMessageShown?.Invoke(GetDetectedDevice(sender), kind, text));
        pageController.AddAreaRenderFailed((sender, kind, title, text) => TextOverlayShown?.Invoke(GetDetectedDevice(sender), kind, title, text));
        pageController.AddPageChanged((sender, viewport) => ViewportChanged?.Invoke(GetDetectedDevice(sender), viewport));
        pageController.AddStateChanged((deviceControl, isActive) => DeviceStateChanged?.Invoke(GetDetectedDevice(deviceControl), isActive));
        // Page-controller communication failures use the same handler as control errors, so the
        // buttons are disabled and ErrorOccurred is raised.
        pageController.AddCommunicationFailed(DeviceControlDeviceCommunicationError);
        SetMainForm(new SignatureBarForm());
        // Form commands go to FormCommandReceived, and the form's cancel action goes to
        // Device_DisconnectButtonClicked.
        GetMainForm().AddCommandHandler(FormCommandReceived);
        GetMainForm().AddCancelHandler(Device_DisconnectButtonClicked);
    }

    /// <summary>
    /// Closes the open connection of every registered Signotec control except current. Passing null
    /// exempts none, which is how CancelAllDevices uses it. A failure on one device is logged and
    /// the loop moves on to the next.
    /// </summary>
    private static void CloseOtherSignotecConnections(DeviceControl current)
    {
        LOG.Debug("close connections of other Signotec devices");
        foreach (var tempDeviceControl in Devices)
        {
            if (DeviceCapabilities.IsSignotecDeviceControl(tempDeviceControl.Value, out SignotecDevices.IDeviceImplementationSignotecExtension signotecExtension)
                && tempDeviceControl.Value != current)
            {
                // Used only in the log messages below.
                var deviceLookupId = GetDetectedDevice(tempDeviceControl.Value).FriendlyName + " ('" + tempDeviceControl.Key + ")'";
                try
                {
                    // Only open connections are closed, so a pad that is already closed is not
                    // touched.
                    if (signotecExtension.SignotecPadConnectionIsOpen())
                    {
                        LOG.Info("Close connection to Signotec device '" + deviceLookupId + "'.");
                        signotecExtension.SignotecPadCloseConnection();
                    }
                }
                catch (Exception exception)
                {
                    LOG.Warn("Error while closing connection to Signotec device '" + deviceLookupId + "'.", exception);
                }
            }
        }
        LOG.Debug("connections of other Signotec devices closed");
    }

    /// <summary>
    /// Same pattern as CloseOtherSignotecConnections, except that each check-and-close happens
    /// under m_enSignDriverLockObject. This keeps it from racing with the EnSign open path in
    /// GetOrCreateDevice.
    /// </summary>
    private static void CloseOtherEnSignConnections(DeviceControl current)
    {
        LOG.Debug("close connections of other EnSign devices");
        foreach (var tempDeviceControl in Devices)
        {
            if (DeviceCapabilities.IsEnSignDeviceControl(tempDeviceControl.Value, out IDeviceImplementationEnSignExtension enSignExtension)
                && tempDeviceControl.Value != current)
            {
                var deviceLookupId = GetDetectedDevice(tempDeviceControl.Value).FriendlyName + " ('" + tempDeviceControl.Key + ")'";
                try
                {
                    lock (m_enSignDriverLockObject)
                    {
                        if (enSignExtension.EnSignPadConnectionIsOpen())
                        {
                            LOG.Info("Close connection to EnSign device '" + deviceLookupId + "'.");
                            enSignExtension.EnSignPadCloseConnection();
                        }
                    }
                }
                catch (Exception exception)
                {
                    LOG.Warn("Error while closing connection to EnSign device '" + deviceLookupId + "'.", exception);
                }
            }
        }
        LOG.Debug("connections of other EnSign devices closed");
    }

    /// <summary>
    /// Same pattern as CloseOtherSignotecConnections, using the ViewSonic extension's open check
    /// and close.
    /// </summary>
    private static void CloseOtherViewSonicConnections(DeviceControl current)
    {
        LOG.Debug("close connections of other ViewSonic devices");
        foreach (var tempDeviceControl in Devices)
        {
            if (DeviceCapabilities.IsViewSonicDeviceControl(tempDeviceControl.Value, out IDeviceImplementationViewSonicPadExtension viewSonicExtension)
                && tempDeviceControl.Value != current)
            {
                var deviceLookupId = GetDetectedDevice(tempDeviceControl.Value).FriendlyName + " ('" + tempDeviceControl.Key + ")'";
                try
                {
                    if (viewSonicExtension.ViewSonicPadConnectionIsOpen())
                    {
                        LOG.Info("Close connection to ViewSonic device '" + deviceLookupId + "'.");
                        viewSonicExtension.ViewSonicPadCloseConnection();
                    }
                }
                catch (Exception exception)
                {
                    LOG.Warn("Error while closing connection to ViewSonic device '" + deviceLookupId + "'.", exception);
                }
            }
        }
        LOG.Debug("connections of other ViewSonic devices closed");
    }

    /// <summary>
    /// Unlike the other close helpers, this one does not ask whether a connection is open. It calls
    /// AxiomPadCloseConnection on every other Axiom control.
    /// </summary>
    private static void CloseOtherAxiomConnections(DeviceControl current)
    {
        LOG.Debug("close connections of other Axiom devices");
        foreach (var tempDeviceControl in Devices)
        {
            if (DeviceCapabilities.IsAxiomDeviceControl(tempDeviceControl.Value, out IDeviceImplementationAxiomExtension axiomExtension)
                && tempDeviceControl.Value != current)
            {
                var deviceLookupId = GetDetectedDevice(tempDeviceControl.Value).FriendlyName + " ('" + tempDeviceControl.Key + ")'";
                try
                {
                    LOG.Info("Close connection to Axiom device '" + deviceLookupId + "'.");
                    axiomExtension.AxiomPadCloseConnection();
                }
                catch (Exception exception)
                {
                    LOG.Warn("Error while closing connection to Axiom device '" + deviceLookupId + "'.", exception);
                }
            }
        }
        LOG.Debug("connections of other Axiom devices closed");
    }

    /// <summary>
    /// For Android USB controls, an open connection means one that is connected in accessory mode.
    /// Only those are closed.
    /// </summary>
    private static void CloseOtherAndroidConnections(DeviceControl current)
    {
        LOG.Debug("close connections of other Android devices");
        foreach (var tempDeviceControl in Devices)
        {
            if (DeviceCapabilities.IsAndroidUsbDeviceControl(tempDeviceControl.Value, out IDeviceImplementationAndroidUsbExtension androidExtension)
                && tempDeviceControl.Value != current)
            {
                var deviceLookupId = GetDetectedDevice(tempDeviceControl.Value).FriendlyName + " ('" + tempDeviceControl.Key + ")'";
                try
                {
                    if (androidExtension.IsConnectedToDeviceInAccessoryMode())
                    {
                        LOG.Info("Close connection to Android device '" + deviceLookupId + "'.");
                        androidExtension.AndroidCloseConnection();
                    }
                }
                catch (Exception exception)
                {
                    LOG.Warn("Error while closing connection to Android device '" + deviceLookupId + "'.", exception);
                }
            }
        }
        LOG.Debug("connections of other Android devices closed");
    }

    /// <summary>
    /// Cancels all running DeviceControls.
    /// </summary>
    public static void CancelAllDevices()
    {
        // Keys are collected here and removed in the finally block. Removing entries from the
        // Dictionary inside the foreach would make the enumerator throw InvalidOperationException.
        var failedDevices = new List<string>();
        try
        {
            // Outside legacy mode, both forms are hidden before any control is cancelled.
            if (!AppSettings.IsLegacyModeEnabled())
            {
                GetMainForm().Visible = false;
                Program.GetMainForm().HideWindow();
            }

            //try cancel all DeviceControls
            foreach (var tempDeviceControl in Devices)
            {
                // Built outside the inner try. If it throws, the loop ends through the outer
                // catch, and the finally block still removes the keys gathered so far.
                var deviceLookupId = GetDetectedDevice(tempDeviceControl.Value).FriendlyName+ " ('" + tempDeviceControl.Key + ")'";
                LOG.InfoFormat("cancel device '{0}'", deviceLookupId);
                try
                {
                    // Idle controls are skipped. A control whose cancel
                    // throws is dropped from Devices, so the next GetOrCreateDevice builds a new
                    // one.
                    if (tempDeviceControl.Value.State != States.Idle)
                    {
                        tempDeviceControl.Value.PerformCancel();
                    }
                }
                catch (Exception tempCancelException)
                {
                    LOG.Warn("Error while canceling device '" + deviceLookupId + "', dismiss and continue.", tempCancelException);
                    failedDevices.Add(tempDeviceControl.Key);
                }
            }

            // With null as current, every open Signotec, Axiom and Android connection is closed.
            // EnSign and ViewSonic connections are not closed in this method.
            CloseOtherSignotecConnections(null);
            CloseOtherAxiomConnections(null);
            CloseOtherAndroidConnections(null);
        }
        catch (Exception exception)
        {
            //continue, but log it
            LOG.Error("Error while canceling all running device controls.", exception);
        }
        finally
        {
            // Runs even after the outer catch, so controls whose cancel failed are always dropped.
            // Their next request then goes through full creation in GetOrCreateDevice.
            LOG.Debug("clean devices");
            //delete all not working devices
            foreach (var device in failedDevices)
            {
                LOG.DebugFormat("delete device '{0}'", device);
                Devices.Remove(device);
            }
        }
    }

    /// <summary>
    /// Throws the coded DEVICESERVICE_GENERIC_EXCEPTION when the check returns false, which means
    /// the library it reports on is not loaded. A null check function never throws, and Type
    /// appears only in the message.
    /// </summary>
    private static void ThrowExceptionIfTrue(string Type, Func<bool> throwFunction)
    {
        if (null != throwFunction && false == throwFunction())
        {
            throw new CodedException("DEVICESERVICE_GENERIC_EXCEPTION",
                "Device '" + Type + "' is provided by an optional device integration package. Please check your installation and also make sure you have a valid license.");
        }
    }

    /// <summary>
    /// Gets the device control of the given device, creating and registering it on first use, and opens its connection.
    /// </summary>
    /// <param name="device">The detected device.</param>
    /// <returns>The device control of the device</returns>
    public static DeviceControl GetOrCreateDevice(DetectedDevice_v1 device)
    {
        // A null device or a blank lookup id is rejected before Devices is consulted.
        if (device == null || string.IsNullOrWhiteSpace(device.LookupId))
        {
            throw new ArgumentException("Device to get realtime device control for is invalid");
        }

        // Only the first request for a lookup id builds a control. Later calls reuse the cached
        // one, so the renderer and event wiring below happen once per entry.
        if (false == Devices.ContainsKey(device.LookupId))
        {
            DeviceControl deviceControl = null;

            // The selection runs in a fixed order. Exact, case-sensitive LookupId matches against
            // LocalDevices come first, then UniqueDeviceTypeIdentifier matches, then the list of
            // detected devices. For example, a device with the SignotecSigma type identifier while
            // tracing is disabled skips both Signotec branches and is resolved by the
            // detected-device search.
            if (device.LookupId.Equals(LocalDevices.SignotecSigmaLcd.LookupId))
            {
                deviceControl = new SignatureDeviceControl2(LocalDevices.SignotecSigmaLcd.LookupId, false, true)
                {
                    //create a realtime renderer
                    RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(Color.DarkBlue)
                };
            }
            else if (device.LookupId.Equals(LocalDevices.MicrosoftWindowsTabletPc.LookupId))
            {
                deviceControl = new SignatureDeviceControl2(LocalDevices.MicrosoftWindowsTabletPc.LookupId, false, false)
                {
                    //create a realtime renderer
                    RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(Color.DarkBlue)
                };
            }
            else if (device.LookupId.Equals(LocalDevices.Wacom_Bamboo_USB.LookupId))
            {
                deviceControl = new SignatureDeviceControl2(LocalDevices.Wacom_Bamboo_USB.LookupId, true, true)
                {
                    //create a realtime renderer
                    RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(Color.DarkBlue)
                };
            }
            else if (device.LookupId.Equals(LocalDevices.Wacom_PenOnly_USB.LookupId))
            {
                deviceControl = new SignatureDeviceControl(LocalDevices.Wacom_PenOnly_USB.LookupId, false)
                {
                    //create a realtime renderer
                    RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(Color.DarkBlue)
                };
            }
            else if (device.LookupId.Equals(LocalDevices.GenericWacomPlus.LookupId))
            {
                deviceControl = new SignatureDeviceControl3(LocalDevices.GenericWacomPlus.LookupId, false)
                {
                    //create a realtime renderer
                    RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(Color.DarkBlue)
                };
            }
            else if (device.LookupId.Equals(LocalDevices.PressureProWacomPlus.LookupId))
            {
                deviceControl = new DeviceControlAdapter(LocalDevices.PressureProWacomPlus.LookupId, false)
                {
                    //create a realtime renderer
                    RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(Color.DarkBlue)
                };
            }
            else if (device.LookupId.Equals(LocalDevices.SignotecSigmaLcdStepOver.LookupId))
            {
                deviceControl = new PenDeviceControl(LocalDevices.SignotecSigmaLcdStepOver.LookupId, false, true)
                {
                    //create a realtime renderer
                    RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(Color.DarkBlue)
                };
            }
            else if (device.LookupId.Equals(LocalDevices.Mouse.LookupId))
            {
                deviceControl = new MouseDeviceControl(true)
                {
                    //create a realtime renderer
                    RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(Color.DarkBlue)
                };
            }
            else if (device.LookupId.Equals(LocalDevices.MicrosoftWindowsTablet.LookupId))
            {
                deviceControl = new WinTabDeviceControl(true)
                {
                    //create a realtime renderer
                    RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(Color.DarkBlue)
                };
            }
            else if (device.LookupId.Equals(LocalDevices.SignotecSigmaStepOver.LookupId))
            {
                deviceControl = new TabletPcDeviceControl(true)
                {
                    //create a realtime renderer
                    RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(Color.DarkBlue)
                };
            }
            else if (device.UniqueDeviceTypeIdentifier == WellKnownDevices.SignotecSigma.UniqueDeviceTypeIdentifier && AppSettings.IsTraceEnabled())
            {
                // Checked before the control is built. When this throws, nothing is added to
                // Devices.
                ThrowExceptionIfTrue(device.LookupId, () => SignotecDevices.Native.STPadLib.Instance.IsNativeLibraryLoaded);

                deviceControl = new SignotecDevices.SignotecSigmaDeviceControl(true, true)
                {
                    //create a realtime renderer
                    RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(Color.DarkBlue)
                };
            }
            else if (device.UniqueDeviceTypeIdentifier == WellKnownDevices.SignotecOmega.UniqueDeviceTypeIdentifier && AppSettings.IsTraceEnabled())
            {
                ThrowExceptionIfTrue(device.LookupId, () => SignotecDevices.Native.STPadLib.Instance.IsNativeLibraryLoaded);

                deviceControl = new SignotecDevices.SignotecOmegaDeviceControl(true, true)
                {
                    //create a realtime renderer
                    RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(Color.DarkBlue)
                };
            }
            else if (device.UniqueDeviceTypeIdentifier == WellKnownDevices.EuronovateEnSign10.UniqueDeviceTypeIdentifier
                || device.UniqueDeviceTypeIdentifier == WellKnownDevices.EuronovateEnSign10_35.UniqueDeviceTypeIdentifier)
            {
                ThrowExceptionIfTrue(device.LookupId, () => En10Driver.Instance.IsNativeLibraryLoaded);

                deviceControl = new EnSign10DeviceControl(true)
                {
                    //create a realtime renderer
                    RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(Color.DarkBlue)
                };
            }
            else if (device.UniqueDeviceTypeIdentifier == WellKnownDevices.EuronovateEnSign11.UniqueDeviceTypeIdentifier
                || device.UniqueDeviceTypeIdentifier == WellKnownDevices.EuronovateEnSign11_T.UniqueDeviceTypeIdentifier)
            {
                ThrowExceptionIfTrue(device.LookupId, () => En11Driver.Instance.IsNativeLibraryLoaded);

                deviceControl = new EnSign11DeviceControl(true)
                {
                    //create a realtime renderer
                    RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(Color.DarkBlue)
                };
            }
            else if (device.UniqueDeviceTypeIdentifier == WellKnownDevices.QuatevioNT5010.UniqueDeviceTypeIdentifier)
            {
                deviceControl = new NT5010DeviceControl()
                {
                    //create a realtime renderer
                    RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(Color.DarkBlue)
                };
            }
            else
            {
                // Fallback: a linear search of the current detected-device list by LookupId. The
                // first match builds the control and ends the search.
                foreach (var detectedDevice in GetDetectedDevices())
                {
                    if (detectedDevice.Key.LookupId.Equals(device.LookupId))
                    {
                        // Dynamic well-known devices must report their native library as loaded,
                        // or the coded exception is thrown before any control is created.
                        if (detectedDevice.Value.WellKnownDevice is AbstractWellKnownDynamicDevice wellKnownDynamicDevice)
                        {
                            ThrowExceptionIfTrue(device.LookupId, () => wellKnownDynamicDevice.IsNativeDynamicDeviceLibraryLoaded());
                        }

                        // The detected device builds its own control, receiving the signature bar
                        // form.
                        deviceControl = detectedDevice.Value.CreateDeviceControl(GetMainForm());
                        break;
                    }
                }
            }

            // No branch matched. Nothing is registered, so a later request runs the whole
            // selection again.
            if (deviceControl == null)
            {
                throw new CodedException("DEVICESERVICE_GENERIC_UNSUPPORTED_DEVICE", "Requested device type " + device.LookupId + " is unsupported.");
            }

            // Connects the control's error, timeout and signature-start callbacks to the handlers
            // below. These route into the public events and the form's button state.
            deviceControl.DeviceCommunicationError += new DeviceCommunicationErrorEvent(DeviceControlDeviceCommunicationError);
            deviceControl.SignatureFinishedTimeoutReached += new TimeoutEvent(SessionSignatureFinishedTimeoutReached);
            deviceControl.NoUserInteractionTimeoutReached += new TimeoutEvent(SessionNoUserInteractionTimeoutReached);
            deviceControl.SigningAbortedTimeoutReached += new TimeoutEvent(DeviceControlSigningAbortedTimeoutReached);
            deviceControl.SignatureStarted += new SignatureStartedEvent(DeviceOnSignatureStarted);

            // StepOver sign pads also report page buttons directly, through the same handler the
            // page controller uses.
            if (deviceControl is StepOverSignPadDeviceControl stepOverSignPad)
            {
                stepOverSignPad.StepOverPageButtonClicked += StepOverPageButtonClicked;
            }

            //the detected device itself is kept in the tag of the device control
            deviceControl.Tag = device;

            // Added only after selection and wiring succeed, so a throw earlier in this block
            // leaves Devices unchanged.
            Devices.Add(device.LookupId, deviceControl);
        }

        // Either the control created just above or the one cached by an earlier call.
        var registeredControl = Devices[device.LookupId];

        //close the connections of other devices of the same kind, then open this one
        if (DeviceCapabilities.IsSignotecDeviceControl(registeredControl, out SignotecDevices.IDeviceImplementationSignotecExtension signotecDeviceControl))
        {
            // A Signotec pad that is already open is left as is, and the other Signotec
            // connections stay open too. Only when this pad is closed are the others closed and
            // this one opened.
            if (signotecDeviceControl.SignotecPadConnectionIsOpen() == false)
            {
                CloseOtherSignotecConnections(registeredControl);
                signotecDeviceControl.SignotecPadOpenConnection();
            }
        }
        else if (DeviceCapabilities.IsEnSignDeviceControl(registeredControl, out IDeviceImplementationEnSignExtension enSignDeviceControl))
        {
            // Other EnSign connections are closed on every call. The open check and the open then
            // happen together under the shared lock.
            CloseOtherEnSignConnections(registeredControl);
            lock (m_enSignDriverLockObject)
            {
                if (enSignDeviceControl.EnSignPadConnectionIsOpen() == false)
                    enSignDeviceControl.EnSignPadOpenConnection();
            }
        }
        else if (DeviceCapabilities.IsViewSonicDeviceControl(registeredControl, out IDeviceImplementationViewSonicPadExtension viewSonicCaptureServiceDeviceControl))
        {
            CloseOtherViewSonicConnections(registeredControl);
            // ViewSonic pads are opened with default arguments on every call, after the other
            // ViewSonic connections are closed. No open check is made here.
            viewSonicCaptureServiceDeviceControl.ViewSonicPadOpenConnection(default, default, default, default);
        }
        else if (DeviceCapabilities.IsAxiomDeviceControl(registeredControl, out IDeviceImplementationAxiomExtension axiomSTU1019V1CaptureServiceDeviceControl))
        {
            CloseOtherAxiomConnections(registeredControl);
            // Axiom pads are opened on every call, after CloseOtherAxiomConnections.
            axiomSTU1019V1CaptureServiceDeviceControl.AxiomPadOpenConnection();
        }
        else if (DeviceCapabilities.IsAndroidUsbDeviceControl(registeredControl, out IDeviceImplementationAndroidUsbExtension androidUsbCaptureServiceDevicecontrol))
        {
            // Android USB devices are asked to enter accessory mode. Any failure becomes a
            // DEVICESERVICE_GENERIC_DEVICE_PERMISSION coded exception that keeps the original
            // error as its inner exception.
            CloseOtherAndroidConnections(registeredControl);
            try
            {
                androidUsbCaptureServiceDevicecontrol.AskDeviceToAccessAccessoryMode();
            }
            catch (Exception exception)
            {
                throw new CodedException("DEVICESERVICE_GENERIC_DEVICE_PERMISSION",
                    "Failed to ask device for permission", exception);
            }

        }
        // Controls that match none of the branches above are returned without any connection step.
        return registeredControl;
    }

    /// <summary>
    /// Returns the DetectedDevice_v1 stored in the Tag of a Windows Forms Control sender. A null
    /// sender, a sender that is not a Control, or a Tag of another type yields null, and that null
    /// is what subscribers receive.
    /// </summary>
    private static DetectedDevice_v1 GetDetectedDevice(object sender)
    {
        return (sender as System.Windows.Forms.Control)?.Tag as DetectedDevice_v1;
    }


    /// <summary>
    /// Disables the form buttons, then maps the pad button to a DeviceStatus and raises
    /// StepOverButtonPressed. NextPage maps to NextPage, PreviousPage to PreviousPage, StartSigning
    /// to ContinueClicked and None to AbortClicked.
    /// </summary>
    private static void StepOverPageButtonClicked(object sender, StepOverButtons button, int page)
    {
        try
        {
            LOG.Info(string.Format("StepOverPageButtonClicked '{0}'", button));
            GetMainForm().SetButtonsEnabled(SignatureBarForm.ButtonState.Disabled);

            DeviceStatus type;
            switch (button)
            {
                case StepOverButtons.NextPage:
                    type = DeviceStatus.NextPage;
                    break;
                case StepOverButtons.PreviousPage:
                    type = DeviceStatus.PreviousPage;
                    break;
                case StepOverButtons.StartSigning:
                    type = DeviceStatus.ContinueClicked;
                    break;
                case StepOverButtons.None:
                    type = DeviceStatus.AbortClicked;
                    break;
                default:
                    // Any other button value goes to the shared error path, which raises
                    // ErrorOccurred. It returns without raising StepOverButtonPressed, and the
                    // buttons stay disabled.
                    DeviceControlDeviceCommunicationError(sender, new ApplicationException(string.Format("Invalid EnSignPadDevice.Types.Buttons result! ({0})", button)));
                    return;
            }

            StepOverButtonPressed?.Invoke(GetDetectedDevice(sender), type);
        }
        catch (Exception exception)
        {
            LOG.Error("error while handling StepOverPageButtonClicked", exception);
        }
    }

    /// <summary>
    /// Called from the device's thread. When the form needs marshalling, the method posts itself to
    /// the UI thread with BeginInvoke and returns at once, so the caller does not wait for the
    /// buttons to change.
    /// </summary>
    private static void DeviceOnSignatureStarted(object sender)
    {
        try
        {
            if (GetMainForm().InvokeRequired)
            {
                GetMainForm().BeginInvoke(new MethodInvoker(() => DeviceOnSignatureStarted(sender)));
                return;
            }

            LOG.Info("DeviceControl.SignatureStarted");
            GetMainForm().SetButtonsEnabled(GetMainForm().AllowClose
                ? SignatureBarForm.ButtonState.Enabled
                : SignatureBarForm.ButtonState.Enabled);
        }
        catch (Exception exception)
        {
            LOG.Error("error while handling SignatureStarted event", exception);
        }
    }

    /// <summary>
    /// Disables the buttons and raises SigningAborted for the device in the sender's Tag.
    /// </summary>
    private static void DeviceControlSigningAbortedTimeoutReached(object sender)
    {
        try
        {
            LOG.Info("SignatureFinishedTimeoutReached");
            GetMainForm().SetButtonsEnabled(SignatureBarForm.ButtonState.Disabled);

            SigningAborted?.Invoke(GetDetectedDevice(sender));
        }
        catch (Exception exception)
        {
            LOG.Error("error while handling SignatureFinishedTimeoutReached event", exception);
        }
    }

    /// <summary>
    /// Disables the buttons and raises NoUserInteractionTimedOut.
    /// </summary>
    private static void SessionNoUserInteractionTimeoutReached(object sender)
    {
        try
        {
            LOG.Info("NoUserInteractionTimeoutReached");
            GetMainForm().SetButtonsEnabled(SignatureBarForm.ButtonState.Disabled);

            NoUserInteractionTimedOut?.Invoke(GetDetectedDevice(sender));
        }
        catch (Exception exception)
        {
            LOG.Error("error while handling NoUserInteractionTimeoutReached event", exception);
        }
    }

    /// <summary>
    /// hasFocus is true when the form is hidden or all of its buttons are idle. For example, with
    /// the form visible and one button not idle, the buttons are enabled again and FinishedTimedOut
    /// is not raised.
    /// </summary>
    private static void SessionSignatureFinishedTimeoutReached(object sender)
    {
        try
        {
            var hasFocus = !GetMainForm().Visible || GetMainForm().AreAllButtonsIdle();
            LOG.InfoFormat("SignatureFinishedTimeoutReached, hasFocus={0}", hasFocus);
            if (hasFocus)
            {
                GetMainForm().SetButtonsEnabled(SignatureBarForm.ButtonState.Disabled);
                FinishedTimedOut?.Invoke(GetDetectedDevice(sender));
            }
            else
            {
                GetMainForm().SetButtonsEnabled(SignatureBarForm.ButtonState.Enabled);
            }
        }
        catch (Exception exception)
        {
            LOG.Error("error while handling SigningProcessAlmostFinished event", exception);
        }
    }

    /// <summary>
    /// Shared error sink. It logs the error, disables the buttons and raises ErrorOccurred with the
    /// device taken from the sender's Tag.
    /// </summary>
    private static void DeviceControlDeviceCommunicationError(object sender, Exception error)
    {
        try
        {
            LOG.Error("Communication error with device.", error);
            GetMainForm().SetButtonsEnabled(SignatureBarForm.ButtonState.Disabled);

            ErrorOccurred?.Invoke(GetDetectedDevice(sender), error);
        }
        catch (Exception exception)
        {
            LOG.Error("error while handling DeviceCommunicationError event", exception);
        }
    }


    /// <summary>
    /// Handles the form's cancel action by raising SessionOpened. It does not change the button
    /// state.
    /// </summary>
    static void Device_DisconnectButtonClicked(object sender, EventArgs e)
    {
        try
        {
            LOG.Info("Device_DisconnectButtonClicked");


            SessionOpened?.Invoke(GetDetectedDevice(sender));
        }
        catch (Exception exception)
        {
            LOG.Error("error while handling Device_DisconnectButtonClicked event", exception);
        }
    }

    /// <summary>
    /// A command from a FormButtonControl that reports IsRetry raises AreaActionRequested and stops
    /// there. Every other command is forwarded as DeviceMessageReceived.
    /// </summary>
    static void FormCommandReceived(object sender, string command)
    {
        try
        {
            LOG.Info("Command received: " + command + ".");
            if (sender is FormButtonControl buttonControl && buttonControl.IsRetry())
            {
                AreaActionRequested?.Invoke(GetDetectedDevice(sender));
                return;
            }

            DeviceMessageReceived?.Invoke(GetDetectedDevice(sender), command ?? string.Empty);
        }
        catch (Exception exception)
        {
            LOG.Error("error while handling command event", exception);
        }
    }

    #endregion

    /// <summary>
    /// A null input gives an empty array, whereas the overload below returns null. Each area is
    /// converted to a new ClickableArea with DeviceControlAndDeviceAreaClicked attached to its
    /// click.
    /// </summary>
    public static ClickableArea[] GetClickableAreas(IEnumerable<SignatureClickableArea_v1> clickableAreas, DeviceControl realtimeDeviceControl)
    {
        var clickableAreasList = new List<ClickableArea>();
        if (clickableAreas != null)
        {
            // The filter only narrows the lazy sequence. Nothing is enumerated until the Select
            // below runs.
            if (DeviceCapabilities.IsAndroidUsbDeviceControl(realtimeDeviceControl, out IDeviceImplementationAndroidUsbExtension androidUsbCaptureServiceDevicecontrol))
            {
                //when using Android device as service pad, you cannot use a clickable area for retry signing
                clickableAreas = clickableAreas.Where(area => !area.IsRetryButton);
            }

            // The Where and Select are evaluated here once, so each call produces fresh
            // ClickableArea objects, each with its own handler.
            clickableAreasList.AddRange(
                clickableAreas.Select(area =>
                {
                    var activeArea = area.ToClickableArea();
                    activeArea.AreaClicked += DeviceControlAndDeviceAreaClicked;
                    return activeArea;
                }).ToArray());
        }

        return clickableAreasList.ToArray();
    }

    /// <summary>
    /// Unlike the overload above, a null input returns null, and no Android filtering is applied.
    /// </summary>
    public static ClickableArea[] GetClickableAreas(IEnumerable<ConfirmationClickableArea_v1> clickableAreas)
    {
        if (clickableAreas == null)
        {
            return null;
        }

        return clickableAreas.Select(area =>
        {
            var clickableArea = area.ToClickableArea();
            clickableArea.AreaClicked += DeviceControlAndDeviceAreaClicked;
            return clickableArea;
        }).ToArray();
    }

    /// <summary>
    /// Disables the buttons and, for a Wacom sign pad sender, draws the brand bitmap centred on the
    /// pad. It then raises AreaActionRequested for an active area or ClickableAreaClicked for any
    /// other area.
    /// </summary>
    private static void DeviceControlAndDeviceAreaClicked(object sender, ClickableArea clickableArea)
    {
        try
        {
            var name = clickableArea?.Name ?? string.Empty;
            LOG.Info("device control instance '" + name + "' clicked.");

            GetMainForm().SetButtonsEnabled(SignatureBarForm.ButtonState.Disabled);

            //special clickableAreas
            if (sender is DeviceControl deviceControl && DeviceCapabilities.IsWacomSignPadDeviceControl(deviceControl, out WacomSignPadDeviceControl wacomDevice))
            {
                // show the brand logo centered on the pad
                try
                {
                    // Integer centring. For example, a 320x200 pad with a 100x50 bitmap gives
                    // (110, 75). A bitmap larger than the pad gives a negative offset.
                    var xPosition = (wacomDevice.ExpectedImageSize.Width - AppSettings.BrandBitmap.Width) / 2;
                    var yPosition = (wacomDevice.ExpectedImageSize.Height - AppSettings.BrandBitmap.Height) / 2;
                    wacomDevice.ShowImagePartial(AppSettings.BrandBitmap, new System.Drawing.Point(xPosition, yPosition));
                }
                catch (Exception ex)
                {
                    // A failure drawing the bitmap is logged and does not stop the click from
                    // being forwarded.
                    LOG.Error("An error occurred while showing quateza logo inside STU-300", ex);
                }
            }

            // an active area requests the area action instead of a click
            if (clickableArea is ActiveClickableArea activeClickableArea && activeClickableArea.GetActive())
            {
                // Active areas stop here, so ClickableAreaClicked is not raised for them.
                AreaActionRequested?.Invoke(GetDetectedDevice(sender));
                return;
            }

            //"send" click to client
            ClickableAreaClicked?.Invoke(GetDetectedDevice(sender), clickableArea != null ? clickableArea.Name : string.Empty);
        }
        catch (Exception exception)
        {
            LOG.Error("error while handling Area clicked event", exception);
        }
    }

    /// <summary>
    /// Returns DeviceEvents.GetListOfDetectedDevices(). The fallback in GetOrCreateDevice calls it
    /// on each search.
    /// </summary>
    public static List<KeyValuePair<DetectedDevice_v1, DetectedDevice>> GetDetectedDevices()
    {
        return DeviceEvents.GetListOfDetectedDevices();
    }

    /// <summary>
    /// Builds the pages, then shows the page nearest to widthFixedBackgroundImageToSign when it has
    /// a value, or the first page otherwise. widthFixedBackgroundImageToSign is not passed to
    /// BuildPages. Before Initialize the whole method does nothing.
    /// </summary>
    public static void UpdateDocumentView(int totalWidth, int totalHeight, DeviceControl deviceControl, Bitmap backgroundImage, Bitmap fullImageBuffer, ClickableBitmap firstClickableArea, ClickableBitmap secondClickableArea, ClickableBitmap thirdClickableArea, ClickableBitmap fourthClickableArea, ScrollBarDefinition_v1 scrollBarDefinition, TextOverlay_v2 progresDescription, TextOverlay_v2 documentTitle, IList<PositionedElement_v1> positionedElements, int? widthFixedBackgroundImageToSign)
    {
        pageController?.BuildPages(totalWidth, totalHeight,
            deviceControl, backgroundImage, fullImageBuffer, firstClickableArea, secondClickableArea,
            thirdClickableArea, fourthClickableArea, scrollBarDefinition, progresDescription,
            documentTitle, positionedElements);

        if (widthFixedBackgroundImageToSign.HasValue)
        {
            pageController?.ShowNearestPage(widthFixedBackgroundImageToSign.Value);
            return;
        }

        pageController?.ShowFirstPage();
    }

    /// <summary>
    /// Forwards the control and offset to the page controller's ShowDisplay.
    /// </summary>
    public static void MoveCursor(DeviceControl deviceControl, Point startPointOffset)
    {
        pageController?.ShowDisplay(deviceControl, startPointOffset);
    }

    /// <summary>
    /// Forwards the image to the page controller's SetDisplayImage for this control.
    /// </summary>
    public static void SetDeviceImage(DeviceControl deviceControl, Bitmap image)
    {
        pageController?.SetDisplayImage(deviceControl, image);
    }

    /// <summary>
    /// Forwards to the page controller's HideDisplay for this control.
    /// </summary>
    public static void ClearDeviceDisplay(DeviceControl deviceControl)
    {
        pageController?.HideDisplay(deviceControl);
    }

    /// <summary>
    /// Raises VisibilityChanged with the caller's arguments, in the same order.
    /// </summary>
    public static void NotifyVisibilityChanged(Boolean isConnected, DetectedDevice_v1 usbDeviceForDisplay)
    {
        VisibilityChanged?.Invoke(isConnected, usbDeviceForDisplay);
    }

    /// <summary>
    /// In the handler signatures below, the DetectedDevice_v1 passed to subscribers comes from
    /// GetDetectedDevice and may be null. The exception is VisibilityChangedHandler, whose device
    /// comes from the caller of NotifyVisibilityChanged.
    /// </summary>
    public delegate void DeviceStateChangedHandler(DetectedDevice_v1 device, bool isActive);

    public delegate void DeviceErrorHandler(DetectedDevice_v1 device, Exception error);

    public delegate void DeviceEventHandler(DetectedDevice_v1 device);

    public delegate void VisibilityChangedHandler(bool isConnected, DetectedDevice_v1 device);

    public delegate void DeviceStringHandler(DetectedDevice_v1 device, string value);

    public delegate void StepOverButtonHandler(DetectedDevice_v1 device, DeviceStatus status);

    public delegate void TextOverlayHandler(DetectedDevice_v1 device, FieldKind kind, string title, string text);

    public delegate void DisplayMessageHandler(DetectedDevice_v1 device, FieldKind kind, string text);

    public delegate void ViewportChangedHandler(DetectedDevice_v1 device, Rectangle_v1 viewport);
}
