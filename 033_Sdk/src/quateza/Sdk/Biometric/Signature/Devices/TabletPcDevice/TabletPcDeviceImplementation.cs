/*
 * Captures signatures from a Windows Tablet PC pen through a TabletPcInkCollector attached to a
 * WinForms capture control. The constructor picks a friendly name by device detection.
 * DoConnectionOpen connects the collector and fills DeviceInformation with the pressure range, the
 * tablet surface as signature area and the control's physical size, and each Start call arms
 * recording. Each packet arrives through the PacketRecorded event, becomes a RawSignaturePacket
 * for the event-driven base class and may trigger a device-control refresh. When a packet hits a
 * clickable area, recording is latched off and the connection is closed on a background thread
 * before the area's click event fires.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice.Native;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice
{
    public class TabletPcDeviceImplementation : DeviceImplementationEventDriven
    {
        private readonly Control _captureControl;
        private readonly TabletPcInkCollector _tabletPcDevice;
        private readonly string _friendlyName;
        /// <summary>
        /// Null until the first packet after a connection opens, so a first packet with zero
        /// pressure cannot count as a pen lift in the refresh check.
        /// </summary>
        private bool? _lastPressureWasNotZero;
        /// <summary>
        /// Latched to true once a packet hits a clickable area, after which later packets are
        /// dropped; only DoConnectionOpen clears it again.
        /// </summary>
        private bool _signatureSigningCanceled;

        public TabletPcDeviceImplementation(Control captureControl, DeviceControl deviceControl)
            : base(deviceControl, Size.Empty, true)
        {
            // The capture control is needed for connecting the collector, for the physical size
            // and for mapping clickable areas, so it is rejected up front.
            if (captureControl == null)
            {
                throw new ArgumentNullException("captureControl");
            }

            if (deviceControl == null)
            {
                throw new ArgumentNullException("deviceControl");
            }

            _captureControl = captureControl;
            _tabletPcDevice = new TabletPcInkCollector(false);
            _tabletPcDevice.PacketRecorded += tabletPcDeviceHandler_PacketRecorded;

            _friendlyName = WellKnownDevices.TabletPcFriendlyName;
            DeviceDetectionParameters deviceDetectParams = new DeviceDetectionParameters();
            deviceDetectParams.DetectTabletPc = true;
            deviceDetectParams.DetectHidDevices = true;
            deviceDetectParams.DetectNonHidUsbDevices = true;
            // The name from WellKnownDevices stays unless detection finds a device of type
            // TabletPc; the first such device supplies the name and the search stops.
            foreach (DetectedDevice device in DeviceDetector.DetectWellKnownHidDevices(deviceDetectParams))
            {
                if (device.WellKnownDevice.GetWellKnownDeviceType() == WellKnownDeviceType.TabletPc)
                {
                    _friendlyName = device.WellKnownDevice.FriendlyName;
                    break;
                }
            }
        }


        #region Overrides of DeviceImplementation

        public override string UniqueDeviceTypeIdentifier
        {
            get { return "urn:quateza:tabletpc.net"; }
        }

        public override bool IsScreenDevice
        {
            get { return true; }
        }

        public override string FriendlyName
        {
            get { return _friendlyName; }
        }

        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            // clean up
            _lastPressureWasNotZero = null;
            // Clearing the latch here lets a new connection record again after an earlier one was
            // stopped by a clickable-area hit.
            _signatureSigningCanceled = false;

            bool fromWindowsTabletDevicesInkModuleSupportsPressure;
            short fromWindowsTabletDevicesInkModulePressureMaximum;
            Rectangle fromWindowsTabletDevicesInkModuleTabletSurface;
            string tabletDeviceInkModuleKindOfDevice;
            _tabletPcDevice.Connect(_captureControl,
                                    out fromWindowsTabletDevicesInkModuleSupportsPressure,
                                    out fromWindowsTabletDevicesInkModulePressureMaximum,
                                    out fromWindowsTabletDevicesInkModuleTabletSurface,
                                    out tabletDeviceInkModuleKindOfDevice);

            // general device information
            deviceInformation.General.Name = "Windows TabletPc Device (tablet: '" + _friendlyName + "', ink: '" + tabletDeviceInkModuleKindOfDevice + "')";

            // pressure device information
            deviceInformation.Pressure.Supported = fromWindowsTabletDevicesInkModuleSupportsPressure;
            deviceInformation.Pressure.AirmovesSupported = true;
            deviceInformation.Pressure.Minimum = 0;
            deviceInformation.Pressure.Maximum = fromWindowsTabletDevicesInkModulePressureMaximum;

            // "tablet surface" of windows is our signature area
            deviceInformation.SignatureArea.Location = fromWindowsTabletDevicesInkModuleTabletSurface.Location;
            deviceInformation.SignatureArea.Size = fromWindowsTabletDevicesInkModuleTabletSurface.Size;

            // dimensions of our captureControl
            deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Pixels;
            // Pixel size is the fallback, kept when no monitor info or no positive horizontal
            // image size is available for the control's screen.
            deviceInformation.PhysicalSizeInMetricUnit = new Size(_captureControl.Width, _captureControl.Height);

            deviceInformation.Time.Supported = true;
            deviceInformation.Time.FixedSamplingRate = false;
            deviceInformation.Time.TimeSupportDuringAirmoves = true;
            DisplayInfo.ResetCache();
            DisplayInfo displayInfo = DisplayInfo.FindMatchingDisplayInfo(Screen.FromControl(_captureControl));
            if (displayInfo.MonitorInfo != null)
            {
                if (displayInfo.MonitorInfo.MaxHorizontalImageSizeInCm > 0)
                {
                    // The monitor's physical size is scaled by the share of the screen the control
                    // covers, e.g. 30 cm wide, control 960 of 1920 px gives 15, which times 10
                    // stores 150.
                    double horizontalMm = displayInfo.MonitorInfo.MaxHorizontalImageSizeInCm * (_captureControl.Width / (displayInfo.Bounds.Width * 1.0));
                    double verticalMm = displayInfo.MonitorInfo.MaxVerticalImageSizeInCm * (_captureControl.Height / (displayInfo.Bounds.Height * 1.0));
                    deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Millimeters;
                    // Size is stored in millimeters, truncated to whole numbers.
                    deviceInformation.PhysicalSizeInMetricUnit = new Size((int)(horizontalMm * 10),
                        (int)(verticalMm * 10));
                }
            }
        }

        protected override void DoConnectionCloseDevice()
        {
            _tabletPcDevice.Disconnect();
        }

        protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
        {
            // The plausibility check runs only for biometric capture, but the packets are
            // converted into the container in either case.
            if (CapturesBiometricData)
            {
                SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, packets, false);
            }
            return new SignatureDataContainer
                {
                    DeviceInformation = deviceInformation, SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, false), Binding = binding
                };
        }

        protected override void DoPerformCancel()
        {
            // nothing to be done
        }

        protected override void DoPerformStopSigning()
        {
            //  nothing to be done
        }

        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
        {
            // Control pixels are scaled to signature-area units and rounded half up by adding 0.5
            // before Floor, e.g. control width 300, area width 1000, Left 10 gives 33.33 + 0.5,
            // which floors to 33.
            int x = (int)Math.Floor(clickableArea.Area.Left * ((float)deviceInformation.SignatureArea.Width / (float)_captureControl.Width) + 0.5f);
            int y = (int)Math.Floor(clickableArea.Area.Top * ((float)deviceInformation.SignatureArea.Height / (float)_captureControl.Height) + 0.5f);
            int width = (int)Math.Floor(clickableArea.Area.Width * ((float)deviceInformation.SignatureArea.Width / (float)_captureControl.Width) + 0.5f);
            int height = (int)Math.Floor(clickableArea.Area.Height * ((float)deviceInformation.SignatureArea.Height / (float)_captureControl.Height) + 0.5f);

            Rectangle deviceCoordsClickableArea = new Rectangle(x, y, width, height);
            return deviceCoordsClickableArea;
        }

        protected override void DoPerformReset()
        {
            // nothing to be done
        }

        protected override void DoPerformShowInformation(Image informationImage)
        {
            // Showing an information image is not supported on this device and always throws.
            throw new NotSupportedException();
        }

        protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage,
                                                                      ref uint noUserInteractionTimeoutInMilliseconds,
                                                                      ref uint signatureFinishedTimeoutInMilliseconds,
                                                                      IBinding binding,
                                                                      DeviceInformation deviceInformation)
        {
            // reset device for new signature recording
            _tabletPcDevice.Start();
        }

        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage,
                                                                     uint noUserInteractionTimeoutInMilliseconds,
                                                                     DeviceInformation deviceInformation)
        {
            // reset device for new signature recording
            _tabletPcDevice.Start();
        }

        private void tabletPcDeviceHandler_PacketRecorded(object sender, TabletPcInkCollector.TabletPcInkCollectorPacketRecordedEventArgs e)
        {
            try
            {
                // Raw X and Y go straight into the packet without scaling. A missing pressure is
                // stored as 0, DeviceTime is fixed at 0, and the base class supplies the bulk id
                // and timer time.
                RawSignaturePacket packet = new RawSignaturePacket {X = (int)e.X, Y = (int)e.Y, Pressure = e.Pressure.GetValueOrDefault(), BulkId = GetBulkId(), DeviceTime = 0, TimerTime = GetTimestamp()};

                AddSignaturePacketEventDriven(packet);

                // A packet without a pressure value restarts the signature-finished timer.
                if (!e.Pressure.HasValue)
                {
                    ResetSigFinishTimer();
                }
                // A refresh fires for a packet without pressure, or when pressure falls to zero
                // right after a non-zero packet, i.e. the pen lifts; otherwise a plain refresh is
                // requested.
                bool eventFireRefreshDevice = !e.Pressure.HasValue || (_lastPressureWasNotZero == true && e.Pressure.Value <= 0);
                RefreshDeviceControl(eventFireRefreshDevice);
                _lastPressureWasNotZero = e.Pressure.HasValue && e.Pressure.Value > 0;
            }
            catch (Exception ex)
            {
                ConnectionClose();
                OnDeviceCommunicationError(ex);
            }
        }

        private void AddSignaturePacketEventDriven(RawSignaturePacket packet)
        {
            // Packets that arrive after a clickable area was hit are dropped, including those that
            // come in while the connection is closing.
            if (_signatureSigningCanceled)
                return;

            ClickableArea areaClicked;
            AddSignaturePacketsEventDriven(new[] { packet }, out areaClicked);
            if (areaClicked != null)
            {
                // The latch is set before closing, so packets that are still in flight are
                // ignored.
                _signatureSigningCanceled = true;

                DoPerformStopSigning();

                // Closing and raising the click event run on a background thread, so the packet
                // handler returns without waiting for ConnectionClose.
                Thread stopSignatureThread = new Thread(
                    delegate ()
                    {
                        try
                        {
                            ConnectionClose();
                        }
                        catch (Exception exception)
                        {
                            OnDeviceCommunicationError(exception);
                        }

                        // The area's click event fires after the close attempt, even when closing
                        // reported an error.
                        areaClicked.OnClickedEvent();
                    }
                    )
                    {IsBackground = true};

                stopSignatureThread.Start();
            }
        }

        #endregion
    }
}
