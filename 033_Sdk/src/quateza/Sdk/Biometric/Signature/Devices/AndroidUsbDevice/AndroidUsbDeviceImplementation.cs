/*
 * Drives an Android device attached over USB as a signature pad that runs the signing screen
 * itself. Commands go out through one AccessoryConnection. StartAccessorySigning packs geometry,
 * pen style, texts, clickable areas, timeouts and a background image into one message, and button
 * names such as accept or abort are sent as click messages. Data comes back through the
 * connection's data-received handler. That handler feeds decrypted pen packets into the
 * event-driven base class and turns click messages into registered callbacks or built-in abort,
 * escape and accept handling. Outgoing calls serialize on a static lock shared by all instances,
 * while incoming data uses a second lock.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Types;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Exceptions;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice
{
    /// <summary>
    /// Android device handled as an accessory: screen, drawing and buttons run on the device, while
    /// this side only sends setup data and receives pen packets and button clicks.
    /// </summary>
    public class AndroidUsbDeviceImplementation : DeviceImplementationEventDriven, IDeviceImplementationAndroidUsbExtension
    {
        #region fields

        /// <summary>
        /// Single channel for both directions; its data-received callback is wired in the
        /// constructor, so incoming messages are handled from the moment the connection delivers
        /// them.
        /// </summary>
        private readonly AccessoryConnection _deviceConnector;
        /// <summary>
        /// Static, so every instance shares it: accessory-mode requests, connection open, signing
        /// start, button messages and disconnect from any instance run one at a time.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// The incoming-data handler takes only this lock, not _lock, so two device messages are
        /// never processed at the same time.
        /// </summary>
        private static readonly object _fromClientLock = new object();
        /// <summary>
        /// True when the previous pen packet had pressure above 0; lets AddSignaturePacket detect
        /// the moment the pen is lifted.
        /// </summary>
        private bool _lastPressedState;

        #endregion

        #region constructor

        public AndroidUsbDeviceImplementation(DeviceControl deviceControl) : base(deviceControl, Size.Empty, true, ExpectedImageSizeSpec.MinSize)
        {
            _deviceConnector = new AccessoryConnection();
            _deviceConnector.AddDataReceived(DeviceConnectorOnDataFromClient);
        }

        #endregion


        #region device info

        public override string UniqueDeviceTypeIdentifier
        {
            // Empty string when the connector reports no name.
            get { return _deviceConnector?.GetName2() ?? string.Empty; }
        }

        public override bool IsScreenDevice
        {
            get { return false; }
        }

        public override string FriendlyName
        {
            get { return _deviceConnector?.GetDescription() ?? string.Empty; }
        }

        #endregion


        #region device connection

        /// <summary>
        /// Asks the attached device to switch into accessory mode and keeps the HID settings it
        /// ends up with. ConnectionSettings is passed only as HidConnectionSettings; any other type
        /// reaches the connector as null.
        /// </summary>
        public bool AskDeviceToAccessAccessoryMode()
        {
            SdkLogging.Log("device |> ask device to access accessory");

            bool deviceAskSuccess;

            lock (_lock)
            {
                HidConnectionSettings connectionSettings = ConnectionSettings as HidConnectionSettings;

                deviceAskSuccess = _deviceConnector != null && _deviceConnector.EnsureAccessoryMode(ref connectionSettings);
                // This check runs whether or not the request succeeded; null settings pass a null
                // path, and an unrecognized path throws before ConnectionSettings is touched.
                if (!WellKnownAndroidUsbDevice.AreHidConnectionSettingsForAccessoryMode(connectionSettings?.HidPath))
                {
                    throw new AccessoryException("_deviceConnector.AskDeviceToAccessAccessoryMode(ref connectionSettings); hid connection settings not correct for accessory mode");
                }

                // Only a successful request replaces ConnectionSettings, since EnsureAccessoryMode
                // may have rewritten the local copy through ref.
                if (deviceAskSuccess)
                {
                    ConnectionSettings = connectionSettings;
                }
            }

            SdkLogging.Log("device || ask device to access accessory success");
            return deviceAskSuccess;
        }

        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            SdkLogging.Log("device |> open");

            lock (_lock)
            {
                // Connect fills deviceInformation by ref, and the signature area size below is
                // read from it.
                _deviceConnector?.Connect(ref deviceInformation);

                Size signatureAreaSize = deviceInformation?.SignatureArea?.Size ?? Size.Empty;
                // Falls back to Size.Empty when no device information or no signature area was
                // reported.
                ExpectedImageSize = signatureAreaSize;
            }

            SdkLogging.Log("device || opened");
        }

        protected override void OnFinishSignature(bool hasSignaturePackets)
        {
            // Tells the device how the session ended: accept when packets exist, otherwise abort;
            // the flag also becomes NeedsSignatureData when no registered area by that name
            // exists.
            HandleClickableButtonName(hasSignaturePackets ? "accept" : "abort", hasSignaturePackets);
        }

        protected override ISignatureDataContainer FinalizeAndCheckSignature(
            DeviceInformation deviceInformation,
            List<RawSignaturePacket> packets,
            IBinding binding)
        {
            SdkLogging.Log("device |> finailze and check signature");

            lock (_lock)
            {
                // Plausibility is checked only when biometric data is captured, but conversion to
                // SignaturePackets always happens; both run under _lock.
                if (CapturesBiometricData)
                {
                    SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, packets, false);
                }

                SdkLogging.Log("device || finalized");

                return new SignatureDataContainer
                {
                    DeviceInformation = deviceInformation,
                    SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, false),
                    Binding = binding
                };
            }
        }

        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
        {
            // Buttons are resolved by name on the device, so no area is mapped to device
            // coordinates.
            return Rectangle.Empty; // not supported
        }

        /// <summary>
        /// Only logs; no reset message is sent to the device.
        /// </summary>
        protected override void DoPerformReset()
        {
            SdkLogging.Log("device |> perform reset");

            SdkLogging.Log("device || reset");
        }

        protected override void DoPerformShowInformation(Image informationImage)
        {
            // Showing an information image is not offered for this device.
            throw new NotSupportedException();
        }

        protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            SdkLogging.Log("device |> start signing");

            StartAccessorySigning(signingBackgroundImage, binding, deviceInformation, ref noUserInteractionTimeoutInMilliseconds, ref signatureFinishedTimeoutInMilliseconds);

            SdkLogging.Log("device || signing started");
        }

        /// <summary>
        /// Builds one SignatureTaskAccessoryData message and sends it. A missing docArea defaults
        /// to the device's signature area, and a missing signArea is derived from docArea and
        /// DeviceControl's size. The ref timeouts are copied into the message and then come back to
        /// the caller as 0.
        /// </summary>
        public void StartAccessorySigning(Image signingBackgroundImage, IBinding binding, DeviceInformation deviceInformation, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, RectangleD? docArea = null, RectangleD? signArea = null, SigPositioningType sigPositioning = SigPositioningType.withinField, IDictionary<string, string> texts = null)
        {
            SdkLogging.Log("device |> start signning");

            lock (_lock)
            {
                if (docArea == null)
                {
                    docArea = new RectangleD(deviceInformation.SignatureArea.Location.X, deviceInformation.SignatureArea.Location.Y, deviceInformation.SignatureArea.Size.Width, deviceInformation.SignatureArea.Size.Height);
                    // With neither area given, positioning is forced to withinField whatever the
                    // caller passed.
                    if (signArea == null)
                    {
                        sigPositioning = SigPositioningType.withinField;
                    }
                }

                if (signArea == null)
                {
                    double dWidth = (double)docArea.Value.Width / (double)DeviceControl.Width;
                    double dHeight = (double)docArea.Value.Height / (double)DeviceControl.Height;

                    // withinField takes the smaller ratio so DeviceControl's shape fits inside
                    // docArea; other positioning takes the larger ratio and fills docArea,
                    // possibly past its edges. Example: docArea 800x600 and DeviceControl 400x200
                    // give ratios 2 and 3. withinField yields an 800x400 area at (0, 100);
                    // otherwise the result is 1200x600 at (-200, 0).
                    double dZoom = sigPositioning == SigPositioningType.withinField ? Math.Min(dWidth, dHeight) : Math.Max(dWidth, dHeight);

                    // Offsets center the area relative to docArea's top-left corner, which matches
                    // where the background bitmap below draws the frame.
                    signArea = new RectangleD(
                        (docArea.Value.Width - DeviceControl.Width * dZoom) / 2,
                        (docArea.Value.Height - DeviceControl.Height * dZoom) / 2,
                        DeviceControl.Width * dZoom,
                        DeviceControl.Height * dZoom
                    );
                }

                // ClickableAreas is copied into a new list so the message does not hold the live
                // collection; the pen color travels as an ARGB int.
                SignatureTaskAccessoryData data = new SignatureTaskAccessoryData
                {
                    IsLicensed = SdkLicense.IsLicensed(Licensing.Components.LicensedComponent.DeviceSdk),
                    BiometricEncryptionCertificate = SdkResources.GetBiometricDataEncryptionCertificate().RawData,
                    StrokeColor = DeviceControl.RealtimeSignatureRenderer.PenColor.ToArgb(),
                    StrokeThickness = DeviceControl.RealtimeSignatureRenderer.LineWidth,
                    SignatureBinding = binding,
                    DocumentAreaInPixelsFromUpperLeft = docArea.Value,
                    SignatureAreaInPixelsFromUpperLeft = signArea.Value,
                    SignaturePositioning = sigPositioning,
                    Texts = texts,
                    ClickableAreas = new List<ClickableArea>(ClickableAreas),
                    NoUserInteractionTimeout = noUserInteractionTimeoutInMilliseconds,
                    SignatureFinishedTimeout = signatureFinishedTimeoutInMilliseconds
                };

                // asked device preferences will be used for accessory mode
                noUserInteractionTimeoutInMilliseconds = 0;
                signatureFinishedTimeoutInMilliseconds = 0;
                // The abort timeout is zeroed as well; the caller's original timeout values
                // already sit in data, so the device still receives them.
                _signatureAbortTimeout = 0;

                if (signingBackgroundImage != null)
                {
                    ImageConverter imageConverter = new ImageConverter();
                    // Converted to bytes with ImageConverter; when it cannot convert to byte[],
                    // the message carries no background.
                    data.SignatureBackgroundImage = imageConverter.CanConvertTo(typeof(byte[])) ? imageConverter.ConvertTo(signingBackgroundImage, typeof(byte[])) as byte[] : null;
                }
                else
                {
                    // create white background image
                    using (Bitmap bmpBackground = new Bitmap((int)docArea.Value.Width, (int)docArea.Value.Height))
                    using (Graphics gx = Graphics.FromImage(bmpBackground))
                    {
                        // Without a given image, a white bitmap of docArea's size, with width and
                        // height truncated to int, gets a 3-pixel dark gray frame drawn at
                        // signArea.
                        gx.FillRectangle(Brushes.White, 0, 0, bmpBackground.Width, bmpBackground.Height);
                        using (Pen penBorder = new Pen(Color.DarkGray, 3f))
                        {
                            gx.DrawRectangle(penBorder, (float)signArea.Value.X, (float)signArea.Value.Y, (float)signArea.Value.Width, (float)signArea.Value.Height);
                        }

                        ImageConverter imageConverter = new ImageConverter();
                        data.SignatureBackgroundImage = (byte[])imageConverter.ConvertTo(bmpBackground, typeof(byte[]));
                    }
                }

                // The send result is discarded, so a failed send is not reported to the caller.
                _deviceConnector?.SendAccessoryData(data, out _);
            }

            SdkLogging.Log("device || signing started");
        }

        public bool IsConnectedToDeviceInAccessoryMode()
        {
            return _deviceConnector != null && _deviceConnector.IsConnected();
        }

        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds,
            DeviceInformation deviceInformation)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only logs; the link itself is dropped by AndroidCloseConnection.
        /// </summary>
        protected override void DoConnectionCloseDevice()
        {
            SdkLogging.Log("device |> close usb device");

            SdkLogging.Log("device || closed usb device");
        }

        /// <summary>
        /// Stops an active signing before disconnecting, both under _lock.
        /// </summary>
        public void AndroidCloseConnection()
        {
            lock (_lock)
            {
                if (State == States.PerformingSigning)
                {
                    StopSigning();
                }

                _deviceConnector?.Disconnect();
            }
        }

        /// <summary>
        /// Sends a click message for buttonName. The lookup here is case-sensitive, unlike the
        /// case-insensitive match on incoming clicks. If no registered area matches, a new area
        /// carrying only the name and needsSignatureData is sent.
        /// </summary>
        private void HandleClickableButtonName(string buttonName, bool needsSignatureData)
        {
            lock (_lock)
            {
                ClickableArea clickableArea = ClickableAreas.Find(ca => ca != null && (ca.Name != null && ca.Name.Equals(buttonName)));

                if (clickableArea == null)
                {
                    // create dummy clicked button
                    clickableArea = new ClickableArea
                    {
                        Name = buttonName,
                        NeedsSignatureData = needsSignatureData
                    };
                }

                _deviceConnector?.SendAccessoryData(new ClickableAreaClickedAccessoryData(clickableArea), out _);
            }
        }

        protected override void DoPerformCancel()
        {
            SdkLogging.Log("device |> perform cancel");

            // Cancel and stop both send abort, with NeedsSignatureData false whenever no
            // registered abort area exists.
            HandleClickableButtonName("abort", false);

            SdkLogging.Log("device || performed cancel");
        }

        protected override void DoPerformStopSigning()
        {
            SdkLogging.Log("device |> stop signing");

            HandleClickableButtonName("abort", false);

            SdkLogging.Log("device || stopped signing");
        }

        #endregion


        #region event handling

        /// <summary>
        /// Runs for each message from the device; only encrypted pen packets and click messages are
        /// handled, and any other type is ignored.
        /// </summary>
        private void DeviceConnectorOnDataFromClient(Object sender, KeyValuePair<int, AbstractAccessoryData> e)
        {
            SdkLogging.Log("device |> from client");

            lock (_fromClientLock)
            {
                if (e.Value is EncryptedSignaturePacketAccessoryData encryptedSignaturePacket)
                {
                    // Packets arriving outside the signing state, or whose decryption yielded
                    // null, are dropped.
                    if (State == States.PerformingSigning && encryptedSignaturePacket.DecryptedSignaturePacket != null)
                    {
                        AddSignaturePacket(encryptedSignaturePacket.DecryptedSignaturePacket);
                    }
                    else
                    {
                        SdkLogging.Log("device || signature packets are not added");
                    }
                }
                else if (e.Value is ClickableAreaClickedAccessoryData clickableAreaData)
                {
                    // Matched by name ignoring case; a registered area takes priority, and then
                    // the built-in names below are not acted on.
                    ClickableArea clickedClickableArea = ClickableAreas?.FirstOrDefault(ca => ca != null &&
                        (ca.Name != null && ca.Name.Equals(clickableAreaData.ClickableArea?.Name, StringComparison.InvariantCultureIgnoreCase)));

                    // call registered delegate
                    if (clickedClickableArea != null)
                    {
                        clickedClickableArea.OnClickedEvent();
                    }
                    else if (!string.IsNullOrEmpty(clickableAreaData.ClickableArea?.Name))
                    {
                        // Names other than abort, escape and accept fall through and are ignored.
                        switch (clickableAreaData.ClickableArea.Name)
                        {
                            // abort discards the packets, redraws and stops signing without
                            // finishing.
                            case "abort":
                                ClearSignaturePackets();
                                RefreshDeviceControl(false);
                                StopSigning();
                                break;

                            // escape only discards the packets and redraws; signing continues.
                            case "escape":
                                ClearSignaturePackets();
                                RefreshDeviceControl(false);
                                break;

                            // accept keeps the packets, stops signing and then finishes.
                            case "accept":
                                RefreshDeviceControl(false);
                                StopSigning();
                                FinishSigning();
                                break;
                        }
                    }
                }
            }

            SdkLogging.Log("device || from client processed");
        }

        #endregion


        #region communication

        /// <summary>
        /// processes received SignaturePacket
        /// </summary>
        /// <param name="signaturePacket">new received SignaturePacket from Android device</param>
        private void AddSignaturePacket(SignaturePacket signaturePacket)
        {
            try
            {
                // Each device packet becomes one RawSignaturePacket; the device time fills both
                // DeviceTime and TimerTime, and BulkId comes from the base class.
                AddSignaturePacketsEventDriven(new[]{
                new RawSignaturePacket
                {
                    X = signaturePacket.X,
                    Y = signaturePacket.Y,
                    Pressure = signaturePacket.Pressure,
                    BulkId = GetBulkId(),
                    DeviceTime = signaturePacket.Time,
                    TimerTime = signaturePacket.Time
                }}, out _);




                // show on screen
                if (signaturePacket.Pressure > 0)
                {
                    // Pen down redraws with false; the first zero-pressure packet after pressure
                    // redraws with true, and further zero-pressure packets redraw nothing.
                    RefreshDeviceControl(false);
                }
                else if (_lastPressedState)
                {
                    RefreshDeviceControl(true);
                }
                // other way: save as last packet the pressed state (maybe we need to redraw)
                _lastPressedState = (signaturePacket.Pressure > 0);
            }
            catch
            {
                // Any exception is swallowed so it does not reach the connector's callback;
                // _lastPressedState then keeps its previous value.
                return;
            }
        }

        #endregion
    }
}
