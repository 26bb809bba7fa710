using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using quateza.Sdk.Biometric.Signature.Devices.TestDevice;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice
{
    /// <summary>
    /// Stand-in for the Wacom STU signature pads (a device, which can't be had here): the SDK's test
    /// device signs on the pad once it is detected (its connection settings set). Signing replays the
    /// stored test signature and then taps the clickable area that needs signature data (the confirm
    /// button); clickable areas are taken as device coordinates, images for the 800x480 screen are
    /// accepted and shown nowhere.
    /// </summary>
    public class WacomSignPadDeviceImplementation : TestDeviceImplementation, IDeviceImplementationWacomSignPadExtension
    {
        private readonly WacomSignPadDeviceType _deviceType;
        private uint _uid;

        public WacomSignPadDeviceImplementation(DeviceControl deviceControl, WacomSignPadDeviceType deviceType)
            : base(deviceControl)
        {
            _deviceType = deviceType;
            ExpectedImageSize = new Size(800, 480);
        }

        public override string UniqueDeviceTypeIdentifier
        {
            get { return "Wacom" + _deviceType + "SignPad"; }
        }

        public override string FriendlyName
        {
            get { return "Wacom " + _deviceType; }
        }

        /// <summary>
        /// Without a device control (TeldaBex drives the implementation itself) the captured signature
        /// data is kept.
        /// </summary>
        public override bool CapturesBiometricData
        {
            get { return DeviceControl?.CapturesBiometricData ?? true; }
        }

        public uint ReadUid()
        {
            return _uid;
        }

        public void WriteUid(uint uid)
        {
            _uid = uid;
        }

        public void ClearScreenPartial(Rectangle bounds)
        {
        }

        public void ShowImagePartial(Image image, Point location)
        {
        }

        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            // the connection settings name the detected pad to open
            if (ConnectionSettings == null)
            {
                throw new WacomSTUxException("No " + FriendlyName + " connected.");
            }
            base.DoConnectionOpen(ref deviceInformation);
            deviceInformation.General.Name = FriendlyName;
        }

        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
        {
            return clickableArea.Area;
        }

        protected override void DoPerformShowInformation(Image informationImage)
        {
        }

        protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            new Thread(SignAndConfirm).Start();
        }

        private void SignAndConfirm()
        {
            // As the test device: the stored signature comes in one batch shortly after the start.
            Thread.Sleep(250);
            SignatureDataContainer signature = SignatureDataContainer.FromXmlDocument(SdkResources.GetXml("_testSignature.xml"));
            ClickableArea areaClicked;
            AddSignaturePacketsEventDriven(new List<SignaturePacket>(signature.SignaturePackets).ConvertAll(delegate(SignaturePacket signaturePacket)
                {
                    return new RawSignaturePacket { X = signaturePacket.X, Y = signature.DeviceInformation.SignatureArea.Size.Height - signaturePacket.Y, Pressure = signaturePacket.Pressure, TimerTime = (long)signaturePacket.Time };
                }).ToArray(),
            out areaClicked);

            // The pen is lifted above the confirm area and pressed on it: a click.
            ClickableArea confirmArea = ClickableAreas.Find(area => area.NeedsSignatureData);
            if (confirmArea == null)
            {
                return;
            }
            Point center = new Point(confirmArea.MappedArea.X + confirmArea.MappedArea.Width / 2, confirmArea.MappedArea.Y + confirmArea.MappedArea.Height / 2);
            if (AddSignaturePacketsEventDriven(new[] { new RawSignaturePacket { X = center.X, Y = center.Y }, new RawSignaturePacket { X = center.X, Y = center.Y, Pressure = 1 } }, out areaClicked))
            {
                try
                {
                    areaClicked.OnClickedEvent();
                }
                catch (Exception ex)
                {
                    // as the thread driven devices do: a failing handler must not end the process
                    SdkLogging.Log(String.Format("An error occurred executing the OnClickedEvent of a DeviceArea (Type: {0}): {1}", GetType().FullName, ex), null);
                }
            }
        }
    }
}
