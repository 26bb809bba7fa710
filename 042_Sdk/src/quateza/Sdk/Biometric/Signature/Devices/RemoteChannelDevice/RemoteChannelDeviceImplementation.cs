/*
 * Adapts a signature device reached over a remote channel to the SDK's device interfaces. Each
 * member turns a call into a command on the shared AbstractRemoteChannel and picks among the
 * command helpers by the channel's negotiated ProtocolVersion. Client messages come back through
 * receivedEvent and are raised as the public events. Almost every public member first re-registers
 * this instance's receive and worker-failure handlers on the channel. In ReturnsRawData mode,
 * rendering and size queries fetch the signature XML and work on a one-entry local SignatureCache
 * instead of asking the remote side. Two pieces of state carry between calls: the clickable areas
 * stored by the start methods and read when a click arrives, and the information image identifier
 * that must be set before PerformShowInformation.
 */
using System;
using System.Drawing;
using System.Xml;
using quateza.Sdk.Biometric.Signature.Events;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.Xml;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;

using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.RemoteChannel;
using static quateza.Sdk.RemoteChannel.RemoteChannelServerSide;
using quateza.Sdk.Utilities.ImageProcessing;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;
using SdkLogging = quateza.Sdk.SdkLogging;

namespace quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice
{
    /// <summary>
    /// Implements all communication functionality for "Signature over RemoteChannel" devices
    /// </summary>
    public class RemoteChannelDeviceImplementation : IDeviceImplementation,
        ISignatureCache, IDeviceImplementationRemoteChannelExtension,
        IDeviceImplementationStepOverExtension
    {
        #region members
        /// <summary>
        /// The <see cref="DeviceControl"/> to forward events to.
        /// </summary>
        private readonly DeviceControl deviceControl;

        /// <summary>
        /// The remote channel.
        /// </summary>
        private readonly RemoteChannel.Channel.AbstractRemoteChannel remoteChannel;

        /// <summary>
        /// Contains the last clickable areas that were set via setClickableAreas. Needed for forwarding
        /// clicks received from the client to the matching <see cref="ClickableArea"/>.
        /// </summary>
        private ClickableArea[] setClickableAreas;

        /// <summary>
        /// Contains the identifier of the information image that is to display at the next PerformShowInformation call.
        /// </summary>
        private string informationImageIdentifierToDisplayAtNextPerformShowInformationCall;
        #endregion members


        #region constructor, destructor
        /// <summary>
        /// Creates an implementation handling remote channel communication for Signature over RemoteChannel devices.
        /// </summary>
        /// <param name="deviceControl">The <see cref="DeviceControl"/> to forward events to.</param>
        /// <param name="remoteChannel">The remote channel.</param>
        public RemoteChannelDeviceImplementation(DeviceControl deviceControl,
            RemoteChannel.Channel.AbstractRemoteChannel remoteChannel)
        {
            // deviceControl may be null; the start methods and the pen color lookup test it before
            // every use.
            this.deviceControl = deviceControl;
            this.remoteChannel = remoteChannel;
            // Registers the client event and worker failure handlers right away; almost every
            // member repeats this call before talking to the channel.
            registerRemoteChannelEventsAndRenderHints();
        }
        #endregion constructor, destructor


        #region public methods of "IDeviceImplementation"
        /// <summary>
        /// Both accessors check for protocol version 4 and map straight onto GetRotation and
        /// SetRotation, so no rotation is cached here and each read goes to the channel.
        /// </summary>
        public ClockwiseRotation AbsoluteClockwiseRotation
        {
            get
            {
                registerRemoteChannelEventsAndRenderHints();

                this.remoteChannel.CheckProtocolVersion(4);
                return RemoteChannelCommands2.GetRotation(this.remoteChannel);
            }
            set
            {
                registerRemoteChannelEventsAndRenderHints();

                this.remoteChannel.CheckProtocolVersion(4);
                RemoteChannelCommands2.SetRotation(this.remoteChannel, value);
            }
        }

        /// <summary>
        /// Get/set the settings used to establish the connection to the device
        /// </summary>
        public IConnectionSettings ConnectionSettings
        {
            get
            {
                registerRemoteChannelEventsAndRenderHints();
                
                // There are no connection settings interesting to the client-side in the RemoteChannel communication
                return null;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Get the expected image size of a signature capture device. Returns an empty size, if the remote channel
        /// does not support querying it.
        /// </summary>
        public Size ExpectedImageSize
        {
            get
            {
                registerRemoteChannelEventsAndRenderHints();

                // Unlike most members this one does not call CheckProtocolVersion: a channel below
                // version 2 yields Size.Empty, so version 1 gives 0x0 while version 2 asks
                // GetDeviceSize. StepOverDocViewImageSize falls back on this property for versions
                // up to 4.
                if (this.remoteChannel.ProtocolVersion < 2)
                {
                    return Size.Empty;
                }

                return RemoteChannelCommands3.GetDeviceSize(this.remoteChannel);
            }
        }

        /// <summary>
        /// Gets the current state of the device.
        /// </summary>
        public States State
        {
            get
            {
                // Starts at Disconnected and stays there for protocol versions below 3.
                States result = States.Disconnected;
                registerRemoteChannelEventsAndRenderHints();
                // The catch swallows anything ReadState throws and reports Disconnected; only the
                // handler registration just before the try sits outside it and can still throw to
                // the caller.
                try
                {
                    result = remoteChannel.ProtocolVersion >= 3
                        ? RemoteChannelCommands.ReadState(remoteChannel)
                        : States.Disconnected;
                }
                catch
                {
                    result = States.Disconnected;
                }
                return result;
            }
        }

        #region public events of "IDeviceImplementation"
        /// <summary>
        /// Occurs after the connection has been broken up.
        /// The listener to attach to this event must implement this delegate: <see cref="ConnectionEvent"/>
        /// </summary>
        public event ConnectionEvent AfterConnectionClose = null;

        /// <summary>
        /// Occurs after the connection has been made successfully.
        /// The listener to attach to this event must implement this delegate: <see cref="ConnectionEvent"/>
        /// </summary>
        public event ConnectionEvent AfterConnectionOpen = null;

        /// <summary>
        /// Occurs right before the connection is going to be broke up.
        /// The listener to attach to this event must implement this delegate: <see cref="ConnectionEvent"/>
        /// </summary>
        public event ConnectionEvent BeforeConnectionClose = null;

        /// <summary>
        /// Occurs right before connection is going to be made.
        /// The listener to attach to this event must implement this delegate: <see cref="ConnectionEvent"/>
        /// </summary>
        public event ConnectionEvent BeforeConnectionOpen = null;

        /// <summary>
        /// Occurs if the signature device is used and an error occurs in the communication with the device.
        /// The listener to attach to this event must implement this delegate: <see cref="DeviceCommunicationError"/>
        /// </summary>
        public event DeviceCommunicationErrorEvent DeviceCommunicationError = null;

        /// <summary>
        /// Occurs when the NoUserInteractionTimeout is reached.
        /// The listener to attach to this event must implement this delegate: <see cref="TimeoutEvent"/>
        /// </summary>
        public event TimeoutEvent NoUserInteractionTimeoutReached = null;

        /// <summary>
        /// Occurs when the SignatureFinishedTimeout is reached.
        /// The listener to attach to this event must implement this delegate: <see cref="TimeoutEvent"/>
        /// </summary>
        public event TimeoutEvent SignatureFinishedTimeoutReached = null;

        /// <summary>
        /// Occurs when the SigningAbortedTimeout is reached.
        /// The listener to attach to this event must implement this delegate: <see cref="TimeoutEvent"/>
        /// </summary>
        public event TimeoutEvent SigningAbortedTimeoutReached = null;

        /// <summary>
        /// Occurs when the client reports that a signature has been started.
        /// The listener to attach to this event must implement this delegate: <see cref="SignatureStartedEvent"/>
        /// </summary>
        public event SignatureStartedEvent SignatureStarted = null;

        #endregion public events of "IDeviceImplementation"

        /// <summary>
        /// Returns the integer read by RemoteChannelCommands.ReadSignedInt; no protocol version is
        /// checked here, unlike most signature queries.
        /// </summary>
        public int FinishSigning()
        {
            registerRemoteChannelEventsAndRenderHints();

            return RemoteChannelCommands.ReadSignedInt(this.remoteChannel);
        }

        /// <summary>
        /// Picks the container type from the XML root element name, compared case-sensitively:
        /// Signature, EncryptedSignature and StepOverSignature are accepted, and any other root
        /// raises RemoteChannelProtocolException naming that root.
        /// </summary>
        public ISignatureDataContainer GetSignature(int signatureIndex)
        {
            registerRemoteChannelEventsAndRenderHints();

            // Fetch the captured signature
            string responseString = RemoteChannelCommands.QueryStringByIndex(this.remoteChannel, signatureIndex);

            // Deserialize the data
            XmlDocument tempDoc = SafeXmlDocument.FromString(responseString, false);
            // A rootless response has no DocumentElement; it is rejected here before the name
            // lookup would dereference null.
            if (tempDoc.DocumentElement == null)
            {
                throw new RemoteChannelProtocolException("Server did not send signature data");
            }
            string rootNodeName = tempDoc.DocumentElement.Name;

            ISignatureDataContainer result;
            // Simple signature data?
            if (rootNodeName.Equals("Signature"))
            {
                // Plain signature data is parsed from the raw string and passed through Encrypt
                // before it is returned, while the EncryptedSignature and StepOverSignature
                // branches return the container exactly as parsed from the document.
                result = (SignatureDataContainer.FromXmlString(responseString)).Encrypt();
            }
            else if (rootNodeName.Equals("EncryptedSignature"))
            {
                result = EncryptedSignatureDataContainer.FromXmlDocument(tempDoc);
            }
            else if (rootNodeName.Equals("StepOverSignature"))
            {
                result = StepOverSignatureDataContainer.FromXmlDocument(tempDoc);
            }
            else
            {
                throw new RemoteChannelProtocolException("Received unknown signature format: " + rootNodeName);
            }

            return result;
        }

        /// <summary>
        /// signatureIndex and level reach HitTest unchanged after the version 4 check, and its
        /// boolean is the answer.
        /// </summary>
        public bool IsSignatureComplexEnough(int signatureIndex, int level)
        {
            registerRemoteChannelEventsAndRenderHints();

            this.remoteChannel.CheckProtocolVersion(4);
            return RemoteChannelCommands2.HitTest(this.remoteChannel, signatureIndex, level);
        }

        public Rectangle
            GetMaximumRectangleInAreaWithCorrectAspectRatio(int signatureIndex, Size area)
        {
            registerRemoteChannelEventsAndRenderHints();

            this.remoteChannel.CheckProtocolVersion(4);
            return RemoteChannelCommands2.QueryRegion(this.remoteChannel, signatureIndex, area);
        }

        /// <summary>
        /// Takes no index: the count is a single Int32 read after the version 4 check.
        /// </summary>
        public int GetCapturedSignaturesCount()
        {
            registerRemoteChannelEventsAndRenderHints();

            this.remoteChannel.CheckProtocolVersion(4);
            return RemoteChannelCommands2.GetInt32Value(this.remoteChannel);
        }

        /// <summary>
        /// Needs protocol version 12; the index goes out as an Int32 and the Int32 that comes back
        /// is the duration.
        /// </summary>
        public int GetSignatureDurationInMilliseconds(int signatureIndex)
        {
            registerRemoteChannelEventsAndRenderHints();

            this.remoteChannel.CheckProtocolVersion(12);
            return Int32Commands.SendInt32(this.remoteChannel, signatureIndex);
        }

        /// <summary>
        /// Needs protocol version 20, the highest level demanded by any signature query in this
        /// class; index out, Int32 back.
        /// </summary>
        public int GetSignaturePacketsLength(int signatureIndex)
        {
            registerRemoteChannelEventsAndRenderHints();

            this.remoteChannel.CheckProtocolVersion(20);
            return RemoteInt32Exchange.ExchangeInt32(this.remoteChannel, signatureIndex);
        }

        /// <summary>
        /// Three paths by protocol version: 4 or above with ReturnsRawData renders locally,
        /// otherwise version 2 or above uses RenderSignatureBitmap, and version 1 or below the
        /// older RenderSignatureImage. For example, version 3 with ReturnsRawData set still renders
        /// remotely, because the raw branch needs 4.
        /// </summary>
        public Bitmap
            RenderCapturedSignatureAsDrawnOnTheTablet(int signatureIndex, Size sizeInPixels,
                                                      int absoluteBrushWidthInPixel,
                                                      PressureMode pressureMode, RenderQuality renderQuality,
                                                      Color penColor, Color backgroundColor)
        {
            registerRemoteChannelEventsAndRenderHints();

            if (this.remoteChannel.ProtocolVersion >= 4)
            {
                if (this.remoteChannel.ReturnsRawData)
                {
                    // -> ReturnsRawData mode:
                    // Fetch the raw signature first and render the captured signature locally
                    SignatureCache tempSigCache = fetchRawSignatures(signatureIndex);
                    // Index 0 is used because fetchRawSignatures puts only the requested signature
                    // into a fresh cache; renderQuality is honoured only on this local path, since
                    // the remote commands take no such argument.
                    return tempSigCache.RenderCapturedSignatureAsDrawnOnTheTablet(
                        0, sizeInPixels, absoluteBrushWidthInPixel, pressureMode,
                        renderQuality, penColor, backgroundColor);
                }
            }
            // -> NOT ReturnsRawData mode:
            if (this.remoteChannel.ProtocolVersion >= 2)
            {
                // Passing false here and true in RenderCapturedSignatureOnly is the only
                // difference between the two methods' remote calls.
                return RemoteChannelCommands3.RenderSignatureBitmap(
                    this.remoteChannel, signatureIndex, false, sizeInPixels, absoluteBrushWidthInPixel,
                    pressureMode, penColor, backgroundColor);
            }
            else
            {
                // The old command takes pressure as a flag, so any PressureMode other than None
                // becomes true.
                return RemoteChannelCommands.RenderSignatureImage(
                    this.remoteChannel, signatureIndex, false, sizeInPixels, absoluteBrushWidthInPixel,
                    0,
                    pressureMode != PressureMode.None, penColor,
                    backgroundColor);
            }
        }

        /// <summary>
        /// Unlike the other render methods this one checks for protocol version 4 outright and has
        /// no separate branch for older channels.
        /// </summary>
        public Bitmap RenderCapturedSignatureOnBackgroundImage(int signatureIndex,
                                                               Bitmap backgroundImageToDrawTo,
                                                               Rectangle areaInPixelsOnBackgroundImageToDrawTo,
                                                               int absoluteBrushWidthInPixel,
                                                               PressureMode pressureMode,
                                                               RenderQuality renderQuality, Color penColor)
        {
            registerRemoteChannelEventsAndRenderHints();

            this.remoteChannel.CheckProtocolVersion(4);
            if (this.remoteChannel.ReturnsRawData)
            {
                // -> ReturnsRawData mode:
                // Fetch the raw signature first and render the captured signature locally
                SignatureCache tempSigCache = fetchRawSignatures(signatureIndex);
                // The background image and target rectangle go to the local cache unchanged, again
                // addressing the single fetched signature at index 0.
                return tempSigCache.RenderCapturedSignatureOnBackgroundImage(
                    0, backgroundImageToDrawTo, areaInPixelsOnBackgroundImageToDrawTo,
                    absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor);
            }
            else
            {
                // -> NOT ReturnsRawData mode:
                return RemoteChannelCommands2.RenderBitmap(
                    this.remoteChannel, signatureIndex, backgroundImageToDrawTo,
                    areaInPixelsOnBackgroundImageToDrawTo, absoluteBrushWidthInPixel, pressureMode, penColor);
            }
        }

        /// <summary>
        /// Mirrors RenderCapturedSignatureAsDrawnOnTheTablet branch for branch; only the local
        /// renderer method and the true flag passed to the remote commands differ.
        /// </summary>
        public Bitmap RenderCapturedSignatureOnly(int signatureIndex, Size sizeInPixels,
                                                  int absoluteBrushWidthInPixel,
                                                  PressureMode pressureMode, RenderQuality renderQuality,
                                                  Color penColor, Color backgroundColor)
        {
            registerRemoteChannelEventsAndRenderHints();

            if (this.remoteChannel.ProtocolVersion >= 4)
            {
                if (this.remoteChannel.ReturnsRawData)
                {
                    // -> ReturnsRawData mode:
                    // Fetch the raw signature first and render the captured signature locally
                    SignatureCache tempSigCache = fetchRawSignatures(signatureIndex);
                    return
                        tempSigCache.RenderCapturedSignatureOnly(
                            0, sizeInPixels, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor,
                            backgroundColor);
                }
            }
            // -> NOT ReturnsRawData mode:
            if (this.remoteChannel.ProtocolVersion >= 2)
            {
                return RemoteChannelCommands3.RenderSignatureBitmap(
                    this.remoteChannel, signatureIndex, true, sizeInPixels, absoluteBrushWidthInPixel,
                    pressureMode, penColor, backgroundColor);
            }
            else
            {
                return RemoteChannelCommands.RenderSignatureImage(
                    this.remoteChannel, signatureIndex, true, sizeInPixels, absoluteBrushWidthInPixel,
                    0,
                    pressureMode != PressureMode.None, penColor,
                    backgroundColor);
            }
        }

        /// <summary>
        /// Version selection: 4 or above with raw data measures locally; otherwise 9 or above asks
        /// SignatureSizeReader, and anything lower, such as 5 without raw data, uses
        /// RemoteChannelCommands.GetSignatureRealSize.
        /// </summary>
        public SignatureRealSize GetRealSizeInformationOfSignature(int signatureIndex)
        {
            registerRemoteChannelEventsAndRenderHints();

            if (this.remoteChannel.ProtocolVersion >= 4)
            {
                if (this.remoteChannel.ReturnsRawData)
                {
                    // -> ReturnsRawData mode:
                    // Fetch the raw signature first and render the captured signature locally
                    SignatureCache tempSigCache = fetchRawSignatures(signatureIndex);
                    // The cache is built fresh for this call, so index 0 is the signature fetched
                    // for signatureIndex.
                    return tempSigCache.GetRealSizeInformationOfSignature(0);
                }
            }
            // -> NOT ReturnsRawData mode:
            if (this.remoteChannel.ProtocolVersion >= 9)
            {
                return SignatureSizeReader.GetSignatureRealSize(this.remoteChannel, signatureIndex);
            }
            else
            {
                return RemoteChannelCommands.GetSignatureRealSize(this.remoteChannel, signatureIndex);
            }
        }

        public void PerformCancel()
        {
            registerRemoteChannelEventsAndRenderHints();

            // Cancelling is forwarded as a single ActivateDevice command with no protocol version
            // check.
            RemoteChannelCommands.ActivateDevice(this.remoteChannel);
        }

        public void StopSigning()
        {
            registerRemoteChannelEventsAndRenderHints();

            throw new NotImplementedException("NYI");
        }

        public DeviceInformation PerformGetDeviceInformation()
        {
            registerRemoteChannelEventsAndRenderHints();

            // Reads one string from the channel with no version check and parses it as
            // DeviceInformation XML.
            String responseData = RemoteChannelCommands.ReadString(this.remoteChannel);
            return DeviceInformation.FromXmlString(responseData);
        }

        public void PerformReset()
        {
            registerRemoteChannelEventsAndRenderHints();

            throw new NotImplementedException("NYI");
        }

        public void PerformShowInformation(Image informationImage)
        {
            registerRemoteChannelEventsAndRenderHints();

            // Needs version 2, plus an identifier set beforehand through
            // SetInformationImageIdentifierToUseBeforePerformShowInformation.
            this.remoteChannel.CheckProtocolVersion(2);

            // A null or empty identifier throws ApplicationException before anything is sent. The
            // identifier is never cleared after use, so later calls reuse it until it is replaced,
            // and the image is uploaded and then shown under that same identifier.
            if (this.informationImageIdentifierToDisplayAtNextPerformShowInformationCall == null ||
                this.informationImageIdentifierToDisplayAtNextPerformShowInformationCall.Length <= 0)
            {
                throw new ApplicationException(
                    "No information image identifier set! Be sure to call " +
                    "'setInformationImageIdentifierToUseBeforePerformShowInformation' first!");
            }

            // First upload image to the remote channel server..
            RemoteChannelCommands3.UploadImageIfChanged(this.remoteChannel,
                              this.informationImageIdentifierToDisplayAtNextPerformShowInformationCall,
                              informationImage);
            // .. and show it afterwards.
            RemoteChannelCommands3.SendTextMessage(this.remoteChannel,
                            this.informationImageIdentifierToDisplayAtNextPerformShowInformationCall);
        }

        public void PerformStartSigning(Image signingBackgroundImage,
                                        ClickableArea[] clickableAreasOnImage,
                                        IBinding binding)
        {
            registerRemoteChannelEventsAndRenderHints();

            // Same as the timeout overloads with both timeouts 0; with every timeout zero the
            // timeout flag sent to the client is false.
            PerformStartSigningUsingTimeouts(signingBackgroundImage, clickableAreasOnImage, 0, 0, binding);
        }

        public void PerformStartSigningUsingTimeouts(Image signingBackgroundImage,
                                                     ClickableArea[] clickableAreasOnImage,
                                                     uint noUserInteractionTimeoutInMilliseconds,
                                                     uint signatureFinishedTimeoutInMilliseconds,
                                                     IBinding binding)
        {
            // Fills in an abort timeout of 0u, so this overload never triggers the version 11
            // check in the full overload.
            PerformStartSigningUsingTimeouts(signingBackgroundImage, clickableAreasOnImage, noUserInteractionTimeoutInMilliseconds, signatureFinishedTimeoutInMilliseconds, 0u, binding);
        }

        /// <summary>
        /// Steps, in order: version 11 check when an abort timeout is given, handler registration,
        /// reporting the control's size, storing and forwarding clickable areas, picking the pen
        /// color, then sending the start command chosen by binding type and protocol version.
        /// </summary>
        public void PerformStartSigningUsingTimeouts(Image signingBackgroundImage,
                                                     ClickableArea[] clickableAreasOnImage,
                                                     uint noUserInteractionTimeoutInMilliseconds,
                                                     uint signatureFinishedTimeoutInMilliseconds,
                                                     uint signatureAbortTimeoutInMilliseconds,
                                                     IBinding binding)
        {
            // Only a non-zero abort timeout needs version 11; callers passing 0 reach the older
            // command forms below.
            if (signatureAbortTimeoutInMilliseconds > 0) {
                this.remoteChannel.CheckProtocolVersion(11);
            }

            registerRemoteChannelEventsAndRenderHints();

            // Forward the location of the device control to the client
            if (deviceControl != null && deviceControl.Visible && deviceControl.Width > 0 &&
                deviceControl.Height > 0)
            {
                // A visible control with positive width and height is reported at twice its size,
                // so 300x120 becomes 600x240; any other case, including a null control, sends
                // false with 1x1.
                RemoteChannelCommands.ConfigureDevice(
                    this.remoteChannel, true, deviceControl.Width * 2, deviceControl.Height * 2);
            }
            else
            {
                RemoteChannelCommands.ConfigureDevice(
                    this.remoteChannel, false, 1, 1);
            }

            // Areas are stored before the start command goes out, so a click reported during this
            // signing session finds them in setClickableAreas.
            setClickableAreasAndForwardThemToDeviceIfSupported(clickableAreasOnImage);

            // Determine the brush color to use
            Color penColorToUse = Color.Black;
            // Black is used unless both deviceControl and its RealtimeSignatureRenderer exist, in
            // which case the renderer's PenColor is sent to the client.
            if (deviceControl != null)
            {
                if (deviceControl.RealtimeSignatureRenderer != null)
                {
                    penColorToUse = deviceControl.RealtimeSignatureRenderer.PenColor;
                }
            }
            
            // Distinguish the possible bindings that can be used and forward 
            // the request to the RemoteChannel
            if (binding is HashBinding hashBinding)
            {
                // Hash bindings pick one of three commands: version 11 or above also sends the
                // abort timeout, versions 2 to 10 send render parameters with the background image
                // and pen color, and below 2 only the hash data and two timeouts go out.
                if (this.remoteChannel.ProtocolVersion >= 11)
                {
                    // Offset, Length and the timeouts are cast to int, and values up to
                    // int.MaxValue pass through unchanged. The timeout flag is true when any of
                    // the three timeouts is above zero, so (0, 0, 3000) gives true.
                    RemoteChannelCommands3.SendSignatureImage(this.remoteChannel, hashBinding.Hash, (int)hashBinding.Offset,
                                              (int)hashBinding.Length,
                                              hashBinding.DigestAlgorithm.ToString(),
                                              noUserInteractionTimeoutInMilliseconds > 0 || signatureFinishedTimeoutInMilliseconds > 0 || signatureAbortTimeoutInMilliseconds > 0,
                                              (int)noUserInteractionTimeoutInMilliseconds,
                                              (int)signatureFinishedTimeoutInMilliseconds,
                                              (int)signatureAbortTimeoutInMilliseconds,
                                              signingBackgroundImage, penColorToUse);
                } 
                else if (this.remoteChannel.ProtocolVersion >= 2)
                {
                    // This form has no abort timeout, so the flag only looks at the first two; !=
                    // 0 on a uint is the same test as > 0.
                    RemoteChannelCommands3.SendRenderParameters(
                        this.remoteChannel, hashBinding.Hash, (int)hashBinding.Offset, (int)hashBinding.Length,
                        hashBinding.DigestAlgorithm.ToString(),
                        noUserInteractionTimeoutInMilliseconds > 0 || signatureFinishedTimeoutInMilliseconds != 0,
                        (int)noUserInteractionTimeoutInMilliseconds,
                        (int)signatureFinishedTimeoutInMilliseconds,
                        signingBackgroundImage,
                        penColorToUse);
                }
                else
                {
                    RemoteChannelCommands.UploadSignatureData(
                        this.remoteChannel, hashBinding.Hash, (int)hashBinding.Offset, (int)hashBinding.Length,
                        hashBinding.DigestAlgorithm.ToString(),
                        noUserInteractionTimeoutInMilliseconds > 0 || signatureFinishedTimeoutInMilliseconds != 0,
                        (int)noUserInteractionTimeoutInMilliseconds,
                        (int)signatureFinishedTimeoutInMilliseconds);
                }
            }
            else
            {
                // Any binding that is not a HashBinding lands here. A TransactionBinding supplies
                // its identifier, while a null binding, another binding type or a null
                // TransactionIdentifier sends string.Empty.
                var transactionBinding = binding as TransactionBinding;
                var transactionIdentifier = transactionBinding?.TransactionIdentifier ?? string.Empty;

                // This path calls CheckProtocolVersion(5) whichever branch below is taken, so it
                // needs a higher version than the hash path, which accepts versions below 2.
                this.remoteChannel.CheckProtocolVersion(5);

                // At 11 or above the abort timeout is included; lower versions use
                // SendSignBoxSettings, which has no parameter for it.
                if (this.remoteChannel.ProtocolVersion >= 11)
                {
                    RemoteChannelCommands3.SendTextField(this.remoteChannel, transactionIdentifier,
                        noUserInteractionTimeoutInMilliseconds > 0 ||
                            signatureFinishedTimeoutInMilliseconds > 0 ||
                            signatureAbortTimeoutInMilliseconds > 0,
                        (int) noUserInteractionTimeoutInMilliseconds,
                        (int) signatureFinishedTimeoutInMilliseconds,
                        (int) signatureAbortTimeoutInMilliseconds,
                        signingBackgroundImage,
                        penColorToUse);
                }
                else
                {
                    RemoteChannelCommands2.SendSignBoxSettings(this.remoteChannel, transactionIdentifier,
                        noUserInteractionTimeoutInMilliseconds > 0 || signatureFinishedTimeoutInMilliseconds != 0,
                        (int) noUserInteractionTimeoutInMilliseconds,
                        (int) signatureFinishedTimeoutInMilliseconds,
                        signingBackgroundImage,
                        penColorToUse);
                }
            }
        }

        public void PerformStartWaitingForConfirmation(Image confirmationImage,
                                                       ClickableArea[] clickableAreasOnImage)
        {
            registerRemoteChannelEventsAndRenderHints();

            // Delegates with a zero timeout; the handler registration runs again inside the
            // callee.
            PerformStartWaitingForConfirmationUsingTimeout(confirmationImage, clickableAreasOnImage, 0);
        }

        public void PerformStartWaitingForConfirmationUsingTimeout(Image confirmationImage,
                                                                   ClickableArea[]
                                                                       clickableAreasOnImage,
                                                                   uint
                                                                       noUserInteractionTimeoutInMilliseconds)
        {
            registerRemoteChannelEventsAndRenderHints();

            // Versions 1 and below are rejected with NotImplementedException before any command is
            // sent.
            if (this.remoteChannel.ProtocolVersion <= 1)
            {
                throw new NotImplementedException("NYI");
            }

            // Same size report as when starting to sign: twice the control's size when it is
            // visible with positive dimensions, otherwise false with 1x1.
            if (deviceControl != null && deviceControl.Visible && deviceControl.Width > 0 &&
                deviceControl.Height > 0)
            {
                RemoteChannelCommands.ConfigureDevice(
                    this.remoteChannel, true, deviceControl.Width * 2, deviceControl.Height * 2);
            }
            else
            {
                RemoteChannelCommands.ConfigureDevice(
                    this.remoteChannel, false, 1, 1);
            }

            // Replaces the stored areas, so clicks now resolve against the confirmation screen's
            // areas. The timeout is then cast to int and sent with the image in one
            // SendIndexedImage call.
            setClickableAreasAndForwardThemToDeviceIfSupported(clickableAreasOnImage);
            RemoteChannelCommands3.SendIndexedImage(this.remoteChannel, (int)noUserInteractionTimeoutInMilliseconds, confirmationImage);
        }

        public SignatureCache GetCapturedSignatures()
        {
            registerRemoteChannelEventsAndRenderHints();

            throw new NotImplementedException();
        }

        public void SetCapturedSignatures(SignatureCache signatureCache)
        {
            registerRemoteChannelEventsAndRenderHints();

            throw new NotImplementedException();
        }

        public void ClearCapturedSignatures()
        {
            registerRemoteChannelEventsAndRenderHints();

            // On channels below version 4 this does nothing and raises no error.
            if (this.remoteChannel.ProtocolVersion >= 4)
            {
                RemoteChannelCommands2.ExecuteCommand(this.remoteChannel);
            }
        }
        #endregion public methods of "IDeviceImplementation"

        #region additional public members

        /// <summary>
        /// Unique identifier for the type of device this device represents. The format is documented in the HTML documentation
        /// in the chapter "Unique device type identifiers" of the topic "Unique identifiers" in the topic
        /// "Device integration".
        /// </summary>
        public string UniqueDeviceTypeIdentifier
        {
            get
            {
                // The lock on this instance serialises this query with FriendlyName. Monitor locks
                // are re-entrant, so FriendlyName can call this getter while it already holds the
                // same lock.
                lock (this)
                {
                    registerRemoteChannelEventsAndRenderHints();

                    this.remoteChannel.CheckProtocolVersion(2);
                    return RemoteChannelCommands3.GetStringValue(this.remoteChannel);
                }
            }
        }

        public string FriendlyName
        {
            get
            {
                lock (this)
                {
                    registerRemoteChannelEventsAndRenderHints();

                    // Version 13 adds a separate name query; older channels fall back to the
                    // device type identifier, whose getter checks for version 2.
                    if (this.remoteChannel.ProtocolVersion >= 13)
                    {
                        return RemoteTextQuery.ReadName(this.remoteChannel);
                    }
                    else
                    {
                        return UniqueDeviceTypeIdentifier;
                    }
                }
            }
        }

        public bool IsScreenDevice
        {
            get
            {
                // Gets the type identifier through the property, which also registers the
                // handlers. The identifier is trimmed and compared against three screen device
                // names, ignoring case, so " signaturecapturescreen " counts as a screen device.
                string device = UniqueDeviceTypeIdentifier;
                foreach (string screenDevice in new[]
                {
                    "SignatureCaptureScreen",
                    "SignatureCaptureScreenNoPressureGraph",
                    "SignatureCaptureScreenNoSignatureFlow"
                })
                {
                    if (device.Trim().Equals(screenDevice, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the friendly name of the monitor a signature has been captured from.
        /// </summary>
        /// <returns>The friendly name of the monitor a signature has been captured from. E.g. "\\Display1" or "" if the
        /// remote channel does not support querying it.</returns>
        public string MonitorFriendlyName
        {
            get
            {
                registerRemoteChannelEventsAndRenderHints();

                // Version 21 or above is read from the channel; lower versions return string.Empty
                // without calling CheckProtocolVersion.
                if (this.remoteChannel.ProtocolVersion < 21)
                {
                    return string.Empty;
                }

                return RemoteStringQuery.ReadString(this.remoteChannel);
            }
        }

        /// <summary>
        /// Use this method to set an information image's identifier in use by the following call to <see
        /// cref="PerformShowInformation"/>. This identifier's uniqueness is vital to serve cached information images (to
        /// show at the next <see cref="PerformShowInformation"/> call) efficiently and must be unique over the identifiers
        /// of all different information images that are to show in a script session.
        /// </summary>
        /// <param name="informationImageIdentifier">The unique identifier for the information image to show with the
        /// following <see cref="PerformShowInformation"/> call.</param>
        public void SetInformationImageIdentifierToUseBeforePerformShowInformation(string informationImageIdentifier)
        {
            registerRemoteChannelEventsAndRenderHints();

            // Only stores the value; nothing is sent until PerformShowInformation runs, and the
            // value stays for every later call until it is replaced.
            this.informationImageIdentifierToDisplayAtNextPerformShowInformationCall = informationImageIdentifier;
        }

        /// <summary>
        /// Is fired when the client sends "request" on a custom event (see <see cref="SetClientConfiguration"/>).
        /// </summary>
        public event ClientEventTriggeredEventHandler ClientEventTriggered = null;

        /// <summary>
        /// Provides the configuration for the client.
        /// </summary>
        /// <param name="clientConfigurationXml">XML containing custom client configuration.</param>
        public void SetClientConfiguration(string clientConfigurationXml)
        {
            registerRemoteChannelEventsAndRenderHints();

            this.remoteChannel.CheckProtocolVersion(5);

            // The XML goes out as a string command after the version 5 check; it is not parsed or
            // validated here.
            RemoteChannelCommands2.SendStringCommand(this.remoteChannel, clientConfigurationXml);
        }

        /// <summary>
        /// Sends the current certificate used to encrypt sent messages to the client.
        /// </summary>
        public void SetClientEncryptionCertificate()
        {
            registerRemoteChannelEventsAndRenderHints();

            this.remoteChannel.CheckProtocolVersion(5);

            // Takes no argument: which certificate is sent is decided inside
            // SendEncryptionCertificate.
            RemoteChannelCommands2.SendEncryptionCertificate(this.remoteChannel);
        }

        public bool IsDeviceConnected()
        {
            registerRemoteChannelEventsAndRenderHints();

            this.remoteChannel.CheckProtocolVersion(6);

            // Asks the client through QueryBoolStatus after a version 6 check; unlike State,
            // exceptions from the channel are not caught here.
            return RemoteChannelQueries.QueryBoolStatus(this.remoteChannel);
        }

        /// <summary>
        /// Asks the client to close the associated signature form on the client (e.g. if it has been opened in
        /// full-screen).
        /// </summary>
        public void CloseClientSignatureForm()
        {
            registerRemoteChannelEventsAndRenderHints();

            this.remoteChannel.CheckProtocolVersion(6);

            // Sends the request through InvokeVoidCommand after the same version 6 check as
            // IsDeviceConnected, and returns nothing.
            RemoteChannelQueries.InvokeVoidCommand(this.remoteChannel);
        }

        /// <summary>
        /// Retrieves rectangles (screen bounds) of all available screens as if they were on the client.
        /// </summary>
        public Rectangle[] GetScreenRectangles()
        {
            registerRemoteChannelEventsAndRenderHints();

            this.remoteChannel.CheckProtocolVersion(8);

            // Needs version 8, the same level from which clickable areas are sent in one message.
            return ClickableAreaMessages.ParseRectanglesFromXml(this.remoteChannel);
        }
        #endregion additional public members
        #region public methods of "IDeviceImplementationStepOverExtension"
        public Size StepOverDocViewImageSize
        {
            get
            {
                this.registerRemoteChannelEventsAndRenderHints();

                // Versions up to 4 reuse ExpectedImageSize, so version 1 yields Size.Empty and
                // version 3 the device size; from version 5 on the screen size is queried.
                if (this.remoteChannel.ProtocolVersion <= 4)
                {
                    return this.ExpectedImageSize;
                }
                else
                {
                    return RemoteChannelCommands2.GetScreenSize(this.remoteChannel);
                }
            }
        }

        /// <summary>
        /// Getter and setter both check for version 4 and keep no local copy, so a read returns
        /// what the channel reports, not the last value set.
        /// </summary>
        public bool StepOverDisplaySandwatch
        {
            get
            {
                this.registerRemoteChannelEventsAndRenderHints();

                this.remoteChannel.CheckProtocolVersion(4);

                return RemoteChannelCommands2.GetBoolFlag(this.remoteChannel);
            }
            set
            {
                this.registerRemoteChannelEventsAndRenderHints();

                this.remoteChannel.CheckProtocolVersion(4);

                RemoteChannelCommands2.SetEnabled(this.remoteChannel, value);
            }
        }

        /// <summary>
        /// Same pattern as StepOverDisplaySandwatch, using GetStatusFlag to read and SetVisible to
        /// write.
        /// </summary>
        public bool StepOverDisplayRotateButton
        {
            get
            {
                this.registerRemoteChannelEventsAndRenderHints();
                
                this.remoteChannel.CheckProtocolVersion(4);

                return RemoteChannelCommands2.GetStatusFlag(this.remoteChannel);
            }
            set
            {
                this.registerRemoteChannelEventsAndRenderHints();

                this.remoteChannel.CheckProtocolVersion(4);

                RemoteChannelCommands2.SetVisible(this.remoteChannel, value);
            }
        }

        /// <summary>
        /// Read from the channel on each access after a version 4 check; clicks are not recorded
        /// locally.
        /// </summary>
        public UserClicked StepOverLastSignConfirmDialogResult
        {
            get
            {
                this.registerRemoteChannelEventsAndRenderHints();

                this.remoteChannel.CheckProtocolVersion(4);

                return RemoteChannelCommands2.GetUserClick(this.remoteChannel);
            }
        }

        /// <summary>
        /// Raised from receivedEvent when the client sends a StepOverCommand message.
        /// </summary>
        public event StepOverPageButtonClickedEventHandler StepOverPageButtonClicked;

        public void StepOverSetNextSignatureDefaultMode()
        {
            this.registerRemoteChannelEventsAndRenderHints();

            this.remoteChannel.CheckProtocolVersion(4);

            // Needs version 4; the command sent is RemoteChannelCommands2.Reset, with no argument
            // besides the channel.
            RemoteChannelCommands2.Reset(this.remoteChannel);
        }

        public void StepOverSetNextSignatureDocMode(Bitmap docPage, Rectangle docPageSignAreaInPixelsUpperLeft,
                                                    string text)
        {
            this.registerRemoteChannelEventsAndRenderHints();
            
            // Needs only version 3, one lower than most StepOver calls; the page, the sign area
            // rectangle and the text are sent together in one SendImage command.
            this.remoteChannel.CheckProtocolVersion(3);

            RemoteChannelCommands.SendImage(remoteChannel, docPage, docPageSignAreaInPixelsUpperLeft, text);
        }

        public void StepOverConfigureSignConfirmDialog(bool show, int timeoutInSeconds)
        {
            this.registerRemoteChannelEventsAndRenderHints();

            this.remoteChannel.CheckProtocolVersion(4);

            // The show flag and timeoutInSeconds are passed through unchanged after a version 4
            // check.
            RemoteChannelCommands2.ConfigureMode(this.remoteChannel, show, timeoutInSeconds);
        }

        /// <summary>
        /// Converts the page locally and then runs the three-step transfer itself: Begin announces
        /// the byte length, a single chunk at offset 0 carries all bytes, and End completes it.
        /// </summary>
        public void StepOverViewDocPage(Image docPage, int pageNumber, int totalPageNumber, bool enableZoomInButton,
                                        bool enableZoomOutButton, bool enablePageButtons,
                                        bool enableStartSigningButton)
        {
            this.registerRemoteChannelEventsAndRenderHints();

            if (docPage == null)
            {
                throw new ArgumentNullException("docPage");
            }

            byte[] convertedImage;
            // Drawing happens on a copy, so the caller's image gets no watermark. The copy is
            // disposed once converted, and only the byte array leaves the using block.
            using (Bitmap bitmap = new Bitmap(docPage))
            {
                // Without a SignPad license the copy gets red unlicensed text drawn onto it before
                // conversion, so the page the client receives carries that text.
                if (!SdkLicense.IsLicensed(Licensing.Components.LicensedComponent.SignPad))
                {
                    ImageProcessing.Licensing.Tools.UnlicensedWatermarkRenderer.RenderUnlicensedText(bitmap, Color.Red);
                }

                convertedImage = StepOverImage.CopyToStepOverImage(bitmap);
            }

            // Begin receives the converted length, so a 50000-byte array announces 50000; it
            // therefore has to run after conversion and before the chunk.
            this.StepOverViewDocPageBegin(convertedImage.Length, pageNumber, totalPageNumber, enableZoomInButton,
                                          enableZoomOutButton, enablePageButtons, enableStartSigningButton);

            const int offset = 0;
            // Sending all bytes at offset 0 as one chunk keeps the chunk length equal to the
            // length announced in Begin.
            this.StepOverViewDocPageLoadChunk(offset, convertedImage);
            this.StepOverViewDocPageEnd();
        }

        public void StepOverViewDocPageListenEnd(bool idleDevice)
        {
            this.registerRemoteChannelEventsAndRenderHints();

            this.remoteChannel.CheckProtocolVersion(4);

            // idleDevice is forwarded as SetLocked's flag after a version 4 check.
            RemoteChannelCommands2.SetLocked(remoteChannel, idleDevice);
        }

        public DeviceInformation StepOverPerformGetDeviceInformationWithFullScreenSize()
        {
            this.registerRemoteChannelEventsAndRenderHints();

            this.remoteChannel.CheckProtocolVersion(4);

            // The DeviceInformation comes back already built from GetDeviceInformation, unlike
            // PerformGetDeviceInformation, which parses XML here.
            return RemoteChannelCommands2.GetDeviceInformation(remoteChannel);
        }

        public UserClicked StepOverSignHash(byte[] hash, out byte[] signedHash, int timeoutInSeconds)
        {
            registerRemoteChannelEventsAndRenderHints();

            throw new NotImplementedException("NYI");
        }
        #endregion public methods of "IDeviceImplementationStepOverExtension"

        #region public protocol methods of "IDeviceImplementationStepOverExtension"
        public void StepOverViewDocPageBegin(int rleDataLength, int pageNumber, int totalPageNumber,
                                             bool enableZoomInButton,
                                             bool enableZoomOutButton, bool enablePageButtons,
                                             bool enableStartSigningButton)
        {
            this.registerRemoteChannelEventsAndRenderHints();

            // Callers that send a page in their own chunks call Begin, then LoadChunk for each
            // piece with its offset, then End, as StepOverViewDocPage does with one chunk; each of
            // the three steps checks for version 3.
            this.remoteChannel.CheckProtocolVersion(3);
            RemoteChannelCommands.SendConfiguration(remoteChannel, rleDataLength, pageNumber, totalPageNumber,
                                       enableZoomInButton,
                                       enableZoomOutButton, enablePageButtons,
                                       enableStartSigningButton);
        }

        public void StepOverViewDocPageLoadChunk(int offset, byte[] data)
        {
            this.registerRemoteChannelEventsAndRenderHints();

            // Neither the offset nor the data length is checked against the length announced in
            // Begin; both go to SendCompressedData as given.
            this.remoteChannel.CheckProtocolVersion(3);
            RemoteChannelCommands.SendCompressedData(remoteChannel, offset, data);
        }

        public void StepOverViewDocPageEnd()
        {
            this.registerRemoteChannelEventsAndRenderHints();

            this.remoteChannel.CheckProtocolVersion(3);
            // Sends the closing command of the Begin and LoadChunk sequence after the version 3
            // check.
            RemoteChannelCommands.SendCommand(remoteChannel);
        }

        public void StepOverSetRotation(bool rotate180)
        {
            this.registerRemoteChannelEventsAndRenderHints();

            this.remoteChannel.CheckProtocolVersion(4);

            // rotate180 is forwarded as SetActive's flag after a version 4 check.
            RemoteChannelCommands2.SetActive(remoteChannel, rotate180);
        }
        #endregion public protocol methods of "IDeviceImplementationStepOverExtension"

        #region private methods
        private void registerRemoteChannelEventsAndRenderHints()
        {
            // Builds new delegates for receivedEvent and onWorkerThreadEndedExceptionally and
            // hands both to the channel on each call; almost every public member calls this first.
            this.remoteChannel.SetRemoteChannelEventListeners(
                new ReceivedEventMessageFromClientEventHandler(this.receivedEvent),
                new OnWorkerThreadEndedWithExceptionEventHandler(this.onWorkerThreadEndedExceptionally));
        }

        /// <summary>
        /// Fetches and deserializes raw signature(s) from the device.
        /// </summary>
        /// <param name="signatureIndex"></param>
        private SignatureCache fetchRawSignatures(int signatureIndex)
        {
            // Fetch the captured signature
            string signatureString = RemoteChannelCommands.QueryStringByIndex(this.remoteChannel, signatureIndex);

            // Deserialize the data
            XmlDocument tempDoc = SafeXmlDocument.FromString(signatureString, false);
            // Same rootless-response check as GetSignature, raising the same exception.
            if (tempDoc.DocumentElement == null)
            {
                throw new RemoteChannelProtocolException("Server did not send signature data");
            }
            string rootNodeName = tempDoc.DocumentElement.Name;

            // Unlike GetSignature, only Signature and StepOverSignature roots are accepted, so an
            // EncryptedSignature root ends in RemoteChannelProtocolException, and plain data is
            // not encrypted here. The new cache holds exactly one signature, which is why callers
            // address it at index 0.
            SignatureCache tempSigCache = new SignatureCache();
            // Simple signature data?
            if (rootNodeName.Equals("Signature"))
            {
                tempSigCache.AddSignature(
                    SignatureDataContainer.FromXmlDocument(tempDoc), null);
            }
            else if (rootNodeName.Equals("StepOverSignature"))
            {
                tempSigCache.AddSignature(
                    StepOverSignatureDataContainer.FromXmlDocument(tempDoc), null);
            }
            else
            {
                throw new RemoteChannelProtocolException(
                    "Received unknown signature format: " +
                    rootNodeName);
            }
            return tempSigCache;
        }

        /// <summary>
        ///  This method sets the <see cref="setClickableAreas"/> and fowards <paramref name="clickableAreasOnImage"/>
        ///  to the remote channel (if the client supports clickable areas).
        /// </summary>
        /// <param name="clickableAreasOnImage"><see cref="ClickableArea"/>'s to foward to the remote channel.</param>
        private void setClickableAreasAndForwardThemToDeviceIfSupported(
            ClickableArea[] clickableAreasOnImage)
        {
            // Stored whatever is passed, so null or an empty array clears the previous areas for
            // click matching, although nothing is sent to the client then.
            this.setClickableAreas = clickableAreasOnImage;
            // Foward clickable areas
            if (clickableAreasOnImage != null)
            {
                // The version 2 check is reached only when at least one area exists, so an empty
                // list makes no version demand.
                if (clickableAreasOnImage.Length > 0)
                {
                    this.remoteChannel.CheckProtocolVersion(2);
                    // From version 8 all areas go out in one message; versions 2 to 7 get one
                    // SendClickableArea per area in array order, so three areas mean three sends.
                    if (this.remoteChannel.ProtocolVersion >= 8)
                    {
                        ClickableAreaMessages.SendClickableAreas(
                            this.remoteChannel, clickableAreasOnImage);
                    }
                    else
                    {
                        foreach (ClickableArea clickableArea in clickableAreasOnImage)
                        {
                            RemoteChannelCommands3.SendClickableArea(
                                this.remoteChannel, clickableArea);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles remote client events (received messages from client).
        /// </summary>
        /// <param name="clientEvent">The received client event to handle.</param>
        private void receivedEvent(global::quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Message clientEvent)
        {
            // A null message is ignored silently, with no communication error raised.
            if (clientEvent == null) return;
            // Everything inside the try, including the casts and index lookups on Content, is
            // caught below and reported as a RemoteChannelProtocolException through
            // DeviceCommunicationError.
            try
            {
                // Parse event message
                if (clientEvent.Content.Count < 1 ||
                    !(clientEvent.Content[0] is Utf8StringDataType))
                    throw new RemoteChannelProtocolException(
                        "Unexpected remote channel protocol client event received!");
                // Content[0] must be a Utf8StringDataType holding the event name; the names below
                // are compared ignoring case.
                string eventType = (string) clientEvent.Content[0].GetValue();
                // Logged before the null check, so a null name still produces a log entry and then
                // returns.
                SdkLogging.Log("DEBUG | " + eventType, null);
                if (eventType == null)
                {
                    return;
                }

                // Connection closing events (mouse moved or key pressed on the client)
                if (eventType.Equals(
                    "AbsoluteMouseMoved",
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    // Mouse movement and key presses on the client are reported to listeners as
                    // communication errors, not as separate events.
                    onDeviceCommunicationError(
                        new Exception("The mouse has been moved over the RemoteChannel client."));
                }
                else if (eventType.Equals(
                    "KeyPressed",
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    onDeviceCommunicationError(
                        new Exception("The keyboard has been used on the RemoteChannel client."));
                }
                // Other client-to-device messages (timeouts, clickable areas, forwarded client clicks)
                else if (eventType.Equals(
                    "SignatureFinishedTimeoutReached",
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    onSignatureFinishedTimeout();
                }
                else if (eventType.Equals(
                    "SigningAbortedTimeoutReached",
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    onSigningAbortedTimeout();
                }
                else if (eventType.Equals(
                    "NoUserInteractionTimeoutReached",
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    onNoUserInteractionTimeout();
                }
                else if (eventType.Equals(
                    "SignatureStartedByClient",
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    onSignatureStarted();
                }
                else if (eventType.Equals(
                    "ClickableAreaClicked",
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    // Content[1] holds the area name, and a message without it fails the index
                    // lookup and is reported through the catch. The name is matched
                    // case-sensitively, and every stored area with that name fires, so duplicate
                    // names each raise their event.
                    string name = (string) clientEvent.Content[1].GetValue();
                    if (setClickableAreas != null)
                    {
                        if (setClickableAreas.Length > 0)
                        {
                            foreach (ClickableArea clickableArea in setClickableAreas)
                            {
                                if (clickableArea.Name.Equals(name))
                                {
                                    clickableArea.OnClickedEvent();
                                }
                            }
                        }
                    }
                }
                else if (eventType.Equals(
                    "BindingDataSignatureClicked",
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    // The second element is cast to string and passed unchanged to
                    // onClientEventTriggered.
                    string signatureIndex = (string) clientEvent.Content[1].GetValue();
                    onClientEventTriggered(signatureIndex);
                }
                else if (eventType.Equals(
                    "StepOverCommand",
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    // Both values are unboxed as int, so any other boxed type throws
                    // InvalidCastException into the catch. The command is narrowed to a byte
                    // before it becomes a StepOverButtons value, and x travels as the current page
                    // number.
                    var cmd = (int) clientEvent.Content[1].GetValue();
                    var x = (int) clientEvent.Content[2].GetValue();

                    onStepOverPageButtonClicked((StepOverButtons) (byte) cmd, x);
                }
                else
                {
                    // Unknown names are reported as a protocol exception through
                    // DeviceCommunicationError instead of being thrown.
                    onDeviceCommunicationError(new RemoteChannelProtocolException(
                        "Unexpected remote channel protocol client event: " + eventType));
                }
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception of the reported one.
                this.onDeviceCommunicationError(new RemoteChannelProtocolException(
                    "Failed to process remote channel protocol client event!", ex));
            }
        }

        /// <summary>
        /// Forward the clientConfigurationXml string to the class declaring the registered
        /// <see cref="ClientEventTriggered"/> event.
        /// </summary>
        private void onClientEventTriggered(string clientConfigurationXml)
        {
            // Subscriber exceptions are logged and swallowed here. Each raiser below does the
            // same, which keeps a failing listener from reaching receivedEvent's catch, where it
            // would be reported a second time as a protocol error.
            try
            {
                this.ClientEventTriggered?.Invoke(clientConfigurationXml);
            }
            catch (Exception e)
            {
                SdkLogging.Log(String.Format("An exception occured in the 'onClientEventTriggered'! {0}", e), null);
            }
        }

        /// <summary>
        ///     This and all derived event raising methods fire the appropriate specialized event, so that classes
        ///     that use a 'SignatureBaseDevice' are updated about all events that occur during signature capture.
        /// </summary>
        /// <param name="ex">The exception that occurred causing this event.</param>
        private void onDeviceCommunicationError(Exception ex)
        {
            try
            {
                // Called both for client-side events and for channel worker failures; ?.Invoke
                // skips the call when no handler is attached.
                this.DeviceCommunicationError?.Invoke(this, ex);
            }
            catch (Exception e)
            {
                SdkLogging.Log(
                    String.Format("An exception occured in the 'onDeviceCommunicationError'! {0}", e), null);
            }
        }

        /// <summary>
        /// Please see documentation for the <see cref="SignatureStarted"/> Event.
        /// </summary>
        private void onSignatureStarted()
        {
            try
            {
               // Raised for SignatureStartedByClient messages.
               this.SignatureStarted?.Invoke(this);
            }
            catch (Exception e)
            {
                SdkLogging.Log(String.Format("An exception occured in the 'onSignatureStarted'! {0}", e), null);
            }
        }

        /// <summary>
        /// Please see documentation for the <see cref="NoUserInteractionTimeoutReached"/> Event.
        /// </summary>
        private void onNoUserInteractionTimeout()
        {
            try
            {
                   // Raised for NoUserInteractionTimeoutReached messages.
                   this.NoUserInteractionTimeoutReached?.Invoke(this);
            }
            catch (Exception e)
            {
                SdkLogging.Log(
                    String.Format("An exception occured in the 'onNoUserInteractionTimeout'! {0}", e), null);
            }
        }

        /// <summary>
        /// Please see documentation for the <see cref="SignatureFinishedTimeoutReached"/> Event.
        /// </summary>
        private void onSignatureFinishedTimeout()
        {
            try
            {
                // Raised for SignatureFinishedTimeoutReached messages.
                this.SignatureFinishedTimeoutReached?.Invoke(this);
            }
            catch (Exception e)
            {
                SdkLogging.Log(
                    String.Format("An exception occured in the 'onSignatureFinishedTimeout'! {0}", e), null);
            }
        }

        /// <summary>
        /// Called whenever a SigningAbortedTimeout occurs.
        /// </summary>
        private void onSigningAbortedTimeout()
        {
            try
            {
                // Raised for SigningAbortedTimeoutReached messages; the client sends these only
                // after a start call that used an abort timeout, which needs version 11.
                this.SigningAbortedTimeoutReached?.Invoke(this);
            }
            catch (Exception e)
            {
                SdkLogging.Log(
                    String.Format("An exception occured in the 'onSigningAbortedTimeout'! {0}", e), null);
            }
        }

        /// <summary>
        /// Please see documentation for the <see cref="StepOverPageButtonClicked"/> Event.
        /// </summary>
        private void onStepOverPageButtonClicked(StepOverButtons button, int currentPageNumber)
        {
            try
            {
                // button and currentPageNumber come from the second and third elements of the
                // StepOverCommand message.
                this.StepOverPageButtonClicked?.Invoke(this, button, currentPageNumber);
            }
            catch (Exception e)
            {
                SdkLogging.Log(
                    String.Format("An exception occured in the 'onStepOverPageButtonClicked'! {0}", e),
                    null);
            }
        }

        /// <summary>
        /// Wrapper method for the remote channel connections events to handle (received RemoteChannelServer messages from client). 
        /// </summary>
        /// <param name="exception"></param>
        private void onWorkerThreadEndedExceptionally(Exception exception)
        {
            // Worker thread failures reach listeners through the same DeviceCommunicationError
            // event as the raw exception, while message parsing errors arrive wrapped in
            // RemoteChannelProtocolException.
            onDeviceCommunicationError(exception);
        }
        #endregion private methods
    }
}
