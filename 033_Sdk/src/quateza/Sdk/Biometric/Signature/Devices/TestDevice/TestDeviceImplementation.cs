/*
 * Simulated signature device that replays a recorded signature loaded from an embedded XML
 * resource. The constructor loads the recording and flips each packet's Y within the signature
 * area height. DoConnectionOpen copies the recording's device characteristics into the live
 * DeviceInformation. Starting signing launches a thread that, after a short delay, hands all
 * recorded packets to the event-driven base class in one batch and refreshes the device control.
 * Clickable-area mapping, information display and confirmation throw NotSupportedException.
 */
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities;

namespace quateza.Sdk.Biometric.Signature.Devices.TestDevice
{
    public class TestDeviceImplementation : DeviceImplementationEventDriven
    {
        /// <summary>
        /// Holds the recorded signature, loaded once per instance; its packets are changed in place
        /// by the Y flip below.
        /// </summary>
        private readonly SignatureDataContainer _dataContainer;

        public TestDeviceImplementation(DeviceControl deviceControl)
            : base(deviceControl, System.Drawing.Size.Empty, false)
        {
            _dataContainer = SignatureDataContainer.FromXmlDocument(SdkResources.GetXml("_testSignature.xml"));

            foreach (SignaturePacket packet in _dataContainer.SignaturePackets)
            {
                // Mirrors Y vertically within the area height, e.g. height 1000 and Y 200 give
                // 800. Each instance loads the resource anew, so the flip is applied once per
                // loaded copy.
                packet.Y = _dataContainer.DeviceInformation.SignatureArea.Size.Height - packet.Y;
            }
        }


        #region Overrides of DeviceImplementation

        public override string UniqueDeviceTypeIdentifier
        {
            get { return "urn:quateza:test.net"; }
        }

        public override bool IsScreenDevice
        {
            get { return false; }
        }

        public override string FriendlyName
        {
            get { return "urn:quateza:test.net"; }
        }

        protected override void DoConnectionOpen(ref Types.Device.DeviceInformation deviceInformation)
        {
            deviceInformation.General.Name = "TestDevice";
            // The device version reported is that of the executing assembly, not a value from the
            // recording.
            deviceInformation.General.DeviceVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // The location is forced to the origin, while every other characteristic below comes
            // from the recording.
            deviceInformation.SignatureArea.Location = new System.Drawing.Point(0, 0);
            deviceInformation.SignatureArea.Size = _dataContainer.DeviceInformation.SignatureArea.Size;

            deviceInformation.PhysicalSizeMetricUnit = _dataContainer.DeviceInformation.PhysicalSizeMetricUnit;
            deviceInformation.PhysicalSizeInMetricUnit = _dataContainer.DeviceInformation.PhysicalSizeInMetricUnit;

            deviceInformation.Pressure.Supported = _dataContainer.DeviceInformation.Pressure.Supported;
            deviceInformation.Pressure.AirmovesSupported = _dataContainer.DeviceInformation.Pressure.AirmovesSupported;
            deviceInformation.Pressure.Minimum = _dataContainer.DeviceInformation.Pressure.Minimum;
            deviceInformation.Pressure.Maximum = _dataContainer.DeviceInformation.Pressure.Maximum;

            deviceInformation.Time.Supported = _dataContainer.DeviceInformation.Time.Supported;
            deviceInformation.Time.FixedSamplingRate = _dataContainer.DeviceInformation.Time.FixedSamplingRate;
            deviceInformation.Time.TimeSupportDuringAirmoves = _dataContainer.DeviceInformation.Time.TimeSupportDuringAirmoves;
        }

        protected override void DoConnectionCloseDevice()
        {
            // nothing to be done
        }

        protected override ISignatureDataContainer FinalizeAndCheckSignature(Types.Device.DeviceInformation deviceInformation, System.Collections.Generic.List<RawSignaturePacket> packets, Types.Binding.IBinding binding)
        {
            return new SignatureDataContainer { DeviceInformation = deviceInformation, SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, false), Binding = binding };
        }

        protected override void DoPerformCancel()
        {
            // nothing to be done
        }

        protected override void DoPerformStopSigning()
        {
            // nothing to be done
        }

        protected override System.Drawing.Rectangle DoMapClickableAreaToDeviceCoordinates(Types.Device.DeviceInformation deviceInformation, Types.ClickableArea clickableArea)
        {
            // This device has no clickable-area mapping, so the base class cannot map areas for
            // it.
            throw new System.NotSupportedException();
        }

        protected override void DoPerformReset()
        {
            // nothing to be done
        }

        protected override void DoPerformShowInformation(System.Drawing.Image informationImage)
        {
            throw new System.NotSupportedException();
        }

        protected override void DoPerformStartSigningInitializeDevice(System.Drawing.Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, Types.Binding.IBinding binding, Types.Device.DeviceInformation deviceInformation)
        {
            // The replay runs on its own thread, so starting signing returns at once and the
            // packets arrive later as if from hardware.
            System.Threading.Thread addPacketThread = new System.Threading.Thread(addPacketThread_DoWork);
            addPacketThread.Start();
        }

        protected override void DoPerformStartWaitingForConfirmation(System.Drawing.Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, Types.Device.DeviceInformation deviceInformation)
        {
            throw new System.NotSupportedException();
        }

        #endregion

        private void addPacketThread_DoWork()
        {
            // Waits 250 ms before any packets are delivered.
            System.Threading.Thread.Sleep(250);

            Types.ClickableArea areaClicked;
            // All recorded packets go in one call. Time is cast to long as TimerTime, other raw
            // fields keep their defaults, and any clicked area returned is ignored.
            AddSignaturePacketsEventDriven(new System.Collections.Generic.List<SignaturePacket>(_dataContainer.SignaturePackets).ConvertAll(delegate(SignaturePacket signaturePacket)
                {
                    RawSignaturePacket packet = new RawSignaturePacket();
                    packet.X = signaturePacket.X;
                    packet.Y = signaturePacket.Y;
                    packet.Pressure = signaturePacket.Pressure;
                    packet.TimerTime = (long)signaturePacket.Time;
                    return packet;
                }).ToArray(),
            out areaClicked);
            // Refreshes once after the whole batch, with the refresh flag set.
            RefreshDeviceControl(true);
        }
    }
}
