/*
 * Exposes the hub methods that drive a signature device: detecting devices, showing images and
 * confirmations, starting and finishing a signature capture, rendering the captured signature,
 * rotating the device, reporting device capabilities, and managing the on-screen sign form and
 * document views. Most public methods wrap their work in Run or RunInvoked from the base class,
 * call EnsureIsLocked before touching the device, and resolve the device through
 * SignatureDeviceManager.GetOrCreateDevice; several turn AccessoryException into a CodedException
 * for the caller. A static constructor subscribes once to SignatureDeviceManager callbacks and
 * turns each into a named DeviceEventParameter_v1 event fired through one shared instance.
 * PerformSignatureOnDevice_v1 stores its parameter in a static field so a later area-action
 * callback can restart signing with the same settings. FinishSigningOnDevice_v1 and
 * RenderSignature_v1 then read the capture under signature id 0.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using log4net;
using Newtonsoft.Json;
using quateza.DeviceService.DataTypes.EventParameters;
using quateza.DeviceService.DataTypes.Parameters;
using quateza.DeviceService.DataTypes.Results;
using quateza.DeviceService.DataTypes.Types;
using quateza.DeviceService.DataTypes.Types.DocView;
using quateza.Sdk;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.Centerm;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.Extensions;
using quateza.DeviceService.Helpers;

namespace quateza.DeviceService.HubLogic
{
    /// <summary>
    /// Each instance is bound to one connection id passed to the base class, while the two static
    /// fields below are shared by all instances and all connections.
    /// </summary>
    public class DeviceLogic : BaseLogic<DeviceEventParameter_v1>
    {
        #region static
        /// <summary>
        /// Created with an empty connection id; the static callbacks registered below have no
        /// instance of their own, so every event they raise goes through this one.
        /// </summary>
        private static readonly DeviceLogic EventFireInstance;
        
        #endregion
        
        #region private properties

        /// <summary>
        /// Written by each PerformSignatureOnDevice_v1 call and read by the area-action callback;
        /// being static, it holds the most recent parameter from any connection and stays null
        /// until the first signing call.
        /// </summary>
        private static PerformSignatureOnDeviceParameter_v1 _lastPerformSignatureOnDeviceParameter;
        
        #endregion
        #region static constructor

        /// <summary>
        /// A static constructor runs once before DeviceLogic is first used, so each callback below
        /// is registered by this code exactly once, however many instances are created.
        /// </summary>
        static DeviceLogic()
        {
            // Created before the registrations, because every callback below fires its event
            // through this instance.
            EventFireInstance = new DeviceLogic(string.Empty);
            
            // Restarts signing with the last stored parameter. If PerformSignatureOnDevice_v1 has
            // never run, the null parameter makes StartSigningOnDevice throw on its first member
            // access, and that failure is reported as SignSessionStartFailure like any other.
            SignatureDeviceManager.AddAreaActionRequested(device =>
            {
                try
                {
                    StartSigningOnDevice(_lastPerformSignatureOnDeviceParameter);
                }
                catch(Exception ex)
                {
                    EventFireInstance.FireEventInternal(new DeviceEventParameter_v1
                    {
                        EventName = "SignSessionStartFailure",
                        Device = device,
                        EventParameter = ex.ToString(),
                    });
                }
            });
            // Any device error is reported under the same event name as a failed restart; a null
            // exception yields an empty event parameter rather than a null one.
            SignatureDeviceManager.AddErrorOccurred((device, exception) =>
            {
                DeviceLogic me = EventFireInstance;
                DeviceEventParameter_v1 deviceEventParameter_V = new DeviceEventParameter_v1()
                {
                    EventName = "SignSessionStartFailure",
                    Device = device,
                    EventParameter = exception == null ? string.Empty : exception.ToString(),
                };
                me.FireEventInternal(deviceEventParameter_V);
            });
            // Timeout, abort and session-opened callbacks carry no payload, so their events send
            // an empty string as parameter.
            SignatureDeviceManager.AddNoUserInteractionTimedOut(device => EventFireInstance.FireEventInternal(new DeviceEventParameter_v1
            {
                EventName = "QuatezaServiceEnded",
                Device = device,
                EventParameter = string.Empty,
            }));
            SignatureDeviceManager.AddFinishedTimedOut(device => EventFireInstance.FireEventInternal(new DeviceEventParameter_v1
            {
                EventName = "SignSessionEnded",
                Device = device,
                EventParameter = string.Empty,
            }));
            SignatureDeviceManager.AddSigningAborted(device => EventFireInstance.FireEventInternal(new DeviceEventParameter_v1
            {
                EventName = "BackButton",
                Device = device,
                EventParameter = string.Empty,
            }));
            SignatureDeviceManager.AddClickableAreaClicked((device, area) => EventFireInstance.FireEventInternal(new DeviceEventParameter_v1
            {
                EventName = "ButtonClicked",
                Device = device,
                EventParameter = area
            }));
            // Translates the device status into a fixed string; any value outside the four known
            // cases is reported with its numeric value, for example a status of 7 becomes
            // UNKNOWN('7').
            SignatureDeviceManager.AddStepOverButtonPressed((device, state) =>
            {
                string s;
                switch (state)
                {
                    case DeviceStatus.Closed:
                        s = "Closed";
                        break;
                    case DeviceStatus.Opened:
                        s = "Open";
                        break;
                    case DeviceStatus.AttachedForce:
                        s = "AttachedForce";
                        break;
                    case DeviceStatus.Detached:
                        s = "Detached";
                        break;
                    default:
                        s = string.Format("UNKNOWN('{0}')", (int)state);
                        break;
                }
                EventFireInstance.FireEventInternal(new DeviceEventParameter_v1
                {
                    EventName = "USBAccessoryStateChanged",
                    Device = device,
                    EventParameter = s,
                });
            });
            // The message type is embedded in brackets in the event name, so listeners get one
            // distinct event name per type, with the info text as payload.
            SignatureDeviceManager.AddDisplayMessageShown((device, type, infoText) => EventFireInstance.FireEventInternal(new DeviceEventParameter_v1()
            {
                EventName = string.Format("SignatureCaptureInitiated[{0}]", type),
                Device = device,
                EventParameter = infoText
            }));
            // Both overlay texts are joined into one payload in the form "first: second".
            SignatureDeviceManager.AddTextOverlayShown((device, type, firstText, secondText) => EventFireInstance.FireEventInternal(new DeviceEventParameter_v1
            {
                EventName = string.Format("XYTCoordinateSent[{0}]", type),
                Device = device,
                EventParameter = firstText + ": " + secondText,
            }));
            // The rectangle here and the state in the next registration are sent as JSON strings
            // produced by Json.NET rather than as objects.
            SignatureDeviceManager.AddViewportChanged((device, rectangle) => EventFireInstance.FireEventInternal(new DeviceEventParameter_v1
            {
                EventName = "SigFieldRect",
                Device = device,
                EventParameter = JsonConvert.SerializeObject(rectangle)
            }));
            SignatureDeviceManager.AddDeviceStateChanged((device, state) => EventFireInstance.FireEventInternal(new DeviceEventParameter_v1
            {
                EventName = "ClickableAreaStateChanged",
                Device = device,
                EventParameter = JsonConvert.SerializeObject(state)
            }));
            SignatureDeviceManager.AddDeviceMessageReceived((device, counter) => EventFireInstance.FireEventInternal(new DeviceEventParameter_v1
            {
                EventName = "DocViewTouchEventCounterReceived",
                Device = device,
                EventParameter = counter
            }));
            SignatureDeviceManager.AddSessionOpened(device => EventFireInstance.FireEventInternal(new DeviceEventParameter_v1
            {
                EventName = "QuatezaServiceStarted",
                Device = device,
                EventParameter = string.Empty,
            }));
            // The visibility flag is sent as the bool's ToString text, True or False.
            SignatureDeviceManager.AddVisibilityChanged((on, device) => EventFireInstance.FireEventInternal(new DeviceEventParameter_v1
            {
                EventName = "DocViewMonitorActivityChanged",
                Device = device,
                EventParameter = on.ToString()
            }));
        }

        #endregion
        
        /// <summary>
        /// Binds the instance to a caller connection and the device log name; the shared static
        /// instance uses an empty id.
        /// </summary>
        public DeviceLogic(string connectionId)
            : base(SignatureLog.DeviceLogicName, connectionId)
        {
        }

        #region device signature off device public methods

        /// <summary>
        /// Uses Run rather than RunInvoked, and returns only the key of each detected pair; the
        /// SDK-side DetectedDevice values are dropped from the result.
        /// </summary>
        public DeviceDetectionResult_v1 DetectDevices_v1(string methodName, AccessTokenParameter_v1 parameter)
        {
            return Run(methodName, parameter, () =>
            {
                EnsureIsLocked();
                List<KeyValuePair<DetectedDevice_v1, DetectedDevice>> detectedDevices = SignatureDeviceManager.GetDetectedDevices();
                return Success(new DeviceDetectionResult_v1
                {
                    Devices = detectedDevices.Select(kvp => kvp.Key).ToList()
                });
            });
        }

        /// <summary>
        /// The sign bar buttons are disabled first, then the device is cancelled and its display
        /// state cleared, in that order.
        /// </summary>
        public BaseResult_v1 CancelDevice_v1(string methodName, DeviceAccessTokenParameter_v1 parameter)
        {
            DeviceAccessTokenParameter_v1 decodedParameters = parameter;
            return RunInvoked(methodName, decodedParameters, () =>
            {
                EnsureIsLocked();
                SignatureDeviceManager.GetMainForm().SetButtonsEnabled(SignatureBarForm.ButtonState.Disabled);

                try
                {
                    DeviceControl device = SignatureDeviceManager.GetOrCreateDevice(decodedParameters.Device);
                    // A null device skips the cancel but is still passed to ClearDeviceDisplay.
                    if (device != null)
                        device.PerformCancel();
                    SignatureDeviceManager.ClearDeviceDisplay(device);
                }
                catch (AccessoryException ex)
                {
                    // Losing the device while cancelling is reported as UnableToReconnectAnymore,
                    // with the original exception kept as inner exception.
                    throw new CodedException("UnableToReconnectAnymore", "Unable to reconnect to device after calling 'Cancel' anymore.", ex);
                }
                return Success();
            });
        }

        /// <summary>
        /// Renders the image onto a white background, sends it to the device and records it as the
        /// device's current image; the bitmap is disposed when the using block ends, after both
        /// calls.
        /// </summary>
        public BaseResult_v1 ShowImageOnDevice_v1(string methodName, ShowImageOnDeviceParameter_v1 parameter)
        {
            ShowImageOnDeviceParameter_v1 decodedParameters = parameter;
            return RunInvoked(methodName, decodedParameters, () =>
            {
                EnsureIsLocked();
                using (var image = decodedParameters.Image.RenderBitmap(Color.White))
                {
                    try
                    {
                        DeviceControl device = SignatureDeviceManager.GetOrCreateDevice(decodedParameters.Device);
                        if (device != null)
                            device.PerformShowInformation(image);
                        // Called even when GetOrCreateDevice returned null, in which case nothing
                        // was shown on the device.
                        SignatureDeviceManager.SetDeviceImage(device, image);
                    }
                    catch (AccessoryException ex)
                    {
                        throw new CodedException("UnableToReconnectAnymore", "Unable to reconnect to device after calling 'ShowImageOnDevice' anymore.", ex);
                    }
                }
                return Success();
            });
        }

        /// <summary>
        /// Shared by PerformSignatureOnDevice_v1 and the area-action callback, so it uses only its
        /// parameter and static state. The order is fixed: certificate setup, clearing earlier
        /// captures and display, optional upload of a cropped image, then the start call with
        /// timeouts.
        /// </summary>
        private static void StartSigningOnDevice(PerformSignatureOnDeviceParameter_v1 parameter)
        {
            // When a cache name is given, the certificate loaded from ResourceStore replaces the
            // named SDK resource and the index is reset to 0 before capture begins; without a name
            // the SDK resources stay as they are.
            if (!string.IsNullOrWhiteSpace(parameter.BiometricEncryptionCertificateCacheName))
            {
                var cert = ResourceStore.Instance.LoadCertificate(parameter.BiometricEncryptionCertificateCacheName);
                SdkResources.EncryptionCertificateIndex = 0;
                SdkResources.Replace("X6ENCCERT", cert.RawData);
            }

            // try to start sign process
            DeviceControl device = SignatureDeviceManager.GetOrCreateDevice(parameter.Device);
            // Drops earlier captured signatures and display content before starting;
            // FinishSigningOnDevice_v1 later reads the capture under id 0.
            device.ClearCapturedSignatures();
            SignatureDeviceManager.ClearDeviceDisplay(device);

            // for step-over sign pad: use current open file to initialize signature mode (== save the image to the device for later use)
            var bitmap = new DisposableHolder<Bitmap>();
            // Becomes true only when a StepOverSignPadDeviceControl device accepts a cropped image
            // below; it decides whether the start call gets a bitmap.
            bool isStepOverSignMode = false;

            // An image is used only when it has a positive width and height; otherwise the holder
            // stays as created above.
            if (parameter.Image != null
                && parameter.Image.SizeInPixels != null
                && parameter.Image.SizeInPixels.Width > 0
                && parameter.Image.SizeInPixels.Height > 0)
            {
                Rectangle captureArea;
                bitmap = new DisposableHolder<Bitmap>(parameter.Image.ComposeSignedImage(out captureArea));
                // A capture area that differs from the whole composed bitmap means only part of
                // the image is the signing field. Example: an 800 x 600 bitmap with capture area
                // (100, 400, 300, 100) differs from (0, 0, 800, 600), so cropping is needed.
                if (captureArea != new Rectangle(0, 0, bitmap.GetValue().Width, bitmap.GetValue().Height))
                {
                    if (device.IsTypeOf(out StepOverSignPadDeviceControl stepOverDevice))
                    {
                        // Only StepOverSignPadDeviceControl devices can take the full image with a
                        // separate capture area; the image is stored on the device, and the start
                        // call below then passes no bitmap.
                        isStepOverSignMode = true;
                        stepOverDevice.StepOverSetNextSignatureDocMode(bitmap.GetValue(), captureArea, string.Empty);
                    }
                    else
                    {
                        // Disposed by hand because this throw happens before the try whose finally
                        // would otherwise release the bitmap.
                        bitmap.Dispose();
                        throw new CodedException("UnableToConnectAnymore", "Image cannot be cropped on device '" + nameof(device) + "'!");
                    }
                }
            }

            try
            {
                // Missing timeouts become 0, the bitmap is null in step-over mode because the
                // device already holds the image, buttons are resolved to clickable areas for this
                // specific device, and a missing binding is passed as null.
                device.PerformStartSigningUsingTimeouts(isStepOverSignMode ? null : bitmap.GetValue(),
                    SignatureDeviceManager.GetClickableAreas(parameter.Buttons, device),
                    (uint)(parameter.SignTimeouts?.NoUserInteractionTimeoutInMs ?? 0),
                    (uint)(parameter.SignTimeouts?.SigFinishTimeoutInMs ?? 0),
                    (uint)(parameter.SignTimeouts?.SigAbortTimeoutInMs ?? 0),
                    parameter.Binding?.ToBinding());
                // AllowClose is true only with a finish timeout above zero; a null SignTimeouts or
                // a null finish timeout makes the lifted comparison false.
                SignatureDeviceManager.GetMainForm().AllowClose = parameter.SignTimeouts?.SigFinishTimeoutInMs > 0;
                SignatureDeviceManager.GetMainForm().SetButtonsEnabled(SignatureBarForm.ButtonState.ByInput);
            }
            catch (AccessoryException ex)
            {
                throw new CodedException("UnableToReconnectAnymore", "Unable to reconnect to device after calling 'StartSigning' anymore.", ex);
            }
            finally
            {
                // Runs on success and on failure, so the composed bitmap is released whether or
                // not the start call succeeds.
                bitmap?.Dispose();
            }
        }

        /// <summary>
        /// The parameter is stored before starting, so even if this start fails, a later
        /// area-action callback retries with these same settings.
        /// </summary>
        public BaseResult_v1 PerformSignatureOnDevice_v1(string methodName, PerformSignatureOnDeviceParameter_v1 parameter)
        {
            PerformSignatureOnDeviceParameter_v1 decodedParameters = parameter;
            return RunInvoked(methodName, decodedParameters, () =>
            {
                EnsureIsLocked();

                // for subsequent sign process (step-over: without sign form selection)
                _lastPerformSignatureOnDeviceParameter = decodedParameters;

                // initiate signature capture process
                StartSigningOnDevice(decodedParameters);
                return Success();
            });
        }

        /// <summary>
        /// Shows an image and waits for a confirmation click within one no-user-interaction
        /// timeout; unlike signing, the clickable areas are resolved without a device argument.
        /// </summary>
        public BaseResult_v1 PerformConfirmationOnDevice_v1(string methodName, PerformConfirmationOnDeviceParameter_v1 parameter)
        {
            PerformConfirmationOnDeviceParameter_v1 decodedParameters = parameter;
            return RunInvoked(methodName, decodedParameters, () =>
            {
                EnsureIsLocked();
                using (var image = decodedParameters.Image.RenderBitmap(Color.White))
                {
                    try
                    {
                        DeviceControl device = SignatureDeviceManager.GetOrCreateDevice(decodedParameters.Device);
                        // With a null device no confirmation starts, but the image is still
                        // recorded through SetDeviceImage.
                        if (device != null)
                            device.PerformStartWaitingForConfirmationUsingTimeout(image, SignatureDeviceManager.GetClickableAreas(decodedParameters.Buttons), (uint)decodedParameters.NoUserInteractionTimeoutInMs);
                        SignatureDeviceManager.SetDeviceImage(device, image);
                    }
                    catch (AccessoryException ex)
                    {
                        throw new CodedException("UnableToReconnectAnymore", "Unable to reconnect to device after calling 'PerformConfirmationOnDevice' anymore.", ex);
                    }
                }
                return Success();
            });
        }

        /// <summary>
        /// Ends the capture and returns it with duration and physical placement. Steps run in a
        /// fixed order: disable bar buttons, clear display, finish, check duration and packet
        /// count, then read signature and size and build the result.
        /// </summary>
        public FinishSigningResult_v1 FinishSigningOnDevice_v1(string methodName, DeviceAccessTokenParameter_v1 parameter)
        {
            DeviceAccessTokenParameter_v1 decodedParameters = parameter;
            return RunInvoked(methodName, decodedParameters, () =>
            {
                EnsureIsLocked();
                SignatureDeviceManager.GetMainForm().SetButtonsEnabled(SignatureBarForm.ButtonState.Disabled);

                // try to reconnect to opened signature device
                DeviceControl device = SignatureDeviceManager.GetOrCreateDevice(decodedParameters.Device);
                SignatureDeviceManager.ClearDeviceDisplay(device);

                // finish signature; get result
                int signId;
                try
                {
                    // FinishSigning yields the capture id; inconsistent data is reported under its
                    // own code, with the signature container XML appended to the message when the
                    // exception carries one.
                    signId = device.FinishSigning();
                }
                catch (SignatureDataIsInconsistentException ex)
                {
                    throw new CodedException("SignatureDataIsInconsistentException", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.SignatureDataContainer == null ? string.Empty : ex.SignatureDataContainer.ToXmlDocument().OuterXml), ex);
                }
                catch (AccessoryException ex)
                {
                    throw new CodedException("UnableToReconnectAnymore", "Unable to reconnect to device while calling 'FinishSigning' anymore.", ex);
                }
                // Only id 0 is accepted, so every later read in this method uses id 0.
                if (signId != 0)
                {
                    throw new ApplicationException(string.Format("The sign process is not successful on the device (SignId == '{0}')", signId));
                }

                // check duration
                int duration = device.GetSignatureDurationInMilliseconds(signId);
                // The duration check is skipped when the setting is int.MaxValue. Example: with a
                // setting of 2000 and a measured duration of 1500 ms the call throws
                // SigDurationFailure, and the message shows 1.5.
                if (AppSettings.GetMaxTimeout() != int.MaxValue && duration < AppSettings.GetMaxTimeout())
                {
                    throw new CodedException("SigDurationFailure", string.Format("The signature was not recorded for at least '{0}' seconds", duration / 1000.0f));
                }
                // A setting of 0 turns off the packet-count check; otherwise a capture with fewer
                // packets than the setting ends in SigPackageLengthFailure.
                if (AppSettings.GetTimeoutValue() != 0)
                {
                    int sigPackageLength = device.GetSignaturePacketsLength(signId);
                    if (sigPackageLength < AppSettings.GetTimeoutValue())
                        throw new CodedException("SigPackageLengthFailure", string.Format("The signature was not recorded with at least '{0}' measurement points", sigPackageLength));
                }

                // pack results
                var signatureXml = device.GetSignature(signId);
                var realSize = device.GetRealSizeInformationOfSignature(signId);

                // LocationFromLowerLeft passes the physical position through, and
                // LocationFromUpperLeft flips its Y as device height minus signature height minus
                // Y. Example: device height 100, signature height 20 and Y 10 give 70. All values
                // stay in the metric unit named by Unit.
                var result = new FinishSigningResult_v1
                {
                    Signature = signatureXml.ToXmlDocument().OuterXml,
                    SignatureDurationInMs = duration,
                    RealSize = new SignatureRealSize_v1
                    {
                        Unit = realSize.MetricUnit.ToString(),
                        LocationFromLowerLeft = new Point_v1 { X = realSize.PhysicalPosition.X, Y = realSize.PhysicalPosition.Y },
                        LocationFromUpperLeft = new Point_v1 { X = realSize.PhysicalPosition.X, Y = realSize.DevicePhysicalSize.Height - realSize.PhysicalSize.Height - realSize.PhysicalPosition.Y },
                        Size = new Size_v1 { Width = realSize.PhysicalSize.Width, Height = realSize.PhysicalSize.Height },
                        DeviceSize = new Size_v1 { Width = realSize.DevicePhysicalSize.Width, Height = realSize.DevicePhysicalSize.Height }
                    }
                };
                return Success(result);
            });
        }

        /// <summary>
        /// The method loads a pfx-container with password-encrypted private key from the
        /// resources of this very assembly and returns the decrypted 'System.Security.Cryptography.X509Certificates.X509Certificate2' object.
        /// Only for testing purposes.
        /// </summary>
        /// <param name="name">The name of the pfx file</param>
        /// <param name="password">The password corresponding to the pfx file.</param>
        /// <returns>The Loaded and decrypted certificate.</returns>
        private static System.Security.Cryptography.X509Certificates.X509Certificate2 LoadDecryptCert(string name, string password)
        {
            // The resource name is the Certs namespace prefix plus the given file name; the
            // Exportable flag lets the private key be exported again from the returned
            // certificate.
            return new System.Security.Cryptography.X509Certificates.X509Certificate2(GetTestData("quateza.DeviceService.Certs." + name), password, System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.Exportable);
        }

        public static Stream GetTestDataAsStream(string name)
        {
            // Looks the name up among the executing assembly's embedded resources; an unknown name
            // returns null and is turned into an ApplicationException naming the resource.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name ?? string.Empty);
            if (stream == null)
            {
                throw new ApplicationException("Cannot find corresponding resource '" + name + "'.");
            }
            return stream;
        }

        protected static byte[] GetTestData(string name)
        {
            using (Stream stream = GetTestDataAsStream(name))
            {
                // Allocates a buffer of the full stream length and fills it with one Read call;
                // the stream is disposed when the using block ends.
                byte[] data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);
                return data;
            }
        }

        /// <summary>
        /// Renders the capture with id 0 to a PNG and returns it as Base64. RenderSignatureOnly
        /// draws only the signature and sizes it by its PhysicalSize; otherwise the whole tablet
        /// surface is drawn and DevicePhysicalSize is used. Both branches parse the pen color from
        /// text and use a transparent background.
        /// </summary>
        public StringResult_v1 RenderSignature_v1(string methodName, RenderSignatureParameter_v1 parameter)
        {
            RenderSignatureParameter_v1 decodedParameters = parameter;
            return RunInvoked(methodName, decodedParameters, () =>
            {
                EnsureIsLocked();
                using (var ms = new MemoryStream())
                {
                    DeviceControl device = SignatureDeviceManager.GetOrCreateDevice(decodedParameters.Device);
                    SignatureDeviceManager.ClearDeviceDisplay(device);

                    // Read once before rendering; it supplies the physical sizes for the
                    // resolution in either branch.
                    SignatureRealSize realSize = device.GetRealSizeInformationOfSignature(0);

                    // render signature using real metric unit sizes
                    try
                    {
                        if (decodedParameters.RenderSignatureOnly)
                        {
                            using (Bitmap bitmap = device.RenderCapturedSignatureOnly(0, decodedParameters.ResultImageSizeInPixels.ToDrawingSize(), decodedParameters.PenWidth, PressureMode.SignatureMaxPressure, RenderQuality.High, ImageHelper.ParseColor(decodedParameters.PenColor), Color.Transparent))
                            {
                                // resolution information in image size to produced correct print sizes in pixel-metrics
                                if (realSize.MetricUnit != MetricUnits.Unknown)
                                {
                                    // calculate bitmaps resolution using the physical signature size and the bitmaps pixel size
                                    double wPdf = MetricConversion.ToPdfUnits(realSize.PhysicalSize.Width, realSize.MetricUnit); // in PDF units
                                    // Width and height are converted from the device's metric unit
                                    // to PDF units and then to inches, and pixels divided by
                                    // inches gives dots per inch. Example: a width of 2 inches on
                                    // a 400 pixel wide bitmap gives 200 DPI horizontally.
                                    double wInch = MetricConversion.PdfUnitToInch(wPdf); // in inches

                                    double hPdf = MetricConversion.ToPdfUnits(realSize.PhysicalSize.Height, realSize.MetricUnit); // in PDF units
                                    double hInch = MetricConversion.PdfUnitToInch(hPdf); // in inches

                                    // calculate resolution (pixel per inches) for bitmap to get real physical size (192pixel x 192pixel ~ 2cm x 2cm)
                                    bitmap.SetResolution((float)(bitmap.Width / wInch), (float)(bitmap.Height / hInch));
                                }
                                // With an unknown unit the resolution is left at the bitmap's
                                // default, so the PNG's DPI then says nothing about the physical
                                // size.
                                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                            }
                        }
                        else
                        {
                            // Same steps as the other branch, but the whole tablet area is drawn,
                            // so its pixel size is mapped to DevicePhysicalSize instead of the
                            // signature's own size.
                            using (Bitmap bitmap = device.RenderCapturedSignatureAsDrawnOnTheTablet(0, decodedParameters.ResultImageSizeInPixels.ToDrawingSize(), decodedParameters.PenWidth, PressureMode.SignatureMaxPressure, RenderQuality.High, ImageHelper.ParseColor(decodedParameters.PenColor), Color.Transparent))
                            {
                                if (realSize.MetricUnit != MetricUnits.Unknown)
                                {
                                    // calculate bitmaps resolution using the physical signature size and the bitmaps pixel size
                                    double wPdf = MetricConversion.ToPdfUnits(realSize.DevicePhysicalSize.Width, realSize.MetricUnit); // in PDF units
                                    double wInch = MetricConversion.PdfUnitToInch(wPdf); // in inches

                                    double hPdf = MetricConversion.ToPdfUnits(realSize.DevicePhysicalSize.Height, realSize.MetricUnit); // in PDF units
                                    double hInch = MetricConversion.PdfUnitToInch(hPdf); // in inches

                                    // calculate resolution (pixel per inches) for bitmap to get real physical size (192pixel x 192pixel ~ 2cm x 2cm)
                                    bitmap.SetResolution((float)(bitmap.Width / wInch), (float)(bitmap.Height / hInch));
                                }
                                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                            }
                        }
                    }
                    catch (quateza.Sdk.Biometric.Signature.Exceptions.RenderingFailedException ex)
                    {
                        // The signature data is appended as XML when the exception carries it, so
                        // the caller gets the message and the raw data in one text.
                        string signatureXmlString = string.Empty;
                        if (ex.SignatureDataContainer != null)
                        {
                            signatureXmlString = ex.SignatureDataContainer.ToXmlDocument().OuterXml;
                        }
                        throw new CodedException("RenderingFailed", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, signatureXmlString), ex);
                    }

                    // The stream is read only after the using block has saved the PNG into it, and
                    // converted to Base64 before the MemoryStream is disposed.
                    return Success(new StringResult_v1 { Result = Convert.ToBase64String(ms.ToArray()) });
                }
            });
        }

        /// <summary>
        /// Adds 180 degrees to the current rotation: 0 and 180 swap, 90 and 270 swap. A value
        /// outside these four cases leaves the rotation unchanged.
        /// </summary>
        public BaseResult_v1 Rotate_v1(string methodName, DeviceAccessTokenParameter_v1 parameter)
        {           
            DeviceAccessTokenParameter_v1 decodedParameters = parameter;
            return RunInvoked(methodName, decodedParameters, () =>
            {
                EnsureIsLocked();
                DeviceControl device = SignatureDeviceManager.GetOrCreateDevice(decodedParameters.Device);
                switch (device.AbsoluteClockwiseRotation)
                {
                    case ClockwiseRotation.NoRotation:
                        device.AbsoluteClockwiseRotation = ClockwiseRotation.By180Degrees;
                        break;
                    case ClockwiseRotation.By90Degrees:
                        device.AbsoluteClockwiseRotation = ClockwiseRotation.By270Degrees;
                        break;
                    case ClockwiseRotation.By180Degrees:
                        device.AbsoluteClockwiseRotation = ClockwiseRotation.NoRotation;
                        break;
                    case ClockwiseRotation.By270Degrees:
                        device.AbsoluteClockwiseRotation = ClockwiseRotation.By90Degrees;
                        break;
                }
                return Success();
            });
        }

        /// <summary>
        /// Sets an absolute rotation by mapping the API enum onto the SDK enum case by case; a
        /// value outside the four cases leaves the device rotation as it was.
        /// </summary>
        public BaseResult_v1 RotateBy_v1(string methodName, RotateByParameter_v1 parameter)
        {
            RotateByParameter_v1 decodedParameters = parameter;
            return RunInvoked(methodName, decodedParameters, () =>
            {
                EnsureIsLocked();
                var device = SignatureDeviceManager.GetOrCreateDevice(decodedParameters.Device);
                switch (decodedParameters.AbsoluteClockwiseRotation)
                {
                    case ClockwiseRotation_v1.NoRotation:
                        device.AbsoluteClockwiseRotation = ClockwiseRotation.NoRotation;
                        break;
                    case ClockwiseRotation_v1.By90Degrees:
                        device.AbsoluteClockwiseRotation = ClockwiseRotation.By90Degrees;
                        break;
                    case ClockwiseRotation_v1.By180Degrees:
                        device.AbsoluteClockwiseRotation = ClockwiseRotation.By180Degrees;
                        break;
                    case ClockwiseRotation_v1.By270Degrees:
                        device.AbsoluteClockwiseRotation = ClockwiseRotation.By270Degrees;
                        break;
                }
                return Success();
            });
        }

        /// <summary>
        /// Collects device capabilities in one result: the raw device information XML, expected
        /// image sizes, which features apply to this device type, its physical size and, for screen
        /// devices outside legacy mode, the display to put the sign form on.
        /// </summary>
        public DeviceInfoResult_v1 GetDeviceInfo_v1(string methodName, DeviceAccessTokenParameter_v1 parameter)
        {
            DeviceAccessTokenParameter_v1 decodedParameters = parameter;
            string methodId = methodName;
            return RunInvoked(methodId, decodedParameters, () =>
            {
                EnsureIsLocked();
                DeviceControl instP;
                var result = new DeviceInfoResult_v1 { DetectedDevice = decodedParameters.Device };

                // try to reconnect to opened signature device
                instP = SignatureDeviceManager.GetOrCreateDevice(decodedParameters.Device);
                LogInfo(methodId + "(1/2): uniqueDeviceTypeIdentifier == '" + instP.UniqueDeviceTypeIdentifier + "'; '" + instP.FriendlyName + "'; '" + instP.MonitorFriendlyName + "', Requesting device information from device...");

                // Try to get device Information
                DeviceInformation devInfo;
                try
                {
                    devInfo = instP.PerformGetDeviceInformation();
                }
                catch (AccessoryException ex)
                {
                    throw new CodedException("UnableToReconnectAnymore", "Unable to reconnect to device while trying to get device information anymore.", ex);
                }
                // take result
                result.UniqueDeviceTypeIdentifier = instP.UniqueDeviceTypeIdentifier;
                result.RawDeviceInfoXml = devInfo.ToXmlDocument().OuterXml;
                result.ExpectedImageSizeInPixels = new Size_v1 { Width = instP.ExpectedImageSize.Width, Height = instP.ExpectedImageSize.Height };
                result.AnyScreenForSignFormSupported = instP.IsAnyScreenDevice();
                // Any sig-field ratio is reported for screen devices and for
                // StepOverSignPadDeviceControl devices only.
                result.AnySigFieldRatioSupported = instP.IsScreenDevice || instP.IsTypeOf(out StepOverSignPadDeviceControl _);
                // Display on device needs a positive expected image size and excludes three device
                // kinds even when they report one: StepOverSignPadDeviceControl,
                // CentermA10DeviceControl and IDeviceImplementationAndroidUsbExtension.
                result.DisplayOnDeviceSupported = result.ExpectedImageSizeInPixels.Width > 0 && result.ExpectedImageSizeInPixels.Height > 0 
                    && !instP.IsTypeOf(out StepOverSignPadDeviceControl _) && !instP.IsTypeOf(out CentermA10DeviceControl _) && !instP.IsTypeOf(out IDeviceImplementationAndroidUsbExtension _);
                Size stepOverSize = Size.Empty;
                // Both flags start false; the branches below exclude each other, so at most one is
                // set, and a device matching neither reports a doc view size of 0 x 0.
                result.DocViewWithConfirmationSupported = result.DocViewSupported = false;
                // StepOverSignPadDeviceControl devices report their dedicated doc view image size;
                // other doc-view-with-confirmation devices reuse their general expected image
                // size.
                if (instP.IsTypeOf(out StepOverSignPadDeviceControl stepOverDevice))
                {
                    stepOverSize = stepOverDevice.StepOverDocViewImageSize;
                    result.DocViewSupported = true;
                }
                else if (instP.IsDocViewWithConfirmationDevice())
                {
                    stepOverSize = instP.ExpectedImageSize;
                    result.DocViewWithConfirmationSupported = true;
                }
                result.ExpectedDocViewImageSizeInPixels = new Size_v1 { Width = stepOverSize.Width, Height = stepOverSize.Height };
                #region physical size
                var physicalSizeInPoints = Size.Empty;
                // Screen devices report 0 x 0 here; only other devices take the size from the
                // device information.
                if (!instP.IsScreenDevice)
                    physicalSizeInPoints = devInfo.PhysicalSizeInMetricUnit;
                result.DevicePhysicalSizeInPoints = new Size_v1 { Width = physicalSizeInPoints.Width, Height = physicalSizeInPoints.Height };
                #endregion
                #region Sign screen
                // The sign screen lookup runs only for screen devices with legacy mode off;
                // otherwise SignScreen stays unset.
                if (instP.IsScreenDevice && !AppSettings.IsLegacyModeEnabled())
                {
                    var displayInformation = DisplayInfos.GetScreenDisplayInformation();
                    LogInfo(methodId + ": " + Environment.NewLine + displayInformation.ToLogString());
                    // An empty or whitespace configured value starts an automatic search; any
                    // other value is parsed as an explicit screen index.
                    var displayIdentifier = AppSettings.GetStringValue();
                    DisplayInfo sign = null;
                    if (string.IsNullOrWhiteSpace(displayIdentifier))
                    {
                        // find special screen device
                        sign = displayInformation.FirstOrDefault(di => instP.IsDisplayInfoForScreenDevice(di));
                        if (sign != null)
                        {
                            LogInfo(methodId + "(2/4): Found special display to be used as sign screen device (See log file for DeviceSignatureOnDisplay* for detailed information about selected display)");
                        }
                        else
                        {
                            // When no display is recognised directly, two device families fall
                            // back to a search by screen diagonal; other devices keep sign as
                            // null.
                            if (instP.IsOviliumSignScreenDevice())
                            {
                                LogInfo(methodId + "(2/4): Failed to find a special display to be used as sign screen device, now searching display with specific diagonal (9.0'')");
                                sign = displayInformation.GetOviliumSignScreenDevice();
                            }
                            else if (instP.IsStepOverSignScreenDevice())
                            {
                                LogInfo(methodId + "(2/4): Failed to find a special display to be used as sign screen device, now searching display with specific diagonal (8.1'')");
                                sign = displayInformation.GetStepOverSignScreenDevice();
                            }
                        }
                    }
                    else
                    {
                        LogInfo(methodId + "(2/4): Configuration value use '" + displayIdentifier + "'.");
                        // A value that cannot be parsed is only logged; sign stays null and the
                        // call still succeeds without SignScreen.
                        try
                        {
                            sign = DisplayInfo.ParseScreenIndex(displayIdentifier);
                        }
                        catch(Exception ex)
                        {
                            LogError(methodId + "(2/4): Unable to parse value of display identifier NOK", ex);
                        }
                    }

                    if (sign != null)
                    {
                        LogInfo(methodId + "(3/4): Taking display information into sign form configuration information: " + sign.Name);

                        // let the sign form go to sign display screen
                        result.SignScreen = DisplayInfos.ToScreen(sign);
                    }
                    else
                    {
                        LogInfo(methodId + "(3/4): Nothing selected as display to get sign screen device info from.");
                    }
                }
                #endregion
                return Success(result);
            });
        }

        /// <summary>
        /// Lays out and shows the sign form for a device on the local screen. Unlike its neighbours
        /// it uses Run, runs the form setup through ExecuteCodeInvoked, and shows the dialog from a
        /// separate thread only if the form is not yet visible.
        /// </summary>
        public BaseResult_v1 ShowSignForm_v1(string methodName, ShowSignFormParameter_v1 parameter)
        {
            ShowSignFormParameter_v1 decodedParameters = parameter;
            var methodId = methodName;
            return Run(methodId, decodedParameters, () =>
            {
                // Legacy mode returns success before the lock check and without touching any form;
                // HideSignForm_v1 and MoveSignForm_v1 do the same.
                if (AppSettings.IsLegacyModeEnabled())
                {
                    return Success();
                }

                // Set inside the invoked setup and read after it; true means the form is already
                // visible, so no dialog thread is started.
                bool visibleChanged = false;
                ExecuteCodeInvoked(new Action(() =>
                {
                    EnsureIsLocked();

                    // Negative border widths are clamped to 0 and written back into the parameter,
                    // so every later use in this call sees the clamped value.
                    decodedParameters.BorderWidth = Math.Max(0, decodedParameters.BorderWidth);

                    // The form size is the image plus both bars plus the border on each side.
                    // Example: a 400 x 200 image, border 5, bottom bar 30 and top bar 0 give 410 x
                    // 240.
                    var formBounds = new Rectangle_v1
                    {
                        LocationFromUpperLeft = decodedParameters.FormLocationInPixels,
                        Size = new Size_v1
                        {
                            Width = decodedParameters.Image.SizeInPixels.Width + 2 * decodedParameters.BorderWidth,
                            Height = decodedParameters.Image.SizeInPixels.Height + SignatureBarForm.GetBarHeight(decodedParameters.BottomBar) + SignatureBarForm.GetBarHeight(decodedParameters.TopBar) + 2 * decodedParameters.BorderWidth
                        }
                    };

                    // Layout is suspended for the whole setup and resumed in the finally below,
                    // even when setup throws.
                    SignatureDeviceManager.GetMainForm().SuspendLayout();
                    try
                    {
                        DeviceControl device = SignatureDeviceManager.GetOrCreateDevice(decodedParameters.Device);
                        SignatureDeviceManager.ClearDeviceDisplay(device);

                        device.RealtimeSignatureRenderer.PenColor = ImageHelper.ParseColor(decodedParameters.PenColor);
                        // Pen width is clamped to the range 1 to 5; for example 0 becomes 1 and 8
                        // becomes 5.
                        device.RealtimeSignatureRenderer.LineWidth = Math.Max(1, Math.Min(5, decodedParameters.PenWidth));

                        // Without both shadow bounds and a shadow color the shadow window is
                        // hidden; with both it is shown at those bounds in that color.
                        if (decodedParameters.ShadowBoundsInPixels == null || string.IsNullOrWhiteSpace(decodedParameters.ShadowColor))
                        {
                            Program.GetMainForm().HideWindow();
                        }
                        else
                        {
                            Program.GetMainForm().ShowAt(decodedParameters.ShadowBoundsInPixels.ToRectangle(), ImageHelper.ParseColor(decodedParameters.ShadowColor));
                        }

                        try
                        {
                            Rectangle crop;
                            var bitmap = decodedParameters.Image.ComposeSignedImage(out crop);
                            // A second image is rendered from the crop rectangle of the composed
                            // image on a transparent background; both images and the crop go to
                            // the form together.
                            var imageNoCroppingTransparency = ImageHelper.RenderBitmap(crop.Size, Color.Transparent, bitmap, crop, false);
                            SignatureDeviceManager.GetMainForm().ShowForDevice(
                                formBounds.ToRectangle(),
                                ImageHelper.ParseColor(decodedParameters.BackColor),
                                decodedParameters.BorderWidth,
                                ImageHelper.ParseColor(decodedParameters.BorderColor),
                                bitmap,
                                device,
                                crop,
                                imageNoCroppingTransparency,
                                decodedParameters.TopBar,
                                decodedParameters.BottomBar
                            );
                        }
                        catch
                        {
                            // If composing or showing fails, the shadow window is hidden again
                            // before the exception propagates, so no shadow stays on screen
                            // without a sign form.
                            Program.GetMainForm().HideWindow();
                            throw;
                        }

                    }
                    finally
                    {
                        SignatureDeviceManager.GetMainForm().ResumeLayout(true);
                    }

                    visibleChanged = SignatureDeviceManager.GetMainForm().Visible;
                }), methodId + "(1/2): Showing sign form on screen device ...", InvocationFlags.Automatic);

                if (visibleChanged)
                {
                    return Success();
                }

                // show sign form
                var showSignFormDeviceThread = new Thread(new ThreadStart(delegate
                {
                    // ShowDialog is called through Invoke on the main form. Invoke waits until the
                    // delegate finishes and ShowDialog returns only when the dialog closes, so
                    // that wait happens on this extra thread instead of blocking the hub call.
                    // Exceptions at either level are only logged.
                    try
                    {
                        Program.GetMainForm().Invoke(new MethodInvoker(delegate
                        {
                            try
                            {
                                SignatureDeviceManager.GetMainForm().ShowDialog(Program.GetMainForm());
                            }
                            catch (Exception exInt)
                            {
                                Log.Error(methodId + "(2/3): Threaded ShowDialog ended with exception. (ShowWindow call)", exInt);
                            }
                        }));
                    }
                    catch (Exception ex)
                    {
                        Log.Error(methodId + "(2/3): Threaded ShowDialog ended with exception. (Show window thread)", ex);
                    }
                }));

                showSignFormDeviceThread.Start();
                DateTime startingUntilFormIsShown = DateTime.Now; // wait at max 15 seconds before starting continuing
                // Polls every 100 ms for up to 15 seconds until the form is visible; success is
                // returned even if the time runs out first.
                while ((DateTime.Now.Subtract(startingUntilFormIsShown)).TotalSeconds <= 15)
                {
                    Thread.Sleep(100);
                    if (SignatureDeviceManager.GetMainForm().Visible)
                        break;
                }

                return Success();
            });
        }

        /// <summary>
        /// Hides the sign form and the shadow window together, whichever of them was shown.
        /// </summary>
        public BaseResult_v1 HideSignForm_v1(string methodName, AccessTokenParameter_v1 parameter)
        {
            return RunInvoked(methodName, parameter, () =>
            {
                if (AppSettings.IsLegacyModeEnabled())
                {
                    return Success();
                }

                EnsureIsLocked();

                SignatureDeviceManager.GetMainForm().Visible = false;
                Program.GetMainForm().HideWindow();
                return Success();
            });
        }

        /// <summary>
        /// Moves the shadow form and the sign form by relative offsets, each only if its change is
        /// given. Example: a form at (100, 50) with a change of (10, -5) moves to (110, 45).
        /// </summary>
        public BaseResult_v1 MoveSignForm_v1(string methodName, MoveSignFormParameter_v1 parameter)
        {
            MoveSignFormParameter_v1 decodedParameters = parameter;
            return RunInvoked(methodName, decodedParameters, () =>
            {
                if (AppSettings.IsLegacyModeEnabled())
                {
                    return Success();
                }

                EnsureIsLocked();

                // The shadow form is moved only while not disposed, the sign form only while
                // visible; each move is independent of the other.
                if (decodedParameters.ShadowFormLoationChange != null && !Program.GetMainForm().IsDisposed)
                {
                    Point changeLocation = decodedParameters.ShadowFormLoationChange.ToPoint();
                    Program.GetMainForm().Location = new Point(Program.GetMainForm().Location.X + changeLocation.X, Program.GetMainForm().Location.Y + changeLocation.Y);
                }

                if (decodedParameters.SignFormLocationChange != null && SignatureDeviceManager.GetMainForm().Visible)
                {
                    Point changeLocation = decodedParameters.SignFormLocationChange.ToPoint();
                    SignatureDeviceManager.GetMainForm().Location = new Point(SignatureDeviceManager.GetMainForm().Location.X + changeLocation.X, SignatureDeviceManager.GetMainForm().Location.Y + changeLocation.Y);
                }

                return Success();
            });
        }

        /// <summary>
        /// Both versions share one generic implementation; the _v2 members are reached there
        /// through a cast.
        /// </summary>
        public BaseResult_v1 StartDocView_v1(string methodName, StartDocViewParameter_v1 parameter)
        {
            return StartDocView(methodName, parameter);
        }

        public BaseResult_v1 StartDocView_v2(string methodName, StartDocViewParameter_v2 parameter)
        {
            return StartDocView(methodName, parameter);
        }

        /// <summary>
        /// Renders the page image on white, optionally draws extra v2 elements onto it, and sends
        /// it as one page to a StepOverSignPadDeviceControl device with page number, page count and
        /// zoom flags.
        /// </summary>
        public BaseResult_v1 StartDocView<TStartDocViewParameter>(string methodName, TStartDocViewParameter parameter)
            where TStartDocViewParameter : StartDocViewParameter_v1
        {
            TStartDocViewParameter decodedParameters = parameter;
            return RunInvoked(methodName, parameter, () =>
            {
                EnsureIsLocked();

                using (var image = decodedParameters.Image.RenderBitmap(Color.White))
                {
                    var paramV2 = decodedParameters as StartDocViewParameter_v2;
                    // For a v1 parameter the cast yields null and no elements are drawn; for v2,
                    // null entries are filtered out before drawing.
                    IEnumerable<PositionedElement_v1> elements = paramV2?.Elements?.Where(element => element != null);
                    if (elements != null)
                    {
                        // add more visual elements to the stepover signature capture image
                        using (var gr = Graphics.FromImage(image))
                        {
                            IEnumerable<ClickableArea> clickArea; // not of interest for us (yet)
                            // The call draws the elements onto the page image through the Graphics
                            // object; the clickable areas it also collects are discarded.
                            ClickableAreaExtensions.CollectClickableAreas(gr, elements, out clickArea, null, null, null, null, null);
                        }
                    }

                    var device = SignatureDeviceManager.GetOrCreateDevice(decodedParameters.Device);
                    if (device.IsTypeOf(out StepOverSignPadDeviceControl stepOverDevice))
                    {
                        stepOverDevice.StepOverViewDocPage(image, decodedParameters.Page, decodedParameters.NrOfPages, decodedParameters.ShowZoomIn, decodedParameters.ShowZoomOut, true, false);
                    }
                    else
                    {
                        // Every other device type is rejected with UnableToConnectAnymore, even
                        // though the device itself was resolved.
                        throw new CodedException("UnableToConnectAnymore", "Unable to reconnect to device after calling 'StartDocView' anymore.");
                    }
                }

                return Success();
            });
        }

        /// <summary>
        /// As with StartDocView, both versions share the generic method; v2 adds reference text,
        /// extra elements and a scroll position.
        /// </summary>
        public BaseResult_v1 StartDocViewWithConfirmation_v1(string methodName, StartDocViewWithConfirmationParameter_v1 parameter)
        {
            return StartDocViewWithConfirmation(methodName, parameter);
        }

        public BaseResult_v1 StartDocViewWithConfirmation_v2(string methodName, StartDocViewWithConfirmationParameter_v2 parameter)
        {
            return StartDocViewWithConfirmation(methodName, parameter);
        }

        /// <summary>
        /// Builds the page image on white and the overlay on a transparent background, creates four
        /// clickable areas from the button definitions, and passes everything to
        /// SignatureDeviceManager.UpdateDocumentView; all bitmaps and areas are disposed when the
        /// using blocks end.
        /// </summary>
        private BaseResult_v1 StartDocViewWithConfirmation<TStartDocViewWithConfirmationParameter>(string methodName, TStartDocViewWithConfirmationParameter parameter)
            where TStartDocViewWithConfirmationParameter : StartDocViewWithConfirmationParameter_v1
        {
            TStartDocViewWithConfirmationParameter decodedParameters = parameter;
            return RunInvoked(methodName, parameter, () =>
            {
                EnsureIsLocked();
                using (var image = decodedParameters.Image.RenderBitmap(Color.White))
                {
                    using (var overlayImage = decodedParameters.OverlayImage.RenderBitmap(Color.Transparent))
                    {
                        using (var prevButton = decodedParameters.UpButton.CreateClickableArea())
                        using (var nextButton = decodedParameters.DownButton.CreateClickableArea())
                        using (var upButton = decodedParameters.PrevButton.CreateClickableArea())
                        using (var downButton = decodedParameters.NextButton.CreateClickableArea())
                        {
                            var device = SignatureDeviceManager.GetOrCreateDevice(decodedParameters.Device);
                            // Only devices reporting doc-view-with-confirmation support accept the
                            // update; any other device gets UnableToConnectAnymore.
                            if (device.IsDocViewWithConfirmationDevice())
                            {
                                // For a v1 parameter paramV2 is null, so the three v2-only
                                // arguments are passed as null.
                                var paramV2 = decodedParameters as StartDocViewWithConfirmationParameter_v2;
                                SignatureDeviceManager.UpdateDocumentView(
                                    decodedParameters.Page,
                                    decodedParameters.NrOfPages,
                                    device,
                                    image,
                                    overlayImage,
                                    prevButton,
                                    nextButton,
                                    upButton,
                                    downButton,
                                    decodedParameters.ScrollBar,
                                    decodedParameters.PageText,
                                    paramV2?.DocRefText,
                                    paramV2?.Elements,
                                    paramV2?.ScrollPositionTop);
                            }
                            else
                            {
                                throw new CodedException("UnableToConnectAnymore", "Unable to reconnect to device after calling 'StartDocView' anymore.");
                            }
                        }
                    }
                }
                return Success();
            });
        }

        /// <summary>
        /// Shows or hides the doc view monitor on a supporting device: showing moves the cursor to
        /// the given location, hiding clears the device display.
        /// </summary>
        public BaseResult_v1 SetShowDocViewWithConfirmationMonitor_v1(String methodName, SetShowDocViewWithConfirmationMonitorParameter_v1 parameter)
        {
            return RunInvoked(methodName, () =>
            {
                EnsureIsLocked();
                DeviceControl device = SignatureDeviceManager.GetOrCreateDevice(parameter.Device);
                if (device.IsDocViewWithConfirmationDevice())
                {
                    if (parameter.ShowDocViewMonitor)
                    {
                        // A missing location moves the cursor to Point.Empty, which is (0, 0).
                        SignatureDeviceManager.MoveCursor(device, parameter.Location?.ToPoint() ?? Point.Empty);
                    }
                    else
                    {
                        SignatureDeviceManager.ClearDeviceDisplay(device);
                    }
                }
                else
                {
                    // Devices without doc-view-with-confirmation support are rejected before
                    // anything is sent to them.
                    throw new CodedException("UnableToConnectAnymore", "This operation is only supported on specific devices (only SigStateOne for now)");
                }
                return Success();
            });
        }
        #endregion
    }
}
