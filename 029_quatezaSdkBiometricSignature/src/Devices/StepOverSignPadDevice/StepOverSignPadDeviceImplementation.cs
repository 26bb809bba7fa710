/*
 * Drives a StepOver signature pad over a HID connection: it opens and checks the device, sets pad
 * modes, sends run-length-encoded page images, reads raw signature packets and turns them into
 * pixel ticks, and checks their timestamps when the signature is finalized. Document signing is
 * set up in advance by StepOverSetNextSignatureDocMode and used once by the signing-start hook,
 * which then clears the flag. Document viewing must run as Begin, LoadChunk and End;
 * mbLastPacketPerformed enforces that order. End starts a button-polling worker thread whose
 * finish hooks close the connection and raise the page-button event. Public calls lock this
 * instance; the worker hooks lock it for closing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Text;
using quateza.Sdk.ImageProcessing.Licensing.Tools;
using quateza.Sdk.Licensing;
using quateza.Sdk.Licensing.Components;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.ImageProcessing;
using quateza.Sdk.Utilities.Native.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Rendering.StepOver;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice
{
    /// <summary>
    /// The implementation class to all StepOver-devices, that provide the most functions and 
    /// provides access to the implemented StepOver extension <see cref="IDeviceImplementationStepOverExtension"/>.
    /// </summary>
    public class StepOverSignPadDeviceImplementation : DeviceImplementationThreadDriven, IDeviceImplementationStepOverExtension
    {
        #region member variables

        /// <summary>
        /// The low-level command interface to the StepOver SignPad series of devices.
        /// </summary>
        readonly StepOverSignPadDeviceInterface manInterface;

        /// <summary>
        /// The type of this device implementation.
        /// </summary>
        readonly StepOverSignPadDeviceType manDeviceType;

        /// <summary>
        /// The StepOver device's descriptor class.
        /// </summary>
        readonly StepOverSignPadDescriptor manDeviceDescriptor;

        /// <summary>
        /// Thread for monitoring the pad buttons.
        /// </summary>
        readonly WorkerThread manButtonsMonitorThread;

        /// <summary>
        /// Raw signature data buffer.
        /// </summary>
        List<byte> manRawDataFullSignature;

        /// <summary>
        /// The last array of signature data, wich has been retrieved from the device.
        /// </summary>
        byte[] manLastSignatureData;

        /// <summary>
        /// Stores a button click in threadstart.
        /// </summary>
        StepOverButtons meUserPressedButton;

        /// <summary>
        /// Stores a document hash for later transmitting to the SignPad hard-ware.
        /// </summary>
        byte[] manThreadStartSetHash;

        /// <summary>
        /// The document page to show in doc-sign-mode.
        /// </summary>
        Image manImageToShow;

        /// <summary>
        /// Sign area on the document page in pixels, checked against page and screen bounds; it
        /// becomes the pad draw area and is scaled to points when the connection opens.
        /// </summary>
        Rectangle msDocumentSignArea;

        /// <summary>
        /// Text for the doc view line while a document is signed; null is replaced by an empty
        /// string when sent.
        /// </summary>
        string msDocumentText;

        /// <summary>
        /// Set only after every doc-mode check passes; the signing-start hook copies it into a
        /// local flag and clears it, so each doc-mode setup serves one signing.
        /// </summary>
        bool mbIsDocumentSigning;

        /// <summary>
        /// True while the last stored 17-byte record was all-zero, so a run of idle records is
        /// stored only once in the raw signature buffer.
        /// </summary>
        bool mbIsUserDefinedScreen;

        /// <summary>
        /// Page number from the last StepOverViewDocPageBegin, reported with the page button event
        /// when the monitor thread finishes.
        /// </summary>
        int miCurrentPageNumber;

        /// <summary>
        /// PadMode
        /// </summary>
        PadModes mePadMode;

        /// <summary>
        /// Set, when the user pressed a pad button while the buttons were monitored.
        /// </summary>
        bool mbResetPadMode;


        /// <summary>
        /// Array of all signign x-slots (ux) containing signature y-slots (uy).
        /// </summary>
        Dictionary<int, Dictionary<int, int>> mdicUsedSignatureAreaX_Y;

        /// <summary>
        /// When true, closing the connection after a Signature or DocSign mode with collected data
        /// waits for the confirm dialog before resetting the pad.
        /// </summary>
        bool mbShowSigningConfirmation;

        /// <summary>
        /// Offset of the sign area in points, reset to the origin on each open; in doc mode X is
        /// measured from the left edge and Y from the screen bottom to the sign area's bottom.
        /// </summary>
        Point manUpperLeftSignArea;

        /// <summary>
        /// Seconds that AuxFunction waits for the confirm button; zero or less means it polls until
        /// a button is pressed.
        /// </summary>
        int miTimeoutForConfirmButton;

        /// <summary>
        /// Length of the RLE image data to be sent to the device.
        /// </summary>
        int miRleDataLength;

        /// <summary>
        /// Backing field of StepOverDisplayRotateButton, passed to SetDisplayRotateButton before
        /// doc view and signing.
        /// </summary>
        bool mbRenderTicksToConfirmationScreen;

        /// <summary>
        /// Sent as byte 1 or 0 with the DocView mode switch in StepOverViewDocPageEnd.
        /// </summary>
        bool mbEnableSigningAfterViewing;

        /// <summary>
        /// Recreated at each signing start and filled in three stages: device data at start,
        /// rendering size during packet reads, ticks and raw records in FinalizeAndCheckSignature,
        /// which returns it.
        /// </summary>
        StepOverSignatureDataContainer manLastStepOverSignatureDataContainer;

        /// <summary>
        /// Order gate for the doc view transfer: set by Begin, cleared by End in all cases, by a
        /// failed chunk and by opening or closing the connection, so Chunk and End fail without a
        /// fresh Begin.
        /// </summary>
        bool mbLastPacketPerformed;

        /// <summary>
        /// Backing field of StepOverDisplaySandwatch; GetSandwatchState inverts it into the byte
        /// sent with configuration mode.
        /// </summary>
        bool mbDisplaySandwatch;

        /// <summary>
        /// Used as feedback from the virtual connection, whether a closed doc view connection left the device idle.
        /// </summary>
        bool usedClosedConnectionWasSuccessfull;

        /// <summary>
        /// Cancel at construction and at signing start; DoConnectionCloseDevice sets Ok once it can
        /// read the pad mode and may replace it with the confirm dialog result.
        /// </summary>
        UserClicked manLastUserClicked;
        #endregion

        #region delegates for updates, status, signaturefinished
        /// <summary>
        /// Backing delegate of StepOverPageButtonClicked, changed only through the lock-free
        /// accessors below and read once per raise.
        /// </summary>
        StepOverPageButtonClickedEventHandler event_StepOverPageButtonClicked;

        #endregion




        #region properties

        /// <summary>
        /// See <see href="IDevice.UniqueDeviceTypeIdentifier"/>.
        /// </summary>
        public override string UniqueDeviceTypeIdentifier
        {
            get { return manInterface.GetUniqueDeviceTypeName(); }
        }

        public override bool IsScreenDevice
        {
            get { return false; }
        }

        /// <summary>
        /// See <see href="IDevice.FriendlyName"/>.
        /// </summary>
        public override string FriendlyName
        {
            get
            {
                return manInterface.GetFriendlyTypeName();
            }
        }

        /// <summary>
        /// See <see href="IDeviceImplementationStepOverExtension.StepOverDisplaySandwatch"/>.
        /// </summary>
        public bool StepOverDisplaySandwatch
        {
            get { return mbDisplaySandwatch; }

            set { mbDisplaySandwatch = value; }
        }

        /// <summary>
        /// See <see href="IDeviceImplementationStepOverExtension.StepOverDisplayRotateButton"/>.
        /// </summary>
        public bool StepOverDisplayRotateButton
        {
            get { return mbRenderTicksToConfirmationScreen; }

            set { mbRenderTicksToConfirmationScreen = value; }
        }
        /// <summary>
        /// See <see href="IDeviceImplementationStepOverExtension.StepOverLastSignConfirmDialogResult"/>.
        /// </summary>
        public UserClicked StepOverLastSignConfirmDialogResult
        {
            get { return manLastUserClicked; }
        }

        #region private methods
        private void StepOverSetLastUserClicked(UserClicked e)
        {
            manLastUserClicked = e;
        }
        #endregion

        #region events

        /// <summary>
        /// See <see href="IDeviceImplementationStepOverExtension.StepOverPageButtonClicked"/>.
        /// </summary>
        public event StepOverPageButtonClickedEventHandler StepOverPageButtonClicked
        {
            // Lock-free add: combine with the current list and swap it in with CompareExchange
            // only if no other thread changed the field meanwhile; otherwise retry with the newer
            // list, so no concurrent subscription is lost.
            add
            {
                StepOverPageButtonClickedEventHandler oldEventHandler;
                StepOverPageButtonClickedEventHandler assumedValueOfOldEventHandler = event_StepOverPageButtonClicked;

                do
                {
                    oldEventHandler = assumedValueOfOldEventHandler;
                    StepOverPageButtonClickedEventHandler newEventHandler =
                        (StepOverPageButtonClickedEventHandler)Delegate.Combine(oldEventHandler, value);
                    assumedValueOfOldEventHandler =
                        System.Threading.Interlocked.CompareExchange(ref event_StepOverPageButtonClicked, newEventHandler,
                                                                     oldEventHandler);
                } while (assumedValueOfOldEventHandler != oldEventHandler);
            }
            // Same retry loop with Delegate.Remove; removing a handler that is not subscribed
            // leaves the list as it was.
            remove
            {
                StepOverPageButtonClickedEventHandler oldEventHandler;
                StepOverPageButtonClickedEventHandler assumedValueOfOldEventHandler = event_StepOverPageButtonClicked;

                do
                {
                    oldEventHandler = assumedValueOfOldEventHandler;
                    StepOverPageButtonClickedEventHandler newEventHandler =
                        (StepOverPageButtonClickedEventHandler)Delegate.Remove(oldEventHandler, value);
                    assumedValueOfOldEventHandler =
                        System.Threading.Interlocked.CompareExchange(ref event_StepOverPageButtonClicked, newEventHandler,
                                                                     oldEventHandler);
                } while (assumedValueOfOldEventHandler != oldEventHandler);
            }
        }


        #endregion


        #endregion

        #region constructors
        /// <summary>
        /// Constructor of the StepOverSignPadDevice-class, initializes with all default values.
        /// </summary>
        /// <param name="deviceControl">The device control from within the unified device control wrapper.</param>
        /// <param name="deviceType">The device type of this instance as an enum constant.</param>
        public StepOverSignPadDeviceImplementation(DeviceControl deviceControl, StepOverSignPadDeviceType deviceType)
            : base(deviceControl, new quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types.StepOverSignPadDescriptor(deviceType).ScreenSize, true)
        {
            //store device type
            manDeviceType = deviceType;
            //create update descriptor
            manDeviceDescriptor = new quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types.StepOverSignPadDescriptor(manDeviceType);

            // A base-constructor argument cannot use instance fields, so the screen size came from
            // a separate descriptor; the interface is built here for the same device type.
            manInterface = new StepOverSignPadDeviceInterface(manDeviceType);

            // Default pad mode until a signing start picks Signature or DocSign; StepOverSignHash
            // reuses whichever was set last.
            mePadMode = PadModes.Signature;

            // Defaults: sandwatch shown (GetSandwatchState sends 0) and rotate button shown.
            StepOverDisplaySandwatch = true;
            StepOverDisplayRotateButton = true;

            //as long as nothing is done ignore the user input for configuration.
            StepOverSetLastUserClicked(UserClicked.Cancel);

            // Worker hooks: the pre-routine clears the stored button, ButtonsCheckLoop polls, the
            // inside-cancel hook closes the connection and raises the page event, and the error
            // hook closes and reports the exception.
            manButtonsMonitorThread =
                new WorkerThread
                {
                    LoopMethod = ButtonsCheckLoop,
                    BeforeThreadStart = StartWorkerThreadPreRoutine,
                    AfterCancelFromInside = StartWorkerThreadAfterCancelInsidePartRoutine,
                    AfterCancelFromError = StartWorkerThreadAfterCancelInsidePartErrorRoutine
                };
        }
        #endregion





        /// <summary>
        /// This function resets the next signature to the default mode.
        /// It is public to make it possible to set the mode independently from a signing operation.
        /// </summary>
        public void StepOverSetNextSignatureDefaultMode()
        {
            // All public operations lock this instance, and the worker thread hooks take the same
            // lock before closing the connection, so pad commands from both sides do not
            // interleave.
            lock (this)
            {
                TraceMethod("StepOverSetNextSignatureDefaultMode", "start");
                // Only the flag is cleared; a stored page and area stay but are ignored, because
                // the signing start needs the flag.
                mbIsDocumentSigning = false;
                TraceMethod("StepOverSetNextSignatureDefaultMode", "end");
            }
        }

        /// <summary>
        /// This method sets all necesarry informations for doc-sign-mode, which is the extended
        /// feature set of these devices... in this mode you are able to define each individual
        /// pixel to be black/white in the display.
        /// </summary>
        /// <param name="docPage"></param>
        /// <param name="docPageSignAreaInPixelsUpperLeft"></param>
        /// <param name="text"></param>
        public void StepOverSetNextSignatureDocMode(Bitmap docPage, Rectangle docPageSignAreaInPixelsUpperLeft, string text)
        {
            lock (this)
            {
                TraceMethod("StepOverSetNextSignatureDocMode", "start");

                try
                {
                    // Checked before any state changes, so an unsupported device keeps its
                    // previous doc-mode setup.
                    if (!manDeviceDescriptor.IsExtendedFeatureSetDevice)
                        throw new NotSupportedException(
                            string.Format(@"Sorry, but the device {0} does not provide extended features as a custom sign area.",
                                          manDeviceType));

                    // Any earlier doc setup is cleared before validation, so a call that fails
                    // below leaves default mode rather than a stale page.
                    mbIsDocumentSigning = false;
                    manImageToShow = null;
                    msDocumentText = null;
                    msDocumentSignArea = Rectangle.Empty;

                    if (docPage == null)
                        throw new ArgumentNullException("docPage");

                    // An empty expected size means device information was not fetched yet; it is
                    // needed for the screen-size check below.
                    if (ExpectedImageSize == Size.Empty)
                        PerformGetDeviceInformation();

                    if (docPageSignAreaInPixelsUpperLeft == Rectangle.Empty)
                        throw new ArgumentException("The given definition of the sign area is empty.",
                                                    "docPageSignAreaInPixels");
                    // The area must lie inside the page and have positive size. Example: on an
                    // 800x480 page the rectangle (700, 400, 150, 50) has Right 850 > 800 and is
                    // rejected.
                    if (docPageSignAreaInPixelsUpperLeft.Top < 0 || docPageSignAreaInPixelsUpperLeft.Top > docPage.Height ||
                        docPageSignAreaInPixelsUpperLeft.Bottom < 0 ||
                        docPageSignAreaInPixelsUpperLeft.Bottom > docPage.Height ||
                        docPageSignAreaInPixelsUpperLeft.Left < 0 || docPageSignAreaInPixelsUpperLeft.Left > docPage.Width ||
                        docPageSignAreaInPixelsUpperLeft.Right < 0 || docPageSignAreaInPixelsUpperLeft.Right > docPage.Width ||
                        docPageSignAreaInPixelsUpperLeft.Width <= 0 || docPageSignAreaInPixelsUpperLeft.Height <= 0)
                        throw new ArgumentException("The given definition of the sign area is not correct.",
                                                    "docPageSignAreaInPixels");

                    // The area must also fit the device screen size; the page itself may be larger
                    // than the screen.
                    if (docPageSignAreaInPixelsUpperLeft.Width >
                        ExpectedImageSize.Width || docPageSignAreaInPixelsUpperLeft.Height > ExpectedImageSize.Height)
                        throw new ArgumentException(
                            "The given area does not fit to the width or height of the EXPECTED image size the SDK expects on the device.",
                            "docPageSignAreaInPixels");

                    // Committed only after every check has passed, so doc mode never holds a
                    // half-validated setup.
                    mbIsDocumentSigning = true;
                    manImageToShow = docPage;
                    msDocumentText = text;
                    msDocumentSignArea = docPageSignAreaInPixelsUpperLeft;
                }
                catch (Exception ex)
                {
                    // Every failure is traced and rethrown with its stack intact; the same pattern
                    // follows in each public method.
                    TraceMethod("StepOverSetNextSignatureDocMode", ex.ToString());
                    throw;
                }

                TraceMethod("StepOverSetNextSignatureDocMode", "end");
            }
        }

        /// <summary>
        /// See <see href="IDeviceImplementationStepOverExtension.StepOverDocViewImageSize"/>.
        /// </summary>
        public Size StepOverDocViewImageSize
        {
            get { return manDeviceDescriptor.DocViewScreenSize; }
        }

        /// <summary>
        /// See <see href="IDeviceImplementationStepOverExtension.StepOverConfigureSignConfirmDialog"/>.
        /// </summary>
        public void StepOverConfigureSignConfirmDialog(bool show, int timeoutInSeconds)
        {
            lock (this)
            {
                TraceMethod("StepOverConfigureSignConfirmDialog", "start");
                // Stored only; DoConnectionCloseDevice reads both values when it decides whether
                // to wait for the confirm button.
                mbShowSigningConfirmation = show;
                miTimeoutForConfirmButton = timeoutInSeconds;
                TraceMethod("StepOverConfigureSignConfirmDialog", "end");
            }
        }

        /// <summary>
        /// See <see href="IDeviceImplementationStepOverExtension.StepOverViewDocPageBegin"/>.
        /// </summary>
        /// <param name="rleDataLength"></param>
        /// <param name="pageNumber"></param>
        /// <param name="totalPageNumber"></param>
        /// <param name="enableZoomInButton"></param>
        /// <param name="enableZoomOutButton"></param>
        /// <param name="enablePageButtons"></param>
        /// <param name="enableStartSigningButton"></param>
        public void
            StepOverViewDocPageBegin(int rleDataLength,
                                                  int pageNumber,
                                                  int totalPageNumber,
                                                  bool enableZoomInButton,
                                                  bool enableZoomOutButton,
                                                  bool enablePageButtons,
                                                  bool enableStartSigningButton)
        {
            lock (this)
            {
                TraceMethod("StepOverViewDocPageBegin", "start");
                try
                {
                    EnsureIdle();

                    // Checked before any state is stored or the connection is opened.
                    if (rleDataLength <= 0)
                        throw new ArgumentException("rleDataLength must be greater than zero");

                    mbEnableSigningAfterViewing = enableStartSigningButton;

                    // Kept because StepOverViewDocPageEnd must repeat the total length when
                    // committing the stream.
                    miRleDataLength = rleDataLength;
                    miCurrentPageNumber = pageNumber;

                    // Previous is enabled for pages 2..total and Next for pages 1..total-1, both
                    // only with page buttons on. Example: page 1 of 3 gives bUp false, bDown true;
                    // page 3 of 3 gives bUp true, bDown false; page 0 gives both false.
                    bool bUp = pageNumber <= totalPageNumber && pageNumber > 1 && enablePageButtons;
                    bool bDown = pageNumber < totalPageNumber && pageNumber > 0 && enablePageButtons;

                    // Device information is fetched here if not done yet on this connection.
                    if (ExpectedImageSize == Size.Empty) //device status has not already been fetched with this connection open
                        PerformGetDeviceInformation();

                    if (!manDeviceDescriptor.IsExtendedFeatureSetDevice)
                        throw new NotSupportedException(
                            string.Format(
                                @"Sorry, but the device {0} does not provide extended features as a custom sign area.",
                                manDeviceType));

                    // The connection stays open after success; it is closed by a later failure, by
                    // StepOverViewDocPageListenEnd or by the button thread hooks.
                    ConnectionOpen();

                    try
                    {
                        // The pad goes into configuration mode before buttons and text are set;
                        // the sandwatch byte comes from GetSandwatchState.
                        manInterface.SetMode(PadModes.Configuration, GetSandwatchState());
                        manInterface.SetDisplayRotateButton(StepOverDisplayRotateButton);
                        manInterface.SetButtonsEnable(StepOverButtons.NextPage, bDown);
                        manInterface.SetButtonsEnable(StepOverButtons.PreviousPage, bUp);
                        manInterface.SetButtonsEnable(StepOverButtons.ZoomIn, enableZoomInButton);
                        manInterface.SetButtonsEnable(StepOverButtons.ZoomOut, enableZoomOutButton);
                        manInterface.SetDocViewText(string.Format("page: {0}/{1}", pageNumber, totalPageNumber));

                        // Announces the total stream length; the bytes themselves arrive through
                        // StepOverViewDocPageLoadChunk.
                        manInterface.FRLD_BeginDataCommunication((uint)rleDataLength);

                        // Opens the gate for chunks and End; Busy marks the device as occupied by
                        // this transfer.
                        mbLastPacketPerformed = true;
                        State = States.Busy;
                    }
                    catch
                    {
                        // Any failure while configuring closes the connection so the next Begin
                        // starts from a closed state, then the error is rethrown.
                        ConnectionClose();
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    TraceMethod("StepOverViewDocPageBegin", ex.ToString());
                    throw;
                }

                TraceMethod("StepOverViewDocPageBegin", "end");
            }
        }
        /// <summary>
        /// See <see href="IDeviceImplementationStepOverExtension.StepOverViewDocPageLoadChunk"/>.
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="data"></param>
        public void StepOverViewDocPageLoadChunk(int offset, byte[] data)
        {
            lock (this)
            {
                TraceMethod("StepOverViewDocPageLoadChunk", "start");

                try
                {
                    // Chunks are accepted only between a successful Begin and End.
                    if (!mbLastPacketPerformed)
                        throw new StepOverSignPadException("First call StepOverViewDocPageBegin");

                    try
                    {
                        // The offset is the byte position within the announced stream; callers
                        // split and position the data themselves.
                        manInterface.FRLD_DataCommunication(data, offset);
                    }
                    catch
                    {
                        // A failed chunk cancels the whole transfer: the gate is closed and the
                        // connection dropped, so a new Begin is needed.
                        mbLastPacketPerformed = false;
                        ConnectionClose();
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    TraceMethod("StepOverViewDocPageLoadChunk", ex.ToString());
                    throw;
                }

                TraceMethod("StepOverViewDocPageLoadChunk", "end");
            }
        }

        /// <summary>
        /// See <see href="IDeviceImplementationStepOverExtension.StepOverViewDocPageEnd"/>.
        /// </summary>
        public void StepOverViewDocPageEnd()
        {
            lock (this)
            {
                TraceMethod("StepOverViewDocPageEnd", "start");

                try
                {
                    if (!mbLastPacketPerformed)
                        throw new StepOverSignPadException("First call StepOverViewDocPageBegin");

                    try
                    {
                        // Commits the buffered stream as the PDF page, repeating the length stored
                        // by Begin.
                        manInterface.FRLD_EndDataCommunication(PagingNumbers.PdfPage, (uint)miRleDataLength);

                        // The same 200 ms pause SendImageData uses, letting the pad process the
                        // image before the mode switch.
                        Thread.Sleep(200);

                        // DocView mode, with byte 1 when a start-signing button was requested.
                        manInterface.SetMode(PadModes.DocView, mbEnableSigningAfterViewing ? (byte)1 : (byte)0);

                        // StepOverViewDocPageListenEnd acts only in this state, so it can end the
                        // view while the monitor runs.
                        State = States.PerformingConfirmation;

                        // Button polling starts here, and the connection stays open until a page
                        // or ok button ends the loop or the view is closed.
                        manButtonsMonitorThread.Start(ThreadPriority.AboveNormal, true);
                    }
                    catch
                    {
                        ConnectionClose();
                        throw;
                    }
                    finally
                    {
                        // Cleared on success and failure alike, so a second End without a new
                        // Begin is rejected.
                        mbLastPacketPerformed = false;
                    }
                }
                catch (Exception ex)
                {
                    TraceMethod("StepOverViewDocPageEnd", ex.ToString());
                    throw;
                }

                TraceMethod("StepOverViewDocPageEnd", "end");
            }
        }
        /// <summary>
        /// See <see href="IDeviceImplementationStepOverExtension.StepOverViewDocPage"/>.
        /// </summary>
        public void
            StepOverViewDocPage(Image docPage,
                                                  int pageNumber,
                                                  int totalPageNumber,
                                                  bool enableZoomInButton,
                                                  bool enableZoomOutButton,
                                                  bool enablePageButtons,
                                                  bool enableStartSigningButton)
        {
            lock (this)
            {
                TraceMethod("StepOverViewDocPage", "start");

                try
                {
                    EnsureIdle();

                    if (docPage == null)
                        throw new ArgumentNullException("docPage");

                    byte[] RleImageData;

                    // The image is copied so the watermark is drawn on the copy, never on the
                    // caller's image.
                    using (Bitmap b = new Bitmap(docPage))
                    {
                        if (!SdkLicense.IsLicensed(LicensedComponent.SigningSdk))
                            UnlicensedWatermarkRenderer.RenderUnlicensedText(b, Color.Red);
                        // Converts the whole page to the pad's RLE stream so its length is known
                        // for Begin.
                        RleImageData = StepOverImage.CopyToStepOverImage(b);
                    }

                    // Runs the three-step transfer in one call with the whole stream as a single
                    // chunk at offset 0; the nested locks re-enter because Monitor locks are
                    // reentrant.
                    StepOverViewDocPageBegin(RleImageData.Length, pageNumber, totalPageNumber, enableZoomInButton, enableZoomOutButton, enablePageButtons, enableStartSigningButton);

                    StepOverViewDocPageLoadChunk(0, RleImageData);

                    StepOverViewDocPageEnd();
                }
                catch (Exception ex)
                {
                    TraceMethod("StepOverViewDocPage", ex.ToString());
                    throw;
                }

                TraceMethod("StepOverViewDocPage", "end");
            }
        }

        /// <summary>
        /// See <see href="IDeviceImplementationStepOverExtension.StepOverViewDocPageListenEnd"/>.
        /// </summary>
        /// <param name="idleDevice"></param>
        public void StepOverViewDocPageListenEnd(bool idleDevice)
        {
            lock (this)
            {
                TraceMethod("StepOverViewDocPageListenEnd", "start");

                try
                {
                    // Outside the doc view confirmation state this call does nothing.
                    if (State == States.PerformingConfirmation)
                    {
                        // Read by DoConnectionCloseDevice: false returns a DocView pad to
                        // configuration mode, true lets it fall through to mode None.
                        usedClosedConnectionWasSuccessfull = idleDevice;
                        ConnectionClose();
                    }
                }
                catch (Exception ex)
                {
                    TraceMethod("StepOverViewDocPageListenEnd", ex.ToString());
                    throw;
                }

                TraceMethod("StepOverViewDocPageListenEnd", "end");
            }
        }

        /// <summary>
        /// See <see href="IDeviceImplementationStepOverExtension.StepOverPerformGetDeviceInformationWithFullScreenSize"/>.
        /// </summary>
        /// <returns></returns>
        public DeviceInformation StepOverPerformGetDeviceInformationWithFullScreenSize()
        {
            lock (this)
            {
                TraceMethod("StepOverPerformGetDeviceInformationWithFullScreenSize", "start");

                // A new DeviceInformation is built from the XML of the fetched one, and only its
                // physical size is replaced by the full screen size in points.
                DeviceInformation deviceInformation = DeviceInformation.FromXmlString(PerformGetDeviceInformation().ToXmlDocument().OuterXml);
                deviceInformation.PhysicalSizeInMetricUnit = manDeviceDescriptor.FullScreenSizeInPoints;

                TraceMethod("StepOverPerformGetDeviceInformationWithFullScreenSize", "end");

                return deviceInformation;
            }
        }

        /// <summary>
        /// See <see href="IDeviceImplementationStepOverExtension.StepOverSignHash"/>.
        /// </summary>
        /// <param name="hash"></param>
        /// <param name="signedHash"></param>
        /// <param name="timeoutInSeconds"></param>
        /// <returns></returns>
        public UserClicked StepOverSignHash(byte[] hash, out byte[] signedHash, int timeoutInSeconds)
        {
            lock (this)
            {
                TraceMethod("StepOverSignHash", "start");

                try
                {
                    EnsureIdle();

                    // This path accepts only 32-byte hashes, although SetHash itself also allows
                    // 48 and 64 bytes.
                    if (hash.Length != 32)
                        throw new ArgumentException("Hashes must be of length 32 byte.", "hash");

                    // SetHash only validates; the hash reaches the pad inside AuxFunction.
                    SetHash(hash);

                    ConnectionOpen();

                    UserClicked qret;

                    try
                    {
                        // Uses the pad mode chosen at the last signing start, Signature by
                        // default.
                        manInterface.SetMode(mePadMode);
                        // resetMode true makes AuxFunction read the signed hash when the user
                        // presses Ok; other results leave signedHash null.
                        qret = AuxFunction(hash, out signedHash, timeoutInSeconds, true);
                    }
                    finally
                    {
                        // Closed in finally, so a timeout or pad error never leaves the connection
                        // open.
                        ConnectionClose();
                    }

                    TraceMethod("StepOverSignHash", "end");

                    return qret;
                }
                catch (Exception ex)
                {
                    TraceMethod("StepOverSignHash", ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Rotates the pad display by 180 degrees or back.
        /// </summary>
        /// <param name="rotate180"></param>
        public void StepOverSetRotation(bool rotate180)
        {
            lock (this)
            {
                TraceMethod("StepOverSetRotation", "start");

                try
                {
                    EnsureIdle();

                    ConnectionOpen();

                    try
                    {
                        // Opened and closed around this single command, so the device is idle
                        // again afterwards.
                        manInterface.SetForeignRotation(rotate180);
                    }
                    finally
                    {
                        ConnectionClose();
                    }

                    TraceMethod("StepOverSetRotation", "end");

                }
                catch (Exception ex)
                {
                    TraceMethod("StepOverSetRotation", ex.ToString());
                    throw;
                }
            }
        }
        #region private methods
        void ButtonsCheckLoop(out bool result)
        {   //this method normally returns false and resets the 'result',so the method runs forever!
            // Called repeatedly by the worker thread; None and Rotate leave result false so
            // polling continues, and any other button is stored and ends the loop.
            StepOverButtons lastUserClickedButton = (StepOverButtons)manInterface.GetButton(Buttons.ButtonState);
            if (lastUserClickedButton != StepOverButtons.None)
            {
                if (lastUserClickedButton != StepOverButtons.Rotate)
                {
                    //the ok or cancel button for input or the next or previous button for view doc
                    meUserPressedButton = lastUserClickedButton;
                    // Read in DoConnectionCloseDevice: after a seen button press an Unknown pad
                    // mode skips the mode reset.
                    mbResetPadMode = true;
                    result = true; //lets loop finish with its finish method of the parent class
                    return;
                }
            }
            result = false;
            //else loop
        }

        /// <summary>
        /// Initial hook function for button monitoring thread of an StepOver SignPad signature process.
        /// </summary>
        private void StartWorkerThreadPreRoutine()
        {
            // Cleared before each run so a press from an earlier view is never reported again.
            meUserPressedButton = StepOverButtons.None;
        }

        /// <summary>
        /// Finilize hook function for button-monitoring thread of an StepOver SignPad signature process.
        /// </summary>
        private void StartWorkerThreadAfterCancelInsidePartRoutine()
        {
            // Runs on the worker thread, so it takes the instance lock before closing the
            // connection shared with public calls.
            lock (this)
            {
                ConnectionClose();
            }

            // The event is raised after the lock is released, and only for a real press; Rotate is
            // never stored by the loop.
            if (meUserPressedButton != StepOverButtons.None)
            {
                if (meUserPressedButton != StepOverButtons.Rotate)
                {
                    OnStepOverPageButtonClicked(meUserPressedButton, miCurrentPageNumber);
                }
            }
        }

        /// <summary>
        /// Finilize hook function for an StepOver sign-process abort by errors.
        /// </summary>
        private void StartWorkerThreadAfterCancelInsidePartErrorRoutine(Exception exception)
        {
            // Same close as above; afterwards the exception, if any, is passed to the device error
            // notification.
            lock (this)
            {
                ConnectionClose();
            }

            //should not happen, normally
            if (exception != null)
            {
                OnDeviceCommunicationError(exception);
            }
        }

        #endregion

        #region abstract methods
        /// <summary>
        /// See <see href="IDeviceImplementation.GetSignaturePacketsFromDevice"/>.
        /// </summary>
        protected override ICollection<RawSignaturePacket> GetSignaturePacketsFromDevice()
        {
            int iRawPacketsLength;
            List<RawSignaturePacket> packets = new List<RawSignaturePacket>();

            // Packets are read only while signing; in any other state an empty list is returned.
            if (State == States.PerformingSigning)
            {
                try
                {
                    // Fills the buffer sized at connection open and returns the number of bytes
                    // read.
                    iRawPacketsLength = manInterface.GetRawDataFromDevice(manLastSignatureData);

                    // No data or a closed handle yields an empty list, so the poll simply produces
                    // nothing this round.
                    if (iRawPacketsLength <= 0)
                        return packets;

                }
                catch (StepOverHandleClosedException)
                {
                    return packets;
                }

                // Shifts the buffer right by one byte and puts 0 at index 0, so the packets start
                // at multiples of the packet size; hence the count adds 1. Example with a packet
                // size of 64: 127 bytes read gives 128 / 64 = 2 packets.
                Array.Copy(manLastSignatureData, 0, manLastSignatureData, 1, manLastSignatureData.Length - 1);
                manLastSignatureData[0] = 0;

                int packetCount = (iRawPacketsLength + 1) / manInterface.GetSignpadRawPacketSize();

                for (int i = 0; i < packetCount; i++)
                {
                    byte[] achPacket = new byte[manInterface.GetSignpadRawPacketSize()];
                    Array.Copy(manLastSignatureData, i * manInterface.GetSignpadRawPacketSize(), achPacket, 0, manInterface.GetSignpadRawPacketSize());

                    // Bytes 2..18 form a 17-byte record: byte 0 is the one-byte timestamp checked
                    // at finalization, bytes 1..16 the pen data.
                    byte[] reallyRawData = new byte[17];
                    Array.Copy(achPacket, 2, reallyRawData, 0, 17);

                    // A record counts as active if any of bytes 1..16 is nonzero; the timestamp
                    // byte is ignored.
                    bool checkAirMove = false;
                    for (int x = 1; x < reallyRawData.Length; x++)
                    {
                        if (reallyRawData[x] != 0)
                        {
                            checkAirMove = true;
                            break;
                        }
                    }

                    // Active records are always stored and yield a timestamp-only packet; of a run
                    // of idle records only the first is stored, marking the gap for the timestamp
                    // check.
                    if (checkAirMove)
                    {
                        mbIsUserDefinedScreen = false;
                        manRawDataFullSignature.AddRange(reallyRawData);
                        packets.Add(new RawSignaturePacket(GetTimestamp()));
                    }
                    else if (!mbIsUserDefinedScreen)
                    {
                        manRawDataFullSignature.AddRange(reallyRawData);
                        mbIsUserDefinedScreen = true;
                    }

                    // While the container's rendering size is still empty, the pad is asked for
                    // it; for NaturaSignPadStandard2 a fixed 690x184 replaces a non-positive
                    // answer. A StepOver bitmap renderer then gets an image of that size.
                    if (manLastStepOverSignatureDataContainer.RenderingSize == Size.Empty)
                    {
                        manLastStepOverSignatureDataContainer.DocumentSignSize = manInterface.GetDocSignRenderingSize();

                        if (manLastStepOverSignatureDataContainer.RenderingSize.Width <= 0 ||
                            manLastStepOverSignatureDataContainer.RenderingSize.Height <= 0)
                        {
                            if (manDeviceType == quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types.StepOverSignPadDeviceType.NaturaSignPadStandard2)
                                manLastStepOverSignatureDataContainer.DocumentSignSize = new Size(690, 184);
                        }
                        if (this.DeviceControl != null && this.DeviceControl.RealtimeSignatureRenderer != null && this.DeviceControl.RealtimeSignatureRenderer is StepOverBitmapRealtimeSignatureRenderer)
                        {
                            StepOverBitmapRealtimeSignatureRenderer renderer = (StepOverBitmapRealtimeSignatureRenderer)this.DeviceControl.RealtimeSignatureRenderer;
                            renderer.CreateSignatureImage(this.manLastStepOverSignatureDataContainer.RenderingSize.Width, this.manLastStepOverSignatureDataContainer.RenderingSize.Height);
                        }
                    }

                    // 16-bit little-endian start index from bytes 19 (low) and 20 (high). Example:
                    // 0x10 and 0x01 give 0x0110 = 272.
                    ushort xPacket = (ushort)(achPacket[20] << 8 | achPacket[19]);

                    // Byte 21 is the compressed length of the bitmap part starting at byte 22;
                    // ExtractRle expands its zero runs.
                    byte[] bitmapPart = new byte[achPacket[21]];
                    Array.Copy(achPacket, 22, bitmapPart, 0, bitmapPart.Length);
                    bitmapPart = ExtractRle(bitmapPart);

                    // Each expanded byte is an 8-pixel vertical column: index % width gives x,
                    // index / width times 8 gives the top row, bit k adds k rows. Example with
                    // width 690: index 700 gives x 10, top row 8, and bit 3 marks y 11.
                    for (int j = 0; j < bitmapPart.Length; j++)
                    {
                        int ux = xPacket % manLastStepOverSignatureDataContainer.RenderingSize.Width;
                        int uy = ((xPacket / manLastStepOverSignatureDataContainer.RenderingSize.Width) * 8);

                        for (int k = 0; k < 8; k++)
                        {
                            int pixelY = uy + k;

                            // Only set bits within the rendering height count; x is never negative
                            // because it comes from an unsigned index.
                            if ((bitmapPart[j] & 1 << k) != 0 &&
                            ux >= 0 && pixelY >= 0 && pixelY < manLastStepOverSignatureDataContainer.RenderingSize.Height)
                            {
                                // Each (x, y) pixel emits a positional packet only the first time
                                // it is seen in this signing; later repeats are ignored. The
                                // dictionary also feeds the ticks and CanRaiseSigFinish.
                                if (!mdicUsedSignatureAreaX_Y.ContainsKey(ux))
                                {
                                    mdicUsedSignatureAreaX_Y.Add(ux, new Dictionary<int, int>());
                                }
                                if (!mdicUsedSignatureAreaX_Y[ux].ContainsKey(pixelY))
                                {
                                    mdicUsedSignatureAreaX_Y[ux].Add(pixelY, 0);
                                    packets.Add(new RawSignaturePacket(ux, pixelY, GetTimestamp()));
                                }
                            }
                        }

                        // Every decoded byte moves one column on, wrapping to the next 8-row band
                        // at the end of the width.
                        xPacket++;
                    }
                }
            }

            return packets;
        }

        protected override void DoPerformStartSigningInitializeDeviceBeforeThreadStart(Image signingBackgroundImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            // Another realtime renderer type is refused, because packet reads size and draw only
            // through StepOverBitmapRealtimeSignatureRenderer.
            if (DeviceControl != null && DeviceControl.RealtimeSignatureRenderer != null && !(DeviceControl.RealtimeSignatureRenderer is StepOverBitmapRealtimeSignatureRenderer))
                throw new StepOverSignPadException("For a step over device with integrated text rendering please use StepOverBitmapRealtimeSignatureRenderer as RealtimeSignatureRenderer");

            //make sure, that the last user clicked button is setted to 'cancel' by default
            StepOverSetLastUserClicked(UserClicked.Cancel);

            //prevent other code from resetting this
            bool saveFlag =
                mbIsDocumentSigning && manImageToShow != null && manDeviceDescriptor.IsExtendedFeatureSetDevice;

            // saveFlag needs the doc flag, a page and an extended device; the flag is cleared at
            // once, so the next signing is default unless doc mode is set again.
            mbIsDocumentSigning = false;


            // Per-signing state is rebuilt here, so tick, raw record and container data never
            // carry over from an earlier signing.
            mdicUsedSignatureAreaX_Y = new Dictionary<int, Dictionary<int, int>>();
            manRawDataFullSignature = new List<byte>();
            manLastStepOverSignatureDataContainer = new StepOverSignatureDataContainer();
            // Each info value is read with the same three calls: refresh the values, select a
            // type, read it; here the device certificate.
            manInterface.GetInformationValues();
            manInterface.SetInformationValueType(InformationValueTypes.DeviceCertificate);
            manLastStepOverSignatureDataContainer.DeviceCertificate = manInterface.GetInformationValue();
            manInterface.GetInformationValues();
            manInterface.SetInformationValueType(InformationValueTypes.DeviceSigningInformation);
            byte[] deviceInformationSigned = manInterface.GetInformationValue();

            // The signing information is decoded as UTF-8, skipping a leading UTF-8 byte order
            // mark (EF BB BF); null or empty data becomes an empty string.
            if (deviceInformationSigned != null && deviceInformationSigned.Length > 0)
            {
                bool preAmble = deviceInformationSigned.Length >= 3 && deviceInformationSigned[0] == 0xef && deviceInformationSigned[1] == 0xbb && deviceInformationSigned[2] == 0xbf;
                manLastStepOverSignatureDataContainer.DeviceSigningInformation = Encoding.UTF8.GetString(deviceInformationSigned, preAmble ? 3 : 0, deviceInformationSigned.Length - (preAmble ? 3 : 0));
            }
            else
            {
                manLastStepOverSignatureDataContainer.DeviceSigningInformation = string.Empty;
            }

            //pre-initialize container with data from call frame parameter values
            SignatureDataContainer container = new SignatureDataContainer()
            {
                DeviceInformation = DeviceInformation.FromXmlString(deviceInformation.ToXmlDocument().OuterXml)
            };

            // A copy of the passed device information whose physical size is replaced by the full
            // screen size in points before it is encrypted.
            container.DeviceInformation.PhysicalSizeInMetricUnit = manDeviceDescriptor.FullScreenSizeInPoints;

            container.Binding = binding;
            // One placeholder packet at (0, 0) with pressure 1; the real data travels in the raw
            // records and ticks.
            container.SignaturePackets = new SignaturePacket[] { new SignaturePacket { X = 0, Y = 0, Pressure = 1 } };

            manLastStepOverSignatureDataContainer.SignatureContainerXml = container.Encrypt();
            // Left empty so the first packet read fetches the rendering size from the pad.
            manLastStepOverSignatureDataContainer.DocumentSignSize = Size.Empty;
            manLastStepOverSignatureDataContainer.OffsetInSignAreaX = manUpperLeftSignArea;
            // Taken from the passed deviceInformation, not the full-screen copy, so a doc sign
            // area scaled at connection open is kept here.
            manLastStepOverSignatureDataContainer.DocumentSignSizePhysical = deviceInformation.PhysicalSizeInMetricUnit;

            // The document hash comes from the binding; SetHash throws on null or a length other
            // than 32, 48 or 64 before anything is sent.
            manThreadStartSetHash = StepOverSignatureDataContainer.ExtractDocumentHash(container.Binding);
            SetHash(manThreadStartSetHash);

            // Doc signing and a background image exclude each other; checked before any image goes
            // to the pad.
            if (saveFlag && signingBackgroundImage != null)
                throw new ArgumentException(
                    "The Document Signing mode and signing background image must not used in parallel.",
                    "signingBackgroundImage");

            manInterface.SetDisplayRotateButton(StepOverDisplayRotateButton);

            //normal input mode
            if (saveFlag || signingBackgroundImage != null)
            {
                // Images are sent only if the device supports at least one of the background,
                // foreground or input pages; otherwise this block is skipped without error.
                if (manDeviceDescriptor.DeviceTypeSupportsSignBg ||
                    manDeviceDescriptor.DeviceTypeSupportsSignFg ||
                    manDeviceDescriptor.DeviceTypeSupportsSignInput)
                {
                    // Extended devices are switched to configuration mode before image pages are
                    // loaded.
                    if (manDeviceDescriptor.IsExtendedFeatureSetDevice)
                        manInterface.SetMode(PadModes.Configuration, GetSandwatchState());

                    //doc view mode
                    if (saveFlag)
                    {
                        // Doc view navigation and zoom buttons are disabled while a document is
                        // signed.
                        manInterface.SetButtonsEnable(StepOverButtons.NextPage, false);
                        manInterface.SetButtonsEnable(StepOverButtons.PreviousPage, false);
                        manInterface.SetButtonsEnable(StepOverButtons.ZoomIn, false);
                        manInterface.SetButtonsEnable(StepOverButtons.ZoomOut, false);
                        manInterface.SetDocViewText(msDocumentText ?? string.Empty);

                        // The page is copied so the unlicensed watermark, limited to the sign
                        // area, never touches the stored image.
                        using (Bitmap docPage = new Bitmap(manImageToShow))
                        {
                            if (!SdkLicense.IsLicensed(LicensedComponent.SigningSdk))
                            {
                                using (Graphics graphics = quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types.ComponentRendererUtils.CreateHighQualityGraphics(docPage))
                                {
                                    UnlicensedWatermarkRenderer.RenderUnlicensedText(graphics, msDocumentSignArea.Location, msDocumentSignArea.Size, Color.Red);
                                }
                            }
                          
                            SendImageData(PagingNumbers.PdfPage, docPage);
                        }
                    }
                    //normal mode
                    else
                    {
                        // The foreground page is filled with a 1x1 bitmap whenever the device
                        // supports it.
                        if (manDeviceDescriptor.DeviceTypeSupportsSignFg)
                        {
                            using (Bitmap b = new Bitmap(1, 1))
                            {
                                //it is only here for safety
                                SendImageData(PagingNumbers.SignInfoFg, b);
                            }
                        }

                        if (manDeviceDescriptor.DeviceTypeSupportsSignBg ||
                            manDeviceDescriptor.DeviceTypeSupportsSignInput)
                        {
                            // Reached only with a background image, because saveFlag is false in
                            // this branch.
                            using (Bitmap originalImage = new Bitmap(signingBackgroundImage))
                            {
                                //send bs and text frame
                                int iUpperHalfHeight = 0;
                                // The background part is the image minus the input height.
                                // Example: a 480-row image with input height 200 sends rows 0..279
                                // as background and rows 280..479 as input; without background
                                // support the input frame starts at row 0.
                                if (manDeviceDescriptor.DeviceTypeSupportsSignBg)
                                {
                                    iUpperHalfHeight = signingBackgroundImage.Height -
                                                       manDeviceDescriptor.DeviceTypeSignInputHeight;
                                    using (
                                        Bitmap upperHalf = originalImage.Clone(
                                            new Rectangle(0, 0, signingBackgroundImage.Width, iUpperHalfHeight),
                                            originalImage.PixelFormat))
                                    {
                                        SendImageData(PagingNumbers.SignInfoBg, upperHalf);
                                    }
                                }
                                //send input frame
                                if (manDeviceDescriptor.DeviceTypeSupportsSignInput)
                                {
                                    using (
                                        Bitmap lowerHalf = originalImage.Clone(
                                            new Rectangle(0, iUpperHalfHeight, signingBackgroundImage.Width,
                                                          manDeviceDescriptor.DeviceTypeSignInputHeight),
                                            originalImage.PixelFormat))
                                    {
                                        SendImageData(PagingNumbers.SignInput, lowerHalf);
                                    }
                                }
                            }
                        }
                    }
                }
            }


            //set the area to sign
            if (saveFlag)
            {
                // Doc mode draws only inside the sign area in DocSign mode; otherwise an empty
                // draw area and Signature mode are used. mePadMode is kept for StepOverSignHash.
                manInterface.SetPadDrawArea(msDocumentSignArea);
                mePadMode = PadModes.DocSign;
            }
            else
            {
                manInterface.SetPadDrawArea(new Rectangle(0, 0, 0, 0));
                mePadMode = PadModes.Signature;
            }

            //set the 'new mode', the pad shows the new context
            manInterface.SetMode(mePadMode);

            //set hash to device
            manInterface.SendHash(manThreadStartSetHash);

            Thread.Sleep(10); // Wait 10 ms so that the pad can process the previous commands

            // The device configuration is read last, after the mode and hash are set.
            manInterface.GetInformationValues();
            manInterface.SetInformationValueType(InformationValueTypes.DeviceConfiguration);
            manLastStepOverSignatureDataContainer.DeviceConfiguration = manInterface.GetInformationValue();
        }
        /// <summary>
        /// Empty hook; all setup happens before the thread starts.
        /// </summary>
        protected override void DoPerformStartSigningInitializeDeviceAfterThreadStart(Image signingBackgroundImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            //we don't need this method
        }
        protected override void DoInitializeDeviceInThreadStart()
        {
            //we don't need this method
        }
        /// <summary>
        /// Sends a whole image in one transfer: announce the length, send all bytes at offset 0,
        /// pause, commit to the given page, then wait 200 ms for the pad.
        /// </summary>
        private void SendImageData(PagingNumbers pagingNumber, Bitmap img)
        {
            TraceMethod(string.Format(@"SendImageData, pagingNumber: {0}", pagingNumber), "start");

            TraceMethod(string.Format(@"SendImageData, pagingNumber: {0}", pagingNumber), "converting to RLE data stream");
            byte[] rleData = StepOverImage.CopyToStepOverImage(img);

            TraceMethod(string.Format(@"SendImageData, pagingNumber: {0}", pagingNumber), "FRLD_BeginDataCommunication");
            manInterface.FRLD_BeginDataCommunication((uint)rleData.Length);
            manInterface.FRLD_DataCommunication(rleData, 0);

            TraceMethod(string.Format(@"SendImageData, pagingNumber: {0}", pagingNumber), "Sleep 10ms");
            Thread.Sleep(10);
            manInterface.FRLD_EndDataCommunication(pagingNumber, (uint)rleData.Length);

            TraceMethod(string.Format(@"SendImageData, pagingNumber: {0}", pagingNumber), "Sleep 200ms");
            Thread.Sleep(200); //wait for pad hardware to process this

            TraceMethod(string.Format(@"SendImageData, pagingNumber: {0}", pagingNumber), "end");
        }
        protected override void DoConnectionCloseDevice()
        {
            // Closes the doc view gate so no chunk or End works on a closed connection.
            mbLastPacketPerformed = false;

            //Stop thread for pad buttons in any way!
            manButtonsMonitorThread.Stop(1000);

            try
            {
                // The pad's current mode decides below whether a confirm dialog runs and which
                // mode the pad is left in.
                PadModes lastMode = (PadModes)manInterface.GetButton(Buttons.PadMode);
                // Ok is assumed once the mode can be read; a native error here leaves the earlier
                // value, Cancel from signing start.
                StepOverSetLastUserClicked(UserClicked.Ok);

                //do nothing, if the signature has not finished, but the cancel button was clicked
                if (lastMode == PadModes.DocSign || lastMode == PadModes.Signature)
                {
                    // The confirm dialog runs only after Signature or DocSign with collected raw
                    // data, using the stored hash or a 32-byte fallback; resetMode false skips
                    // reading a signed hash.
                    if (mbShowSigningConfirmation && manRawDataFullSignature != null && manRawDataFullSignature.Count > 0)
                    {
                        byte[] result;
                        StepOverSetLastUserClicked(AuxFunction(manThreadStartSetHash ?? new byte[32], out result, miTimeoutForConfirmButton, false));
                    }
                }

                // The mode is reset unless the pad reports Unknown after the monitor saw a button
                // press.
                if ((lastMode != PadModes.Unknown) || (!mbResetPadMode))
                {
                    // Configuration follows DocSign, DocView unless the view was closed with
                    // idleDevice true, and Signature on extended devices; other modes go to None
                    // unless already Configuration or CustomerLogo.
                    if ((lastMode == PadModes.DocSign) ||
                        ((lastMode == PadModes.DocView && !usedClosedConnectionWasSuccessfull)) ||
                            ((lastMode == PadModes.Signature &&
                                manDeviceDescriptor.IsExtendedFeatureSetDevice)))
                    {
                        manInterface.SetMode(PadModes.Configuration, GetSandwatchState());
                    }
                    else if (lastMode != PadModes.Configuration && lastMode != PadModes.CustomerLogo)
                    {
                        manInterface.SetMode(PadModes.None);
                    }
                }
            }
            catch (SdkNativeException ex)
            {
                //preventing throwing of native exceptions to the user - but we do want to get this tracemessage
                TraceMethod("End of the signature process", ex.ToString());
            }

            manInterface.vConnectionClose();
        }
        /// <summary>
        /// Sends the hash, then polls the buttons every 200 ms until a click. With a positive
        /// timeout the pad goes to configuration mode once it has elapsed and Nothing is returned.
        /// Example: 5 seconds with no click returns Nothing after slightly more than 5 seconds.
        /// </summary>
        private UserClicked AuxFunction(byte[] hash, out byte[] signedHash, int timeoutInSeconds, bool resetMode)
        {
            UserClicked eUserClicked = UserClicked.Nothing;

            manInterface.SetHash(hash);
            signedHash = null;

            DateTime timeStart = DateTime.Now;

            // Loop to check if the user pressed the button.
            while (eUserClicked == UserClicked.Nothing)
            {
                if (timeoutInSeconds > 0)
                {
                    if (DateTime.Now.Subtract(timeStart).TotalSeconds > timeoutInSeconds)
                    {
                        manInterface.SetMode(PadModes.Configuration, (byte)1);
                        break;
                    }
                }
                Thread.Sleep(200);
                eUserClicked = manInterface.GetButtonTypeUserClicked();
            }

            // The signed hash is read only for Ok with resetMode; in every other case signedHash
            // stays null.
            if (eUserClicked == UserClicked.Ok && resetMode)
            {
                manInterface.GetInformationValues();
                manInterface.SetInformationValueType(InformationValueTypes.SignedHash);
                signedHash = manInterface.GetInformationValue();
            }

            return eUserClicked;
        }

        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            //ensure this 
            mbLastPacketPerformed = false;

            // Per-connection flags are reset so a previous button press or view closing does not
            // affect this session.
            mbResetPadMode = false;
            usedClosedConnectionWasSuccessfull = false;

            //device detection 
            if (ConnectionSettings == null)
            {
                // Without settings, the first detected pad of this type is used; none found
                // throws.
                DetectedDevice[] devices = DeviceDetector.DetectStepOverSignPadHidDevice(manDeviceType);

                if (devices.Length > 0)
                {
                    ConnectionSettings = devices[0].ConnectionSettings;
                }
                else
                    throw new NoStepOverSignPadConnectedException();
            }

            // Only HID connections and unrotated devices are accepted; both are checked before the
            // device is opened.
            if (!(ConnectionSettings is HidConnectionSettings))
                throw new StepOverSignPadException("This device can only used with a HID connection not with a " + ConnectionSettings.GetType().Name + ".");

            if (AbsoluteClockwiseRotation != ClockwiseRotation.Rotate0)
                throw new StepOverSignPadException("An StepOver SignPad device cannot be configured for devices with rotation.");

            manInterface.vConnectionOpen(ConnectionSettings as HidConnectionSettings);

            // Room for as many raw packets as one packet has bytes (packet size squared), filled
            // by each raw-data read.
            manLastSignatureData = new byte[manInterface.GetSignpadRawPacketSize() * manInterface.GetSignpadRawPacketSize()];

            //init deviceInformation values with "empty"(null) values of the hardware
            //to improve support for rotated devices
            deviceInformation.General.DeviceVersion = manInterface.GetDeviceVersionNumberStr();
            deviceInformation.General.DeviceIdentifier = manInterface.GetDeviceSerialNumberStr();
            deviceInformation.Pressure.Supported = true;
            deviceInformation.Pressure.AirmovesSupported = manDeviceDescriptor.AirmovesSupported;
            deviceInformation.Time.Supported = true;
            deviceInformation.Time.FixedSamplingRate = true;
            deviceInformation.Time.TimeSupportDuringAirmoves = true;
            // A fixed sampling rate of 500 points per second is reported for all these pads.
            deviceInformation.Time.SamplingRatePointsPerSecond = 500;

            //check if product family matches
            if (manInterface.GetProductType() != manDeviceType)
            {
                // The connected product must match the configured type; checked after version and
                // serial number are read.
                throw new WrongStepOverSignPadTypeException(manDeviceType, manInterface.GetProductType());
            }

            // Reset to the origin; replaced below when doc signing is set.
            manUpperLeftSignArea = new Point(0, 0);
            deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Point;
            deviceInformation.PhysicalSizeInMetricUnit = manDeviceDescriptor.PhysicalSizeInPoints;
            deviceInformation.Pressure.Maximum = manDeviceDescriptor.GetMaxPressure(deviceInformation.General.DeviceVersion);

            // get relative and absolute signature area without rotation
            deviceInformation.SignatureArea = new SignatureArea(new Point(0, 0), manDeviceDescriptor.FullScreenSignatureArea);

            //change relative unit, because we need it in point instead of pixels
            if (mbIsDocumentSigning)
            {
                // The sign area is scaled from pixels to points. Example with an 800x480 expected
                // image, a 400x240-point screen and the area (200, 240, 400, 120): Bottom 360
                // gives deltaY (480 - 360) / 480 = 0.25, so the offset is (100, 60) and the size
                // is (200, 60).
                double deltaX = msDocumentSignArea.Left / (double)ExpectedImageSize.Width;
                double deltaY = (ExpectedImageSize.Height - msDocumentSignArea.Bottom) / (double)ExpectedImageSize.Height;

                manUpperLeftSignArea = new Point((int)Math.Ceiling(manDeviceDescriptor.FullScreenSizeInPoints.Width * deltaX), (int)Math.Ceiling(manDeviceDescriptor.FullScreenSizeInPoints.Height * deltaY));

                deltaX = (double)msDocumentSignArea.Width / (double)ExpectedImageSize.Width;
                deltaY = (double)msDocumentSignArea.Height / (double)ExpectedImageSize.Height;

                deviceInformation.PhysicalSizeInMetricUnit = new Size((int)Math.Ceiling(manDeviceDescriptor.FullScreenSizeInPoints.Width * deltaX), (int)Math.Ceiling(manDeviceDescriptor.FullScreenSizeInPoints.Height * deltaY));
            }

            // Device name is the fixed prefix plus the configured type.
            deviceInformation.General.Name = @"StepOver " + manDeviceType.ToString();
        }
        protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
        {
            // The collected packets are stored unchanged; the checks below cover only the raw
            // records.
            manLastStepOverSignatureDataContainer.RawSignaturePackets = packets;

            // Every distinct pixel recorded during packet reads becomes one tick, grouped by x.
            List<Point> ticks = new List<Point>();
            foreach (KeyValuePair<int, Dictionary<int, int>> pair in mdicUsedSignatureAreaX_Y)
            {
                foreach (KeyValuePair<int, int> pairInner in pair.Value)
                {
                    ticks.Add(new Point(pair.Key, pairInner.Key));
                }
            }
            manLastStepOverSignatureDataContainer.DocumentSignTicks = ticks.ToArray();

            // Walks the stored 17-byte records; byte 0 is a one-byte timestamp, and gaps between
            // active records are summed.
            byte[] dataSet = new byte[17];
            byte lastTimeStamp = 0;
            bool resetTime = true;
            int delta = 0;
            for (int i = 0; i < manRawDataFullSignature.Count; i += 17)
            {
                manRawDataFullSignature.CopyTo(i, dataSet, 0, 17);
                byte thisSignTimeStamp = dataSet[0];
                // The first record seeds the previous timestamp.
                if (i == 0)
                {
                    lastTimeStamp = thisSignTimeStamp;
                }

                // An active record right after idle records resets the previous timestamp to its
                // own, so the pause itself is not counted; an all-zero record sets resetTime
                // again.
                for (int j = 1; j < dataSet.Length; j++)
                {
                    if (dataSet[j] != 0)
                    {
                        if (resetTime)
                            lastTimeStamp = thisSignTimeStamp;

                        resetTime = false;
                        break;
                    }
                    else
                    {
                        if (j == dataSet.Length - 1)
                        {
                            resetTime = true;
                        }
                    }
                }

                if (!resetTime)
                {
                    int deltaTmp = 0;
                    // A smaller stamp means wrap-around: 0xFF - last + this, e.g. 250 then 3 gives
                    // 8. A larger stamp counts only if it jumps by more than 1, e.g. 10 then 14
                    // gives 4.
                    if (thisSignTimeStamp < lastTimeStamp)
                    {
                        deltaTmp = 0xFF - lastTimeStamp + thisSignTimeStamp;
                        delta += deltaTmp;
                    }
                    else if (thisSignTimeStamp > lastTimeStamp + 1)
                    {
                        deltaTmp = thisSignTimeStamp - lastTimeStamp;
                        delta += deltaTmp;
                    }

                    // A single gap above 20 rejects the signature at once.
                    if (deltaTmp > 20)
                    {
                        throw new SignatureDataIsInconsistentException(manLastStepOverSignatureDataContainer, string.Format(@"The delta of timestamps has som critical differences: {0} ms difference between the two values {1} and {2}.", deltaTmp, lastTimeStamp, thisSignTimeStamp));
                    }

                    lastTimeStamp = thisSignTimeStamp;
                }
            }
            // The summed gap may not exceed a fifth of the record count, rounded up. Example: 100
            // records allow 20; a total of 21 throws.
            if (delta > (int)Math.Ceiling(manRawDataFullSignature.Count / 17.0 * 0.2))
            {
                throw new SignatureDataIsInconsistentException(manLastStepOverSignatureDataContainer, @"The delta of timestamps has som critical differences: " + delta.ToString());
            }

            // The raw records, idle markers included, are kept as the signature bitmap data.
            manLastStepOverSignatureDataContainer.DocumentSignBitmapRle = manRawDataFullSignature.ToArray();

            return manLastStepOverSignatureDataContainer;
        }

        protected override void DoPerformCancelDevice()
        {
            // Does nothing if the pad is already in mode None.
            if ((PadModes)manInterface.GetButton(Buttons.PadMode) == PadModes.None)
            {
                return;
            }

            manInterface.SetMode(PadModes.None);
        }

        protected override void DoPerformStopSigningDevice()
        {
            //no code needed
        }

        /// <summary>
        /// Inverted mapping: shown sandwatch sends 0, hidden sends 1.
        /// </summary>
        private byte GetSandwatchState()
        {
            if (StepOverDisplaySandwatch)
                return 0;
            else
                return 1;
        }
        protected override void DoPerformReset()
        {
            manInterface.DeviceReset();
        }

        protected void OnStepOverPageButtonClicked(StepOverButtons button, int pageNumber)
        {
            try
            {
                // The delegate is read once, so a concurrent remove cannot null it between check
                // and call; handler exceptions are swallowed so they never reach the worker thread
                // hook.
                StepOverPageButtonClickedEventHandler tmpOnStepOverPageButtonClicked = event_StepOverPageButtonClicked;
                if (tmpOnStepOverPageButtonClicked == null)
                    return;

                tmpOnStepOverPageButtonClicked(SenderForEvents,
                                                            button,
                                                            pageNumber);
            }
            catch
            { }
        }

        /// <summary>
        /// A zero byte followed by a count expands to that many zeros; any other byte is copied.
        /// Example: [5, 0, 3, 7] gives [5, 0, 0, 0, 7].
        /// </summary>
        private byte[] ExtractRle(byte[] data)
        {
            List<byte> rleExtracted = new List<byte>();
            for (int i = 0; i < data.Length; i++)
            {

                if (data[i] == 0)
                {
                    for (int j = 0; j < data[i + 1]; j++)
                        rleExtracted.Add(0);

                    i++;
                }
                else
                {
                    rleExtracted.Add(data[i]);
                }
            }

            return rleExtracted.ToArray();
        }

        /// <summary>
        /// This method checks the hash for sending to the signpad.
        /// </summary>
        /// <param name="hash"></param>
        private void SetHash(byte[] hash)
        {
            //make sure that no incascade hash is an empty array
            if (hash == null)
                throw new ArgumentNullException("SetHash(byte[] hash)");

            // Only validation: null and lengths other than 32, 48 or 64 throw; nothing is sent.
            if (hash.Length != 32 && hash.Length != 48 && hash.Length != 64)
                throw new ArgumentException("Hashes must be of length 32 (for a SHA-256 hash), 48 (for a SHA-384 hash) or 64 byte (for a SHA-512 hash).", "hash");
        }


        protected override bool CanRaiseSigFinish()
        {
            // Finishing is allowed once at least one distinct pixel was recorded in this signing.
            return mdicUsedSignatureAreaX_Y.Count > 0;
        }

        #endregion
    }
}
