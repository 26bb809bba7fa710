/*
 * Runs a screen signing control that sends a signing task over one shared transport and polls for
 * the result on a background worker. PerformStartSigning builds the task from the image,
 * rectangle, binding and licence data, restarts the worker for this control through ChangeLoop,
 * and marks it clickable. Each pass of the worker's loop receives from the transport; on cancel or
 * data it closes the transport and flags the outcome, and the cancel handler raises the matching
 * area's click. The render and getter methods read the stored result under syncObject.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Enumerations;
using System.IO;
using System.Threading;
using quateza.client.Classes.Sop.ServiceTypes;
using quateza.Sdk;
using quateza.Sdk.Licensing;
using quateza.Sdk.Licensing.Components;
using System.Drawing.Imaging;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using System.Collections.Generic;

internal sealed class PadDeviceReader : DeviceControlBase
{
    private readonly object syncObject = new object();
    /// <summary>
    /// Worker, target control and result flags are static and shared by all instances; ChangeLoop
    /// stops any running worker before it creates the next.
    /// </summary>
    private static WorkerThread wt;
    private static PadDeviceReader that;
    /// <summary>
    /// Set by a pass that ends in data or cancel and cleared at the start of every pass; the
    /// worker's cancel handler reads them to choose an area.
    /// </summary>
    private static bool accepted;
    private static bool canceled;
    private ClickableArea acceptArea;
    private ClickableArea cancelArea;
    /// <summary>
    /// True from a successful SendSignTask until a result arrives or FinishSigning or PerformCancel
    /// runs; the loop only receives while it is true.
    /// </summary>
    private bool clickable;
    private EncryptedSignatureDataContainer esdc;
    private SignatureRealSize realSize;
    private Bitmap biometricOnlyData;
    /// <summary>
    /// Rendered signature drawn by OnPaint after FinishSigning; it is read and written under
    /// lock(this).
    /// </summary>
    private Bitmap drawmObjectOnlyData;
    private ClockwiseRotation absoluteClockwiseRotation;
    private IConnectionSettings connectionSettings;

    public PadDeviceReader() : this(true) { }

    public PadDeviceReader(bool internalDisplay) : base(internalDisplay)
    {
        // The newest control becomes the loop target, unless a loop is still running for another one.
        lock (transport)
        {
            if (wt == null || !wt.Working())
            {
                that = this;
            }
        }
    }

    public override string FriendlyName
    {
        get { return StringResolver.GetString(-378122522); }
    }

    public override bool IsScreenDevice
    {
        get { return true; }
    }

    public override string UniqueDeviceTypeIdentifier
    {
        get { return StringResolver.GetString(-378122522); }
    }

    public override ClockwiseRotation AbsoluteClockwiseRotation { get => absoluteClockwiseRotation; set => absoluteClockwiseRotation = value; }
    public override IConnectionSettings ConnectionSettings { get => connectionSettings; set => connectionSettings = value; }

    public override Size ExpectedImageSize
    {
        get { return Size.Empty; }
    }

    public override States State
    {
        get
        {
            lock (syncObject)
            {
                if (clickable)
                {
                    return States.ClickableAreaActive;
                }
                else
                {
                    return States.Idle;
                }
            }
        }
    }
    
    /// <summary>
    /// One transport for the whole process; locking on it serialises opening, closing, sending and
    /// receiving across instances and the worker.
    /// </summary>
    private static readonly TransportClient transport = new TransportClient();

    public static SignTaskHandler.TaskStatusInfo GetConnectionStatus()
    {
        lock (transport)
        {
            // Opens the transport only if it was closed and closes it again only in that case, so
            // a status query leaves a session opened elsewhere running.
            bool stayActive = transport.IsOpen();
            if (!stayActive) transport.Open();
            try
            {
                return transport.ReceiveStatus();
            }
            finally
            {
                if (!stayActive) transport.Close();
            }
        }
    }

    public static void FinishLoop()
    {
        lock (transport)
        {
            // Stops the worker only if one is running, but closes the transport in every case.
            if (wt != null && wt.Working())
            {
                wt.Stop(5000);
            }
            transport.Close();
        }
    }
    private static void ChangeLoop(PadDeviceReader newControl)
    {
        lock (transport)
        {
            // The lock on transport is reentrant, so FinishLoop can run here under the same lock
            // and stop the previous worker before the target and transport are replaced.
            FinishLoop();
            that = newControl;
            transport.Open();
            wt = new WorkerThread();
            // Raises the click event of the area flagged by the last pass; if neither flag is set,
            // no event is raised.
            wt.AfterCancelFromInside += delegate ()
            {
                if (accepted)
                {
                    that.acceptArea.OnClickedEvent();
                }
                else if (canceled)
                {
                    that.cancelArea.OnClickedEvent();
                }
            };
            wt.LoopMethod += (out bool prevReset) =>
            {
                // Flags are cleared at the start of every pass, so a set flag always comes from
                // the current pass.
                accepted = false;
                canceled = false;
                prevReset = false;
                // The 100 ms sleep paces polling to at most ten receives per second.
                Thread.Sleep(100);
                // Nothing is received while there is no target or the target is not waiting, for
                // example after FinishSigning.
                if (that == null || !that.clickable) return;
                KeyValuePair<bool, SignatureSessionHandler.SignatureCaptureResult> kvp;
                lock (transport)
                {
                    // If the transport was closed elsewhere, for example by FinishSigning or
                    // PerformCancel, the pass ends with prevReset set instead of receiving.
                    if (!transport.IsOpen())
                    {
                        prevReset = true;
                        return;
                    }
                    kvp = transport.ReceiveSignatureResult();
                }
                // A true Key is treated as cancel; otherwise the reply counts only when its Title
                // is non-empty, and any other reply keeps polling.
                if (kvp.Key || (kvp.Value != null && !string.IsNullOrEmpty(kvp.Value.Title)))
                {
                    prevReset = true;
                    lock (transport)
                    {
                        // Closing the transport and clearing clickable make later passes return
                        // early until a new task starts.
                        transport.Close();
                    }
                    that.clickable = false;
                    if (kvp.Key)
                    {
                        canceled = true;
                    }
                    else
                    {
                        lock (that.syncObject)
                        {
                            try
                            {
                                // Title carries the container as XML; parse and bitmap decode
                                // failures are both rethrown through ServiceException.Create with
                                // the original exception.
                                that.esdc = EncryptedSignatureDataContainer.FromXmlString(kvp.Value.Title);
                            }
                            catch (Exception ex)
                            {
                                throw ServiceException.Create(StringResolver.GetString(-378122357), ex);
                            }
                            that.realSize = kvp.Value.RealSize;
                            try
                            {
                                // The previous bitmap is disposed before it is replaced, so its
                                // GDI resources are released at once.
                                if (that.biometricOnlyData != null)
                                {
                                    that.biometricOnlyData.Dispose();
                                    that.biometricOnlyData = null;
                                }
                                using (MemoryStream stream = new MemoryStream(kvp.Value.SignatureData))
                                {
                                    that.biometricOnlyData = new Bitmap(stream);
                                }
                            }
                            catch (Exception ex)
                            {
                                throw ServiceException.Create(StringResolver.GetString(-378122322), ex);
                            }
                        }
                        // accepted is set last, after the container, size and bitmap are stored,
                        // so the accept click finds them in place.
                        accepted = true;
                    }
                }
            };
            // Worker errors are reported as communication errors of the current target control.
            wt.AfterCancelFromError += ex =>
            {
                that.OnDeviceCommunicationError(that, ex);
            };
            wt.Start(ThreadPriority.Normal, true, StringResolver.GetString(-378122679));
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        // Uses the same lock as the code that replaces drawmObjectOnlyData.
        lock (this)
        {
            if (drawmObjectOnlyData != null)
            {
                e.Graphics.DrawImage(drawmObjectOnlyData, 0, 0, Width, Height);
            }
        }
    }

    private void RefreshSafe()
    {
        try
        {
            // Marshals to the UI thread with a blocking Invoke; any exception during the refresh
            // is swallowed.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(RefreshSafe));
                return;
            }
            this.Refresh();
        }
        catch { }
    }
    public override int FinishSigning()
    {
        lock (syncObject)
        {
            // Lock order is syncObject, then this, then transport; PerformStartSigning takes syncObject
            // before transport, so keep this order to avoid deadlock.
            lock (this)
            {
                // Clearing clickable first stops the worker from receiving further results for
                // this control.
                clickable = false;
                if (esdc != null)
                {
                    // Renders only when a signature was captured, at the control's own size, so
                    // OnPaint can draw it over the pad area.
                    drawmObjectOnlyData = RenderCapturedSignatureAsDrawnOnTheTablet(0, new Size(Width, Height), 1, PressureMode.Simulate, RenderQuality.UltraHigh, Color.DarkBlue, Color.Transparent);
                    RefreshSafe();
                }
                lock (transport)
                {
                    // The transport is pinged before closing only if it is still open, and it is
                    // closed even if the ping throws.
                    if (transport.IsOpen())
                    {
                        try
                        {
                            transport.Ping();
                        }
                        finally
                        {
                            transport.Close();
                        }
                    }
                }
            }

            // Returns 0 when a container was captured and -1 otherwise.
            return esdc == null ? -1 : 0;
        }
    }
    public override void PerformCancel()
    {
        lock (this)
        {
            // Unlike FinishSigning, this keeps any captured signature: it only clears the
            // displayed image and closes the transport.
            clickable = false;
            if (drawmObjectOnlyData != null)
            {
                drawmObjectOnlyData = null;
                RefreshSafe();
            }
            lock (transport)
            {
                if (transport.IsOpen())
                {
                    try
                    {
                        transport.Ping();
                    }
                    finally
                    {
                        transport.Close();
                    }
                }
            }
        }
    }
    public override void StopSigning()
    {
        throw new NotSupportedException();
    }
    public override DeviceInformation PerformGetDeviceInformation()
    {
        throw new NotSupportedException();
    }
    public override void PerformReset()
    {
        throw new NotSupportedException();
    }
    public override void PerformShowInformation(Image backgroundImage)
    {
        throw new NotSupportedException();
    }
    public override void PerformStartSigning(Image optionalbackgroundImage, ClickableArea[] clickableAreas, IBinding binding)
    {
        // Without a background, a light-gray bitmap the size of the control is used and then
        // disposed; an image supplied by the caller is not disposed here.
        bool onlyForTest = false;
        if (optionalbackgroundImage == null)
        {
            onlyForTest = true;
            optionalbackgroundImage = new Bitmap(Width, Height);
            using (Graphics g = Graphics.FromImage(optionalbackgroundImage))
            {
                g.Clear(Color.LightGray);
            }
        }
        try
        {
            Rectangle rectangle = new Rectangle(0, 0, optionalbackgroundImage.Width, optionalbackgroundImage.Height);
            PerformStartSigning(optionalbackgroundImage, rectangle, clickableAreas, binding);
        }
        finally
        {
            if (onlyForTest)
            {
                optionalbackgroundImage.Dispose();
            }
        }
    }
    /// <summary>
    /// Both timeout overloads ignore their timeout values and start signing the same way as the
    /// plain overload.
    /// </summary>
    public override void PerformStartSigningUsingTimeouts(Image optionalbackgroundImage, ClickableArea[] clickableAreas, uint idleTimeout, uint signatureTimeout, IBinding binding)
    {
        PerformStartSigning(optionalbackgroundImage, clickableAreas, binding);
    }
    public override void PerformStartSigningUsingTimeouts(Image optionalbackgroundImage, ClickableArea[] clickableAreas, uint firstSignatureTimeout, uint idleTimeout, uint signatureTimeout, IBinding binding)
    {
        PerformStartSigning(optionalbackgroundImage, clickableAreas, binding);
    }

    public void PerformStartSigning(Image image, Rectangle rect, ClickableArea[] clickableAreas, IBinding binding)
    {
        if (image == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-378122669));
        }
        // Removes any previously displayed signature before the new task starts.
        lock (this)
        {
            if (drawmObjectOnlyData != null)
            {
                drawmObjectOnlyData = null;
                RefreshSafe();
            }
        }
        acceptArea = null;
        cancelArea = null;
        // Areas are matched by exact name, and when several share a name the last one wins; both
        // areas must be found, or signing fails before anything is sent.
        if (clickableAreas != null)
        {
            foreach (ClickableArea ca in clickableAreas)
            {
                if (ca.Name.Equals(StringResolver.GetString(-378122650)))
                {
                    acceptArea = ca;
                    acceptArea.Sender = this;
                }
                if (ca.Name.Equals(StringResolver.GetString(-378122639)))
                {
                    cancelArea = ca;
                    cancelArea.Sender = this;
                }
            }
        }
        if (acceptArea == null)
        {
            throw new ApplicationException(StringResolver.GetString(-378122724));
        }
        if (cancelArea == null)
        {
            throw new ApplicationException(StringResolver.GetString(-378122703));
        }

        // A missing binding is sent as an empty string; the certificate and licence flag are read
        // again for every task.
        SignTaskDescription std = new SignTaskDescription
        {
            BindingXml = binding != null ? binding.ToXmlDocument().OuterXml : String.Empty,
            BiometricEncryptionCertificate = SdkResources.GetBiometricDataEncryptionCertificate().RawData,
            IsLicensed = SdkLicense.IsLicensed(LicensedComponent.Signature)
        };

        // The rectangle is in pixels from the image's upper left; the overload without a rectangle
        // passes the whole image.
        std.SigningAreaInPixelsFromUpperLeft = new SimpleRectangle
        {
            X = rect.X,
            Y = rect.Y,
            Width = rect.Width,
            Height = rect.Height
        };
        using (MemoryStream ms = new MemoryStream())
        {
            // The background is always sent as PNG, whatever the source image's format.
            image.Save(ms, ImageFormat.Png);
            std.SigningBackgroundImage = ms.ToArray();
        }

        lock (syncObject)
        {
            // Old captures are dropped before the loop restarts so an earlier container cannot be
            // returned for the new task.
            ClearCapturedSignatures();
            lock (transport)
            {
                // ChangeLoop opens the transport and starts a worker for this control before
                // sending; clickable becomes true only after SendSignTask succeeds.
                ChangeLoop(this);
                try
                {
                    transport.SendSignTask(std);
                    clickable = true;
                }
                catch
                {
                    // If the send fails, the new worker is stopped and the transport closed before
                    // the exception propagates.
                    FinishLoop();
                    throw;
                }
            }
        }
    }
    public override void PerformStartWaitingForConfirmation(Image backgroundImage, ClickableArea[] clickableAreas)
    {
        throw new NotSupportedException();
    }
    public override void PerformStartWaitingForConfirmationUsingTimeout(Image backgroundImage, ClickableArea[] clickableAreas, uint idleTimeout)
    {
        throw new NotSupportedException();
    }
    public override SignatureCache GetCapturedSignatures()
    {
        throw new NotSupportedException();
    }
    public override void SetCapturedSignatures(SignatureCache signatureCache)
    {
        throw new NotSupportedException();
    }
    /// <summary>
    /// Clears all captured data under syncObject; the displayed image is not touched.
    /// </summary>
    public override void ClearCapturedSignatures()
    {
        lock (syncObject)
        {
            esdc = null;
            realSize = null;
            if (biometricOnlyData != null)
            {
                biometricOnlyData.Dispose();
            }
            biometricOnlyData = null;
        }
    }

    public override string MonitorFriendlyName { get => string.Empty; }

    /// <summary>
    /// Ignores the index, pressure, quality and colour arguments and stretches the received bitmap
    /// onto a new bitmap of backgroundSize, cleared to the given colour.
    /// </summary>
    public override Bitmap RenderCapturedSignatureOnly(int zeroBasedIndexOfFile, Size backgroundSize, int vanishWidth, PressureMode pressureMode, RenderQuality renderQuality, Color objectColor, Color unusedBackgroundColor)
    {
        lock (syncObject)
        {
            if (esdc == null)
            {
                throw new ApplicationException(StringResolver.GetString(-378122512));
            }
            Bitmap ret = new Bitmap(backgroundSize.Width, backgroundSize.Height);
            using (Graphics g = Graphics.FromImage(ret))
            {
                g.Clear(unusedBackgroundColor);
                g.DrawImage(biometricOnlyData, 0, 0, backgroundSize.Width, backgroundSize.Height);
            }
            return ret;
        }
    }
    public override Bitmap RenderCapturedSignatureAsDrawnOnTheTablet(int zeroBasedIndexOfFile, Size backgroundSize, int vanishWidth, PressureMode pressureMode, RenderQuality renderQuality, Color objectColor, Color backgroundColor)
    {
        lock (syncObject)
        {
            if (esdc == null)
            {
                throw new ApplicationException(StringResolver.GetString(-378122512));
            }
            // Gives the signature's fraction of the device's physical width and height, used to
            // size it within the target.
            float ratioWidth = realSize.PhysicalSize.Width / realSize.DevicePhysicalSize.Width;
            float ratioHeight = realSize.PhysicalSize.Height / realSize.DevicePhysicalSize.Height;
            // Neither side of the intermediate bitmap is smaller than vanishWidth.
            using (Bitmap nonScaledBiometricOnlyData =
                    RenderCapturedSignatureOnly(zeroBasedIndexOfFile, new Size(
                        Math.Max((int)(backgroundSize.Width * ratioWidth), vanishWidth),
                        Math.Max((int)(backgroundSize.Height * ratioHeight), vanishWidth)),
                        vanishWidth, pressureMode, renderQuality, objectColor, backgroundColor))
            {
                Bitmap ret = new Bitmap(backgroundSize.Width, backgroundSize.Height);
                using (Graphics g = Graphics.FromImage(ret))
                {
                    g.Clear(backgroundColor);
                    // Converts the physical position to pixels, counting Y from the device's
                    // bottom edge: with device height 60, signature height 20, Y 10 and a
                    // 300-pixel target, the top is 300 * 30 / 60 = 150.
                    g.DrawImage(nonScaledBiometricOnlyData,
                        backgroundSize.Width * realSize.PhysicalPosition.X / realSize.DevicePhysicalSize.Width,
                        backgroundSize.Height * (realSize.DevicePhysicalSize.Height - realSize.PhysicalSize.Height - realSize.PhysicalPosition.Y) / realSize.DevicePhysicalSize.Height,
                        (float)nonScaledBiometricOnlyData.Width, (float)nonScaledBiometricOnlyData.Height);
                }
                return ret;
            }
        }
    }

    public override Bitmap RenderCapturedSignatureOnBackgroundImage(int zeroBasedIndexOfFile, Bitmap backgroundImage, Rectangle backgroundImageContentArea, int vanishWidth, PressureMode pressureMode, RenderQuality renderQuality, Color objectColor)
    {
        throw new NotSupportedException();
    }

    public override SignatureRealSize GetRealSizeInformationOfSignature(int zeroBasedIndexOfFile)
    {
        lock (syncObject)
        {
            if (esdc == null)
            {
                throw new ApplicationException(StringResolver.GetString(-378122512));
            }
            return realSize;
        }
    }
    /// <summary>
    /// Returns the stored container itself; like the render methods, it throws ApplicationException
    /// while no container has been received.
    /// </summary>
    public override ISignatureDataContainer GetSignature(int zeroBasedIndexOfFile)
    {
        lock (syncObject)
        {
            if (esdc == null)
            {
                throw new ApplicationException(StringResolver.GetString(-378122512));
            }
            return esdc;
        }
    }

    public override bool IsSignatureComplexEnough(int zeroBasedIndexOfFile, int minimumComplexity)
    {
        throw new NotSupportedException();
    }

    public override Rectangle GetMaximumRectangleInAreaWithCorrectAspectRatio(int desiredAspectRatio, Size constrainingSize)
    {
        throw new NotSupportedException();
    }

    public override int GetCapturedSignaturesCount()
    {
        throw new NotSupportedException();
    }

    public override int GetSignatureDurationInMilliseconds(int zeroBasedIndexOfFile)
    {
        throw new NotSupportedException();
    }

    public override int GetSignaturePacketsLength(int zeroBasedIndexOfFile)
    {
        throw new NotSupportedException();
    }

}
