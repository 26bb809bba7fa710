using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.SignotecDevice.Native;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Devices.SignotecDevice
{
    /// <summary>
    /// Implementation for the Signotec Sigma, Omega and Delta pads, reached through the signotec pad library
    /// (<see cref="STPadLib"/>). The first connected pad of the given type is used.
    /// </summary>
    public class SignotecDeviceImplementation : DeviceImplementationEventDriven, IDeviceImplementationSignotecExtension
    {
        private readonly SignotecDeviceType _deviceType;
        private readonly bool _useSignotecEncryption;
        private int _deviceIndex = -1;

        public SignotecDeviceImplementation(SignotecDeviceType deviceType, DeviceControl deviceControl, bool useSignotecEncryption)
            : base(deviceControl, Size.Empty, false)
        {
            _deviceType = deviceType;
            _useSignotecEncryption = useSignotecEncryption;
        }

        private WellKnownDevice WellKnownDevice
        {
            get
            {
                if (_deviceType == SignotecDeviceType.Sigma)
                    return WellKnownDevices.SignotecSigma;
                return _deviceType == SignotecDeviceType.Omega ? WellKnownDevices.SignotecOmega : WellKnownDevices.SignotecDelta;
            }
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

        /// <summary>
        /// Returns true if the signotec pad library is loaded and a pad of the given type is connected.
        /// </summary>
        public static bool SignotecPadIsAvailable(SignotecDeviceType signotecDeviceType)
        {
            return STPadLib.Instance.IsNativeLibraryLoaded && FindDeviceIndex(signotecDeviceType) >= 0;
        }

        private static int FindDeviceIndex(SignotecDeviceType signotecDeviceType)
        {
            int count = STPadLib.Instance.DeviceGetCount();
            for (int index = 0; index < count; index++)
            {
                int type = 0;
                if (STPadLib.Instance.DeviceGetInfo(IntPtr.Zero, ref type, index) >= 0 && type == (int)signotecDeviceType)
                {
                    return index;
                }
            }

            return -1;
        }

        public void SignotecPadOpenConnection()
        {
            if (SignotecPadConnectionIsOpen())
            {
                return;
            }

            int deviceIndex = FindDeviceIndex(_deviceType);
            if (deviceIndex < 0)
            {
                throw new ApplicationException("No " + FriendlyName + " connected.");
            }

            CheckResult("DeviceOpen", STPadLib.Instance.DeviceOpen(deviceIndex));
            _deviceIndex = deviceIndex;

            if (_useSignotecEncryption)
            {
                SignotecUtils.CheckIsValidFirmwareForEncryptedUsage(_deviceType, GetDeviceVersion(deviceIndex));
            }
        }

        public void SignotecPadCloseConnection()
        {
            if (!SignotecPadConnectionIsOpen())
            {
                return;
            }

            STPadLib.Instance.DeviceClose(_deviceIndex);
            _deviceIndex = -1;
        }

        public bool SignotecPadConnectionIsOpen()
        {
            return _deviceIndex >= 0;
        }

        private static string GetDeviceVersion(int deviceIndex)
        {
            IntPtr buffer = Marshal.AllocHGlobal(64);
            try
            {
                CheckResult("DeviceGetVersion", STPadLib.Instance.DeviceGetVersion(buffer, deviceIndex));
                return Marshal.PtrToStringUni(buffer);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        private static void CheckResult(string caller, int resultCode)
        {
            // The pad library reports errors as negative values.
            if (resultCode < 0)
            {
                throw new ApplicationException(caller + ": " + resultCode);
            }
        }

        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            SignotecPadOpenConnection();

            deviceInformation.General.Name = FriendlyName;
            deviceInformation.SignatureArea.Location = new Point(0, 0);
            deviceInformation.SignatureArea.Size = new Size(STPadLib.Instance.DisplayGetWidth(), STPadLib.Instance.DisplayGetHeight());
        }

        protected override void DoConnectionCloseDevice()
        {
            SignotecPadCloseConnection();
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

        protected override void DoPerformCancel()
        {
            STPadLib.Instance.SignatureCancel();
        }

        protected override void DoPerformStopSigning()
        {
            STPadLib.Instance.SignatureStop();
        }

        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
        {
            CheckResult("SensorAddHotSpot", STPadLib.Instance.SensorAddHotSpot(clickableArea.Area.Left, clickableArea.Area.Top, clickableArea.Area.Width, clickableArea.Area.Height));
            return clickableArea.Area;
        }

        protected override void DoPerformReset()
        {
            STPadLib.Instance.SensorClearHotSpots();
            STPadLib.Instance.DisplayErase();
        }

        protected override void DoPerformShowInformation(Image informationImage)
        {
            STPadLib.Instance.DisplayErase();
        }

        protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            CheckResult("SignatureStart", STPadLib.Instance.SignatureStart());
        }

        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation)
        {
        }
    }
}
