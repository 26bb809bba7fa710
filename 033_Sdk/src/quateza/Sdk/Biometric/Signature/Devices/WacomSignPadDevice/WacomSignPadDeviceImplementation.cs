using System;
using System.Collections.Generic;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice
{
    /// <summary>
    /// Implementation for the Wacom STU signature pads, reached through <see cref="StuDeviceConnection"/>.
    /// The pad is looked up by <see cref="DeviceDetector.DetectWacomSignPadHidDevice"/> when the connection is opened.
    /// </summary>
    public class WacomSignPadDeviceImplementation : DeviceImplementationThreadDriven, IDeviceImplementationWacomSignPadExtension
    {
        private readonly WacomSignPadDeviceType _deviceType;
        private readonly StuDeviceConnection _connection;

        public WacomSignPadDeviceImplementation(DeviceControl deviceControl, WacomSignPadDeviceType deviceType)
            : base(deviceControl, Size.Empty, false, 1, 10)
        {
            _deviceType = deviceType;
            _connection = new StuDeviceConnection(deviceType);
        }

        public override string UniqueDeviceTypeIdentifier
        {
            get { return _connection.GetUniqueDeviceTypeIdentifier(); }
        }

        public override bool IsScreenDevice
        {
            get { return false; }
        }

        public override string FriendlyName
        {
            get { return _connection.GetFriendlyName(); }
        }

        public uint ReadUid()
        {
            return _connection.ReadUInt32();
        }

        public void WriteUid(uint uid)
        {
            _connection.WriteUInt32(uid);
        }

        public void ClearScreenPartial(Rectangle bounds)
        {
            // The STU report that clears a part of the screen is not part of these sources.
            throw new NotSupportedException("Clearing a part of the screen is not supported by " + FriendlyName + ".");
        }

        public void ShowImagePartial(Image image, Point location)
        {
            // The STU report that writes a part of the screen is not part of these sources.
            throw new NotSupportedException("Showing an image on a part of the screen is not supported by " + FriendlyName + ".");
        }

        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            DetectedDevice[] detectedDevices = DeviceDetector.DetectWacomSignPadHidDevice(_deviceType);
            if (detectedDevices.Length == 0)
            {
                throw new WacomSTUxException("No " + FriendlyName + " connected.");
            }

            _connection.OpenConnection(detectedDevices[0].ConnectionSettings);
            _connection.StartSession();

            deviceInformation.General.Name = FriendlyName;
        }

        protected override void DoConnectionCloseDevice()
        {
            _connection.EndSession();
            _connection.Close();
        }

        protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
        {
            return new SignatureDataContainer
            {
                DeviceInformation = deviceInformation,
                SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, false),
                Binding = binding
            };
        }

        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
        {
            return clickableArea.Area;
        }

        protected override ICollection<RawSignaturePacket> GetSignaturePacketsFromDevice()
        {
            // The layout of the STU pen reports is not part of these sources, so no packets are decoded.
            return new List<RawSignaturePacket>();
        }

        protected override void DoPerformStartSigningInitializeDeviceBeforeThreadStart(Image signingBackgroundImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            _connection.ClearPendingStatus();
        }

        protected override void DoPerformStartSigningInitializeDeviceAfterThreadStart(Image signingBackgroundImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
        }

        protected override void DoInitializeDeviceInThreadStart()
        {
        }

        protected override void DoPerformStartWaitingForConfirmationDevice(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds)
        {
        }

        protected override void DoPerformCancelDevice()
        {
            _connection.ClearPendingStatus();
        }

        protected override void DoPerformStopSigningDevice()
        {
        }

        protected override bool CanRaiseSigFinish()
        {
            return true;
        }

        protected override void DoPerformReset()
        {
            _connection.ClearPendingStatus();
        }

        protected override void DoPerformShowInformation(Image informationImage)
        {
        }
    }
}
