/*
 * Connects a signing session to an Android device reached through an accessory connection, with
 * the host mainly setting up the session and relaying events. The constructor creates the
 * connection and registers `_connection_SigningDataReceived` for everything the device sends.
 * `StartAccessorySigning` builds a signing task from document and signature areas, timeouts, pen
 * style and a background image, and sends it to the device. Pen packets arriving from the device
 * are turned into raw packets for the base class. Button presses on the device drive clear, stop
 * and finish. Cancel, stop and finish on the host are sent back to the device as clicked-area
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.CompilerServices;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Properties;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Types;
using System.Drawing.Drawing2D;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice
{
    public class AndroidUsbDeviceImplementation : DeviceImplementationEventDriven, IDeviceImplementationAndroidUsbExtension
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so every method here shares the same
        /// connection instance.
        /// </summary>
        private readonly AccessoryConnection _connection;
        /// <summary>
        /// Static, so one lock is shared by all instances; it guards session commands such as
        /// opening, starting, finishing, closing and outgoing clicks, and is held while messages
        /// are sent.
        /// </summary>
        private static readonly object SigningSessionSyncObj = new object();
        /// <summary>
        /// Static lock, separate from the session lock, that serializes handling of incoming device
        /// messages so that packets and clicks are processed one at a time.
        /// </summary>
        private static readonly object SignaturePacketListSyncObj = new object();

        /// <summary>
        /// The expected image size starts empty and is filled in by `DoConnectionOpen` from the
        /// signature area the device reports.
        /// </summary>
        public AndroidUsbDeviceImplementation(DeviceControl deviceControl) : base(deviceControl, Size.Empty, true, ExpectedImageSizeSpec.MinSize)
        {
            _connection = new AccessoryConnection();
            _connection.AddDataHandler(new EventHandler<KeyValuePair<int, AbstractAccessoryData>>(_connection_SigningDataReceived));
        }

        /// <summary>
        /// Falls back to the resource text when the connection reports no device name.
        /// </summary>
        public override string UniqueDeviceTypeIdentifier => _connection?.GetDeviceName() ?? Resources.quateza_Sdk__Signature_DeviceImplementation_AndroidUsbDeviceImplementation_Dynamic;

        public override bool IsScreenDevice => false;

        public override string FriendlyName => _connection?.GetSerialNumber() ?? Resources.quateza_Sdk__Signature_DeviceImplementation_AndroidUsbDeviceImplementation_Dynamic;

        /// <summary>
        /// Remembers whether the previous packet had the pen down, so that a pen lift triggers
        /// exactly one different kind of refresh.
        /// </summary>
        private bool _lastPacketHadPressure = false;

        /// <summary>
        /// Lets the connection try to open the accessory using the current settings, which it may
        /// replace through the `ref` argument. Settings that are not `HidConnectionSettings` arrive
        /// as null.
        /// </summary>
        public bool AskDeviceToAccessAccessoryMode()
        {
            SdkLogging.Log(Resources.AndroidUsbDeviceImplementation_AskDeviceToAccessAccessoryMode_Start);
            var result = false;

            lock (SigningSessionSyncObj)
            {
                var hidConnectionSettings = ConnectionSettings as HidConnectionSettings;

                result = _connection != null && _connection.TryOpenAccessory(ref hidConnectionSettings);

                // Checked before the new settings are stored, so an unsupported path throws even
                // when opening succeeded, and `ConnectionSettings` keeps its old value.
                if (!WellKnownAndroidUsbDevice.AreHidConnectionSettingsForAccessoryMode(hidConnectionSettings?.HidPath))
                {
                    throw new AccessoryException(Resources.AndroidUsbDeviceImplementation_AskDeviceToAccessAccessoryMode_Failed_ErrorIsNotSupported);
                }

                // Only a successful open stores the settings the connection returned.
                if (result)
                {
                    ConnectionSettings = hidConnectionSettings;
                }
            }

            SdkLogging.Log(Resources.AndroidUsbDeviceImplementation_AskDeviceToAccessAccessoryMode_End);
            return result;
        }

        #region DeviceImplementation:OpenConnection
        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            SdkLogging.Log(Resources.AndroidUsbDeviceImplementation_DoConnectionOpen_Start);
            lock (SigningSessionSyncObj)
            {
                // The connection fills `deviceInformation` through the `ref` argument, and the
                // signature area read on the next line comes from that result.
                _connection?.InitializeDevice(ref deviceInformation);

                // A missing device information or signature area leaves the expected size empty.
                ExpectedImageSize = deviceInformation?.SignatureArea?.Size ?? Size.Empty;
            }

            SdkLogging.Log(Resources.AndroidUsbDeviceImplementation_DoConnectionOpen_End);
        }
        #endregion

        #region DeviceImplementationEventDriven:OnFinishSignature
        protected override void OnFinishSignature(bool hasSignaturePackets)
        {
            // With packets, an "Ok" click is sent and signature data is required; without packets,
            // a "Cancel" click is sent and no data is required.
            FireClickableAreaClickedEvent(hasSignaturePackets ? Resources.quateza_Sdk_AndroidUsbDeviceImplementation_Ok : Resources.quateza_Sdk_AndroidUsbDeviceImplementation_Cancel, hasSignaturePackets);
        }
        #endregion

        #region DeviceImplementationEventDriven:FinalizeAndCheckSignature
        protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
        {
            SdkLogging.Log(Resources.quateza_Sdk_AndroidUsbDeviceImplementation_FinalizeAndCheckSignature_Start);
            lock (SigningSessionSyncObj)
            {
                // if no biometric data is captured: no checks needed
                if (CapturesBiometricData)
                {
                    // Plausibility is checked only when biometric data is captured, but packets
                    // are converted and returned in both cases.
                    SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, packets, false);
                }

                SdkLogging.Log(Resources.quateza_Sdk_AndroidUsbDeviceImplementation_FinalizeAndCheckSignature_End);
                return new SignatureDataContainer
                {
                    DeviceInformation = deviceInformation,
                    SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, false),
                    Binding = binding
                };
            }
        }
        #endregion

        #region DeviceImplementation:MapClickableAreaToDeviceCoordinates
        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
        {
            // Clickable areas are not mapped to device coordinates here; `StartAccessorySigning`
            // sends them to the device in the task data as they are.
            return Rectangle.Empty;
        }
        #endregion

        #region DeviceImplementation:Reset
        protected override void DoPerformReset()
        {
            SdkLogging.Log(Resources.AndroidUsbDeviceImplementation_DoPerformReset_Start);
            SdkLogging.Log(Resources.AndroidUsbDeviceImplementation_DoPerformReset_End);
        }
        #endregion

        #region DeviceImplementation:ShowInformation
        protected override void DoPerformShowInformation(Image informationImage)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region DeviceImplementationEventDriven:StartSigning
        protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            SdkLogging.Log(Resources.AndroidUsbDeviceImplementation_DoPerformStartSigningInitializeDevice_Start);

            // Uses the defaults for document area, signature area, positioning and texts, so both
            // areas are derived from the device's signature area and the device control size.
            StartAccessorySigning(signingBackgroundImage, binding, deviceInformation, ref noUserInteractionTimeoutInMilliseconds, ref signatureFinishedTimeoutInMilliseconds);

            SdkLogging.Log(Resources.AndroidUsbDeviceImplementation_DoPerformStartSigningInitializeDevice_End);
        }

        /// <summary>
        /// Resolves the document and signature areas, builds the task data, and hands the timeouts
        /// to the device. It then supplies either the caller's background image or a generated one,
        /// and sends the whole task over the connection.
        /// </summary>
        public void StartAccessorySigning(
            Image signingBackgroundImage, 
            IBinding binding, 
            DeviceInformation deviceInformation, 
            ref uint noUserInteractionTimeoutInMilliseconds, 
            ref uint signatureFinishedTimeoutInMilliseconds, 
            RectangleD? docArea = null,
            RectangleD? signArea = null, 
            SigPositioningType sigPositioning = SigPositioningType.withinField,
            IDictionary<string, string> texts = null)
        {
            SdkLogging.Log(Resources.AndroidUsbDeviceImplementation_DoPerformStartSigningInitializeDevice_Start);

            lock (SigningSessionSyncObj)
            {
                if (docArea == null)
                {
                    // If no area is defined by SDK user, than its the whole signature area
                    docArea = new RectangleD(deviceInformation.SignatureArea.Location.X, deviceInformation.SignatureArea.Location.Y, deviceInformation.SignatureArea.Size.Width, deviceInformation.SignatureArea.Size.Height);

                    // With neither area given, the caller's positioning choice is overridden and
                    // the signature is fitted within the field.
                    if (signArea == null)
                    {
                        // If no sign area is defined, the signature is positioned within the field
                        sigPositioning = SigPositioningType.withinField;
                    }
                }

                // The device control's size is scaled into the document area and centred. For
                // example, a document area of 800x600 and a control of 400x200 give ratios 2 and
                // 3. Within the field, the factor is the minimum, 2, so the signature area is
                // 800x400 at (0,100). Otherwise the factor is the maximum, 3, giving 1200x600 at
                // (-200,0), which overflows the document area.
                if (signArea == null)
                {
                    // If no sign area is defined by SDK user, it is derived from the device control size scaled into the document area
                    var xy = docArea.Value.Width / DeviceControl.Width;
                    var yx = docArea.Value.Height / DeviceControl.Height;

                    var factor = sigPositioning == SigPositioningType.withinField ?
                        Math.Min(xy, yx) :
                        Math.Max(xy, yx);

                    signArea = new RectangleD((docArea.Value.Width - DeviceControl.Width * factor) / 2, (docArea.Value.Height - DeviceControl.Height * factor) / 2, DeviceControl.Width * factor, DeviceControl.Height * factor);
                }

                var taskData = new SignatureTaskAccessoryData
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

                // The timeouts have already been copied into the task data, so the device gets the
                // original values while the caller's variables and `_signatureAbortTimeout` are
                // set to zero.
                noUserInteractionTimeoutInMilliseconds = 0;
                signatureFinishedTimeoutInMilliseconds = 0;
                _signatureAbortTimeout = 0;

                if (signingBackgroundImage != null)
                {
                    var imageConverter = new ImageConverter();
                    // If the converter cannot produce a byte array, the task is sent with a null
                    // background image.
                    taskData.SignatureBackgroundImage = imageConverter.CanConvertTo(typeof(byte[])) ?
                        imageConverter.ConvertTo(signingBackgroundImage, typeof(byte[])) as byte[] :
                        null;
                }
                else
                {
                    // Without a supplied image, a white bitmap of the document area size is drawn,
                    // with its size truncated to whole pixels (800.7 becomes 800). A 3-pixel dark
                    // gray outline is drawn around the signature area.
                    using (var backgroundBitmap = new Bitmap((int)docArea.Value.Width, (int)docArea.Value.Height))
                    {
                        using (var g = Graphics.FromImage(backgroundBitmap))
                        {
                            g.FillRectangle(System.Drawing.Brushes.White, 0, 0, backgroundBitmap.Width, backgroundBitmap.Height);
                            using (var signAreaPen = new Pen(Color.DarkGray, 3))
                            {
                                g.DrawRectangle(signAreaPen, (float)signArea.Value.X, (float)signArea.Value.Y, (float)signArea.Value.Width, (float)signArea.Value.Height);
                            }
                        }

                        var imageConverter = new ImageConverter();
                        taskData.SignatureBackgroundImage = (byte[])imageConverter.ConvertTo(backgroundBitmap, typeof(byte[]));
                    }
                }

                // The send result is discarded, so a failed send does not surface here.
                _connection?.SendAccessoryData(taskData, out _);
            }

            SdkLogging.Log(Resources.AndroidUsbDeviceImplementation_DoPerformStartSigningInitializeDevice_End);
        }
        #endregion

        #region IDeviceImplementationAndroidUsbExtension Members

        public bool IsConnectedToDeviceInAccessoryMode()
        {
            // Reports false when there is no connection.
            return _connection?.IsConnected() ?? false;
        }
        #endregion

        #region DeviceImplementationEventDriven:StartWaitingForConfirmation
        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region IDeviceImplementationAndroidUsbExtension Members

        #region DeviceImplementation:CloseDevice

        protected override void DoConnectionCloseDevice()
        {
            SdkLogging.Log(Resources.AndroidUsbDeviceImplementation_DoConnectionCloseDevice_Start);
            SdkLogging.Log(Resources.AndroidUsbDeviceImplementation_DoConnectionCloseDevice_End);
        }

        public void AndroidCloseConnection()
        {
            // Any running signing is stopped before the link is dropped, and both happen under the
            // session lock.
            lock (SigningSessionSyncObj)
            {
                if (State == States.PerformingSigning)
                {
                    StopSigning();
                }

                _connection?.Disconnect();
            }
        }
        #endregion
        #endregion

        #region DeviceImplementation:Cancel
        protected override void DoPerformCancel()
        {
            SdkLogging.Log(StringResourceCache.GetCachedString(-1440401525));
            // Tells the device that "Cancel" was clicked, without requiring signature data.
            FireClickableAreaClickedEvent(Resources.quateza_Sdk_AndroidUsbDeviceImplementation_Cancel, false);
            SdkLogging.Log(StringResourceCache.GetCachedString(-1440401514));
        }
        #endregion

        #region DeviceImplementation:StopSigning
        protected override void DoPerformStopSigning()
        {
            SdkLogging.Log(StringResourceCache.GetCachedString(-1440401421));
            // Sends the same "Cancel" click as a cancel does, so the device cannot tell a stop
            // from a cancel.
            FireClickableAreaClickedEvent(Resources.quateza_Sdk_AndroidUsbDeviceImplementation_Cancel, false);
            SdkLogging.Log(StringResourceCache.GetCachedString(-1440401455));
        }
        #endregion

        #region Private

        /// <summary>
        /// Looks up a registered area by exact, case-sensitive name. If one is found, its own
        /// `NeedsSignatureData` is sent and the argument is ignored. If none is found, a temporary
        /// area carrying the name and the flag is sent instead.
        /// </summary>
        private void FireClickableAreaClickedEvent(string name, bool needsSignatureData)
        {
            lock (SigningSessionSyncObj)
            {
                var activeElement = ClickableAreas.Find(x =>
                    !string.IsNullOrEmpty(x?.Name) &&
                    x.Name.Equals(name));

                // create ClickableArea if none exist for requested name (so we know if signature data is required at least)
                if (activeElement == null)
                {
                    activeElement = new ClickableArea()
                    {
                        Name = name,
                        NeedsSignatureData = needsSignatureData
                    };
                }

                _connection?.SendAccessoryData(new ClickableAreaClickedAccessoryData(activeElement), out _);
            }
        }

        /// <summary>
        /// Handles the two message kinds the device sends; the key of the pair is not used. Pen
        /// packets are accepted only while signing is running and after decryption has produced a
        /// packet; otherwise they are logged and dropped.
        /// </summary>
        private void _connection_SigningDataReceived(object sender, KeyValuePair<int, AbstractAccessoryData> dataObj)
        {
            SdkLogging.Log(Resources.AndroidUsbDeviceImplementation_Connection_SigningDataReceived_Start);

            lock (SignaturePacketListSyncObj)
            {
                var encryptedSignaturePacketData = dataObj.Value as EncryptedSignaturePacketAccessoryData;
                if (encryptedSignaturePacketData != null)
                {
                    if (State != States.PerformingSigning ||
                        encryptedSignaturePacketData.DecryptedSignaturePacket == null)
                    {
                        SdkLogging.Log(Resources.AndroidUsbDeviceImplementation_Connection_SigningDataReceived_SigningNotRunning);
                    }
                    else
                    {
                        DoPerformNewSignaturePacket(encryptedSignaturePacketData.DecryptedSignaturePacket);
                    }
                }
                else
                {
                    var clickableAreaClickedData = dataObj.Value as ClickableAreaClickedAccessoryData;

                    if (clickableAreaClickedData != null)
                    {
                        // Registered areas are matched ignoring case and take priority over the
                        // built-in buttons below.
                        var clickableArea = ClickableAreas?.FirstOrDefault(x => x != null &&
                           x.Name != null &&
                           x.Name.Equals(clickableAreaClickedData.ClickableArea?.Name, StringComparison.InvariantCultureIgnoreCase));

                        if (clickableArea != null)
                        {
                            // raise custom clickable area, which was set from outside
                            clickableArea.OnClickedEvent();
                        }
                        else if(!string.IsNullOrEmpty(clickableAreaClickedData.ClickableArea?.Name))
                        {
                            // use internal predefined clickable areas only as fallback, if there is no (the same) custom clickable area registered
                            var clickedAreaName = clickableAreaClickedData.ClickableArea.Name;

                            if (clickedAreaName == Resources.quateza_Sdk_AndroidUsbDeviceImplementation_Cancel)
                            {
                                // Cancel discards the packets, refreshes, and stops signing
                                // without finishing.
                                ClearSignaturePackets();
                                RefreshDeviceControl(false);
                                StopSigning();
                            }
                            else if (clickedAreaName == Resources.quateza_Sdk_AndroidUsbDeviceImplementation_Clear)
                            {
                                ClearSignaturePackets();
                                RefreshDeviceControl(false);
                            }
                            else if (clickedAreaName == Resources.quateza_Sdk_AndroidUsbDeviceImplementation_Ok)
                            {
                                // "Ok" keeps the packets and stops signing before finishing, so
                                // finishing sees the collected packets.
                                RefreshDeviceControl(false);
                                StopSigning();
                                FinishSigning();
                            }
                        }
                    }
                }
            }
            SdkLogging.Log(Resources.quateza_Sdk_AndroidUsbDeviceImplementation_Connection_SigningDataReceived_End);
        }

        private void DoPerformNewSignaturePacket(SignaturePacket signaturePacket)
        {
            try
            {
                // The device timestamp is used for both the device time and the timer time, and
                // the bulk id comes from the base class.
                AddSignaturePacketsEventDriven(new[]
                {
                    new RawSignaturePacket()
                    {
                        X = signaturePacket.X,
                        Y = signaturePacket.Y,
                        Pressure = signaturePacket.Pressure,
                        BulkId = GetBulkId(),
                        DeviceTime = signaturePacket.Time,
                        TimerTime = signaturePacket.Time
                    }
                }, out _);

                // Refreshes the display according to pen state: pen down refreshes with false, and
                // the first pen-up after pen down refreshes with true. For example, pressures 5,
                // 3, 0, 0 produce false, false, true and then no refresh.
                if (signaturePacket.Pressure > 0)
                {
                    RefreshDeviceControl(false);
                }
                else if (_lastPacketHadPressure)
                {
                    RefreshDeviceControl(true);
                }

                _lastPacketHadPressure = signaturePacket.Pressure > 0;
            }
            catch
            {
            }
        }
        #endregion
    }
}
