using System;
using System.Collections.Generic;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice
{
    /// <summary>
    /// Implementation for the Scriptel signature pads, reached over HID. The pad is looked up by
    /// <see cref="DeviceDetector.DetectScriptelHidDevice"/> when the connection is opened.
    /// </summary>
    public class ScriptelDeviceImplementation : DeviceImplementationThreadDriven, IDeviceImplementationScriptelExtension
    {
        private readonly ScriptelDeviceType _deviceType;
        private readonly HidConnection _connection = new HidConnection();
        private bool _connectionIsOpen;

        public ScriptelDeviceImplementation(DeviceControl deviceControl, ScriptelDeviceType deviceType)
            : base(deviceControl, Size.Empty, false, 1, 10)
        {
            _deviceType = deviceType;
        }

        private WellKnownDevice WellKnownDevice
        {
            get { return _deviceType == ScriptelDeviceType.St1550 ? WellKnownDevices.ScriptelSt1550 : WellKnownDevices.ScriptelSt1475; }
        }

        public override string UniqueDeviceTypeIdentifier
        {
            get { return WellKnownDevice.UniqueDeviceTypeIdentifier; }
        }

        public override bool IsScreenDevice
        {
            get { return false; }
        }

        public override string FriendlyName
        {
            get { return WellKnownDevice.FriendlyName; }
        }

        public void ScriptelPadOpenConnection()
        {
            if (_connectionIsOpen)
            {
                return;
            }

            DetectedDevice[] detectedDevices = DeviceDetector.DetectScriptelHidDevice(_deviceType);
            if (detectedDevices.Length == 0)
            {
                throw new ApplicationException("No " + FriendlyName + " connected.");
            }

            _connection.Open(detectedDevices[0].ConnectionSettings);
            _connectionIsOpen = true;
        }

        public void ScriptelPadCloseConnection()
        {
            if (!_connectionIsOpen)
            {
                return;
            }

            _connection.Close();
            _connectionIsOpen = false;
        }

        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            ScriptelPadOpenConnection();
            deviceInformation.General.Name = FriendlyName;
        }

        protected override void DoConnectionCloseDevice()
        {
            ScriptelPadCloseConnection();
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
            // The layout of the Scriptel pen reports is not part of these sources, so no packets are decoded.
            return new List<RawSignaturePacket>();
        }

        protected override void DoPerformStartSigningInitializeDeviceBeforeThreadStart(Image signingBackgroundImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            _connection.FlushQueue();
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
        }

        protected override void DoPerformShowInformation(Image informationImage)
        {
        }
    }
}
