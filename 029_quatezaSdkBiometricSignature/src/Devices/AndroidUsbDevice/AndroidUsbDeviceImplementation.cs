using System;
using System.Drawing;
using System.Linq;
using quateza.Sdk.Biometric.RealtimeSignatureRenderer;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Requests;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Types;
using quateza.Sdk.Biometric.Signature.Devices;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice
{
    /// <summary>
    ///     The Android USB device is a special device. It is a device 
    ///     able to work as an USB device in HID (human interface device)
    ///     mode and in Android open accessory protocol (AOAv2) mode.
    ///     The only device implementing currently this device implementation
    ///     is the "SigLock² ECO for Android".
    /// 
    ///     To use it with the SDK, follow these steps
    ///     1.)  Initilize using <see cref="GlobalSdkInitialization.Initialize"/> to register this implementation.
    ///     2.)  Open Android USB device by CoreDevice.Connect using the connection type <see cref="DeviceHandleType.AndroidUsbHidHandleType"/> (2) or the connection type
    ///          <see cref="DeviceHandleType.AndroidUsbHidAndOpenAccessoryModeHandleType"/>(3).
    ///     3.)  If using just the connection type <see cref="DeviceHandleType.AndroidUsbHidHandleType"/> the client can ask the device to start in AOAv2 mode by calling
    ///          <see cref="AndroidUsbDeviceImplementation.AskDeviceToAccessAccessoryMode"/> (using the throw object), disconnect from it (<see cref="CoreDevice.Disconnect"/>), see if the
    ///          device is usable in AOAv2 mode (<see cref="AndroidUsbDeviceImplementation.IsConnectedToDeviceInAccessoryMode"/>) and
    ///          then connect again with the connection type <see cref="DeviceHandleType.AndroidUsbAccessoryModeHandleType"/> (4).
    ///          If using the connection type <see cref="DeviceHandleType.AndroidUsbAccessoryModeHandleType"/> (4) the client don't need the previous 
    ///          steps (because the client would only open the device in accessory mode).
    ///          <see cref="DeviceHandleType.AndroidUsbHidAndOpenAccessoryModeHandleType"/> works exactly like it is done by 
    ///          using <see cref="DeviceHandleType.AndroidUsbHidHandleType"/>, 
    ///          <see cref="AndroidUsbDeviceImplementation.AskDeviceToAccessAccessoryMode"/>, <see cref="CoreDevice.Disconnect"/>, 
    ///          <see cref="AndroidUsbDeviceImplementation.IsConnectedToDeviceInAccessoryMode"/> and then connect again with 
    ///          <see cref="DeviceHandleType.AndroidUsbAccessoryModeHandleType"/>, just with one connection type.
    ///     4.)  Start signing using <see cref="AndroidUsbDeviceImplementation.StartAccessorySigning"/> for debugging purposes, a simple <see cref="CoreDevice.StartSigning()"/> will
    ///          also suffice.
    ///     
    ///     When to stop working with the device
    ///     This device implementation is not able to tell when the device or the Android phone or Android tablet
    ///     which is connected to the device is disconnected. This means that the client MUST implement his own
    ///     logic to tell the SDK when the client don't want to use the device any more. This can either be done
    ///     by calling <see cref="AndroidUsbDeviceImplementation.AndroidCloseConnection"/> to close the connection to the device and
    ///     stop the device signing process or by calling <see cref="CoreDevice.Disconnect"/>.
    /// </summary>
    public class AndroidUsbDeviceImplementation
        : DeviceImplementationEventDriven, IDeviceImplementationAndroidUsbExtension
    {
        #region Constructor(s)
        private readonly AndroidUsbConnection _connection;

        private bool _distanceChanged;

        /// <summary>
        ///     This device implmentation overs own functionalities in addition to the
        ///     before mentioned those from <see cref="IDeviceImplementation"/>.
        /// 
        ///     Constructor
        /// </summary>
        /// <param name="deviceControl">the device control</param>
        public AndroidUsbDeviceImplementation(DeviceControl deviceControl)
            : base(deviceControl, Size.Empty, true, ExpectedImageSizeSpec.MinSize)
        {
            _connection = new AndroidUsbConnection();
            // Subscribed once for the lifetime of this instance. Pen packets and clicks arrive
            // through this handler on the connection's own thread, not the caller's.
            _connection.DataReceived += OnDataReceived;
        }
        #endregion


        #region Locker objects
        /// <summary>
        ///     A locker object used to make read and write access to the android
        ///     device thread safe. Also all read / write access to important objects
        ///     should be covered by this lock object (e.g. <see cref="_connection"/>).
        /// </summary>
        private static readonly object LockerAndroidUsbDevice = new object();

        /// <summary>
        ///     A locker object used to synchronized the device event driven
        ///     interface.
        /// </summary>
        private static readonly object LockerUser = new object();
        #endregion


        #region Public properties
        /// <summary>
        ///     Gets a unique device type identifier which identifies this device type. This
        ///     identifier also has to be used in licensing to identify the device type.
        ///     The device driver id for this device implementation is dre01i.
        /// </summary>
        public override string UniqueDeviceTypeIdentifier
        {
            get
            {
                // Falls back to the detector's unknown name while no connection or no ADB
                // identifier is available, so this property never returns null.
                return _connection?.UniqueAdbDeviceIdentifier ??
                       DeviceDetector.UnknownDeviceName;
            }
        }

        /// <summary>
        ///     Android USB devices never have a screen - so the client
        ///     should store the signature packets by it own implementation.
        /// </summary>
        public override bool IsScreenDevice
        {
            get { return false; }
        }

        /// <summary>
        ///     Gets the friendly name of this device implementation, which can be
        ///     used e.g. to be displayed to the user in user interfaces.
        /// </summary>
        public override string FriendlyName
        {
            get
            {
                // Same fallback as UniqueDeviceTypeIdentifier: the unknown name is returned until
                // the connection has reported a manufacturer and product name.
                return _connection?.ManufacturerProductName
                       ?? DeviceDetector.UnknownDeviceName;
            }
        }
        #endregion


        #region Public methods
        /// <summary>
        ///     Asks the attached Android USB device to start 
        ///     in accessory mode
        ///     
        ///     Note: The device will disconnect from the device and the device will reconnect
        ///     as accessory device if accessory mode can be activated. The client have to re-open
        ///     the device afterwards.
        ///     Please see <see cref="AndroidUsbDeviceImplementation"/> for more information.
        ///     
        ///     Note: The Android USB device supports multiple connection modes. The connection
        ///     mode <see cref="DeviceHandleType.AndroidUsbHidHandleType"/> asks for the
        ///     device in HID mode. The client can check if the activation to the accessory mode
        ///     was successful by calling <see cref="AndroidUsbDeviceImplementation.IsConnectedToDeviceInAccessoryMode"/>
        ///     with the throw away object returned by calling the DeviceControl.Connect()
        ///     method and reconnect again with the connection mode 
        ///     <see cref="DeviceHandleType.AndroidUsbAccessoryModeHandleType"/>. Note:
        ///     Upon re-connecting using this connection mode the tool always asks the device to
        ///     start in accessory mode. The connection mode
        ///     <see cref="DeviceHandleType.AndroidUsbHidAndOpenAccessoryModeHandleType"/>
        ///     allows a client to open an Android USB device in HID mode and throw away
        ///     the first connection object and reconnect to the device using accessory mode
        ///     (this can also be done by using the connection mode
        ///     <see cref="DeviceHandleType.AndroidUsbHidHandleType"/>: calling <see cref="AndroidUsbDeviceImplementation.AskDeviceToAccessAccessoryMode"/>,
        ///     disconnecting from the device, checking if the accessory mode is available
        ///     by calling <see cref="AndroidUsbDeviceImplementation.IsConnectedToDeviceInAccessoryMode"/>
        ///     and connect again with the connection mode 
        ///     the connection mode <see cref="DeviceHandleType.AndroidUsbAccessoryModeHandleType"/>).
        /// </summary>
        /// <returns>
        ///     True if the ask was successful and the client have to reconnect,
        ///     false if the ask was unsuccessful or the client has already 
        ///     started using the accessory connection mode.
        ///     Please distinguish this if needed because this method (call) is faulty
        ///     tolerant if client ask for accessory mode even if the client is already 
        ///     working in accessory mode device. So don't use the return result
        ///     of this method to distinguish if the client is already working in accessory
        ///     mode.
        /// </returns>
        public bool AskDeviceToAccessAccessoryMode()
        {
            SdkLogging.Log("AndroidUsbDeviceImplementation.AskDeviceToAccessAccessoryMode: entering", null);
            bool successfullyRequestedAccessoryMode;
            lock (LockerAndroidUsbDevice)
            {
                // The settings are passed by ref. The connection may replace them with the
                // settings of the re-enumerated accessory device.
                var refConnectionInformation = ConnectionSettings as HidConnectionSettings;
                successfullyRequestedAccessoryMode = _connection != null && _connection.AskDeviceAccessingAccessoryMode(ref refConnectionInformation);
                // This check runs whether or not the request succeeded. The call throws whenever
                // the resulting HID path is not recognised as an accessory path, including when
                // the settings are not HidConnectionSettings.
                if (!WellKnownAndroidUsbDevice.AreHidConnectionSettingsForAccessoryMode(refConnectionInformation?.HidPath))
                    throw new Exceptions.AccessoryException("You requested accessory connection but the device returned a HID connection");

                // The stored settings are only replaced after a successful request, so a failed
                // request keeps the previous connection settings.
                if (successfullyRequestedAccessoryMode)
                    ConnectionSettings = refConnectionInformation;
            }
            SdkLogging.Log("AndroidUsbDeviceImplementation.AskDeviceToAccessAccessoryMode: leaving", null);
            return successfullyRequestedAccessoryMode;
        }
        #endregion


        #region Overloaded abstract interface for IDeviceImplementation (AndroidUsbDeviceImplementation only code)
        /// <summary>
        ///     Sets the attached device information gathered from the Android USB device.
        /// </summary>
        /// <param name="deviceInformation">
        ///     Gets the device information read by <see cref="IDeviceImplementationConnectionPhase.DoConnectionOpen"/>.
        ///     This method becomes possible to set the device information if the android
        ///     device was not connected when the device control connects to the device. E.g.
        ///     when the android device is disconnected at startup or at a later point in time.
        /// </param>
        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            SdkLogging.Log("AndroidUsbDeviceImplementation.DoConnectionOpen: entering", null);
            lock (LockerAndroidUsbDevice)
            {
                _connection?.FetchDeviceInformation(ref deviceInformation);
                // Without signature area information the expected image size becomes an empty Size
                // (0 x 0).
                ExpectedImageSize = deviceInformation?.SignatureArea?.Size ?? new Size();
            }
            SdkLogging.Log("AndroidUsbDeviceImplementation.DoConnectionOpen: leaving", null);
        }

        /// <summary>
        ///     Invoked after signature finalized (e.g. time out, stop, finish).
        /// </summary>
        /// <param name="hasSignaturePackets">
        ///     True if signing with a device screen and this has resulted
        ///     in signature packets previously stored inside this device
        ///     implementation.
        /// </param>
        protected override void OnFinishSignature(bool hasSignaturePackets)
        {
            // Only a signing that produced packets is reported to the device as Finished. Every
            // other end of signing is reported as Canceled.
            SendClickableAreaEvent(
                hasSignaturePackets ? WellKnownClickableAreas.Finished : WellKnownClickableAreas.Canceled,
                hasSignaturePackets);
        }

        /// <summary>
        ///     Finalizes the signature data received. This example shows
        ///     how to finalize a signature with user name and main signature packet
        ///     data.
        /// </summary>
        /// <param name="deviceInformation"></param>
        /// <param name="packets">
        ///     Signature packets captured during signing.
        /// </param>
        /// <param name="binding">
        ///     An optional custom id which should be included in the signature data container. Can be null.
        /// </param>
        /// <returns>
        ///     A container including the device information, user information and the
        ///     signature data including biometric and visual features.
        ///     If null is returned, the framework assumes no signature data is available.
        /// </returns>
        protected override ISignatureDataContainer FinalizeAndCheckSignature(
           DeviceInformation deviceInformation, System.Collections.Generic.List<RawSignaturePacket> packets, IBinding binding)
        {
            SdkLogging.Log("AndroidUsbDeviceImplementation.FinalizeAndCheckSignature: entering", null);
            lock (LockerAndroidUsbDevice)
            {
                // The plausibility check only runs when biometric data is captured. The container
                // is built either way.
                if (CapturesBiometricData)
                    SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, packets, false);

                SdkLogging.Log("AndroidUsbDeviceImplementation.FinalizeAndCheckSignature: leaving", null);
                return new SignatureDataContainer
                {
                    DeviceInformation = deviceInformation,
                    SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, false),
                    Binding = binding
                };
            }
        }

        /// <summary>
        ///     This method transforms coordinate information given in the device information coordinate
        ///     system to the device coordinate system. Note: This method should never return a
        ///     rectangle with negative coordinates.
        /// </summary>
        /// <param name="deviceInformation">
        ///     The device information.
        /// </param>
        /// <param name="clickableArea">
        ///     The clickable area to transforms the coordinate rectangle from.
        /// </param>
        /// <returns>
        ///     Coordinates transforms into the device coordinate system.
        /// </returns>
        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(
            DeviceInformation deviceInformation, ClickableArea clickableArea)
        {
            // Always returns an empty rectangle. The device receives the clickable areas
            // themselves in the signing task, not mapped coordinates.
            return Rectangle.Empty;
        }

        /// <summary>
        ///     Performs the signature reset/cancel.
        ///     Resets the signature and clears the display.
        /// </summary>
        protected override void DoPerformReset()
        {
            SdkLogging.Log("AndroidUsbDeviceImplementation.DoPerformReset: entering", null);
            SdkLogging.Log("AndroidUsbDeviceImplementation.DoPerformReset: leaving", null);
        }

        /// <summary>
        ///     Show a signature on the device.
        /// </summary>
        /// <param name="informationImage">
        ///     Signature image with size equal to <see cref="IDeviceImplementation.ExpectedImageSize"/>.
        ///     Format of bitmap is ARGB 32BPP.
        /// </param>
        protected override void DoPerformShowInformation(Image informationImage)
        {
            //this is not possible on this device - sorry
            throw new NotSupportedException();
        }
        #endregion

        #region Overloaded abstract signing interface for IDeviceImplementation (AndroidUsbDeviceImplementation only code)
        /// <summary>
        ///     Prepares the signing but does not start capturing signature data
        ///     (See <see cref="DoPerformStartCapturing"/>).
        /// 
        ///     The signing background already displays the own signature image and
        ///     clickable areas and the time outs have already been initialized too.
        /// 
        ///     Overwritten to stream the device into accessory mode.
        /// </summary>
        /// <param name="signingBackgroundImage">
        ///     Signature image which is displayed as background image with a size equal
        ///     to <see cref="IDeviceImplementation.ExpectedImageSize"/>.
        /// </param>
        /// <param name="noUserInteractionTimeoutInMilliseconds">
        ///     The time span in milliseconds after the last received signature packet
        ///     that will be processed until the signing is finished.
        /// 
        ///     Note: This value might be set by <see cref="IDeviceImplementation"/> in case
        ///     of special signer time out requirements.
        /// </param>
        /// <param name="signatureFinishedTimeoutInMilliseconds">
        ///     The time span in milliseconds after the signing is finished
        ///     and the device does not touch the sensor anymore until the
        ///     signing is finished and the container is returned.
        /// 
        ///     Note: This value might be set by <see cref="IDeviceImplementation"/> in case
        ///     of special signer time out requirements.
        /// </param>
        /// <param name="binding">
        ///     An optional custom identifier.
        /// </param>
        /// <param name="deviceInformation">
        ///     The device information needed to parametrize the device.
        /// </param>
        protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage,
                                                                      ref uint noUserInteractionTimeoutInMilliseconds,
                                                                      ref uint signatureFinishedTimeoutInMilliseconds,
                                                                      IBinding binding, DeviceInformation deviceInformation)
        {
            SdkLogging.Log("AndroidUsbDeviceImplementation.DoPerformStartSigningInitializeDevice: entering", null);
            // Both timeouts are passed by ref. StartAccessorySigning copies them into the device
            // task and then sets both to 0 for the caller.
            StartAccessorySigning(signingBackgroundImage, binding, deviceInformation, ref noUserInteractionTimeoutInMilliseconds, ref signatureFinishedTimeoutInMilliseconds);
            SdkLogging.Log("AndroidUsbDeviceImplementation.DoPerformStartSigningInitializeDevice: leaving", null);
        }

        /// <summary>
        ///     Starts an accessory signing with special parameters. Mainly there are two use cases for this method.
        ///     1. Internal use: This methods is used when normal signing is performed (overwritten
        ///     in <see cref="DoPerformStartSigningInitializeDevice"/>
        ///     2. External use in a platform specific Android service:
        ///     The Android service uses this method if in normal signing the signing time out is too short. A typical use
        ///     case is server-client integration where the server decides on how long the signing should take - the normal
        ///     initialization would add default signing time outs.
        /// </summary>
        /// <param name="signingBackgroundImage">The signing background image.</param>
        /// <param name="binding">The binding used.</param>
        /// <param name="deviceInformation">The device information of the device.</param>
        /// <param name="noUserInteractionTimeoutInMilliseconds">
        ///     The time span in milliseconds after the last received signature packet
        ///     that will be processed until the signing is finished.
        /// 
        ///     Note: This value might be set by <see cref="IDeviceImplementation"/> in case
        ///     of special signer time out requirements.
        /// </param>
        /// <param name="signatureFinishedTimeoutInMilliseconds">
        ///     The time span in milliseconds after the signing is finished
        ///     and the device does not touch the sensor anymore until the
        ///     signing is finished and the container is returned.
        /// </param>
        /// <param name="docArea">The document area coordinates in pixel - named size.</param>
        /// <param name="signArea">The signature area coordinates in pixel - named size.</param>
        /// <param name="sigPositioning">See <see cref="SigPositioningType" /></param>
        /// <param name="texts">A custom list of translations / strings used for the capturing display.</param>
        public void StartAccessorySigning(Image signingBackgroundImage,
                                          IBinding binding, DeviceInformation deviceInformation,
                                          ref uint noUserInteractionTimeoutInMilliseconds,
                                          ref uint signatureFinishedTimeoutInMilliseconds,
                                          RectangleD? docArea = null,
                                          RectangleD? signArea = null,
                                          SigPositioningType sigPositioning = SigPositioningType.withinField,
                                          System.Collections.Generic.IDictionary<string, string> texts = null)
        {
            SdkLogging.Log("AndroidUsbDeviceImplementation.DoPerformStartSigningInitializeDevice: entering", null);

            lock (LockerAndroidUsbDevice)
            {
                // Without a document area, the device's signature area is used as the document
                // area.
                if (docArea == null)
                {
                    docArea = new RectangleD(deviceInformation.SignatureArea.Location.X,
                        deviceInformation.SignatureArea.Location.Y,
                        deviceInformation.SignatureArea.Size.Width,
                        deviceInformation.SignatureArea.Size.Height);
                    // When both areas are missing, positioning is forced to withinField, whatever
                    // the caller passed.
                    if (signArea == null)
                        sigPositioning = SigPositioningType.withinField;
                }
                if (signArea == null)
                {
                    // Calculate the signature area directly
                    var factorLeftRight = docArea.Value.Width / DeviceControl.Width;
                    var factorTopBottom = docArea.Value.Height / DeviceControl.Height;
                    // withinField takes the smaller factor, so the control fits inside the
                    // document. Any other positioning takes the larger factor, so the control
                    // covers the document. With the factors 2 and 3 from the example, this gives 2
                    // or 3.
                    var factor = (sigPositioning == SigPositioningType.withinField)
                        ? Math.Min(factorLeftRight, factorTopBottom)
                        : Math.Max(factorLeftRight, factorTopBottom);
                    // The area is centred in the document. With factor 2 it is 800 x 400 at (0,
                    // 100). With factor 3 it is 1200 x 600 at (-200, 0), so X and Y can be
                    // negative.
                    signArea = new RectangleD(
                        (docArea.Value.Width - DeviceControl.Width * factor) / 2.0,
                        (docArea.Value.Height - DeviceControl.Height * factor) / 2.0,
                        DeviceControl.Width * factor,
                        DeviceControl.Height * factor);
                }

                // Everything the device needs for the task is collected here: license flag,
                // encryption certificate, pen style, areas, texts, clickable areas and the
                // timeouts as received.
                var infoAccessoryAOA = new SignatureTaskAccessoryData
                {
                    IsLicensed = License.SdkLicense.IsLicensed(Licensing.Components.LicensedComponent.AdbAccessoryFunctionality),
                    BiometricEncryptionCertificate =
                        SdkResources.GetBiometricDataEncryptionCertificate().RawData,
                    StrokeColor = DeviceControl.RealtimeSignatureRenderer.PenColor.ToArgb(),
                    StrokeThickness = DeviceControl.RealtimeSignatureRenderer.LineWidth,
                    SignatureBinding = binding,
                    DocumentAreaInPixelsFromUpperLeft = docArea.Value,
                    SignatureAreaInPixelsFromUpperLeft = signArea.Value,
                    SignaturePositioning = sigPositioning,
                    Texts = texts,
                    ClickableAreas = new System.Collections.Generic.List<ClickableArea>(ClickableAreas),
                    NoUserInteractionTimeout = noUserInteractionTimeoutInMilliseconds,
                    SignatureFinishedTimeout = signatureFinishedTimeoutInMilliseconds
                };

                // The timeouts were already copied into the task above. The caller then receives 0
                // for both timeouts, and _signatureAbortTimeout is reset as well.
                noUserInteractionTimeoutInMilliseconds = 0;
                signatureFinishedTimeoutInMilliseconds = 0;
                _signatureAbortTimeout = 0;
                if (signingBackgroundImage != null)
                {
                    var ic = new ImageConverter();
                    // If the converter cannot produce a byte array, the background image stays
                    // null in the task.
                    infoAccessoryAOA.SignatureBackgroundImage = ic.CanConvertTo(typeof (byte[]))
                        ? ic.ConvertTo(signingBackgroundImage, typeof (byte[])) as byte[]
                        : null;
                }
                else
                {
                    // create an empty bitmap and a signature area representation
                    using (var bitmap = new Bitmap((int)docArea.Value.Width, (int)docArea.Value.Height))
                    {
                        using (var graphics = Graphics.FromImage(bitmap))
                        {
                            graphics.FillRectangle(Brushes.White, 0, 0, bitmap.Width, bitmap.Height);
                            using (var pen = new Pen(Color.DarkGray, 3))
                            {
                                graphics.DrawRectangle(pen, (float)signArea.Value.X,
                                                            (float)signArea.Value.Y,
                                                            (float)signArea.Value.Width,
                                                            (float)signArea.Value.Height);
                            }
                        }

                        // request a png stream based on the background image
                        var convertBackgroundImage = new ImageConverter();
                        // Used when no background image was given, so the device always receives
                        // an image.
                        infoAccessoryAOA.SignatureBackgroundImage =
                            (byte[])convertBackgroundImage.ConvertTo(bitmap, typeof(byte[]));
                    }
                }

                // Taken into a local before the null check. Without a connection, the prepared
                // task is dropped without an error.
                var connection = _connection;
                int? id;
                if (connection != null)
                    connection.SendRequest(infoAccessoryAOA, out id);
            }
            SdkLogging.Log("AndroidUsbDeviceImplementation.DoPerformStartSigningInitializeDevice: leaving", null);
        }

        /// <summary>
        ///     Determines if this device implementation is connected to a device which was in accessory
        ///     mode. If not, the client need to reconnect.
        ///     
        ///     Note: The Android USB device supports multiple connection modes. The connection
        ///     mode <see cref="DeviceHandleType.AndroidUsbHidHandleType"/> asks for the
        ///     device in HID mode. The client can check if the activation to the accessory mode
        ///     was successful by calling <see cref="AndroidUsbDeviceImplementation.IsConnectedToDeviceInAccessoryMode"/>
        ///     with the throw away object returned by calling the DeviceControl.Connect()
        ///     method and reconnect again with the connection mode 
        ///     <see cref="DeviceHandleType.AndroidUsbAccessoryModeHandleType"/>. Note:
        ///     Upon re-connecting using this connection mode the tool always asks the device to
        ///     start in accessory mode. The connection mode
        ///     <see cref="DeviceHandleType.AndroidUsbHidAndOpenAccessoryModeHandleType"/>
        ///     allows a client to open an Android USB device in HID mode and throw away
        ///     the first connection object and reconnect to the device using accessory mode
        ///     (this can also be done by using the connection mode
        ///     <see cref="DeviceHandleType.AndroidUsbHidHandleType"/>: calling <see cref="AndroidUsbDeviceImplementation.AskDeviceToAccessAccessoryMode"/>,
        ///     disconnecting from the device, checking if the accessory mode is available
        ///     by calling <see cref="AndroidUsbDeviceImplementation.IsConnectedToDeviceInAccessoryMode"/>
        ///     and connect again with the connection mode 
        ///     the connection mode <see cref="DeviceHandleType.AndroidUsbAccessoryModeHandleType"/>).
        /// </summary>
        /// <returns>Whether this device implementation is in capturing mode.</returns>
        public bool IsConnectedToDeviceInAccessoryMode()
        {
            // False when there is no connection. Otherwise the connection decides.
            return (_connection != null) && _connection.IsInAccessoryMode();
        }

        /// <summary>
        ///     Shows the confirmation image on the device and starts
        ///     one of possibly multiple operations for the interaction with the user.
        ///     This methods returns with calling <see cref="IDeviceImplementationEventDriven.StopWaitingForConfirmation"/>
        ///     or <see cref="IDeviceImplementationEventDriven.FinishWaitingForConfirmation"/>.
        /// </summary>
        /// <param name="confirmationImage">
        ///     Confirmation image with size equal to <see cref="IDeviceImplementation.ExpectedImageSize"/>.
        /// </param>
        /// <param name="noUserInteractionTimeoutInMilliseconds">
        ///     The time span in milliseconds after the last received signature packet
        ///     that will be processed until the signing is finished.
        /// 
        ///     Note: This value might be set by <see cref="IDeviceImplementation"/> in case
        ///     of special signer time out requirements.
        /// </param>
        /// <param name="deviceInformation">
        ///     The device information needed to parametrize the device.
        /// </param>
        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage,
                                                                     uint noUserInteractionTimeoutInMilliseconds,
                                                                     DeviceInformation deviceInformation)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        ///     Stop interaction with device and close connection.
        /// </summary>
        protected override void DoConnectionCloseDevice()
        {
            SdkLogging.Log("AndroidUsbDeviceImplementation.DoConnectionCloseDevice: entering", null);
            SdkLogging.Log("AndroidUsbDeviceImplementation.DoConnectionCloseDevice: leaving", null);
        }

        /// <summary>
        ///     Closes the Android connection - this also stops the 
        ///     device and signing process.
        /// </summary>
        public void AndroidCloseConnection()
        {
            lock (LockerAndroidUsbDevice)
            {
                // Signing is stopped before the connection is disposed, so the stop can still
                // reach the device.
                if (State == States.PerformingSigning) // close connection with active signing currently possible
                    StopSigning();
                // The connection object is disposed but not cleared, and it stays subscribed to
                // this instance.
                _connection?.Dispose();
            }
        }

        /// <summary>
        ///     Sends and distributes a clickable area event both to the attached device and
        ///     the own implementation.
        /// </summary>
        /// <param name="areaName">The name of the area clicked.</param>
        /// <param name="needsSignatureData">True if the capturing should be stopped afterwards.</param>
        private void SendClickableAreaEvent(string areaName, bool needsSignatureData)
        {
            lock (LockerAndroidUsbDevice)
            {
                // The lookup is case-sensitive and skips unnamed areas. If no area matches, a
                // temporary area with only the name and NeedsSignatureData is sent instead.
                var clickableArea = ClickableAreas.Find(a => !string.IsNullOrEmpty(a?.Name) && a.Name.Equals(areaName));
                if (clickableArea == null)
                {
                    clickableArea = new ClickableArea
                    {
                        Name = areaName,
                        NeedsSignatureData = needsSignatureData
                    };
                }
                var connectionSignatureTaskClicked = _connection;
                if (connectionSignatureTaskClicked != null)
                {
                    // The request id is not used. The click is sent and not awaited.
                    connectionSignatureTaskClicked.SendRequest(
                       new ClickableAreaClickedAccessoryData(clickableArea), out int? id);
                }
            }
        }

        /// <summary>
        ///     Cancel the device operation
        ///     Tells the device to cancel the current operation.
        ///     This is used for example if the back button is clicked to abort signature capture. Usually the implementation
        ///     sends a command to the attached device to stop capturing - or in case of continuous capturing - sends a command
        ///     to stop and clear the display and the signature data.
        /// </summary>
        protected override void DoPerformCancel()
        {
            SdkLogging.Log("AndroidUsbDeviceImplementation.DoPerformCancel: entering", null);
            // Cancel and stop send the same Canceled event to the device.
            SendClickableAreaEvent(WellKnownClickableAreas.Canceled, false);
            SdkLogging.Log("AndroidUsbDeviceImplementation.DoPerformCancel: leaving", null);
        }

        /// <summary>
        ///     Stop the signing process.
        /// </summary>
        protected override void DoPerformStopSigning()
        {
            SdkLogging.Log("AndroidUsbDeviceImplementation.DoPerformStopSigning: entering", null);
            SendClickableAreaEvent(WellKnownClickableAreas.Canceled, false);
            SdkLogging.Log("AndroidUsbDeviceImplementation.DoPerformStopSigning: leaving", null);
        }

        /// <summary>
        ///     Callback if a signature packet was sent by the device.
        /// </summary>
        /// <param name="caller">the caller</param>
        /// <param name="args">the arguments of the event</param>
        private void OnDataReceived(object caller,
            System.Collections.Generic.KeyValuePair<int, AbstractAccessoryData> args)
        {
            SdkLogging.Log("Android.AndroidUsbDeviceImplementation.OnDataReceived: entering", null);

            lock (LockerUser)
            {
                // An incoming item is either a signature packet or a clicked area. Any other
                // accessory data type is ignored.
                var packet = args.Value as EncryptedSignaturePacketAccessoryData;
                if (packet != null)
                {
                    // A packet is only added while signing is in progress and decryption produced
                    // a packet. All other packets are logged and dropped.
                    if (State == States.PerformingSigning && packet.DecryptedSignaturePacket != null)
                        AddSignaturePacketFinishingIfAllClickableAreaClicked(packet.DecryptedSignaturePacket);

                    else
                        SdkLogging.Log("AndroidUsbDeviceImplementation.OnDataReceived: Received signature packet but not in signing state - ignoring.", null);
                }
                else
                {
                    var clickableAreaClicked = args.Value as ClickableAreaClickedAccessoryData;
                    if (clickableAreaClicked != null)
                    {
                        // Unlike SendClickableAreaEvent, this match ignores case. A registered
                        // area with the same name handles the click itself, so the well-known
                        // names below are only handled when no such area exists.
                        var clickableArea = ClickableAreas?.FirstOrDefault(
                           a => a != null && a.Name != null && a.Name.Equals(clickableAreaClicked.ClickableArea?.Name,
                              StringComparison.InvariantCultureIgnoreCase));
                        if (clickableArea != null)
                        {
                            clickableArea.OnClickedEvent();
                        }
                        else if (!string.IsNullOrEmpty(clickableAreaClicked.ClickableArea?.Name))
                        {
                            switch (clickableAreaClicked.ClickableArea.Name)
                            {
                                // Cancel discards the collected packets before it stops signing.
                                case WellKnownClickableAreas.Canceled:
                                    ClearSignaturePackets();
                                    RefreshDeviceControl(false);
                                    StopSigning();
                                    break;

                                // Clear discards the packets and keeps signing active.
                                case WellKnownClickableAreas.Cleared:
                                    ClearSignaturePackets();
                                    RefreshDeviceControl(false);
                                    break;

                                // Finish keeps the packets. StopSigning runs before FinishSigning.
                                case WellKnownClickableAreas.Finished:
                                    RefreshDeviceControl(false);
                                    StopSigning();
                                    FinishSigning();
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            SdkLogging.Log("Android.AndroidUsbDeviceImplementation.OnDataReceived: leaving", null);
        }

        /// <summary>
        ///     Invoked when a signature packet should be added by this device
        ///     implementation.
        /// </summary>
        /// <param name="packet">The signature packet.</param>
        private void AddSignaturePacketFinishingIfAllClickableAreaClicked(SignaturePacket packet)
        {
            try
            {
                // Device time and timer time both take the packet's time. Each packet is added on
                // its own with the current bulk id.
                AddSignaturePacketsEventDriven(new[]
                {
                    new RawSignaturePacket
                    {
                        X = packet.X,
                        Y = packet.Y,
                        Pressure = packet.Pressure,
                        BulkId = GetBulkId(),
                        DeviceTime = packet.Time,
                        TimerTime = packet.Time
                    }
                }, out ClickableArea clickedArea);
                // A packet with pressure refreshes the control without the flag. The first
                // pressure-free packet after a pressed one refreshes it with the flag once.
                if (packet.Pressure > 0)
                {
                    RefreshDeviceControl(false);
                }
                else if (_distanceChanged)
                {
                    RefreshDeviceControl(true);
                }
                // The flag holds whether the last packet had pressure. Example: pressures 5, 0, 0
                // cause refresh(false), refresh(true) and then no refresh.
                _distanceChanged = packet.Pressure > 0;

            }
            catch
            {
                // do nothing - silently ignored ...
            }
        }
        #endregion
    }
}
