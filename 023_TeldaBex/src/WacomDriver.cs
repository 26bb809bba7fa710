/*
 * Wraps a single signature pad kept in static fields. Connect detects HID devices, takes the first
 * one whose type identifier has the expected prefix, creates the device implementation and
 * attaches handlers that maintain inOperation and abortThread.
 * NoTimeoutsWithClickableAreasAndBackgroundImage starts a signing session with three touch buttons
 * and blocks, polling flags, until the user accepts, cancels or a communication error occurs. The
 * captured signatures can then be read as XML or rendered to a bitmap. Most members dereference
 * wacomSignPad directly and so need a successful Connect first, while SetLicense governs the SDK
 * license separately.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Events;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Utilities.Enumerations;
using Image = System.Drawing.Image;

namespace TeldaBex
{
    static class WacomDriver
    {
        private static WacomSignPadDeviceImplementation wacomSignPad = null;
        /// <summary>
        /// True from the connection-open event until the close event or a communication error.
        /// IsConnected reads it to avoid querying the device in mid-operation.
        /// </summary>
        private static bool inOperation = false;
        /// <summary>
        /// These three flags are set by event handlers or PerformCancel and read by the signing
        /// poll loop. They are reset at the start of each session.
        /// </summary>
        private static bool abortThread = false;
        private static bool cancelled = false;
        private static bool accepted = false;
        /// <summary>
        /// lockObject guards only Connect, and licenceLock serializes SetLicense.
        /// </summary>
        private static readonly object lockObject = new System.Object();
        private static readonly object licenceLock = new System.Object();

        private static string ResourceDir => Path.Combine(DriverUtil.BaseDir, "Resources");

        public static bool Connected => wacomSignPad != null;

        public static bool Connect(bool showWelcome = true)
        {
            lock (lockObject)
            {
                // When a pad is already connected, detection is skipped but the welcome image is
                // still shown.
                if (wacomSignPad == null) // not already connected
                {
                    // find all pad devices
                    var detectedDevices = DeviceDetector.DetectWellKnownHidDevices();

                    // restrict to Wacom Pads
                    var device = detectedDevices.FirstOrDefault(x => x.WellKnownDevice.UniqueDeviceTypeIdentifier.StartsWith("Wacom"));
                    if (device != null)
                    {
                        // The enum name comes from removing the vendor prefix and "SignPad" from
                        // the identifier. For example, prefix+"Foo"+"SignPad" parses as "Foo". If
                        // parsing fails, no pad is set and Connect returns false.
                        if (Enum.TryParse(device.WellKnownDevice.UniqueDeviceTypeIdentifier.Replace("Wacom", "").Replace("SignPad", ""), out WacomSignPadDeviceType type))
                        {
                            wacomSignPad = new WacomSignPadDeviceImplementation(null, type) { ConnectionSettings = device.ConnectionSettings };
                            AttachToFailureEvents();
                            AttachToOtherEvents();
                        }
                        else
                        {
                            wacomSignPad = null;
                        }
                    }
                    else
                    {
                        wacomSignPad = null;
                    }
                }

                // The welcome image is shown on every successful call, including repeat calls.
                if (wacomSignPad != null && showWelcome)
                {
                    ShowWelcome();
                }

                return Connected;
            }
        }

        /// <summary>
        /// Unlike Connected, which only checks the field, this sends a real device query unless an
        /// operation is in progress.
        /// </summary>
        public static bool IsConnected()
        {
            if (wacomSignPad != null)
            {
                if (inOperation) return true; // to avoid an exception when trying to perform a GetDeviceInformation request in the STU SDK while doing a signing operation
                try
                {
                    wacomSignPad.PerformGetDeviceInformation();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        public static void ClearSignatures()
        {
            wacomSignPad?.ClearCapturedSignatures();
        }

        public static void SetLicense(string url)
        {
            lock (licenceLock)
            {
                // A license is fetched only when the component is not already licensed, and a demo
                // license is never applied.
                if (!quateza.Sdk.SdkLicense.IsLicensed(quateza.Sdk.Licensing.Components.LicensedComponent.SdkBiometricSignature))
                {
                    // Turns a workstep-service URL into a license-service URL by replacing known
                    // suffixes. A URL that matches none of them is used unchanged.
                    url = url.Replace(":57003/WorkstepController.Process.asmx", ":51001/License/LicenseService.asmx");
                    url = url.Replace(":47003/WorkstepController.Process.asmx", ":41001/License/LicenseService.asmx");
                    url = url.Replace("/ssp/WorkstepController.Process.asmx", "/licence/License/LicenseService.asmx");

                    try
                    {
                        var license = quateza.Sdk.SdkLicense.RetrieveFromLicenseServer(quateza.Sdk.Licensing.Components.LicensedComponent.SdkBiometricSignature, url);
                        if (!license.IsDemoLicense)
                        {
                            quateza.Sdk.SdkLicense.SetLicense(quateza.Sdk.Licensing.Components.LicensedComponent.SdkBiometricSignature, license);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An error whose message contains "ERR0016" is swallowed and the SDK stays
                        // unlicensed. Every other error is rethrown.
                        if (ex.Message != null && ex.Message.Contains("ERR0016"))
                        {
                            // license not available or used up
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }
        }

        public static void SetRotation()
        {
            wacomSignPad.AbsoluteClockwiseRotation = ClockwiseRotation.By180Degrees;
        }

        public static void AttachToFailureEvents()
        {
            wacomSignPad.DeviceCommunicationError += (object sender, Exception exception) =>
            {
                // Wakes the signing poll loop, which then throws code 15.
                abortThread = true;
                inOperation = false;
                Console.WriteLine("FAILURE!");
            };
        }

        public static void AttachToOtherEvents()
        {
            wacomSignPad.BeforeConnectionClose +=     // event is fired before the connection to the pad is closed
                (object sender) => 
                {
                };

            wacomSignPad.AfterConnectionClose +=      // event is fired after the connection to the pad was closed
                (object sender) =>
                {
                    inOperation = false;
                };

            wacomSignPad.BeforeConnectionOpen +=      // event is fired before the connection to the pad is opened
                (object sender) =>
                {
                };

            wacomSignPad.AfterConnectionOpen +=       // event is fired after the connection to the pad was opened
                (object sender) =>
                {
                    inOperation = true;
                };
        }

        public static DeviceInformation GetDeviceInformation()
        {
            return wacomSignPad.PerformGetDeviceInformation();
        }

        public static void ShowWelcome()
        {
            var image = new System.Drawing.Bitmap(Path.Combine(ResourceDir, "idle.png"));
            wacomSignPad.PerformShowInformation(image);
        }

        public static void PerformCancel()
        {
            cancelled = true;
            // Setting cancelled first also ends a signing poll loop running on another thread.
            wacomSignPad.PerformCancel();
        }

        public static void NoTimeoutsWithClickableAreasAndBackgroundImage(IBinding binding = null)
        {
            try
            {
                abortThread = false;
                cancelled = false;
                accepted = false;

                var signingBackgroundImageStream = File.OpenRead(Path.Combine(ResourceDir, "signWithButtons.png"));
                var signingBackgroundImage = new System.Drawing.Bitmap(signingBackgroundImageStream);

                // The three buttons share one row starting at y 420, each 130 by 42. Accept covers
                // x 337–466, Retry starts at 492 and Cancel at 644.
                ClickableArea acceptArea = new ClickableArea()
                {
                    Name = "Accept",
                    NeedsSignatureData = true,
                    Area = new System.Drawing.Rectangle(337, 420, 130, 42)
                };

                // Accept needs signature data. It finishes signing, restores the idle image and
                // sets accepted, which ends the poll loop.
                acceptArea.AreaClicked
                 += (object e, ClickableArea g) =>
                 {
                     wacomSignPad.FinishSigning();
                     ShowWelcome();
                     accepted = true;
                 };

                ClickableArea cancelArea = new ClickableArea()
                {
                    Name = "Cancel",
                    NeedsSignatureData = false,
                    Area = new System.Drawing.Rectangle(644, 420, 130, 42)
                };

                cancelArea.AreaClicked
                 += (object e, ClickableArea g) =>
                 {
                     wacomSignPad.PerformCancel();
                     ShowWelcome();
                     cancelled = true;
                 };

                ClickableArea retryArea = new ClickableArea()
                {
                    Name = "Retry",
                    NeedsSignatureData = false,
                    Area = new System.Drawing.Rectangle(492, 420, 130, 42)
                };

                retryArea.AreaClicked
                 += (object e, ClickableArea g) =>
                 {
                     // Retry restarts signing with the same image and areas but leaves the flags
                     // alone, so the loop keeps waiting.
                     wacomSignPad.PerformStartSigning(signingBackgroundImage,
                         new ClickableArea[] { acceptArea, retryArea, cancelArea}, binding);
                 };
                 
                wacomSignPad.PerformStartSigning(signingBackgroundImage,
                    new ClickableArea[] { acceptArea, retryArea, cancelArea }, binding);
                while (!abortThread && !cancelled && !accepted) Thread.Sleep(50);
                if (abortThread)
                {
                    throw new TeldaBexException(15, "Pad signing error!");
                }
            }
            catch (WacomSTUxException ex)
            {
                // A failure to get a device handle becomes code 16, and every other SDK exception
                // is rethrown.
                if(ex.Message != null && ex.Message.StartsWith("Could not aquire a handle for path"))
                {
                    throw new TeldaBexException(16, "Device not connected!");
                }
                throw;
            }

        }

        public static string GetSignatureXml(int index)
        {
            // The index selects one of the signatures captured so far, serialized to an XML
            // string.
            return wacomSignPad.GetSignature(index).ToXmlDocument().OuterXml;
        }

        /// <summary>
        /// Dereferences the pad, so a connection is required.
        /// </summary>
        public static bool AnySignatures => wacomSignPad.GetCapturedSignaturesCount() > 0;

        public static System.Drawing.Bitmap GetSignatureImage(int index, System.Drawing.Size size)
        {
            // create a fresh image
            System.Drawing.Rectangle imageArea = wacomSignPad.GetMaximumRectangleInAreaWithCorrectAspectRatio(0, size);
            // Alpha 0 makes the background fully transparent.
            System.Drawing.Color transparent = System.Drawing.Color.FromArgb(0, System.Drawing.Color.White);
            // Draws only the strokes, in blue at width 2 with pressure ignored, inside the largest
            // area of the requested size that keeps the signature's aspect ratio.
            return wacomSignPad.RenderCapturedSignatureOnly(index, imageArea.Size, 2, PressureMode.None, RenderQuality.High, System.Drawing.Color.Blue, transparent);
        }

    }
}
