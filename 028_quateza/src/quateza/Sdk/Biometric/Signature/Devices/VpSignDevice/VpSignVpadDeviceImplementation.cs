/*
 * Drives a signing pad through the native VpXyApi and feeds what it records into the event-driven
 * signing base. Opening the connection reads the API version, device strings, pressure maximum,
 * sampling rate and pad rectangles into the DeviceInformation, and creates the buffer list that
 * the start step later clears, so open has to run first. Starting a signature uploads an optional
 * background, sets the sign area, registers two native callbacks and starts a worker thread. The
 * buffer callback queues raw point buffers that the worker turns into packets relative to the sign
 * area. The event callback raises button and signature-end events, releases waits on document
 * loads and stores the bio data that FinalizeAndCheckSignature decodes into the returned
 * signature.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.VpSignDevice
{
    using quateza.Sdk.Biometric.Signature.Devices.VpSignDevice.Exceptions;
    using quateza.Sdk.Biometric.Signature.Devices.VpSignDevice.Native;
    using quateza.Sdk.Biometric.Signature.Types;
    using quateza.Sdk.Biometric.Signature.Types.Binding;
    using quateza.Sdk.Biometric.Signature.Types.Device;
    using quateza.Sdk.Biometric.Signature.Types.Signature;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;
    using quateza.Sdk.Biometric.Signature.Devices.VpSignDevice.Enumerations;

    /// <summary>
    /// Pad implementation on the event-driven base; while the pen is down every live packet carries
    /// the fixed maximum pressure, and the packets returned at the end are decoded from the pad's
    /// bio data, not taken from the live ones.
    /// </summary>
    public class VpSignVpadDeviceImplementation : DeviceImplementationEventDriven, IDeviceImplementationVPadExtension
    {

        /// <summary>
        /// Raised for button status calls from the pad and for pen hits on the three rectangles
        /// tested during confirmation.
        /// </summary>
        public delegate void ButtonClickedEventHandler(VPadButton button);
        public delegate void SignatureEndedEventHandler();


        /// <summary>
        /// The callback delegates live in fields so they stay referenced for as long as this object
        /// does while native code holds their function pointers; a delegate created only for the
        /// SetCallback call could otherwise be garbage collected.
        /// </summary>
        private VpXyApi.VPadEventCallback m_VpEventCallback;
        private VpXyApi.VPadBufferCallback m_VpBufferCallback;

        /// <summary>
        /// Last pen-down packet, used to add a zero-pressure packet at the same position when the
        /// pen lifts; null means the pen is up. Written by the worker thread and reset in
        /// DoConnectionOpen.
        /// </summary>
        private SignaturePacket m_LastSignaturePacketProcessed;
        /// <summary>
        /// Replaced by a new unsignaled event before each SetDocFile or SetImageFile call; the
        /// Status callback sets it when a document or image load completes.
        /// </summary>
        private ManualResetEvent m_DocFileReadyHandle;
        /// <summary>
        /// Queue of managed copies of native point buffers; the list object itself serves as the
        /// lock. It is null before DoConnectionOpen and after DoConnectionCloseDevice, and the
        /// buffer callback drops data while it is null.
        /// </summary>
        private List<byte[]> m_BufferList;
        private Thread m_SignaturePacketsThread;
        private bool m_NextIsDsigMode;


        /// <summary>
        /// Bio data of the current signature, guarded by m_BioDataLock; null from the start of
        /// signing until the BioDataReady status stores it.
        /// </summary>
        private byte[] m_BioData;


        private ButtonClickedEventHandler m_ButtonClicked;
        private SignatureEndedEventHandler m_SignatureEnded;

        /// <summary>
        /// Upper-left corner of the active sign area, subtracted from raw pad coordinates so
        /// packets are relative to the sign area.
        /// </summary>
        private Point m_SignAreaLocation;
        /// <summary>
        /// Read from the device in DoConnectionOpen and used as the pressure of every pen-down
        /// packet.
        /// </summary>
        private Int16 m_PressureMax;
        private readonly object m_BioDataLock;
        /// <summary>
        /// Manual-reset event: reset when signing starts, set after each bio data read attempt,
        /// waited on in DoConnectionCloseDevice.
        /// </summary>
        private readonly ManualResetEvent m_BioDataReadyEventHandle;
        /// <summary>
        /// One-shot sign area set by VPadSetNextSignatureDocMode; Rectangle.Empty selects the whole
        /// pad sign area at the origin, and each start of signing clears it again.
        /// </summary>
        private Rectangle m_DocPageSignAreaUpperLeft = Rectangle.Empty;


        public VpSignVpadDeviceImplementation(DeviceControl deviceControl)
            : base(deviceControl, false)
        {
            // m_BufferList is not created here; DoConnectionOpen creates it.
            m_VpEventCallback = new VpXyApi.VPadEventCallback(OnVpXyApiSignatureEvent);
            m_VpBufferCallback = new VpXyApi.VPadBufferCallback(OnVpXyApiBufferEvent);
            m_BioDataReadyEventHandle = new ManualResetEvent(false);
            m_BioDataLock = new object();
        }

        /// <summary>
        /// Lock-free subscription: each accessor reads the field, builds the combined or reduced
        /// delegate, and CompareExchange stores it only if the field still holds the value read; if
        /// another thread changed it in between, the loop retries with the fresh value, so
        /// concurrent adds and removes are not lost.
        /// </summary>
        public event ButtonClickedEventHandler ButtonClicked
        {
            add
            {
                ButtonClickedEventHandler oldHandler;
                ButtonClickedEventHandler newHandler;
                do
                {
                    oldHandler = m_ButtonClicked;
                    newHandler = (ButtonClickedEventHandler)Delegate.Combine(oldHandler, value);
                } while (oldHandler != System.Threading.Interlocked.
                    CompareExchange<ButtonClickedEventHandler>
                    (ref
                        m_ButtonClicked,
                        newHandler,
                        oldHandler));
            }
            // Same retry loop as add, using Delegate.Remove; removing a handler that is not
            // subscribed leaves the field unchanged.
            remove
            {
                ButtonClickedEventHandler oldHandler;
                ButtonClickedEventHandler newHandler;
                do
                {
                    oldHandler = m_ButtonClicked;
                    newHandler = (ButtonClickedEventHandler)Delegate.Remove(oldHandler, value);
                } while (oldHandler != System.Threading.Interlocked.
                    CompareExchange<ButtonClickedEventHandler>
                    (ref
                        m_ButtonClicked,
                        newHandler,
                        oldHandler));
            }
        }

        /// <summary>
        /// Same lock-free add and remove pattern as ButtonClicked, for the event raised on the
        /// SignEnd call.
        /// </summary>
        public event SignatureEndedEventHandler SignatureEnded
        {
            add
            {
                SignatureEndedEventHandler oldHandler;
                SignatureEndedEventHandler newHandler;
                do
                {
                    oldHandler = m_SignatureEnded;
                    newHandler = (SignatureEndedEventHandler)Delegate.Combine(oldHandler, value);
                } while (oldHandler != System.Threading.Interlocked.
                    CompareExchange<SignatureEndedEventHandler>
                    (ref
                        m_SignatureEnded,
                        newHandler,
                        oldHandler));
            }
            remove
            {
                SignatureEndedEventHandler oldHandler;
                SignatureEndedEventHandler newHandler;
                do
                {
                    oldHandler = m_SignatureEnded;
                    newHandler = (SignatureEndedEventHandler)Delegate.Remove(oldHandler, value);
                } while (oldHandler != System.Threading.Interlocked.
                    CompareExchange<SignatureEndedEventHandler>
                    (ref
                        m_SignatureEnded,
                        newHandler,
                        oldHandler));
            }
        }


        public override string UniqueDeviceTypeIdentifier
        {
            get { return "Vpad XyApi Device Implementation"; }
        }

        public override Boolean IsScreenDevice
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Zero is success; any other code becomes a VpSignException carrying the caller's name,
        /// which the callers take from MethodBase.GetCurrentMethod().Name.
        /// </summary>
        private static void CheckVpResult(String callingFunction, int vpResult)
        {
            if (vpResult != 0)
            {
                throw new VpSignException(callingFunction, vpResult);
            }
        }

        /// <summary>
        /// Returns the one-shot document-mode rectangle if one is set, otherwise a rectangle at the
        /// origin with the pad sign area size; for a 800x300 sign area that is (0, 0, 800, 300).
        /// </summary>
        private Rectangle GetDocPageSignAreaUpperLeft()
        {
            if (m_DocPageSignAreaUpperLeft != Rectangle.Empty)
            {
                return m_DocPageSignAreaUpperLeft;
            }
            else
            {
                var vPadUpperLeft = new Size(0, 0);
                var vPadSignAreaSize = this.VPadSignAreaSize;
                return new Rectangle(vPadUpperLeft.Width, vPadUpperLeft.Height, vPadSignAreaSize.Width, vPadSignAreaSize.Height);
            }
        }

        /// <summary>
        /// Clears the previous bio data, optionally uploads the background, configures the sign
        /// area and callbacks, then replaces the packet worker thread.
        /// </summary>
        protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage,
                                                                      UInt32 noUserInteractionTimeoutInMilliseconds,
                                                                      UInt32 signatureFinishedTimeoutInMilliseconds,
                                                                      IBinding binding,
                                                                      DeviceInformation deviceInformation)
        {
            // Resetting under the lock makes the close and finalize steps see null until this
            // signature's bio data arrives.
            lock (m_BioDataLock)
            {
                this.m_BioDataReadyEventHandle.Reset();
                this.m_BioData = null;
            }

            if (signingBackgroundImage != null)
            {
                // The background is flattened onto white as a 24-bit BMP in a temporary file for
                // the pad to load by path. The code waits at most 5000 ms for the load-complete
                // status and deletes the file in the finally block whether or not the upload
                // succeeded.
                using (var bitmap = RemoveAlphaFromBitmap(signingBackgroundImage))
                {
                    var tempFile = Path.GetTempFileName();
                    try
                    {
                        bitmap.Save(tempFile, ImageFormat.Bmp);
                        this.m_DocFileReadyHandle = new ManualResetEvent(false);
                        CheckVpResult(MethodBase.GetCurrentMethod().Name, VpXyApi.SetDocFile(tempFile));
                        this.m_DocFileReadyHandle.WaitOne((Int32)5000);
                    }
                    finally
                    {
                        File.Delete(tempFile);
                    }
                }
            }

            // configure signarea
            var signArea = GetDocPageSignAreaUpperLeft();
            // Left, Top, Right, Bottom are passed, so Rectangle(100, 50, 300, 150) is sent as 100,
            // 50, 400, 200.
            VpXyApi.SetSignArea(1,
                                signArea.Left,
                                signArea.Top,
                                signArea.Right,
                                signArea.Bottom);
            // The location feeds the coordinate offset in the worker, and clearing the one-shot
            // rectangle makes the next signature use the default area unless document mode is set
            // again.
            this.m_SignAreaLocation = signArea.Location;
            this.m_DocPageSignAreaUpperLeft = Rectangle.Empty;

            // Callbacks are registered anew on every start, with the delegates held in fields.
            CheckVpResult(MethodBase.GetCurrentMethod().Name, VpXyApi.SetCallback(this.m_VpEventCallback, this.m_VpBufferCallback, null));

            // Any worker left from an earlier start is aborted so only one thread drains the
            // queue.
            if (this.m_SignaturePacketsThread != null && this.m_SignaturePacketsThread.IsAlive)
            {
                this.m_SignaturePacketsThread.Abort();
            }

            // Buffers queued before this start are dropped so they do not reach the new signature.
            this.m_BufferList.Clear();
            // The worker polls the queue, sleeping 1 ms when it is empty, and has no exit of its
            // own. It ends only through Abort, before a new worker starts or in
            // DoConnectionCloseDevice, or with the process, since it is a background thread.
            this.m_SignaturePacketsThread = new Thread(delegate()
            {
                while (true)
                {
                    // The oldest buffer is taken under the lock and processed outside it, so the
                    // native buffer callback is not held up while packets are built.
                    byte[] oldestBuffer = null;
                    lock (this.m_BufferList)
                    {
                        if (this.m_BufferList.Count > 0)
                        {
                            oldestBuffer = this.m_BufferList[0];
                            this.m_BufferList.RemoveAt(0);
                        }
                    }

                    if (oldestBuffer == null)
                    {
                        Thread.Sleep(1);
                        continue;
                    }

                    var deviceNeedsToBeRefreshed = false;

                    var signaturePacketList = new List<SignaturePacket>();
                    // Each 8-byte record holds X at offset i and Y at offset i + 4 as 32-bit
                    // integers in machine byte order; a 24-byte buffer gives three points.
                    for (var i = 0; i < oldestBuffer.Length; i += 8)
                    {
                        var vPadX = BitConverter.ToInt32(oldestBuffer, i);
                        var vPadY = BitConverter.ToInt32(oldestBuffer, i + 4);

                        // The timestamp is taken when the worker processes the record, not when
                        // the pad sampled it.
                        var time = GetTimestampFromHighPerformanceTimer();

                        // Example: after a pen-down packet at (120, 40), a record with negative Y
                        // adds (120, 40) with pressure 0 and clears the last packet, so a second
                        // negative record in a row adds nothing.
                        if (vPadY < 0)
                        {
                            // Pen lifted
                            if (this.m_LastSignaturePacketProcessed != null)
                            {
                                signaturePacketList.Add(new SignaturePacket()
                                {
                                    X = this.m_LastSignaturePacketProcessed.X,
                                    Y = this.m_LastSignaturePacketProcessed.Y,
                                    Time = time,
                                    Pressure = 0
                                });
                                this.m_LastSignaturePacketProcessed = null;
                            }
                        }
                        else
                        {
                            // Example: raw (350, 260) with a sign area location of (100, 50)
                            // becomes packet (250, 210) at maximum pressure.
                            deviceNeedsToBeRefreshed = true;
                            // Signature ongoing
                            this.m_LastSignaturePacketProcessed = new SignaturePacket()
                                {
                                    X = vPadX - this.m_SignAreaLocation.X,
                                    Y = vPadY - this.m_SignAreaLocation.Y,
                                    Time = time,
                                    Pressure = this.m_PressureMax,
                                };
                            signaturePacketList.Add(this.m_LastSignaturePacketProcessed);
                        }
                    }

                    ClickableArea clickableArea;
                    // The list is passed even when empty, which happens when a buffer holds only
                    // pen lifts.
                    AddSignaturePacketsEventDriven(signaturePacketList,
                                                   out clickableArea);

                    // The device control is refreshed only when the buffer contained at least one
                    // pen-down point.
                    if (deviceNeedsToBeRefreshed)
                    {
                        RefreshDeviceControl(true);
                    }
                }
            });
            this.m_SignaturePacketsThread.IsBackground = true;
            this.m_SignaturePacketsThread.Start();
        }

        /// <summary>
        /// Order matters: the worker is stopped and the buffer list dropped first, so later native
        /// buffers are discarded. If signing is still in progress, StopSigning is requested only
        /// when no bio data is stored yet; the code then waits up to 5000 ms and throws if the data
        /// never arrived or could not be read.
        /// </summary>
        protected override void DoConnectionCloseDevice()
        {
            if (this.m_SignaturePacketsThread != null)
            {
                if (this.m_SignaturePacketsThread.IsAlive)
                {
                    this.m_SignaturePacketsThread.Abort();
                }

                this.m_SignaturePacketsThread = null;
            }

            if (this.m_BufferList != null)
            {
                this.m_BufferList.Clear();
                this.m_BufferList = null;
            }

            if (this.State == States.PerformingSigning)
            {
                lock (this.m_BioDataLock)
                {
                    if (this.m_BioData == null)
                    {
                        VpXyApi.StopSigning();
                    }
                }

                // The wait happens outside the lock because the BioDataReady handler needs the
                // same lock to store the data.
                if (this.m_BioDataReadyEventHandle.WaitOne(5000) == false)
                {
                    throw new ApplicationException("No bio-data received after 5000ms. ");
                }

                lock (this.m_BioDataLock)
                {
                    if (this.m_BioData == null)
                    {
                        throw new ApplicationException("Stop signing was not successfull. ");
                    }
                }
            }
        }

        /// <summary>
        /// Fills DeviceInformation from the device, caches pressure and pad sizes, and creates the
        /// packet buffer list.
        /// </summary>
        protected override void DoConnectionOpen(DeviceInformation deviceInformation,
                                                 out Size expectedImageSize)
        {
            this.m_LastSignaturePacketProcessed = null;

            // Get the API version Number
            var apiNumber = 0;
            CheckVpResult(MethodBase.GetCurrentMethod().Name, VpXyApi.GetApiVersion(ref apiNumber));
            // An API version below 6 is rejected before any other device query.
            if (apiNumber < 6)
            {
                // The API is to old to support all the functions we need
                throw new ApplicationException(String.Format("This version of the API does not support the needed features,"
                                                             + "minimum version {0} needed, but only version {1} present.",
                                                             6,
                                                             apiNumber));
            }

            // Readout the device and firmware version as string
            string deviceType;
            // Each info string is read into its own 512-byte COM task buffer, converted as a
            // null-terminated ANSI string, and freed in finally even when CheckVpResult throws.
            var stringBuffer1 = Marshal.AllocCoTaskMem(512);
            try
            {
                CheckVpResult(MethodBase.GetCurrentMethod().Name, VpXyApi.GetInfoString(23, stringBuffer1, 512));
                deviceType = Marshal.PtrToStringAnsi(stringBuffer1);
            }
            finally
            {
                Marshal.FreeCoTaskMem(stringBuffer1);
            }

            string deviceDeviceVersion;
            var stringBuffer2 = Marshal.AllocCoTaskMem(512);
            try
            {
                CheckVpResult(MethodBase.GetCurrentMethod().Name, VpXyApi.GetInfoString(22, stringBuffer2, 512));
                deviceDeviceVersion = Marshal.PtrToStringAnsi(stringBuffer2);
            }
            finally
            {
                Marshal.FreeCoTaskMem(stringBuffer2);
            }

            // Name is formatted as "type (version)" from the first two strings.
            deviceInformation.General.Name = String.Format("{0} ({1})",
                                                   deviceType,
                                                   deviceDeviceVersion);

            var stringBuffer3 = Marshal.AllocCoTaskMem(512);
            string devceIdentifier;
            try
            {
                CheckVpResult(MethodBase.GetCurrentMethod().Name, VpXyApi.GetInfoString(29, stringBuffer3, 512));
                devceIdentifier = Marshal.PtrToStringAnsi(stringBuffer3);
            }
            finally
            {
                Marshal.FreeCoTaskMem(stringBuffer3);
            }
            deviceInformation.General.DeviceIdentifier = devceIdentifier;

            var stringBuffer4 = Marshal.AllocCoTaskMem(512);
            string nativeFirmwareVersion;
            try
            {
                CheckVpResult(MethodBase.GetCurrentMethod().Name, VpXyApi.GetInfoString(32, stringBuffer4, 512));
                nativeFirmwareVersion = Marshal.PtrToStringAnsi(stringBuffer4);
            }
            finally
            {
                Marshal.FreeCoTaskMem(stringBuffer4);
            }

            // Index {1} comes first, so firmware "1.2" with API 7 gives "1.2 (API v7)".
            deviceInformation.General.DeviceVersion = String.Format("{1} (API v{0})",
                                                            apiNumber,
                                                            nativeFirmwareVersion);

            // Get the max pressure
            int pressureMax = 0;
            CheckVpResult(MethodBase.GetCurrentMethod().Name, VpXyApi.GetInfoInt(24, ref pressureMax));
            this.m_PressureMax = (Int16)pressureMax;
            deviceInformation.Pressure.Maximum = this.m_PressureMax;
            deviceInformation.Pressure.Supported = true;
            deviceInformation.Pressure.AirmovesSupported = false;
            deviceInformation.Pressure.Minimum = 0;

            // we want a fixed sampling rate
            deviceInformation.Time.Supported = true;
            deviceInformation.Time.FixedSamplingRate = true;
            deviceInformation.Time.TimeSupportDuringAirmoves = true;
            int samplingRate = 0;
            CheckVpResult(MethodBase.GetCurrentMethod().Name, VpXyApi.GetInfoInt(26, ref samplingRate));
            deviceInformation.Time.SamplingRatePointsPerSecond = (Int16)samplingRate;

            // VPad Sign area size
            int x1 = 0, x2 = 0, y1 = 0, y2 = 0;
            // The arguments come back as x1, x2, y1, y2, and the size is (x2 - x1, y2 - y1); x1 =
            // 0, x2 = 800, y1 = 0, y2 = 300 gives 800x300. The screen query below reuses and
            // overwrites the same variables.
            VpXyApi.GetInfoRect(31, ref x1, ref x2, ref y1, ref y2);
            this.VPadSignAreaSize = new Size(x2 - x1, y2 - y1);

            // VPad screen size
            VpXyApi.GetInfoRect(30, ref x1, ref x2, ref y1, ref y2);
            this.VPadScreenSize = new Size(x2 - x1, y2 - y1);

            // distance between device origin (top/left corner of the vPad)
            // and the top/left corner of the sign area
            var docPageSignAreaUpperLeft = GetDocPageSignAreaUpperLeft();
            deviceInformation.SignatureArea.Location = new Point(0, 0);
            deviceInformation.SignatureArea.Size = docPageSignAreaUpperLeft.Size;
            this.m_SignAreaLocation = docPageSignAreaUpperLeft.Location;

            // what is the physical resolution of the drawing area
            deviceInformation.PhysicalSizeMetricUnit = Utilities.Conversion.MetricUnits.Pixels;
            deviceInformation.PhysicalSizeInMetricUnit = docPageSignAreaUpperLeft.Size;
            // The expected image size is always the full pad sign area, independent of any
            // document-mode rectangle.
            expectedImageSize = this.VPadSignAreaSize;
            // new buffer list for sign packets
            this.m_BufferList = new List<byte[]>();
        }

        /// <summary>
        /// Copies the native buffer into a managed array before queuing, so the worker reads only
        /// managed memory. The list field is read once into a local so a concurrent close that sets
        /// it to null cannot make the lock or Add run on null.
        /// </summary>
        private void OnVpXyApiBufferEvent(System.IntPtr bufferPointer, int bufferSize)
        {
            var buffer = new Byte[bufferSize];
            Marshal.Copy(bufferPointer, buffer, 0, bufferSize);
            var bufferList = this.m_BufferList;
            if (bufferList == null)
            {
                return;
            }
            lock (bufferList)
            {
                bufferList.Add(buffer);
            }
        }


        /// <summary>
        /// Dispatches native notifications by call number: buttons, pen location hit tests,
        /// signature end, retry and status values; anything unrecognized is reported as a device
        /// communication error.
        /// </summary>
        private void OnVpXyApiSignatureEvent(Int32 callNo,
                                             Int32 callVal1,
                                             Int32 callVal2)
        {

            switch ((VPadCall)callNo)
            {
                case VPadCall.ButStat:
                    var button = (VPadButton)callVal1;
                    if (this.m_ButtonClicked != null)
                    {
                        this.m_ButtonClicked(button);
                    }
                    break;
                case VPadCall.PenLoc:
                    // Only during confirmation; Y is shifted by the sign area height, and X is
                    // tested against three inclusive ranges sharing Y 134..215. Example: pen at X
                    // 370 and Y of sign height plus 150 gives callVal2 150 and raises Accept.
                    if (this.State == States.PerformingConfirmation)
                    {
                        // Check if pen is inside any button of white bar at the bottom
                        callVal2 -= this.VPadSignAreaSize.Height;
                        if (callVal1 >= 159 && callVal1 <= 224 &&
                            callVal2 >= 134 && callVal2 <= 215)
                        {
                            if (this.m_ButtonClicked != null)
                            {
                                this.m_ButtonClicked(VPadButton.PgUp);
                            }
                        }
                        else if (callVal1 >= 535 && callVal1 <= 600 &&
                            callVal2 >= 134 && callVal2 <= 215)
                        {
                            if (this.m_ButtonClicked != null)
                            {
                                this.m_ButtonClicked(VPadButton.PgDown);
                            }
                        }
                        else if (callVal1 >= 340 && callVal1 <= 405 &&
                            callVal2 >= 134 && callVal2 <= 215)
                        {
                            if (this.m_ButtonClicked != null)
                            {
                                this.m_ButtonClicked(VPadButton.Accept);
                            }
                        }
                    }
                    break;
                case VPadCall.SignEnd:
                    if (this.m_SignatureEnded != null)
                    {
                        this.m_SignatureEnded();
                    }
                    break;
                // A retry on the pad discards the packets the base has collected so far for this
                // signature.
                case VPadCall.SignRetry:
                    // Clear all signature packets
                    ClearSignaturePackets();
                    break;
                case VPadCall.Status:
                    var status = (VPadStat)callVal1;
                    switch (status)
                    {
                        case VPadStat.Ads:
                        case VPadStat.Busy:
                        case VPadStat.Connected:
                            // ignore
                            break;
                        // Both load-complete statuses release the wait in the start and
                        // show-information steps.
                        case VPadStat.DocLoadComplete:
                        case VPadStat.ImageLoadComplete:
                            this.m_DocFileReadyHandle.Set();
                            break;
                        // callVal2 is included in the message as additional detail.
                        case VPadStat.GenError:
                            OnDeviceCommunicationError(new ApplicationException(String.Format("An unknown error occurred (maybe wrong or missing sign area at the doc page)({0}).",
                                                               callVal2)));
                            break;
                        case VPadStat.NotConnected:
                            OnDeviceCommunicationError(new ApplicationException(String.Format("Can not connect to pen due to general failure (({0}).",
                                                               callVal2)));
                            break;
                        case VPadStat.BioDataReady:
                            // The bio data is stored under the lock and the event is set only
                            // after it. A thread woken by the event therefore finds m_BioData
                            // filled unless reading it failed.
                            ApplicationException bioDataError = null;
                            lock (this.m_BioDataLock)
                            {
                                try
                                {
                                    this.m_BioData = GetBioData();
                                }
                                catch (ApplicationException ex)
                                {
                                    bioDataError = ex;
                                }
                            }
                            this.m_BioDataReadyEventHandle.Set();
                            if (bioDataError != null)
                            {
                                OnDeviceCommunicationError(bioDataError);
                            }
                            break;
                        default:
                            OnDeviceCommunicationError(new ApplicationException(String.Format("Unknown status {0}, additional detail {1}",
                                                               callVal1,
                                                               callVal2)));
                            break;
                    }
                    break;
                default:
                    OnDeviceCommunicationError(new ApplicationException(String.Format("Unknown call number {0}",
                                                       (VPadCall)callNo)));
                    break;
            }
        }

        /// <summary>
        /// Two calls: the first, with a null pointer and size 0, returns the data length; a length
        /// of 0 or less throws. The second fills unmanaged memory of that length, which is copied
        /// to a managed array and freed.
        /// </summary>
        private Byte[] GetBioData()
        {
            var iBioDataLen = VpXyApi.GetBioData(IntPtr.Zero, 0); // query data length
            if (iBioDataLen <= 0)
            {
                throw new ApplicationException(String.Format("GetBioData failed with code: {0}",
                                                   iBioDataLen));
            }
            var bioDataPointer = Marshal.AllocHGlobal(iBioDataLen);
            VpXyApi.GetBioData(bioDataPointer, iBioDataLen);
            var destinationByteArray = new Byte[iBioDataLen];
            Marshal.Copy(bioDataPointer, destinationByteArray, 0, iBioDataLen);
            Marshal.FreeHGlobal(bioDataPointer);
            return destinationByteArray;
        }

        /// <summary>
        /// Builds the result on a copy of the device information, with physical size converted from
        /// millimetres to PDF points and the signature area computed from the device's reported
        /// dimensions and resolution value.
        /// </summary>
        protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation,
                                                                               SignaturePacket[] signaturePackets,
                                                                               IBinding binding)
        {
            // Clone the original device information, so we do not manipulate it
            var deviceInformationWithMetricUnits = new DeviceInformation(deviceInformation);

            // now we set the conversion for the parameters we get from API
            int heightInMM = 0;
            int widthInMM = 0;
            int resolutionHeightInDPMM = 0;
            int origineXInMM = 0;
            int origineYInMM = 0;
            CheckVpResult(MethodBase.GetCurrentMethod().Name, VpXyApi.GetInfoInt(39, ref heightInMM));
            CheckVpResult(MethodBase.GetCurrentMethod().Name, VpXyApi.GetInfoInt(40, ref widthInMM));
            CheckVpResult(MethodBase.GetCurrentMethod().Name, VpXyApi.GetInfoInt(38, ref resolutionHeightInDPMM));
            CheckVpResult(MethodBase.GetCurrentMethod().Name, VpXyApi.GetInfoInt(36, ref origineXInMM));
            CheckVpResult(MethodBase.GetCurrentMethod().Name, VpXyApi.GetInfoInt(37, ref origineYInMM));

            deviceInformationWithMetricUnits.PhysicalSizeMetricUnit = Utilities.Conversion.MetricUnits.Points;
            deviceInformationWithMetricUnits.PhysicalSizeInMetricUnit = new Size((Int32)Utilities.Conversion.MetricConversion.ToPdfUnits(widthInMM,
                                                                                                                                         Utilities.Conversion.MetricUnits.Millimeters),
                                                                                  (Int32)Utilities.Conversion.MetricConversion.ToPdfUnits(heightInMM,
                                                                                                                                          Utilities.Conversion.MetricUnits.Millimeters));
            // Each side is MmToInch of the millimetre value times the resolution value, truncated
            // to int; if MmToInch gives 10 and the resolution value is 100, the side is 1000.
            deviceInformationWithMetricUnits.SignatureArea  = new Types.Device.SignatureArea(new Point(0, 0),
                                                                                             new Size((Int32)((Utilities.Conversion.MetricConversion.MmToInch(widthInMM)) * resolutionHeightInDPMM),
                                                                                                    (Int32)((Utilities.Conversion.MetricConversion.MmToInch(heightInMM)) * resolutionHeightInDPMM)));

            Byte[] bioData;
            // The bio data is taken under the lock; without it the signature cannot be produced
            // and the call throws.
            lock (this.m_BioDataLock)
            {
                if (this.m_BioData == null)
                {
                    throw new ApplicationException("Stop signing was not successfull. ");
                }
                bioData = this.m_BioData;
            }

            // The returned packets are decoded from the bio data and scaled to the signature area
            // computed above.
            var convertedSignaturePackets = VpSignConverter.DecodePackets(bioData,
                                                                          deviceInformationWithMetricUnits.SignatureArea.Size.Width,
                                                                          deviceInformationWithMetricUnits.SignatureArea.Size.Height);
            var signatureDataContainer = new SignatureDataContainer();
            signatureDataContainer.DeviceInformation = deviceInformationWithMetricUnits;
            signatureDataContainer.SignaturePackets = convertedSignaturePackets;
            signatureDataContainer.Binding = binding;

            // done, return with it
            return signatureDataContainer;

        }

        /// <summary>
        /// When signing is in progress, a white image of the sign area size is sent through
        /// DoPerformShowInformation to blank the pad.
        /// </summary>
        protected override void DoPerformCancel()
        {
            // We need to clear the signature area on the pad
            if (this.State == States.PerformingSigning)
            {
                var subPageSize = this.VPadSignAreaSize;
                var clearedSignArea = new Bitmap(subPageSize.Width, subPageSize.Height);
                using (var g = Graphics.FromImage(clearedSignArea))
                {
                    g.Clear(Color.White);
                }
                DoPerformShowInformation(clearedSignArea);
            }
        }

        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
        {
            throw new NotSupportedException();
        }

        protected override void DoPerformReset()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Draws the image onto a white 24-bit canvas, so transparent pixels become white; the
        /// caller owns and disposes the returned bitmap.
        /// </summary>
        public Bitmap RemoveAlphaFromBitmap(Image image)
        {
            var bmp = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.DrawImage(image, 0, 0, image.Width, image.Height);
            }
            return bmp;
        }

        /// <summary>
        /// The combined image file is loaded through SetImageFile with a new load event, the call
        /// waits at most 5000 ms, and the file is deleted in finally even if the upload throws.
        /// </summary>
        protected override void DoPerformShowInformation(Image informationImage)
        {
            var informationImagePath = VpXyApi.GetPathToCombinedImageForDocSigning(informationImage, this.m_NextIsDsigMode);
            try
            {
                this.m_DocFileReadyHandle = new ManualResetEvent(false);
                CheckVpResult(MethodBase.GetCurrentMethod().Name, VpXyApi.SetImageFile(informationImagePath));
                this.m_DocFileReadyHandle.WaitOne((Int32)5000);
                return;
            }
            finally
            {
                File.Delete(informationImagePath);
            }
        }

        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, UInt32 noUserInteractionTimeoutInMilliseconds)
        {
            throw new NotSupportedException();            
        }


        /// <summary>
        /// Set only in DoConnectionOpen; Size.Empty before that, which VPadSetNextSignatureDocMode
        /// uses to tell that device information has not been read yet.
        /// </summary>
        private Size m_VPadScreenSize;
        public Size VPadScreenSize
        {
            get { return this.m_VPadScreenSize; }
            private set { this.m_VPadScreenSize = value; }
        }

        private Size m_VPadSignAreaSize;
        public Size VPadSignAreaSize
        {
            get { return this.m_VPadSignAreaSize; }
            private set { this.m_VPadSignAreaSize = value; }
        }

        /// <summary>
        /// Clears the one-shot rectangle so the next signature uses the default area; lock(this)
        /// orders it with VPadSetNextSignatureDocMode, and both log their entry and exit through
        /// Error.
        /// </summary>
        public void VPadSetNextSignatureDefaultMode()
        {
            lock (this)
            {
                Error("VPadSetNextSignatureDefaultMode", "correct entrance");
                m_DocPageSignAreaUpperLeft = Rectangle.Empty;
                Error("VPadSetNextSignatureDefaultMode", "correct exit");
            }
        }
        /// <summary>
        /// Validates a rectangle in pad sign area pixels and stores it for the next start of
        /// signing only. With a sign area of 800x300, (100, 50, 300, 150) passes with Right 400 and
        /// Bottom 200, while (600, 50, 300, 150) is rejected because Right is 900.
        /// </summary>
        public void VPadSetNextSignatureDocMode(Rectangle docPageSignAreaInPixelsUpperLeft)
        {
            lock (this)
            {
                Error("VPadSetNextSignatureDocMode", "correct entrance");
                try
                {
                    // Cleared first, so a rectangle that fails validation leaves default mode
                    // selected instead of an earlier document rectangle.
                    this.m_DocPageSignAreaUpperLeft = Rectangle.Empty;
                    if (VPadSignAreaSize == Size.Empty)
                    {
                        // Called when the sign area size is still unknown, because the bounds
                        // checks below compare against it.
                        PerformGetDeviceInformation();
                    }

                    if (docPageSignAreaInPixelsUpperLeft == Rectangle.Empty)
                    {
                        throw new ArgumentException("The Dimensions need to be set for Docs information. ",
                                                    "DefaultDocInformation");
                    }

                    if (docPageSignAreaInPixelsUpperLeft.Top < 0 ||
                        docPageSignAreaInPixelsUpperLeft.Top > this.VPadSignAreaSize.Height ||
                        docPageSignAreaInPixelsUpperLeft.Bottom < 0 ||
                        docPageSignAreaInPixelsUpperLeft.Bottom > this.VPadSignAreaSize.Height ||
                        docPageSignAreaInPixelsUpperLeft.Left < 0 ||
                        docPageSignAreaInPixelsUpperLeft.Left > this.VPadSignAreaSize.Width ||
                        docPageSignAreaInPixelsUpperLeft.Right < 0 ||
                        docPageSignAreaInPixelsUpperLeft.Right > this.VPadSignAreaSize.Width ||
                        docPageSignAreaInPixelsUpperLeft.Width <= 0 ||
                        docPageSignAreaInPixelsUpperLeft.Height <= 0)
                    {
                        throw new ArgumentException("The configured setting for Doc-Information doesn't fit to VPad-Setup. ",
                                                    "DefaultDocInformation");
                    }
                    if (docPageSignAreaInPixelsUpperLeft.Width > VPadSignAreaSize.Width ||
                        docPageSignAreaInPixelsUpperLeft.Height > VPadSignAreaSize.Height)
                    {
                        throw new ArgumentException("The configured setting for Doc-Information doesn't fit into signarea size. ",
                                                    "DefaultDocInformation");
                    }
                    this.m_DocPageSignAreaUpperLeft = docPageSignAreaInPixelsUpperLeft;
                    Error("VPadSetNextSignatureDocMode", "correct exit");
                }
                catch (Exception ex)
                {
                    // Any failure is logged with its full text and rethrown with throw, which
                    // keeps the original stack trace.
                    Error("VPadSetNextSignatureDocMode", ex.ToString());
                    throw;
                }
            }
        }
    }
}
