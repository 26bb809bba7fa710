/*
 * Connects a signature pad to the DeviceImplementation base. It has no screen of its own, so
 * IsScreenDevice is false, and it reports its points in tablet coordinates. Opening the connection
 * switches the tablet on, checks the model and serial number against mDeviceType, fills
 * DeviceInformation and starts the poll timer. Clickable areas are registered as numbered
 * hotspots, and GetBounds sizes the capture window to avoid them. While State is PerformingSigning
 * or PerformingConfirmation, the nested handlers watch the point count and the hotspot presses.
 * When the signature is finished, the strokes stored on the device are read back to rebuild the
 * packet list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Topaz;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice
{
    /// <summary>
    /// Provides an implementation of the <see cref="IDeviceImplementation"/> interface to support signature acquisition to be performed by Topaz SigPlus devices (SigPlus, LCD 1x5, LCD 4x3, LCD 1x6).
    /// </summary>
    public class TopazSignPadDeviceImplementation : DeviceImplementation
    {
        /// <summary>
        /// Timer to receive live signing data.
        /// </summary>
        private readonly Timer mSignatureDataTimer;

        /// <summary>
        /// Topaz device instance.
        /// </summary>
        private readonly SigPlusNET mTopazDevice;

        /// <summary>
        /// Device type to use.
        /// </summary>
        private readonly TopazDeviceSpecs mDeviceType;

        /// <summary>
        /// Number of points received with the last timer call.
        /// </summary>
        private int mNumberOfPoints;

        /// <summary>
        /// Dictionary containing the areas assigned to hotspots.
        /// </summary>
        private Dictionary<short, ClickableArea> mClickableAreas;

        /// <summary>
        /// Gets the unique device type identifier.
        /// </summary>
        public override string UniqueDeviceTypeIdentifier
        {
            get { return mDeviceType.UniqueDeviceTypeIdentifier; }
        }

        /// <summary>
        /// Returns true if the device is a signature screen.
        /// Returns false if the device is a signature pad.
        /// </summary>
        public override bool IsScreenDevice
        {
            get { return false; }
        }

        /// <summary>
        /// Friendly name of the device.
        /// </summary>
        public override string FriendlyName
        {
            get { return this.mDeviceType.FriendlyName; }
        }

        /// <inheritdoc cref="IDeviceConnection.ConnectionOpen()"/>
        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            // The tablet is switched on first, because the model and serial number queries below
            // need it on.
            mTopazDevice.SetTabletState(1);

            int modelNumber = mTopazDevice.TabletModelNumber();
            int serialNumber = mTopazDevice.TabletSerialNumber();
            // On a mismatch, an ApplicationException ends the open before the timer is enabled or
            // the dictionary is created.
            if (!mDeviceType.IsMatchingDevice(modelNumber, serialNumber))
                throw new ApplicationException(
                    string.Format("ModelNumberProbablyWrong", modelNumber, serialNumber,
                        mDeviceType.DeviceType));

            // Hotspots from an earlier session are cleared here, and mClickableAreas is recreated
            // at the end of this method, so hotspot ids restart at 0 on both sides.
            mTopazDevice.KeyPadClearHotSpotList();
            // The LCD window and the signature window shrink to 1x1 at the origin, as in
            // DoPerformStopSigning, until DoPerformStartSigningInitialize sets the real bounds.
            mTopazDevice.LCDSetWindow(0, 0, 1, 1);
            mTopazDevice.SetSigWindow(1, 0, 0, 1, 1);

            deviceInformation.General.Name = UniqueDeviceTypeIdentifier;
            deviceInformation.Pressure.Minimum = 0;
            deviceInformation.Pressure.Maximum = mDeviceType.MaxPressure;
            // Pressure is reported as unsupported; FinalizeAndCheckSignature gives every pen-down
            // point MaxPressure and every stroke-end marker 0.
            deviceInformation.Pressure.Supported = false;
            deviceInformation.Pressure.AirmovesSupported = false;

            deviceInformation.Time.Supported = true;
            // There is no fixed sampling rate; the time of each point comes from the device's
            // per-point T value.
            deviceInformation.Time.FixedSamplingRate = false;
            deviceInformation.Time.SamplingRatePointsPerSecond = 0;
            deviceInformation.Time.TimeSupportDuringAirmoves = true;

            deviceInformation.SignatureArea.Location = new Point(0, 0);
            // The area is in tablet logical units, and its Height is used later to flip Y.
            deviceInformation.SignatureArea.Size = new Size(mTopazDevice.GetTabletLogicalXSize(),
                mTopazDevice.GetTabletLogicalYSize());

            deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Points;
            deviceInformation.PhysicalSizeInMetricUnit = mDeviceType.PhysicalSizeInPoints;

            // The poll tick compares against this counter to detect new points.
            mNumberOfPoints = 0;

            // From here the timer runs, but each tick returns at once unless State is
            // PerformingSigning or PerformingConfirmation.
            mSignatureDataTimer.Enabled = true;
            // DoMapClickableAreaToDeviceCoordinates and the tick handlers need this dictionary, so
            // they depend on this method having run.
            mClickableAreas = new Dictionary<short, ClickableArea>();
        }

        /// <inheritdoc cref="IDeviceConnection.ConnectionClose()"/>
        protected override void DoConnectionClose()
        {
            // The timer is stopped and the windows are shrunk before the tablet is switched off.
            DoPerformStopSigning();
            mTopazDevice.SetTabletState(0);
        }

        /// <inheritdoc cref="DeviceImplementation.FinalizeAndCheckSignature"/>
        protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation,
            List<RawSignaturePacket> packets, IBinding binding)
        {
            // The count stored on the device is checked, not the packets list; with no points at
            // all, this throws.
            if (mTopazDevice.NumberOfTabletPoints() == 0)
            {
                throw new ApplicationException("No points received.");
            }

            // The incoming list is discarded and rebuilt from the strokes stored on the device.
            packets.Clear();

            RawSignaturePacket lastPacket = null;
            // baseTime is set once, from the first point of the first non-empty stroke, so that
            // DeviceTime starts at 0. For example, T values 5000, 5040 and 5100 give 0, 40 and
            // 100.
            int baseTime = int.MinValue;
            for (int s = 0; s < mTopazDevice.GetNumberOfStrokes(); s++)
            {
                // Handle this stroke's points
                for (int p = 0; p < mTopazDevice.GetNumPointsForStroke(s); p++)
                {
                    if (lastPacket == null)
                        baseTime = mTopazDevice.GetPointTValue(s, p);

                    // Y is flipped against the signature area height: with a height of 2000, a
                    // device y of 300 becomes 1700. X is kept as it is.
                    lastPacket = new RawSignaturePacket
                    {
                        BulkId = 0,
                        DeviceTime = mTopazDevice.GetPointTValue(s, p) - baseTime,
                        TimerTime = 0L,
                        Pressure = mDeviceType.MaxPressure,
                        X = mTopazDevice.GetPointXValue(s, p),
                        Y = deviceInformation.SignatureArea.Height - mTopazDevice.GetPointYValue(s, p)
                    };
                    packets.Add(lastPacket);
                }

                // After each stroke, a pressure-0 packet is added at the last point's position and
                // time to mark the pen lifting. A stroke with no points repeats this marker for
                // the previous stroke's last point.
                if (lastPacket != null)
                    packets.Add(new RawSignaturePacket
                    {
                        BulkId = 0,
                        DeviceTime = lastPacket.DeviceTime,
                        TimerTime = 0L,
                        Pressure = 0,
                        X = lastPacket.X,
                        Y = lastPacket.Y
                    });
            }

            // The plausibility check runs only when biometric data is captured.
            if (CapturesBiometricData)
                SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, packets, true);

            return new SignatureDataContainer
            {
                DeviceInformation = deviceInformation,
                SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, true),
                Binding = binding
            };
        }

        /// <inheritdoc cref="DeviceImplementation.DoPerformCancel()"/>
        protected override void DoPerformCancel()
        {
            // Clears the captured points and the LCD; the timer and the windows are left as they
            // are.
            mTopazDevice.ClearTablet();
            mTopazDevice.LCDClear();
        }

        /// <inheritdoc cref="DeviceImplementation.DoPerformStopSigning()"/>
        protected override void DoPerformStopSigning()
        {
            // The timer is stopped first, so no tick runs while the windows are being reset.
            mSignatureDataTimer.Enabled = false;
            mTopazDevice.LCDSetWindow(0, 0, 1, 1);
            mTopazDevice.SetSigWindow(1, 0, 0, 1, 1);
        }

        /// <inheritdoc cref="DeviceImplementation.DoMapClickableAreaToDeviceCoordinates"/>
        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation,
            ClickableArea clickableArea)
        {
            Rectangle retVal;
            // The key is the current count, so areas are numbered 0, 1, 2 in registration order.
            // The same number becomes the device hotspot id that DispatchHotSpotClicks queries.
            var i = (short) mClickableAreas.Count;
            mClickableAreas.Add(i, clickableArea);

            // The area coordinates are passed unmapped, narrowed to short.
            mTopazDevice.KeyPadAddHotSpot(i, 1, (short) clickableArea.Area.X, (short) clickableArea.Area.Y,
                (short) clickableArea.Area.Width, (short) clickableArea.Area.Height);
            // The caller always receives Rectangle.Empty.
            retVal = Rectangle.Empty; //SigPlus doesn't need a return value.

            return retVal;
        }

        /// <summary>
        /// Sending an informational image to the screen.
        /// </summary>
        protected override void DoPerformShowInformation(Image informationImage)
        {
            // A null image clears the LCD instead of sending a graphic.
            if (informationImage == null)
            {
                mTopazDevice.LCDClear();
                return;
            }

            // The pixel depth is set before sending. The image is copied into a new Bitmap, which
            // is disposed once sent.
            mTopazDevice.LCDSetPixelDepth(mDeviceType.PixelDepth);
            using (var translatedView = new Bitmap(informationImage))
            {
                mTopazDevice.LCDSendGraphic(0, (byte) 2, 0, 0, translatedView);
            }
        }

        /// <summary>
        /// Gets bounds of visible area.
        /// </summary>
        /// <returns>The area that is visible.</returns>
        private Rectangle GetBounds()
        {
            // Starts from a 1x1 rectangle at the centre of PixelSize and grows it left, up, right
            // and then down, each until it reaches an edge or the next step would touch a
            // clickable area. For example, with a 320x240 display and one hotspot at
            // (250,0,70,240), the result is (0,0,250,240). With no hotspots, the result is the
            // whole display.
            int minX = mDeviceType.PixelSize.Width / 2;
            int maxX = minX + 1;
            int minY = mDeviceType.PixelSize.Height / 2;
            int maxY = minY + 1;
            while (minX - 1 >= 0 && !IsInClickableArea(minX - 1, maxX, minY, maxY))
                minX--;
            while (minY - 1 >= 0 && !IsInClickableArea(minX, maxX, minY - 1, maxY))
                minY--;
            while (maxX + 1 <= mDeviceType.PixelSize.Width && !IsInClickableArea(minX, maxX + 1, minY, maxY))
                maxX++;
            while (maxY + 1 <= mDeviceType.PixelSize.Height && !IsInClickableArea(minX, maxX, minY, maxY + 1))
                maxY++;
            return new Rectangle(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Checks if area intersects with a clickable area.
        /// </summary>
        /// <param name="minX">Top left x-coordinate.</param>
        /// <param name="maxX">Right bottom x-coordinate.</param>
        /// <param name="minY">Top left y-coordinate.</param>
        /// <param name="maxY">Right bottom y-coordinate.</param>
        /// <returns>True if area intersects with a clickable area; otherwise, false.</returns>
        private bool IsInClickableArea(int minX, int maxX, int minY, int maxY)
        {
            // Rectangle.IntersectsWith uses strict comparisons, so a rectangle that only shares an
            // edge with a hotspot does not count as touching it.
            var area = new Rectangle(minX, minY, maxX - minX, maxY - minY);
            foreach (KeyValuePair<short, ClickableArea> sh in mClickableAreas)
                if (sh.Value.Area.IntersectsWith(area))
                    return true;
            return false;
        }

        /// <inheritdoc cref="DeviceImplementation.DoPerformStartSigningInitialize"/>
        protected override void DoPerformStartSigningInitialize(Image signingBackgroundImage,
            ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds,
            IBinding binding, DeviceInformation deviceInformation)
        {
            // The background is shown before ClearTablet. The hotspots must already be registered,
            // because GetBounds shapes the capture window around them. The timeout refs are left
            // unchanged.
            DoPerformShowInformation(signingBackgroundImage);

            //Define screen as LCD and the window where to display the output
            mTopazDevice.SetImagePenWidth(1);
            mTopazDevice.SetDisplayPenWidth(1);
            mTopazDevice.ClearTablet();
            Rectangle bounds = GetBounds();
            mTopazDevice.LCDSetWindow(bounds.Left, bounds.Top, bounds.Width, bounds.Height);
            mTopazDevice.SetSigWindow(1, (short) bounds.Left, (short) bounds.Top, (short) bounds.Width,
                (short) bounds.Height);
            mTopazDevice.SetLCDCaptureMode(2);
        }

        /// <inheritdoc cref="DeviceImplementation.DoPerformStartWaitingForConfirmation"/>
        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage,
            uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation)
        {
            // The windows are not reset here, so capture keeps the bounds set for signing.
            DoPerformShowInformation(confirmationImage);
            mTopazDevice.SetImagePenWidth(1);
            mTopazDevice.SetDisplayPenWidth(1);
            mTopazDevice.ClearTablet();
            mTopazDevice.SetLCDCaptureMode(2);
        }

        /// <summary>
        /// Handlers for the timer and control events of the sign pad.
        /// </summary>
        private sealed class SignPadEventHandlers
        {
            /// <summary>
            /// The device implementation the events belong to.
            /// </summary>
            public TopazSignPadDeviceImplementation Owner;

            /// <summary>
            /// The control hosting the device.
            /// </summary>
            public DeviceControl HostControl;

            /// <summary>
            /// Polls the device for new points and forwards a timer packet when points were added.
            /// </summary>
            internal void OnPollTimerTick(object sender, EventArgs e)
            {
                try
                {
                    // Ticks outside signing and confirmation are ignored.
                    if (Owner.State != States.PerformingSigning && Owner.State != States.PerformingConfirmation)
                        return;

                    // Growth in the device's total point count produces one timer packet, whatever
                    // the number of new points; the points themselves are read later in
                    // FinalizeAndCheckSignature. The returned clickedArea is not used.
                    int numberOfPoints = Owner.mTopazDevice.NumberOfTabletPoints();
                    if (numberOfPoints > Owner.mNumberOfPoints)
                    {
                        ClickableArea clickedArea;
                        Owner.AddSignaturePackets(new List<RawSignaturePacket>
                        {
                            (RawSignaturePacket) SignaturePacket2.CreateTimerPacket(Owner.GetTimestamp())
                        }, out clickedArea);
                    }

                    // The count is stored on every tick, including after it drops (for example
                    // after ClearTablet), so the next growth is measured from the new value.
                    Owner.mNumberOfPoints = numberOfPoints;
                }
                catch (Exception ex)
                {
                    // Errors are reported through OnDeviceCommunicationError and not rethrown to
                    // the timer.
                    Owner.OnDeviceCommunicationError(ex);
                }
            }

            /// <summary>
            /// Checks the hotspots and raises the click event of the first one that was pressed.
            /// </summary>
            internal void DispatchHotSpotClicks(object sender, EventArgs e)
            {
                try
                {
                    if (Owner.State != States.PerformingSigning && Owner.State != States.PerformingConfirmation)
                        return;

                    // Hotspots are checked in dictionary order, and at most one click is raised
                    // per call.
                    foreach (KeyValuePair<short, ClickableArea> hotSpot in Owner.mClickableAreas)
                    {
                        // Hotspots whose query returns zero or less are skipped.
                        if (Owner.mTopazDevice.KeyPadQueryHotSpot(hotSpot.Key) <= 0)
                            continue;

                        // A hotspot that needs signature data fires only during confirmation or
                        // once the last tick saw at least one point; otherwise the loop moves on
                        // to the next hotspot.
                        if (!hotSpot.Value.NeedsSignatureData || Owner.State == States.PerformingConfirmation ||
                            Owner.mNumberOfPoints > 0)
                        {
                            // The connection is closed before the click event, so the handler runs
                            // with the timer stopped and the tablet off. Exceptions from the
                            // handler are logged, not propagated.
                            Owner.ConnectionClose();
                            try
                            {
                                hotSpot.Value.OnClickedEvent();
                            }
                            catch (Exception ex)
                            {
                                SdkLogging.Log(string.Format(StringResourceCache.GetCachedString(-1440408663),
                                    Owner.GetType().FullName, ex), null);
                            }

                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Owner.OnDeviceCommunicationError(ex);
                }
            }

            /// <summary>
            /// Applies the background image of the hosting control to the device control.
            /// </summary>
            internal void SyncBackgroundImage(object sender, EventArgs e)
            {
                try
                {
                    // The host control's background is copied onto the device object, and failures
                    // are only logged.
                    Owner.mTopazDevice.BackgroundImage = HostControl.BackgroundImage;
                }
                catch (Exception ex)
                {
                    SdkLogging.Log(StringResourceCache.GetCachedString(-1440385170), ex);
                }
            }
        }
    }
}
