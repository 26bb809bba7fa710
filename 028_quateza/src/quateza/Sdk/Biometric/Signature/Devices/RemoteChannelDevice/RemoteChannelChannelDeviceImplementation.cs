/*
 * Adapts the device-implementation interfaces onto an already open remote channel. Nearly all
 * public members follow the same pattern: give the channel this instance's two event handlers,
 * check the negotiated protocol version where a feature needs one, then send one or more messages
 * through the static RemoteChannelProtocolMessages helpers. Replies come back as values, XML
 * strings or bitmaps, and are turned into signature containers, device information or rendered
 * images. In the other direction, event messages from the client are dispatched by command name
 * into this class's events, and clickable areas stored when signing or confirmation starts are
 * marked when the client reports a click. Exceptions thrown by subscribers are traced and
 * swallowed, while unreadable event messages are reported through DeviceCommunicationError.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

using quateza.Sdk.Licensing.Components;
using quateza.Sdk.Licensing.Tools;
using quateza.Sdk.Utilities.ImageProcessing;
using quateza.Sdk.Biometric.Signature;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Events;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Biometric.Signature.Rendering;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Exceptions;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;

namespace quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice
{
    /// <summary>
    /// Holds no device state of its own beyond the last clickable areas and the last information
    /// image identifier. Everything else is asked of the remote side on each call, so repeated
    /// reads of a property cost one round trip each.
    /// </summary>
    public class RemoteChannelChannelDeviceImplementation : 
        IDeviceImplementation, 
        IDeviceImplementationRemoteChannelExtension,
        IDeviceImplementationStepOverExtension,
        ISignatureCache
    {
        #region member fields

        /// <summary>
        /// The DeviceControl the implementation is used for.
        /// </summary>
        private readonly DeviceControl _deviceControl;

        /// <summary>
        /// The remote channel used by this implementation to communicate.
        /// </summary>
        private readonly AbstractRemoteChannel _remoteChannel;

        /// <summary>
        /// Contains the clickable areas of the last PerformStartSigning* command.
        /// </summary>
        private ClickableArea[] _clickableAreasOnImageGivenToPerformStartSigning;

        /// <summary>
        /// Contains the image identifier of the last SetInformationImageIdentifierToUsedBeforePerformShowInformation command,
        /// </summary>
        private String _latestInformationImageIdentifier;
  
        #endregion

        #region events (of mixin interfaces that common SDK 3 code assume here)

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.AfterConnectionClose"/>
        public event ConnectionEvent AfterConnectionClose;

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.AfterConnectionOpen"/>
        public event ConnectionEvent AfterConnectionOpen;

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.BeforeConnectionClose"/>
        public event ConnectionEvent BeforeConnectionClose;

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.BeforeConnectionOpen"/> 
        public event ConnectionEvent BeforeConnectionOpen;

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.DeviceCommunicationError"/>
        public event DeviceCommunicationErrorEvent DeviceCommunicationError;

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.NoUserInteractionTimeoutReached"/>
        public event TimeoutEvent NoUserInteractionTimeoutReached;

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.SignatureFinishedTimeoutReached"/>
        public event TimeoutEvent SignatureFinishedTimeoutReached;

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.SignatureStarted"/>
        public event SignatureStartedEvent SignatureStarted;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deviceControl">The device control this implementation is created for.</param>
        /// <param name="remoteChannel">The already OPEN remote channel this implementation communicates over.</param>
        public RemoteChannelChannelDeviceImplementation(DeviceControl deviceControl, AbstractRemoteChannel remoteChannel)
        {
            // The device control is read later for its Width, Height and RealtimeSignatureRenderer
            // when signing starts.
            this._deviceControl = deviceControl;
            // The channel is expected to be open already. Nothing here opens or closes it.
            this._remoteChannel = remoteChannel;

            // Registering here, and not only inside later calls, means client event messages that
            // arrive before the first member call are already routed to this instance's handlers.
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
        }

        #region IDeviceImplementation implementation

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.AbsoluteClockwiseRotation"/>
        public ClockwiseRotation AbsoluteClockwiseRotation
        {
            get
            {
                // Registration comes before the version check, so the handlers are in place even
                // when the check rejects the call.
                this.ensureEventListenersAreRegisteredForTheRemoteChannel();
                // Rotation queries are gated by CheckProtocolVersion(4), so a channel on an older
                // version does not get the rotation message.
                this._remoteChannel.CheckProtocolVersion(4);
                return RemoteChannelProtocolMessages.GetAbsoluteClockwiseRotation(this._remoteChannel);
            }
            set
            {
                this.ensureEventListenersAreRegisteredForTheRemoteChannel();
                // The setter is gated by the same version check as the getter, so both are
                // available on the same channels.
                this._remoteChannel.CheckProtocolVersion(4);
                RemoteChannelProtocolMessages.SetAbsoluteClockwiseRotation(this._remoteChannel, value);
            }
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.ConnectionSettings"/>
        public IConnectionSettings ConnectionSettings
        {
            get
            {
                // Listener registration still happens even though no settings object is produced
                // over a remote channel.
                this.ensureEventListenersAreRegisteredForTheRemoteChannel();
                return null;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.ExpectedImageSize"/>
        public Size ExpectedImageSize
        {
            get
            {
                this.ensureEventListenersAreRegisteredForTheRemoteChannel();
                // Channels below version 2 give Size.Empty, that is 0 x 0, and send no message.
                // StepOverDocViewImageSize can fall back to this value.
                if (this._remoteChannel.ProtocolVersion < 2) return Size.Empty; // does not contain the information
                return RemoteChannelProtocolMessages.GetExpectedImageSize(this._remoteChannel);
            }
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.State"/>
        public States State      
        {
            get
            {
                // The default of the States enum is the value 0, which the comments below treat as
                // "unknown".
                States returnState = default(States);
                this.ensureEventListenersAreRegisteredForTheRemoteChannel();
                try
                {
                    // The state message is sent only from version 3. On versions 1 and 2 the
                    // result is 0 without any round trip.
                    int resultValue = this._remoteChannel.ProtocolVersion >= 3 ? (int)RemoteChannelProtocolMessages.GetState(this._remoteChannel) : 0; // decided to throw no exceptions if this query can not be done (as an implementation could have no underlying device, but still return a device information). So 0 indicates the device state is unknown.
                    returnState = (States)resultValue;
                }
                catch
                {
                    // Any failure of the query, such as a channel or protocol exception, is mapped
                    // to the same 0, so this getter never throws from the remote call.
                    int resultValue = 0; // decided to throw no exceptions if this query can not be done (as an implementation could have no underlying device, but still return a device information). So 0 indicates the device state is unknown.
                    returnState = (States)resultValue;
                }
                return returnState;
            }
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.FinishSigning()"/>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "This exception is documented to be thrown by the interface member.")]
        public int FinishSigning()
        {
            // Only passes the remote reply through. Nothing local, such as the stored clickable
            // areas, is reset here.
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            return RemoteChannelProtocolMessages.FinishSigning(this._remoteChannel);
        }
     
        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.GetSignature(int)"/>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "This exception is documented to be thrown by the interface member.")]
        public ISignatureDataContainer GetSignature(int signatureIndex)
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            // The remote side returns one signature as an XML string. Its root element name
            // decides which container type is built below.
            string signatureData = RemoteChannelProtocolMessages.GetSignatureXml(this._remoteChannel, signatureIndex);
            XmlDocument xmlDoc = new XmlDocument();
            // Malformed XML makes LoadXml throw an XmlException, which propagates to the caller
            // unchanged.
            xmlDoc.LoadXml(signatureData);

            // A document without a root element is reported as a protocol error, not as a null
            // result.
            if (xmlDoc.DocumentElement == null) throw new RemoteChannelProtocolException("Document element of the signature xml is null");
            String rootNodeName = xmlDoc.DocumentElement.Name;

            // Root names are compared with ordinal, case-sensitive Equals against the three known
            // constants, in the order plain, encrypted, StepOver.
            if (rootNodeName.Equals(SignatureConstants.XML_SIGNATURE_NODE_NAME))
            {
                // the reason for this is that, if easy accessdocuments are used it's done this way:
                // the SB-200 captures a signature and sends the real signature data of it encrypted to a server. Only a subset of the same signature data (with some additional fake data) is sent as unencrypted signature data (to the remote channel).
                // This way only the receiving server knows the whole signature data, sent over the trusted private connection, and all other parties can only access what's sent via the unencrypted private connection.
                // That's why we're encrypting the signature data here, and it's only decrypted on the receiving server side that way.

                return SignatureDataContainer.FromXmlString(signatureData).Encrypt();
            }
            // A container that is already encrypted is loaded from the parsed document as is, with
            // no second encryption.
            if (rootNodeName.Equals(EncryptedSignatureDataContainerXML.XML_ENCRYPTED_SIGNATURE_NODE_NAME))
            {
                return EncryptedSignatureDataContainer.FromXmlDocument(xmlDoc);
            }
            // A StepOver-format container is loaded as is and returned unencrypted.
            if (rootNodeName.Equals(StepOverSignatureDataContainerXML.XML_STEPOVER_SIGNATURE_NODE_NAME))
            {
                return StepOverSignatureDataContainer.FromXmlDocument(xmlDoc);
            }
            // Any other root name is a protocol error. An empty or foreign XML document therefore
            // never yields a container.
            throw new RemoteChannelProtocolException(String.Format("Unknown node name '{0}' for signature data", rootNodeName));
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.IsSignatureComplexEnough(int,int)"/>
        public bool IsSignatureComplexEnough(int signatureIndex, int level)
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            // Complexity checks run on the remote side and need protocol version 4 or later.
            this._remoteChannel.CheckProtocolVersion(4);
            return RemoteChannelProtocolMessages.GetIsSignatureComplexEnough(this._remoteChannel, signatureIndex, level);
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.GetMaximumRectangleInAreaWithCorrectAspectRatio(int,System.Drawing.Size)"/>
        public Rectangle GetMaximumRectangleInAreaWithCorrectAspectRatio(int signatureIndex, Size area)
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            // The aspect-ratio rectangle is computed remotely for the given signature index and
            // area, so no local rendering data is needed.
            this._remoteChannel.CheckProtocolVersion(4);
            return RemoteChannelProtocolMessages.GetMaximumRectangleInAreaWithCorrectAspectRatio(this._remoteChannel, signatureIndex, area);
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.GetCapturedSignaturesCount()"/>
        public int GetCapturedSignaturesCount()
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            // Counts come from the remote side. On pre-version-4 channels the check stops the call
            // before any message is sent.
            this._remoteChannel.CheckProtocolVersion(4);
            return RemoteChannelProtocolMessages.GetCapturedSignaturesCount(this._remoteChannel);
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.RenderCapturedSignatureAsDrawnOnTheTablet"/>
        public Bitmap RenderCapturedSignatureAsDrawnOnTheTablet(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor, Color backgroundColor)
        {
            // Three paths, chosen in order: a raw-data path rendered locally, a version-2 remote
            // render, and a version-1 remote fallback.
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            // The raw path needs both version 4 or later and a channel that returns raw data. A
            // version 3 channel with raw data still takes the remote-render branch below.
            if (this._remoteChannel.ProtocolVersion >= 4 && this._remoteChannel.ReturnsRawData)
            {
                // signature data are transmitted as raw data
                SignatureCache temporarySignatureCache = this.getSignaturesAsSignatureCacheViaRemoteChannel(signatureIndex);
                // The temporary cache holds only the one requested signature, which is why index 0
                // is passed, not signatureIndex. The renderQuality argument is used only on this
                // raw path.
                return temporarySignatureCache.RenderCapturedSignatureAsDrawnOnTheTablet(0, sizeInPixels, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor, backgroundColor);
            }
            if (this._remoteChannel.ProtocolVersion >= 2)
            {
                // The false argument here, against true in RenderCapturedSignatureOnly, is the
                // only difference between the two remote-render requests. renderQuality is not
                // sent.
                return RemoteChannelProtocolMessages.RenderCapturedSignatureHelper(this._remoteChannel, signatureIndex, false, sizeInPixels, absoluteBrushWidthInPixel, pressureMode, penColor, backgroundColor);
            }
            // The version-1 overload takes an extra 0 and a flag that is true exactly when
            // pressureMode is PressureMode.None. Other pressure modes all map to false on this
            // protocol.
            return RemoteChannelProtocolMessages.RenderCapturedSignatureHelper(this._remoteChannel, signatureIndex, false, sizeInPixels, absoluteBrushWidthInPixel, 0, pressureMode == PressureMode.None, penColor, backgroundColor); // fallback to version 1
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.RenderCapturedSignatureOnBackgroundImage"/>
        public Bitmap RenderCapturedSignatureOnBackgroundImage(int signatureIndex, Bitmap backgroundImageToDrawTo, Rectangle areaInPixelsOnBackgroundImageToDrawTo, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor)
        {
            // Unlike the two sibling render methods, this one has no version-1 or version-2
            // fallback.
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            // Because version 4 is already enforced here, the raw-data branch below only needs to
            // test ReturnsRawData.
            this._remoteChannel.CheckProtocolVersion(4); // old protocol did not support this function
            if (this._remoteChannel.ReturnsRawData)
            {
                // signature data are transmitted as raw data
                SignatureCache temporarySignatureCache = this.getSignaturesAsSignatureCacheViaRemoteChannel(signatureIndex);
                // As in the other raw paths, the single fetched signature sits at index 0 of the
                // temporary cache.
                return temporarySignatureCache.RenderCapturedSignatureOnBackgroundImage(0, backgroundImageToDrawTo, areaInPixelsOnBackgroundImageToDrawTo, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor);
            }
            // The background bitmap and target rectangle are handed to the remote helper.
            // renderQuality is not part of this request.
            return RemoteChannelProtocolMessages.RenderCapturedSignatureOnBackgroundImage(this._remoteChannel, signatureIndex, backgroundImageToDrawTo, areaInPixelsOnBackgroundImageToDrawTo, absoluteBrushWidthInPixel, pressureMode, penColor);
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.RenderCapturedSignatureOnly"/>
        public Bitmap RenderCapturedSignatureOnly(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor, Color backgroundColor)
        {
            // Same three-way choice as RenderCapturedSignatureAsDrawnOnTheTablet, differing only
            // in the true flag passed to the remote helper.
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            if (this._remoteChannel.ProtocolVersion >= 4 && this._remoteChannel.ReturnsRawData)
            {
                // signature data are transmitted as raw data
                SignatureCache temporarySignatureCache = this.getSignaturesAsSignatureCacheViaRemoteChannel(signatureIndex);
                // Index 0 again refers to the only signature in the temporary cache.
                return temporarySignatureCache.RenderCapturedSignatureOnly(0, sizeInPixels, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor, backgroundColor);
            }
            if (this._remoteChannel.ProtocolVersion >= 2)
            {
                return RemoteChannelProtocolMessages.RenderCapturedSignatureHelper(this._remoteChannel, signatureIndex, true, sizeInPixels, absoluteBrushWidthInPixel, pressureMode, penColor, backgroundColor);
            }
            return RemoteChannelProtocolMessages.RenderCapturedSignatureHelper(this._remoteChannel, signatureIndex, true, sizeInPixels, absoluteBrushWidthInPixel, 0, pressureMode == PressureMode.None, penColor, backgroundColor); // fallback to version 1
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.GetRealSizeInformationOfSignature(int)"/>
        public SignatureRealSize GetRealSizeInformationOfSignature(int signatureIndex)
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            // No protocol version is checked here, so whether an older channel answers depends
            // entirely on the remote helper.
            return RemoteChannelProtocolMessages.GetRealSizeInformationOfSignature(this._remoteChannel, signatureIndex);
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.PerformCancel()"/>
        public void PerformCancel()
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            RemoteChannelProtocolMessages.PerformCancel(this._remoteChannel);
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.PerformGetDeviceInformation()"/>
        public DeviceInformation PerformGetDeviceInformation()
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            // Device information arrives as an XML string and is parsed locally, so a malformed
            // reply surfaces as a parsing exception from FromXmlString.
            String deviceInformationXML = RemoteChannelProtocolMessages.PerformGetDeviceInformation(this._remoteChannel);
            
            return DeviceInformation.FromXmlString(deviceInformationXML);
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.PerformReset()"/>
        public void PerformReset()
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            throw new NotImplementedException("Not implemented");
        }
        
        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.PerformShowInformation"/>
        public void PerformShowInformation(Image informationImage)
        {
            // Listener registration happens even though the call then throws.
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            // The identifier check below runs only after the version check, so a version 1 channel
            // fails with the version error first.
            this._remoteChannel.CheckProtocolVersion(2); // old protocol version does not support this feature, thus throws a nice exception here if connected to v1.0 protocol devices

            // The identifier must be set by
            // SetInformationImageIdentifierToUseBeforePerformShowInformation beforehand. Both null
            // and the empty string are rejected. The stored identifier is kept afterwards, so
            // later calls reuse it until it is replaced.
            if (this._latestInformationImageIdentifier == null || this._latestInformationImageIdentifier.Length <= 0) throw new ApplicationException("First call 'SetInformationImageIdentifierToUseBeforePerformShowInformation' before calling 'PerformShowInformation'");
            // The image is uploaded under the identifier before the display command that refers to
            // that identifier, so the two messages must stay in this order.
            RemoteChannelProtocolMessages.SendInformationImage(this._remoteChannel, this._latestInformationImageIdentifier, informationImage);
            RemoteChannelProtocolMessages.DisplayInformationImage(this._remoteChannel, this._latestInformationImageIdentifier);           
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.PerformStartSigning(Image,ClickableArea[],IBinding)"/>
        public void PerformStartSigning(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, IBinding binding)
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            // Zero for both timeouts makes the "timeouts enabled" flag false in the overload
            // below.
            this.PerformStartSigningUsingTimeouts(signingBackgroundImage, clickableAreasOnImage, 0, 0, binding); // no timeouts
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.PerformStartSigning(Image,ClickableArea[],IBinding)"/>
        public void PerformStartSigningUsingTimeouts(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding)
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            // The channel's clickable areas are cleared before the new ones are added. The width
            // and height sent are double the device control's size; for example, a 400 x 300
            // control sends 800 and 600.
            RemoteChannelProtocolMessages.ClearClickableAreas(this._remoteChannel, true, _deviceControl.Width * 2, _deviceControl.Height * 2);
            // Stores the caller's area array for later click events and adds each area on the
            // remote side. A null or empty array leaves the channel with no areas after the clear
            // above.
            this.useClickableAreasAndRegisterChangeEventHandler(clickableAreasOnImage);
            // Black is used unless the device control has a realtime renderer, in which case that
            // renderer's pen colour is sent to the client.
            Color penColor = Color.Black;
            if (_deviceControl != null) {
                if (_deviceControl.RealtimeSignatureRenderer != null) {
                    penColor = _deviceControl.RealtimeSignatureRenderer.PenColor;
                }
            }

            // A HashBinding selects the hash-based start messages. Any other binding, including
            // null, goes to the transaction branch, which needs version 5.
            HashBinding hashBinding = binding as HashBinding;
            if (hashBinding != null)
            {
                // Version 2 and later also receive the background image and pen colour. The
                // version 1 overload sends only the hash data and timeouts.
                if (_remoteChannel.ProtocolVersion >= 2)
                {
                    // Timeouts are flagged as enabled when either value is non-zero, so (0, 5000)
                    // enables them and (0, 0) does not. The uint timeouts are cast to int; in an
                    // unchecked context a value above int.MaxValue, such as 3000000000, arrives as
                    // -1294967296.
                    RemoteChannelProtocolMessages.StartSigning(this._remoteChannel, hashBinding.Hash, (int)hashBinding.Offset, (int)hashBinding.Length, hashBinding.DigestAlgorithm.ToString(), noUserInteractionTimeoutInMilliseconds > 0 || signatureFinishedTimeoutInMilliseconds > 0,
                                                               (int) noUserInteractionTimeoutInMilliseconds, (int) signatureFinishedTimeoutInMilliseconds,
                                                               signingBackgroundImage, penColor);
                }
                else
                {
                    // Offset and Length are cast to int the same way on both branches.
                    RemoteChannelProtocolMessages.StartSigning(this._remoteChannel, hashBinding.Hash, (int)hashBinding.Offset, (int)hashBinding.Length, hashBinding.DigestAlgorithm.ToString(), noUserInteractionTimeoutInMilliseconds > 0 || signatureFinishedTimeoutInMilliseconds > 0, (int) noUserInteractionTimeoutInMilliseconds, (int) signatureFinishedTimeoutInMilliseconds); // fallback for version 1 Protocol (does no show the data to be signed)
                }
            }
            else
            {
                // A binding that is neither a HashBinding nor a TransactionBinding, or a null
                // binding, falls back to an empty transaction identifier.
                TransactionBinding transactionBinding = binding as TransactionBinding;
                String transactionIdentifier = transactionBinding != null ? transactionBinding.TransactionIdentifier : string.Empty;
                // Covers a TransactionBinding whose identifier is null, so the message always
                // carries a non-null string.
                transactionIdentifier = transactionIdentifier ?? string.Empty;
#pragma warning disable 618
                // Unlike the hash branch, this path has no older-protocol fallback. Channels below
                // version 5 are stopped here, after the clickable areas were already sent.
                this._remoteChannel.CheckProtocolVersion(5);
#pragma warning restore 618
                // Uses the same timeout flag and int casts as the hash branch.
                RemoteChannelProtocolMessages.StartSigning(_remoteChannel, transactionIdentifier, noUserInteractionTimeoutInMilliseconds > 0 || signatureFinishedTimeoutInMilliseconds > 0,
                                                           (int)noUserInteractionTimeoutInMilliseconds, (int)signatureFinishedTimeoutInMilliseconds,
                                                           signingBackgroundImage, penColor);

            }
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.PerformStartWaitingForConfirmation(Image,ClickableArea[])"/>
        public void PerformStartWaitingForConfirmation(Image confirmationImage, ClickableArea[] clickableAreasOnImage)
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            // A zero timeout is passed straight through as 0 to the protocol message.
            this.PerformStartWaitingForConfirmationUsingTimeout(confirmationImage, clickableAreasOnImage, 0); // no timeouts
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.PerformStartWaitingForConfirmationUsingTimeout"/>
        public void PerformStartWaitingForConfirmationUsingTimeout(Image confirmationImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds)
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            // Version 1 channels are rejected with NotImplementedException, before any clickable
            // area is stored or sent.
            if (_remoteChannel.ProtocolVersion <= 1) throw new NotImplementedException();

            // Unlike the signing path, no ClearClickableAreas message is sent first, and the
            // stored array is replaced by this call's areas.
            this.useClickableAreasAndRegisterChangeEventHandler(clickableAreasOnImage);
            // The uint timeout is cast to int like the signing timeouts.
            RemoteChannelProtocolMessages.StartWaitingForConfirmation(this._remoteChannel, (int)noUserInteractionTimeoutInMilliseconds, confirmationImage);
        }

        #endregion

        

        #region ISignatureCache implementation (and related interface)

        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "This exception is documented to be thrown by the interface members.")]
        public SignatureCache GetCapturedSignatures()
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            throw new NotImplementedException();
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Types.ISignatureCache.SetCapturedSignatures"/>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "This exception is documented to be thrown by the interface members.")]
        public void SetCapturedSignatures(SignatureCache signatureCache)
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            throw new NotImplementedException();
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementation.ClearCapturedSignatures()"/>
        public void ClearCapturedSignatures()
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            // Channels below version 4 are left untouched without an error, so callers cannot tell
            // from this call whether anything was cleared.
            if (this._remoteChannel.ProtocolVersion >= 4) RemoteChannelProtocolMessages.ClearCapturedSignatures(this._remoteChannel);
        }

        #endregion

        #region IDeviceImplementationRemoteChannelExtension implementation

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementationRemoteChannelExtension.UniqueDeviceTypeIdentifier"/>
        public string UniqueDeviceTypeIdentifier
        {
            get
            {
                this.ensureEventListenersAreRegisteredForTheRemoteChannel();
                // Goes through the locked GetUniqueDeviceTypeIdentifier, so this getter also needs
                // version 2 or later.
                return this.GetUniqueDeviceTypeIdentifier();
            }
        }

        /// <see cref="quateza.Sdk.Biometric.Signature.Devices.IDeviceImplementationRemoteChannelExtension.IsScreenDevice"/>
        public bool IsScreenDevice
        {
            get
            {
                // Three identifiers from UniqueDeviceTypeIdentifiersOfCertPad count as screen
                // devices. Anything else, including an empty identifier, gives false.
                String[] uniqueDeviceTypeIdentifiersOfScreenDevices = new String[] { UniqueDeviceTypeIdentifiersOfCertPad.COMPACT, UniqueDeviceTypeIdentifiersOfCertPad.V1, UniqueDeviceTypeIdentifiersOfCertPad.V2 };
                // Each read of IsScreenDevice costs one remote request, made through the
                // UniqueDeviceTypeIdentifier getter and the lock in GetUniqueDeviceTypeIdentifier.
                String uniqueDeviceTypeIdentifier = this.UniqueDeviceTypeIdentifier;
                foreach (var deviceTypeIdentifier in uniqueDeviceTypeIdentifiersOfScreenDevices)
                {
                    // Only the reported identifier is trimmed, and the comparison ignores case, so
                    // a reply of " V2 " matches a constant "v2". The constants themselves are
                    // compared untrimmed.
                    if (uniqueDeviceTypeIdentifier.Trim().Equals(deviceTypeIdentifier, StringComparison.InvariantCultureIgnoreCase)) return true;
                }
                return false;
            }
        }

        /// <see cref="IDeviceImplementationRemoteChannelExtension.SetInformationImageIdentifierToUseBeforePerformShowInformation(string)"/>
        public void SetInformationImageIdentifierToUseBeforePerformShowInformation(string informationImageIdentifier)
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            // Stores the identifier without validating it. Null or empty values are only rejected
            // later by PerformShowInformation.
            this._latestInformationImageIdentifier = informationImageIdentifier;
        }

        /// <see cref="IDeviceImplementationRemoteChannelExtension.GetUniqueDeviceTypeIdentifier()"/>
        public String GetUniqueDeviceTypeIdentifier()
        {
            String result;
            // Locking on this serialises concurrent identifier queries on this instance. Monitor
            // is re-entrant, so a thread already holding the lock can call in again.
            Monitor.Enter(this);
            try
            {
                this.ensureEventListenersAreRegisteredForTheRemoteChannel();
                // The version check runs inside the lock, and the finally block releases the lock
                // even when the check throws.
                this._remoteChannel.CheckProtocolVersion(2);
                
                String resultString = RemoteChannelProtocolMessages.GetUniqueDeviceTypeString(this._remoteChannel);                   

                result = resultString;
            }
            finally
            {
                Monitor.Exit(this);
            }
            return result;
        }

        /// <summary>
        /// Raised when the client sends the client-event command, with the string from the
        /// message's second content item as its argument.
        /// </summary>
        public event ClientEventTriggeredEventHandler ClientEventTriggered;

        public void SetClientConfiguration(string clientConfigurationXml)
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
            // Client configuration is available only from protocol version 5. The XML is forwarded
            // without local parsing.
            this._remoteChannel.CheckProtocolVersion(5);
#pragma warning restore 618
            RemoteChannelProtocolMessages.SetClientConfiguration(this._remoteChannel, clientConfigurationXml);
        }

        public void SetClientEncryptionCertificate()
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
            this._remoteChannel.CheckProtocolVersion(5);
#pragma warning restore 618
            // Carries no argument from the caller. What is sent is decided entirely inside the
            // protocol helper.
            RemoteChannelProtocolMessages.SetClientEncryptionCertificate(this._remoteChannel);
        }

        #endregion

        #region IDeviceImplementationRemoteChannelExtension implementation

        public bool IsDeviceConnected()
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
            // Connection status of the device behind the client needs version 6, the highest
            // version checked anywhere in this class.
            this._remoteChannel.CheckProtocolVersion(6);

            return RemoteChannelProtocolMessages.IsDeviceConnected(this._remoteChannel);
#pragma warning restore 618
        }

        public void CloseClientSignatureForm()
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
            this._remoteChannel.CheckProtocolVersion(6);
            // Also needs version 6. Nothing in this instance's stored state changes when the form
            // is closed.
            RemoteChannelProtocolMessages.CloseClientSignatureForm(this._remoteChannel);
#pragma warning restore 618
        }

        #endregion

        #region IDeviceImplementationStepOverExtension

        /// <see cref="IDeviceImplementationStepOverExtension.StepOverDocViewImageSize"/>
        public Size StepOverDocViewImageSize {
            get {
                this.ensureEventListenersAreRegisteredForTheRemoteChannel();
                // Channels at version 4 or below get ExpectedImageSize instead. That size is
                // itself Size.Empty below version 2, so a version 1 channel yields 0 x 0 here.
                if (this._remoteChannel.ProtocolVersion <= 4) return this.ExpectedImageSize; // we don't support this behaviour for protocol 4.0 and lower. Only for 5.0.
                return RemoteChannelProtocolMessages.StepOverGetDocViewImageSize(this._remoteChannel);
            }
        }

        /// <see cref="IDeviceImplementationStepOverExtension.StepOverDisplaySandwatch"/>
        public bool StepOverDisplaySandwatch {
            get {
                this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
                // Reading and writing the sandwatch flag both need version 4.
                this._remoteChannel.CheckProtocolVersion(4);

                return RemoteChannelProtocolMessages.StepOverGetDisplaySandwatch(this._remoteChannel);
#pragma warning restore 618
            }
            set {
                this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
                this._remoteChannel.CheckProtocolVersion(4);
                RemoteChannelProtocolMessages.StepOverSetDisplaySandwatch(this._remoteChannel, value);
#pragma warning restore 618
            }
        }

        /// <see cref="IDeviceImplementationStepOverExtension.StepOverDisplayRotateButton"/>
        public bool StepOverDisplayRotateButton {
            get {
                this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
                // Reading and writing the rotate-button flag both need version 4.
                this._remoteChannel.CheckProtocolVersion(4);

                return RemoteChannelProtocolMessages.StepOverGetDisplayRotateButton(this._remoteChannel);
#pragma warning restore 618
            }
            set {
                this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
                this._remoteChannel.CheckProtocolVersion(4);
#pragma warning restore 618
                RemoteChannelProtocolMessages.StepOverSetDisplayRotateButton(this._remoteChannel, value);
            }
        }

        /// <see cref="IDeviceImplementationStepOverExtension.StepOverLastSignConfirmDialogResult"/>
        public UserClicked StepOverLastSignConfirmDialogResult {
            get {
                this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
                // The last confirm dialog result is fetched from the remote side on each read, not
                // cached here.
                this._remoteChannel.CheckProtocolVersion(4);

                return RemoteChannelProtocolMessages.StepOverGetLastSignConfirmDialogResult(this._remoteChannel);
#pragma warning restore 618
            }
        }

        /// <see cref="IDeviceImplementationStepOverExtension.StepOverPageButtonClicked"/>
        public event StepOverPageButtonClickedEventHandler StepOverPageButtonClicked;

        /// <see cref="IDeviceImplementationStepOverExtension.StepOverSetNextSignatureDefaultMode"/>
        public void StepOverSetNextSignatureDefaultMode() {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
            // Version 4 is required here, while the doc-mode counterpart below accepts version 3.
            this._remoteChannel.CheckProtocolVersion(4);
            RemoteChannelProtocolMessages.StepOverSetNextSignatureToDefaultMode(this._remoteChannel);
#pragma warning restore 618
        }

        /// <see cref="IDeviceImplementationStepOverExtension.StepOverSetNextSignatureDocMode"/>
        public void StepOverSetNextSignatureDocMode(Image docPage, Rectangle docPageSignAreaInPixelsUpperLeft, String text) {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
            // Doc mode needs only version 3. The page image, sign area and text are passed to the
            // helper without local processing.
            this._remoteChannel.CheckProtocolVersion(3);
#pragma warning restore 618
            RemoteChannelProtocolMessages.StepOverSetNextSignatureToDocMode(this._remoteChannel, docPage, docPageSignAreaInPixelsUpperLeft, text);
        }

        /// <see cref="IDeviceImplementationStepOverExtension.StepOverConfigureSignConfirmDialog"/>
        public void StepOverConfigureSignConfirmDialog(Boolean show, Int32 timeoutInSeconds) {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
            this._remoteChannel.CheckProtocolVersion(4);
#pragma warning restore 618
            // The timeout is in seconds here, unlike the millisecond timeouts of the signing
            // methods.
            RemoteChannelProtocolMessages.StepOverConfigureSignConfirmDialog(this._remoteChannel, show, timeoutInSeconds);
        }

        /// <see cref="IDeviceImplementationStepOverExtension.StepOverViewDocPage"/>
        public void StepOverViewDocPage(Image docPage, Int32 pageNumber, Int32 totalPageNumber, Boolean enableZoomInButton, Boolean enableZoomOutButton, Boolean enablePageButtons, Boolean enableStartSigningButton)
        {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            // A null page is rejected up front because the Bitmap copy below needs an image.
            if (docPage == null) throw new ArgumentNullException("docPage");
            byte[] rleBuffer;
            // Working on a new Bitmap copy means the watermark is drawn on the copy, not on the
            // caller's image. The copy is disposed once its bytes are taken.
            using (Bitmap bitmap = new Bitmap(docPage)) {
                // Without a DeviceSdk license, red watermark text is rendered onto the page before
                // conversion, so the client shows the marked page.
                if (!SdkLicense.IsLicensed(LicensedComponent.DeviceSdk)) {
                    UnlicensedWatermarkRenderer.RenderUnlicensedText(bitmap, Color.Red);
                }
                // The whole page is converted into one byte buffer, whose length is announced to
                // the remote side in the Begin message.
                rleBuffer = StepOverImage.CopyToStepOverImage(bitmap);
            }

            // The page is sent as Begin, then chunks, then End. Each of the three calls checks
            // version 3, which happens only after the conversion above.
            this.StepOverViewDocPageBegin(rleBuffer.Length, pageNumber, totalPageNumber, enableZoomInButton, enableZoomOutButton, enablePageButtons, enableStartSigningButton);

            // The whole buffer goes out as a single chunk at offset 0, not split into smaller
            // pieces.
            this.StepOverViewDocPageLoadChunk(0, rleBuffer);

            this.StepOverViewDocPageEnd();
        }
      
        /// <see cref="IDeviceImplementationStepOverExtension.StepOverViewDocPageListenEnd"/>
        public void StepOverViewDocPageListenEnd(Boolean idleDevice) {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
            this._remoteChannel.CheckProtocolVersion(4);
#pragma warning restore 618
            // The idleDevice flag is forwarded as is. This call needs version 4, while the Begin,
            // LoadChunk and End sequence needs only 3.
            RemoteChannelProtocolMessages.StepOverViewDocPageListenEnd(this._remoteChannel, idleDevice);
        }

        /// <see cref="IDeviceImplementationStepOverExtension.StepOverPerformGetDeviceInformationWithFullScreenSize"/>
        public DeviceInformation StepOverPerformGetDeviceInformationWithFullScreenSize() {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
            this._remoteChannel.CheckProtocolVersion(4);
#pragma warning restore 618
            // The device information is returned directly by the helper, unlike
            // PerformGetDeviceInformation, which parses an XML reply here.
            return RemoteChannelProtocolMessages.StepOverPerformGetDeviceInformationWithFullScreenSize(this._remoteChannel);
        }

        /// <see cref="IDeviceImplementationStepOverExtension.StepOverSignHash"/>
        public UserClicked StepOverSignHash(byte[] hash, out byte[] signedHash, int timeoutInSeconds) {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
            throw new NotImplementedException("StepOverSignHash");
        }

        /// <summary>
        /// The announced length must describe the data that the following LoadChunk calls send
        /// before StepOverViewDocPageEnd.
        /// </summary>
        public void StepOverViewDocPageBegin(int rleDataLength, int pageNumber, int totalPageNumber, bool enableZoomInButton, bool enableZoomOutButton, bool enablePageButtons, bool enableStartSigningButton) {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
            this._remoteChannel.CheckProtocolVersion(3);
#pragma warning restore 618
            RemoteChannelProtocolMessages.StepOverViewDocPageBegin(this._remoteChannel, rleDataLength, pageNumber, totalPageNumber, enableZoomInButton, enableZoomOutButton, enablePageButtons, enableStartSigningButton);
        }

        /// <summary>
        /// The offset is the position of this data within the announced buffer. StepOverViewDocPage
        /// sends everything with offset 0.
        /// </summary>
        public void StepOverViewDocPageLoadChunk(int offset, byte[] data) {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
            this._remoteChannel.CheckProtocolVersion(3);
#pragma warning restore 618
            RemoteChannelProtocolMessages.StepOverViewDocPageLoadChunk(this._remoteChannel, offset, data);
        }

        public void StepOverViewDocPageEnd() {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
            this._remoteChannel.CheckProtocolVersion(3);
#pragma warning restore 618
            // Closes the sequence opened by StepOverViewDocPageBegin.
            RemoteChannelProtocolMessages.StepOverViewDocPageEnd(this._remoteChannel);
        }

        /// <see cref="IDeviceImplementationStepOverExtension.StepOverSetRotation"/>
        public void StepOverSetRotation(Boolean rotate180) {
            this.ensureEventListenersAreRegisteredForTheRemoteChannel();
#pragma warning disable 618
            this._remoteChannel.CheckProtocolVersion(4);
#pragma warning restore 618
            // The flag is sent as is: true requests a 180-degree rotation.
            RemoteChannelProtocolMessages.StepOverSetRotation(this._remoteChannel, rotate180);
        }
        #endregion
        
        #region private helper
        
        /// <summary>
        /// Add event handlers to the remote channel to handle the events.
        /// </summary>
        private void ensureEventListenersAreRegisteredForTheRemoteChannel()
        {
            // Called at the start of the public members, not just once, so the channel is handed
            // this instance's client-event and worker-exception handlers again before each
            // operation.
            this._remoteChannel.SetRemoteChannelEventListeners(this.handleEventMessageFromClientEvent, this.handleRemoteChannelWorkerThreadExceptionEvent);
        }

        /// <summary>
        /// Helper function to get the captured signatures of device via the RemoteChannel protocol and returns it as a SignatureCache object.
        /// </summary>
        /// <param name="signatureIndex">the index of the signature to query the device for</param>
        /// <returns>a signature cache object containing the signature with index <paramref name="signatureIndex"/></returns>
        private SignatureCache getSignaturesAsSignatureCacheViaRemoteChannel(int signatureIndex) {
            // Shares the fetch and root-name parsing with GetSignature, but the result is kept
            // unencrypted for local rendering.
            string signatureData = RemoteChannelProtocolMessages.GetSignatureXml(this._remoteChannel, signatureIndex);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(signatureData);

            // An XML string without a root element is reported as a protocol error, as in
            // GetSignature.
            if (xmlDoc.DocumentElement == null) throw new RemoteChannelProtocolException("Document element of the signature xml is null");
            String rootNodeName = xmlDoc.DocumentElement.Name;
            // The cache receives exactly one signature, so the render methods that use it always
            // pass index 0.
            SignatureCache returnSignatureCache = new SignatureCache();

            // Only plain and StepOver roots are accepted. An encrypted-signature root, which
            // GetSignature does accept, ends in the exception below.
            if (rootNodeName.Equals(SignatureConstants.XML_SIGNATURE_NODE_NAME)) {
                returnSignatureCache.AddSignature(SignatureDataContainer.FromXmlDocument(xmlDoc));
            }
            else if (rootNodeName.Equals(StepOverSignatureDataContainerXML.XML_STEPOVER_SIGNATURE_NODE_NAME)) {
                returnSignatureCache.AddSignature(StepOverSignatureDataContainer.FromXmlDocument(xmlDoc));
            }
            else {
                throw new RemoteChannelProtocolException(String.Format("Unknown node name '{0}' for signature data", rootNodeName));
            }

            return returnSignatureCache;
        }

        private void useClickableAreasAndRegisterChangeEventHandler(ClickableArea[] clickableAreasOnImage)
        {
            // The reference is replaced even when the new array is null or empty. Click events
            // then update nothing until areas are given again.
            this._clickableAreasOnImageGivenToPerformStartSigning = clickableAreasOnImage;
            // set click areas, if we have some
            if (clickableAreasOnImage != null && clickableAreasOnImage.Length > 0) {
                // The version check runs only when there are areas to send, so version 1 channels
                // still work with no areas.
                this._remoteChannel.CheckProtocolVersion(2); // as clickable areas are not supported with protocol version 1 we check this here
                foreach (ClickableArea clickArea in clickableAreasOnImage) {
                    // One message is sent per area, in array order.
                    RemoteChannelProtocolMessages.AddClickableArea(this._remoteChannel, clickArea);
                }
            }
        }

        /// <summary>
        /// Handle events generated by "SetEvent" messages from the client side (smartdevice)
        /// </summary>
        /// <param name="eventMessage">the received event message with the event details.</param>
        private void handleEventMessageFromClientEvent(Message eventMessage) {
            // A null message is ignored silently, with no error event.
            if (eventMessage == null) return;
                         
            try {
                // The first content item is taken as the command name. A missing item or a
                // non-string value throws, and the catch below reports it as a protocol error.
                String command = (String)eventMessage.Content[0].GetValue();
                Trace.WriteLine(String.Format("RemoteChannelChannelDeviceImplementation.OnMessage.ReceivedCommand: {0}", command));
                
                if (command != null) {
                    // Commands are compared case-insensitively with the invariant culture, so a
                    // client can send any casing.
                    if (command.Equals(RemoteChannelProtocolMessagesConstants.EVENT_MESSAGE_SIGNATURE_ALREADY_FINISHED, StringComparison.InvariantCultureIgnoreCase)) {
                        // A client refusal to start a new signature is surfaced as a communication
                        // error, not as an exception to the caller.
                        this.fireDeviceCommunicationError_EVENT(new Exception("A new signature can not be started as the last one is not finished or cancelled yet!"));
                    }
                    else if (command.Equals(RemoteChannelProtocolMessagesConstants.EVENT_MESSAGE_REMOTE_CHANNEL_PROTOCOL_EXCEPTION, StringComparison.InvariantCultureIgnoreCase)) {
                        this.fireDeviceCommunicationError_EVENT(new Exception("Server received a remote-channel protocol exception from the client"));
                    }
                    else if (command.Equals(RemoteChannelProtocolMessagesConstants.EVENT_MESSAGE_NO_USER_INTERACTION_TIMEOUT_REACHED, StringComparison.InvariantCultureIgnoreCase)) {
                        this.fireNoUserInteractionTimeoutReached_EVENT();
                    }
                    else if (command.Equals(RemoteChannelProtocolMessagesConstants.EVENT_MESSAGE_SIGNATURE_FINISHED_TIMEOUT_REACHED, StringComparison.InvariantCultureIgnoreCase)) {
                        this.fireSignatureFinishedTimeoutReached_EVENT();
                    }
                    else if (command.Equals(RemoteChannelProtocolMessagesConstants.EVENT_MESSAGE_SIGNATURE_STARTED, StringComparison.InvariantCultureIgnoreCase)) {
                        this.fireSignatureStarted_EVENT();
                    }
                    else if (command.Equals(RemoteChannelProtocolMessagesConstants.EVENT_MESSAGE_CLICK_AREA_CLICKED, StringComparison.InvariantCultureIgnoreCase)) {
                        // The second content item names the clicked area.
                        string clickedAreaName = (String)eventMessage.Content[1].GetValue();
                        if (this._clickableAreasOnImageGivenToPerformStartSigning != null) {
                            if (this._clickableAreasOnImageGivenToPerformStartSigning.Length > 0) {
                                // search the clicked area and update it
                                foreach (ClickableArea clickableArea in this._clickableAreasOnImageGivenToPerformStartSigning) {
                                    // Names are matched case-sensitively, unlike the command
                                    // names. Every stored area with that name is marked, so
                                    // duplicate names are all updated.
                                    if (clickableArea.Name.Equals(clickedAreaName)) {
                                        // An exception from marking an area reaches the outer
                                        // catch and is reported as an unknown message structure.
                                        clickableArea.SetClickableAreaClickedOrTouchedFromExternal();
                                    }
                                }
                            }
                        }
                    }
                    else if (command.Equals(RemoteChannelProtocolMessagesConstants.EVENT_MESSAGE_CLIENT_EVENT, StringComparison.InvariantCultureIgnoreCase)) {
                        // The second content item is passed through to ClientEventTriggered
                        // without any check.
                        string clickedAreaName = (String)eventMessage.Content[1].GetValue();
                        this.fireClientEventTriggered_EVENT(clickedAreaName);
                    }
                    else if (command.Equals(RemoteChannelProtocolMessagesConstants.EVENT_MESSAGE_STEP_OVER_BUTTON_CLICKED, StringComparison.InvariantCultureIgnoreCase)) {
                        // The button and page are read as the second and third content items and
                        // unboxed to int. Items of another type throw an InvalidCastException and
                        // end in the outer catch.
                        int button = (int)eventMessage.Content[1].GetValue();
                        int page = (int)eventMessage.Content[2].GetValue();
                        // The button value is narrowed to a byte before the enum cast. In an
                        // unchecked context, 258 becomes 2.
                        this.fireStepOverPageButtonClicked_EVENT((StepOverButtons)((byte)button), page);
                    }
                    else {
                        // Unrecognised command names are reported, not ignored, so a newer client
                        // sending new commands produces error events here.
                        this.fireDeviceCommunicationError_EVENT(new RemoteChannelProtocolException(String.Format("Event message command name '{0}' unknown received from client", command)));
                    }
                }
            } catch(Exception e) {
                // The original exception is kept as the inner exception of the reported protocol
                // exception.
                this.fireDeviceCommunicationError_EVENT(new RemoteChannelProtocolException("Unknown message structure received from client", e));
            }

        }

        /// <summary>
        /// Exceptions thrown by subscribers are traced and dropped, so they never reach the code
        /// that delivered the client message.
        /// </summary>
        private void fireClientEventTriggered_EVENT(String clickedAreaName) {
            try {
                if (ClientEventTriggered != null) {
                    ClientEventTriggered(clickedAreaName);
                }
            } catch(Exception e) {
                Trace.WriteLine(String.Format("Exception thrown by program while handling the event 'EVENT_MESSAGE_CLIENT_EVENT'. Just ignoring it. Exception was: {0}", e));
            }
        }

        /// <summary>
        /// Errors raised by a DeviceCommunicationError subscriber are only traced. Otherwise such
        /// an error would escape the catch in handleEventMessageFromClientEvent.
        /// </summary>
        private void fireDeviceCommunicationError_EVENT(Exception e) {
            try {
                if (DeviceCommunicationError != null) {
                    DeviceCommunicationError.Invoke(this, e);
                }
            } catch(Exception dceException) {
                Trace.WriteLine(String.Format("Exception thrown by program while handling the event 'DeviceCommunicationError'. Just ignoring it. Exception was: {0}", dceException));
            }
        }

        /// <summary>
        /// Raised for the signature-finished timeout command sent by the client. Subscriber
        /// exceptions are traced and ignored.
        /// </summary>
        private void fireSignatureFinishedTimeoutReached_EVENT() {
            try {
                if (SignatureFinishedTimeoutReached != null) {
                    SignatureFinishedTimeoutReached.Invoke(this);
                }
            } catch(Exception e) {
                Trace.WriteLine(String.Format("Exception thrown by program while handling the event 'TIMEOUT_REACHED'. Just ignoring it. Exception was: {0}", e));
            }
        }

        /// <summary>
        /// Raised for the no-user-interaction timeout command sent by the client. Subscriber
        /// exceptions are traced and ignored.
        /// </summary>
        private void fireNoUserInteractionTimeoutReached_EVENT() {
            try {
                if (NoUserInteractionTimeoutReached != null) {
                    NoUserInteractionTimeoutReached.Invoke(this);
                }
            } catch (Exception e) {
                Trace.WriteLine(String.Format("Exception thrown by program while handling the event 'USER_INTERACTION_TIMEOUT_REACHED'. Just ignoring it. Exception was: {0}", e));
            }
        }

        /// <summary>
        /// Raised when the client reports that a signature has started. Subscriber exceptions are
        /// traced and ignored.
        /// </summary>
        private void fireSignatureStarted_EVENT() {
            try {
                if (SignatureStarted != null) {
                    SignatureStarted.Invoke(this);
                }
            } catch (Exception e) {
                Trace.WriteLine(String.Format("Exception thrown by program while handling the event 'SignatureStarted'. Just ignoring it. Exception was: {0}", e));
            }
        }

        /// <summary>
        /// Passes the already converted button value and the page number. Subscriber exceptions are
        /// traced and ignored.
        /// </summary>
        private void fireStepOverPageButtonClicked_EVENT(StepOverButtons button, int page) {
            try {
                if (StepOverPageButtonClicked != null) {
                    StepOverPageButtonClicked.Invoke(this, button, page);
                }
            } catch (Exception e) {
                Trace.WriteLine(String.Format("Exception thrown by program while handling the event 'StepOverPageButtonClicked'. Just ignoring it. Exception was: {0}", e));
            }
        }

        /// <summary>
        /// Exceptions reported by the channel's worker are passed on unchanged as communication
        /// errors, so they reach the same DeviceCommunicationError subscribers as protocol errors.
        /// </summary>
        private void handleRemoteChannelWorkerThreadExceptionEvent(Exception e) {
            this.fireDeviceCommunicationError_EVENT(e);
        }
        #endregion
    }
    
}
