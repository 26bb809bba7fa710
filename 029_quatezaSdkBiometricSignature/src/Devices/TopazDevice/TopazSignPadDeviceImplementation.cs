/*
 * Drives a Topaz signature pad through the SigPlusNetLib singleton. Opening checks the attached
 * tablet against the device specs, sets whole-area capture, hooks pen-up events and enables a
 * polling timer. Mapping clickable areas registers numbered keypad hotspots. Starting signing
 * shows an image and narrows capture to a free rectangle grown from the centre. Timer ticks and
 * pen-ups then report progress and button presses until stopping or closing unhooks them.
 * Finalizing reads the strokes back from the library and converts them to signature packets. The
 * hotspot dictionary and the processed-point counter are shared by these paths.
 */
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.TopazDevice.Native;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice
{
    public class TopazSignPadDeviceImplementation : DeviceImplementation
    {
        /// <summary>
        /// Enabled on open and disabled when signing stops or the connection closes, so it only
        /// runs while the pad is in use.
        /// </summary>
        private readonly Timer _timer;

        private readonly TopazDeviceSpecs _topazDeviceSpecs;

        /// <summary>
        /// Tablet point count seen at the last timer tick. It is reset to 0 on open, and a value
        /// above 0 lets hotspots that need signature data fire on pen-up.
        /// </summary>
        private int _numberOfProcessedPoints;

        /// <summary>
        /// Maps hotspot key to clickable area. Keys run 0, 1, 2 in mapping order and match the IDs
        /// given to KeyPadAddHotSpot. A new dictionary is created on each open, so it is null until
        /// the first open.
        /// </summary>
        private Dictionary<short, ClickableArea> _clickableAreas;

        // ReSharper disable once UnusedMember.Global
        public override string UniqueDeviceTypeIdentifier => _topazDeviceSpecs.UniqueDeviceTypeIdentifier;

        public override bool IsScreenDevice => false;

        public override string FriendlyName => this._topazDeviceSpecs.FriendlyName;

        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            //Enable Signature mode
            SigPlusNetLib.Instance.SetTabletState(1);

            // A null model or serial number becomes -1 before matching. A mismatch throws before
            // any hotspot, window or event set-up, with the tablet left in state 1.
            var modelNumber = SigPlusNetLib.Instance.TabletModelNumber() ?? -1;
            var serialNumber = SigPlusNetLib.Instance.TabletSerialNumber() ?? -1;
            if (!_topazDeviceSpecs.IsMatchingDevice(modelNumber, serialNumber))
            {
                throw new ApplicationException(
                    string.Format(StringResolver.GetString(623822789), modelNumber, serialNumber, _topazDeviceSpecs.DeviceType));
            }

            // Clear the hotspot key list that will be used to keyed LCD screen returns
            SigPlusNetLib.Instance.KeyPadClearHotSpotList();

            //Initialize to capture the entire LCD display area
            SigPlusNetLib.Instance.LCDSetWindow(0, 0, 1, 1);

            //Initialize the signature area to capture the entire LCD display area
            SigPlusNetLib.Instance.SetSigWindow(1, 0, 0, 1, 1);

            // The signature area uses the tablet's logical size, and a null axis becomes 0.
            // FinalizeAndCheckSignature flips Y against this height.
            deviceInformation.General.Name = this.UniqueDeviceTypeIdentifier;

            deviceInformation.Pressure.Minimum = 0;
            deviceInformation.Pressure.Maximum = _topazDeviceSpecs.MaxPressure;

            // Pressure is reported as unsupported. Packets carry MaxPressure for pen contact and 0
            // for stroke ends rather than measured values.
            deviceInformation.Pressure.Supported = false;
            deviceInformation.Pressure.AirmovesSupported = false;

            deviceInformation.Time.Supported = true;
            deviceInformation.Time.FixedSamplingRate = false;
            deviceInformation.Time.SamplingRatePointsPerSecond = 0; // unknown
            deviceInformation.Time.TimeSupportDuringAirmoves = true;

            deviceInformation.SignatureArea.Location = new System.Drawing.Point(0, 0);
            deviceInformation.SignatureArea.Size = new System.Drawing.Size(SigPlusNetLib.Instance.GetTabletLogicalXSize() ?? 0, SigPlusNetLib.Instance.GetTabletLogicalYSize() ?? 0);

            deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Milimeters;
            deviceInformation.PhysicalSizeInMetricUnit = _topazDeviceSpecs.PhysicalSizeInPoints;

            this._numberOfProcessedPoints = 0;

            // Subscribed here and unsubscribed in DoPerformStopSigning, so each open/stop pair
            // leaves one handler attached.
            SigPlusNetLib.Instance.PenUp += signPadOnTabletPenUp;
            this._timer.Enabled = true;

            this._clickableAreas = new Dictionary<short, ClickableArea>();
        }

        // ReSharper disable once UnusedAnonymousMethodSignature
        private void signPadOnTabletPenUp(object o, EventArgs eventArgs)
        {
            // On pen-up, the library is asked whether each registered hotspot was hit. The first
            // hit whose button may fire closes the connection and then raises its click, and the
            // break keeps any other hotspot from firing. Exceptions from the click handler are
            // only logged, while library failures go to OnDeviceCommunicationError.
            try
            {
                // Don't handle penups if we are not signing or confirming
                if (State != States.PerformingSigning && State != States.PerformingConfirmation)
                {
                    return;
                }

                // Iterate through all possible hot keys
                foreach (var rect in _clickableAreas)
                {
                    // A positive value is a hit, and null or 0 is not. While signing, a button
                    // needing signature data fires only once the timer has counted points, so it
                    // stays inert on a blank pad.
                    var match = SigPlusNetLib.Instance.KeyPadQueryHotSpot(rect.Key);

                    // ReSharper disable PossibleInvalidOperationException
                    if (match.HasValue && match.Value > 0)
                    {
                        // We only want to process hotkey events if the button isn't meant for user interaction
                        // or if we are confirming the signature
                        if (!rect.Value.NeedsSignatureData
                            || State == States.PerformingConfirmation
                            || this._numberOfProcessedPoints > 0)
                        {
                            // The connection is closed before the click handler runs.
                            ConnectionClose();

                            try
                            {
                                rect.Value.OnClickedEvent();
                            }
                            catch (Exception e)
                            {
                                SdkLogging.Log(
                                    string.Format(StringResolver.GetString(623812708), GetType().FullName, e),
                                    null);
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.OnDeviceCommunicationError(e);
            }
        }

        protected override void DoConnectionClose()
        {
            // Stopping first detaches pen-up and the timer and resets both windows before the
            // tablet returns to state 0.
            DoPerformStopSigning();
            //Reset to default screen
            SigPlusNetLib.Instance.SetTabletState(0);
        }

        protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation,
                                                                             List<RawSignaturePacket> packets,
                                                                             IBinding binding)
        {
            // A null point count does not equal 0, so only an explicit 0 throws here.
            if (SigPlusNetLib.Instance.NumberOfTabletPoints() == 0)
            {
                throw new ApplicationException(StringResolver.GetString(623822617));
            }

            // Extract signature to RawSignaturePackets
            packets.Clear();
            RawSignaturePacket previousPacket = null;
            // correctTime is taken from the very first point only, because previousPacket stays
            // non-null afterwards, and every DeviceTime is relative to it. For example, a first T
            // of 5000 and a later T of 5030 give 0 and 30. A null first T gives -1, shifting all
            // times by +1.
            int correctTime = Int32.MinValue;

            // Iterate over all strokes, starting with the first one
            for (var stroke = 0; stroke < SigPlusNetLib.Instance.GetNumberOfStrokes(); stroke++)
            {
                for (var p = 0; p < SigPlusNetLib.Instance.GetNumPointsForStroke(stroke); p++)
                {
                    // Record time for the first point, which will be used for subsequent correction.
                    if (previousPacket == null)
                    {
                        correctTime = SigPlusNetLib.Instance.GetPointTValue(stroke, p) ?? -1;
                    }

                    // Y is flipped against the signature area height: with a height of 200, a
                    // library Y of 50 becomes 150. Missing coordinates become 0.
                    RawSignaturePacket packet = new RawSignaturePacket
                    {
                        BulkId = 0,
                        DeviceTime = (SigPlusNetLib.Instance.GetPointTValue(stroke, p) ?? 0) - correctTime,

                        TimerTime = 0,

                        Pressure = _topazDeviceSpecs.MaxPressure,

                        X = SigPlusNetLib.Instance.GetPointXValue(stroke, p) ?? 0,
                        Y = deviceInformation.SignatureArea.Height
                            - (SigPlusNetLib.Instance.GetPointYValue(stroke, p) ?? 0)
                    };
                    previousPacket = packet;
                    packets.Add(previousPacket);
                }

                // Add pendown packet at the end of each stroke to maintain stroke id (obtained from pendown packets)
                if (previousPacket != null)
                {
                    // Repeats the last point's time and position with pressure 0, so each stroke
                    // ends with a zero-pressure packet for the conversion below.
                    packets.Add(new RawSignaturePacket
                    {
                        BulkId = 0,
                        DeviceTime = previousPacket.DeviceTime,
                        TimerTime = 0,
                        Pressure = 0,
                        X = previousPacket.X,
                        Y = previousPacket.Y
                    });
                }
            }

            // The plausibility check runs only for biometric capture. The converted packets are
            // returned in either case.
            if (CapturesBiometricData)
            {
                SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, packets, true);
            }

            return new SignatureDataContainer
            {
                DeviceInformation = deviceInformation,
                SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, true),
                Binding = binding
            };
        }

        protected override void DoPerformCancel()
        {
            // Clears captured points and the LCD image, but leaves the event hook, timer and
            // windows as they are.
            SigPlusNetLib.Instance.ClearTablet();
            SigPlusNetLib.Instance.LCDClear();
        }

        protected override void DoPerformStopSigning()
        {
            // Detaching the handler and stopping the timer end both input paths, and a later open
            // re-attaches them.
            SigPlusNetLib.Instance.PenUp -= signPadOnTabletPenUp;
            this._timer.Enabled = false;

            //Initialize to capture the entire LCD display area
            SigPlusNetLib.Instance.LCDSetWindow(0, 0, 1, 1);

            //Initialize the signature area to capture the entire LCD display area
            SigPlusNetLib.Instance.SetSigWindow(1, 0, 0, 1, 1);

        }

        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
        {
            // Determine if action is hotspot and process accordingly

            // The hotspot ID should be unique. GUI client will have to handle scanning
            // the Key to determine context of the click.
            var iKey = (short)this._clickableAreas.Count;

            // Add cannot collide, because each key equals the count at insertion and entries are
            // only dropped when open creates a new dictionary.
            _clickableAreas.Add(iKey, clickableArea);

            // Area coordinates are cast to short and sent as given. The method returns
            // Rectangle.Empty rather than a mapped rectangle.
            SigPlusNetLib.Instance.KeyPadAddHotSpot(iKey,
                1,
                (short)clickableArea.Area.X,
                (short)clickableArea.Area.Y,
                (short)clickableArea.Area.Width,
                (short)clickableArea.Area.Height);

            return Rectangle.Empty;
        }

        /// <summary>
        /// Any growth in the tablet point count since the last tick adds exactly one packet built
        /// from the current timestamp, however many points arrived. For example, going from 10 to
        /// 25 adds one packet and stores 25.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Don't poll if we are not signing or confirming
                if (State != States.PerformingSigning && State != States.PerformingConfirmation)
                {
                    return;
                }

                var numberOfTabletPoints = SigPlusNetLib.Instance.NumberOfTabletPoints() ?? 0;

                // A count that did not grow is stored anyway. A drop after ClearTablet, say from
                // 40 to 0, therefore resets the baseline, and later points are noticed again.
                if (numberOfTabletPoints <= this._numberOfProcessedPoints)
                {
                    this._numberOfProcessedPoints = numberOfTabletPoints;
                    return;
                }

                AddSignaturePackets(new List<RawSignaturePacket> { (RawSignaturePacket)bg.ok(GetTimestamp()) }, out _);

                this._numberOfProcessedPoints = numberOfTabletPoints;
            }
            catch (Exception exception)
            {
                OnDeviceCommunicationError(exception);
            }
        }

        /// <summary>
        /// Pushes the control's background image to the library. Failures are logged and not
        /// rethrown.
        /// </summary>
        private static void deviceControl_BackgroundImageChanged(DeviceControl deviceControl)
        {
            try
            {
                SigPlusNetLib.Instance.BackgroundImage = deviceControl.BackgroundImage;
            }
            catch (Exception exception)
            {
                SdkLogging.Log(StringResolver.GetString(623822829), exception);
            }
        }

        protected override void DoPerformShowInformation(Image informationImage)
        {
            // A null image blanks the LCD instead of drawing. Otherwise the spec's pixel depth is
            // set first, and the Bitmap copy is disposed once LCDSendGraphic returns.
            if (informationImage == null)
            {
                SigPlusNetLib.Instance.LCDClear();
                return;
            }

            SigPlusNetLib.Instance.LCDSetPixelDepth(this._topazDeviceSpecs.PixelDepth);

            // Make a copy of the image
            using (var bitmap = new Bitmap(informationImage))
            {
                SigPlusNetLib.Instance.LCDSendGraphic(0, 2, 0, 0, bitmap);
            }
        }

        /// <summary>
        /// Grows a rectangle from a 1×1 seed at the centre, one pixel at a time: left, then up,
        /// then right, then down. Each side stops at the first step that would overlap a clickable
        /// area, so sides grown earlier claim space first. The Upper/Lower variables hold X edges
        /// bounded by PixelSize.Width, and Left/Right hold Y edges bounded by PixelSize.Height. For
        /// example, 320×240 with no areas yields (0,0,320,240), and an area covering the centre
        /// leaves the seed.
        /// </summary>
        private Rectangle GetFreeScreenArea()
        {
            var iUpperBorderToFind = _topazDeviceSpecs.PixelSize.Width / 2;
            var iLowerBorderToFind = iUpperBorderToFind + 1;

            var iLeftBorderToFind = _topazDeviceSpecs.PixelSize.Height / 2;
            var iRightBorderToFind = iLeftBorderToFind + 1;

            // find left border
            while (iUpperBorderToFind > 0)
            {
                if (IsClickableAreaRectangleIntersectingNewRectangle(iUpperBorderToFind - 1,
                                                                         iLowerBorderToFind,
                                                                         iLeftBorderToFind,
                                                                         iRightBorderToFind))
                {
                    break;
                }

                iUpperBorderToFind--;
            }

            // find upper border
            while (iLeftBorderToFind > 0)
            {
                if (IsClickableAreaRectangleIntersectingNewRectangle(iUpperBorderToFind,
                                                                         iLowerBorderToFind,
                                                                         iLeftBorderToFind - 1,
                                                                         iRightBorderToFind))
                {
                    break;
                }

                iLeftBorderToFind--;
            }

            // find right border
            while (iLowerBorderToFind < _topazDeviceSpecs.PixelSize.Width)
            {
                if (IsClickableAreaRectangleIntersectingNewRectangle(iUpperBorderToFind,
                                                                         iLowerBorderToFind + 1,
                                                                         iLeftBorderToFind,
                                                                         iRightBorderToFind))
                {
                    break;
                }

                iLowerBorderToFind++;
            }

            // find lower border
            while (iRightBorderToFind < _topazDeviceSpecs.PixelSize.Height)
            {
                if (IsClickableAreaRectangleIntersectingNewRectangle(iUpperBorderToFind,
                                                                         iLowerBorderToFind,
                                                                         iLeftBorderToFind,
                                                                         iRightBorderToFind + 1))
                {
                    break;
                }

                iRightBorderToFind++;
            }

            return new Rectangle(iUpperBorderToFind,
                                 iLeftBorderToFind,
                                 iLowerBorderToFind - iUpperBorderToFind,
                                 iRightBorderToFind - iLeftBorderToFind);
        }

        /// <summary>
        /// Builds the candidate from edge coordinates (width = right - left) and tests it with
        /// Rectangle.IntersectsWith against every clickable area. An empty dictionary means no
        /// intersection.
        /// </summary>
        private bool IsClickableAreaRectangleIntersectingNewRectangle(int left, int right, int top, int bottom)
        {
            var newRectangle = new Rectangle(left, top, right - left, bottom - top);

            foreach (var clickableArea in _clickableAreas)
            {
                var area = clickableArea.Value.Area;
                if (area.IntersectsWith(newRectangle))
                {
                    return true;
                }
            }

            return false;
        }

        protected override void DoPerformStartSigningInitialize(Image signingBackgroundImage,
                                                                ref uint noUserInteractionTimeoutInMilliseconds,
                                                                ref uint signatureFinishedTimeoutInMilliseconds,
                                                                IBinding binding,
                                                                DeviceInformation deviceInformation)
        {
            // Shows the background, sets 1-pixel pens and clears earlier points before narrowing
            // the capture window. The timeout refs are passed back unchanged.
            DoPerformShowInformation(signingBackgroundImage);

            SigPlusNetLib.Instance.SetImagePenWidth(1);
            SigPlusNetLib.Instance.SetDisplayPenWidth(1);
            SigPlusNetLib.Instance.ClearTablet();

            // Restrict signing to the area not covered by clickable areas
            var freeScreenArea = GetFreeScreenArea();
            // Only hotspots mapped before this call shape the free area, and areas mapped later do
            // not shrink it. The LCD window and the signature window are both set to it.
            SigPlusNetLib.Instance.LCDSetWindow(freeScreenArea.Left, freeScreenArea.Top, freeScreenArea.Width, freeScreenArea.Height);
            SigPlusNetLib.Instance.SetSigWindow(1,
                (short)freeScreenArea.Left,
                (short)freeScreenArea.Top,
                (short)freeScreenArea.Width,
                (short)freeScreenArea.Height);

            SigPlusNetLib.Instance.SetLCDCaptureMode(2);
        }

        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage,
                                                                     uint noUserInteractionTimeoutInMilliseconds,
                                                                     DeviceInformation deviceInformation)
        {
            // Same preparation as signing, but the LCD and signature windows are not touched.
            DoPerformShowInformation(confirmationImage);

            SigPlusNetLib.Instance.SetImagePenWidth(1);
            SigPlusNetLib.Instance.SetDisplayPenWidth(1);
            SigPlusNetLib.Instance.ClearTablet();
            SigPlusNetLib.Instance.SetLCDCaptureMode(2);
        }
    }
}
