/*
 * Collects pen input, and touch input when allowed, from Tablet PC ink hardware over a Windows
 * Forms control, and raises each packet as an event. Connect binds the COM ink collector to the
 * control's window, lists the usable tablets, and reports the pressure scale, the bounds and a
 * device description. Start and Stop switch event interest and collection, and Disconnect waits
 * for any stroke to finish before releasing the window. Packet callbacks convert HIMETRIC
 * coordinates to hundredths of a pixel, scale pressure to one common maximum, and raise
 * PacketRecorded or TouchPacketRecorded. When the pen lifts or leaves the area, the last point is
 * sent again with null pressure to mark the stroke's end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MSINKAUTLib;
using quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice.Exceptions;

namespace quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice.Native
{
    public class TabletPcInkCollector
    {
        /// <summary>
        /// Static, so the lock serializes packet handling and stroke-end forwarding across every
        /// instance, not only this one.
        /// </summary>
        private static readonly object syncObject = new object();
        
        private readonly InkCollector _inkCollector;

        /// <summary>
        /// Screen resolution used to convert HIMETRIC to pixels; it stays 96 until Connect reads
        /// the control's real DPI.
        /// </summary>
        private float dpiX = 96;
        private float dpiY = 96;
    
        /// <summary>
        /// Common pressure scale for all events: the largest active device range, capped at
        /// short.MaxValue, or 1 when no device reports pressure.
        /// </summary>
        private short maxPressure;

        /// <summary>
        /// Last in-bounds point and pressure; all null means no open stroke, so ForwardLastPressure
        /// sends nothing.
        /// </summary>
        private int? lastX, lastY;
        private short? lastPressure;
        /// <summary>
        /// Accepted area in hundredths of a pixel, from 0 to the control size times 100, set by
        /// Connect.
        /// </summary>
        private int maxX, maxY;
        private int minX, minY;

        /// <summary>
        /// Tablets accepted by Connect; packets from a tablet not matched here are dropped.
        /// </summary>
        private DeviceInfo[] inkTabletDeviceData;

        private readonly bool acceptTouch;

        /// <summary>
        /// Remembers which event got the last point, so the stroke-end notification goes to the
        /// same subscribers.
        /// </summary>
        private bool lastEventWasTouch = false;

        /// <summary>
        /// Creates the ink collector; <paramref name="acceptTouch"/> lets touch input through as well as pen input.
        /// </summary>
        public TabletPcInkCollector(bool acceptTouch)
        {
            this.acceptTouch = acceptTouch;
            _inkCollector = new InkCollector();
            // Handlers are attached now but receive nothing until Start sets event interest.
            _inkCollector.NewPackets += InkCollectorOnNewPackets;
            _inkCollector.NewInAirPackets += InkCollectorOnNewInAirPackets;
            _inkCollector.MouseUp += inkCollectorOnMouseUp;
            _inkCollector.CursorButtonUp += inkCollectorOnCursorButtonUp;
        }

        public event EventHandler<TabletPcInkCollectorPacketRecordedEventArgs> PacketRecorded;

        public event EventHandler<TabletPcInkCollectorPacketRecordedEventArgs> TouchPacketRecorded;
        
        public void Connect(Control control, out bool isPressureSupported, out short maxPressure, out Rectangle boundaries, out string printName)
        {
            // Outputs get defaults first, so an early return for a missing control or handle still
            // leaves them defined.
            isPressureSupported = false;
            maxPressure = 0;
            boundaries = new Rectangle();
            printName = string.Empty;
            
            if (control == null || control.Handle == IntPtr.Zero)
                return;
            
            lastX = null;
            lastY = null;
            lastPressure = null;

            // The collector is disabled before its window and settings change; a failure here is
            // wrapped and rethrown.
            if (_inkCollector.Enabled)
            {
                try
                {
                    _inkCollector.Enabled = false;
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Could not deactivate InkCollector.", ex);
                }
            }
            
            _inkCollector.hWnd = control.Handle.ToInt32();
            _inkCollector.DynamicRendering = false;
            _inkCollector.AutoRedraw = false;

            _inkCollector.CollectionMode = InkCollectionMode.ICM_InkOnly;

            // An all-zero input rectangle, which the ink API treats as the whole window.
            InkRectangle rect = (InkRectangle)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("15AC1E23-7DE9-4C30-90CA-68968E361F74")));
            rect.Left = 0;
            rect.Right = 0;
            rect.Top = 0;
            rect.Bottom = 0;

            InkRectangle areaVar = rect;
            _inkCollector.SetWindowInputRectangle(areaVar);
            // This order fixes the buffer layout read in HandleNewInAirPackets: X at offset, Y at
            // offset+1, pressure at offset+2.
            _inkCollector.DesiredPacketDescription = new[] { "X", "Y", "NormalPressure" };

            List<DeviceInfo> tabletDataList;
            
            inkTabletDeviceData = TabletPcHelper.GetTabletDevices(out tabletDataList, acceptTouch).ToArray();

            if (inkTabletDeviceData.Length == 0)
                throw new TabletPcException("No Valid Tablets found.");
           
            var printNames = new StringBuilder();

            foreach (var deviceData in inkTabletDeviceData)
            {
                printNames.Append(deviceData);
                printNames.Append(' ');

                // Only active devices add to the pressure scale; active ranges of 1024 and 2048
                // give maxPressure 2048.
                if (deviceData.IsActive)
                {
                    isPressureSupported = true;
                    int pressureRange = deviceData.Sequence - deviceData.Revision;
                    maxPressure = Math.Max(maxPressure, (short)pressureRange);
                }
            }

            // Incompatible devices are appended after a marker; devices A and B plus incompatible
            // C give "A B blocked -  C".
            if (tabletDataList.Count > 0)
            {
                printNames.Append("blocked - ");
                foreach (var tabletPcNotCompatibleData in tabletDataList)
                {
                    printNames.Append(' ');
                    printNames.Append(tabletPcNotCompatibleData);
                }
            }

            printName = printNames.ToString();

            _inkCollector.SetAllTabletsMode(acceptTouch);
       
            minX = 0;
            minY = 0;

            // Bounds use hundredths of a pixel to match converted packets; a 300x200 control gives
            // 30000x20000.
            maxX = control.Width * 100;
            maxY = control.Height * 100;
            
            boundaries = GetBoundaries();

            using (Graphics g = control.CreateGraphics())
            {
                dpiX = g.DpiX;
                dpiY = g.DpiY;
            }

            // Sets both the field and the out value; with no active device the scale is 1.
            this.maxPressure = maxPressure = isPressureSupported ? Math.Min(short.MaxValue, maxPressure) : (short)1;
        }

        public Rectangle GetBoundaries()
        {
            return new Rectangle(minX, minY, maxX - minX, maxY - minY);
        }

        public bool IsConnected()
        {
            // Connected means a window handle is set; Disconnect sets it back to zero.
            return _inkCollector.hWnd != IntPtr.Zero.ToInt32();
        }
        
        public void Start()
        {
            _inkCollector.SetEventInterest(InkCollectorEventInterest.ICEI_NewPackets, true);
            _inkCollector.SetEventInterest(InkCollectorEventInterest.ICEI_NewInAirPackets, true);
            _inkCollector.SetEventInterest(InkCollectorEventInterest.ICEI_MouseUp, true);
            _inkCollector.SetEventInterest(InkCollectorEventInterest.ICEI_CursorButtonUp, true);
            _inkCollector.Enabled = true;
        }

        public void Stop()
        {
            _inkCollector.SetEventInterest(InkCollectorEventInterest.ICEI_NewPackets, false);
            _inkCollector.SetEventInterest(InkCollectorEventInterest.ICEI_NewInAirPackets, false);
            _inkCollector.SetEventInterest(InkCollectorEventInterest.ICEI_MouseUp, false);
            _inkCollector.SetEventInterest(InkCollectorEventInterest.ICEI_CursorButtonUp, false);
            _inkCollector.Enabled = false;
        }

        public void Disconnect()
        {
            DateTime start = DateTime.Now;

            // Polls every 50 ms for up to 5 seconds until no stroke is being collected, then
            // disables the collector; if time runs out, it throws.
            while (DateTime.Now.Subtract(start).TotalSeconds < 5)
            {
                if (!_inkCollector.CollectingInk)
                {
                    try
                    {
                        _inkCollector.Enabled = false;
                    }
                    catch (Exception ex)
                    {
                        SdkLogging.Log("Exception at InkCollector.Enabled = false", ex);
                    }
                    finally
                    {
                        // Clearing the handle in finally makes IsConnected false even when
                        // disabling throws.
                        _inkCollector.hWnd = IntPtr.Zero.ToInt32();
                    }
                    return;
                }

                Thread.Sleep(50);
            }

            throw new ApplicationException("Can not disconnect device. Timed out.");
        }

        private void InkCollectorOnNewInAirPackets(IInkCursor icursor, int Count, ref object PacketData)
        {
            // In-air packets pass false, so their pressure is always 0.
            HandleNewInAirPackets(icursor, Count, ref PacketData, false);
        }

        private void InkCollectorOnNewPackets(IInkCursor icursor, IInkStrokeDisp istrkNew, int Count, ref object PacketData)
        {
            // Packets on the surface pass true, so their pressure comes from the hardware value or
            // defaults to maxPressure.
            HandleNewInAirPackets(icursor, Count, ref PacketData, true);
        }

        private void inkCollectorOnCursorButtonUp(IInkCursor icursor, IInkCursorButton newButton)
        {
            // A pen button release ends the stroke by sending the last point again.
            ForwardLastPressure();
        }

        private void inkCollectorOnMouseUp(InkMouseButton button, InkShiftKeyModifierFlags shift, int X, int Y, ref bool cancel)
        {
            ForwardLastPressure();
        }
 
        /// <summary>
        /// Runs under the shared lock. It drops packets from unknown tablets, converts and
        /// bounds-checks each packet, scales pressure, and records the point as the open stroke's
        /// end before raising the chosen event.
        /// </summary>
        private void HandleNewInAirPackets(IInkCursor icursor, int Count, ref object PacketData, bool pressureSupported)
        {
            lock (syncObject)
            {
                var deviceData = FindSuitableInkTablet(icursor.Tablet);

                if (deviceData == null)
                    return;
            
                if (Count <= 0)
                    return;
                
                var buffer = (int[])PacketData;
                //          x  y  pressure
                // 3 int per packet
                int packets = buffer.Length / Count;

                for (int offset = 0; offset < buffer.Length; offset += packets)
                {
                    double xHim = buffer[offset];
                    double yHim = buffer[offset + 1];
                    
                    // HIMETRIC has 2540 units per inch; at 96 DPI, x = 2540 becomes 96 pixels,
                    // stored as 9600.
                    xHim = Math.Round(xHim * dpiX / 2540 * 100);
                    yHim = Math.Round(yHim * dpiY / 2540 * 100);

                    // A point outside the bounds ends the open stroke and is not reported.
                    if ((xHim < minX) || (xHim > maxX) || (yHim < minY) || (yHim > maxY))
                    {
                        ForwardLastPressure();
                        continue;
                    }

                    short pressure = (pressureSupported == false) ? (short)0 : maxPressure;

                    if (pressureSupported && (packets > 2))
                    {
                        // pressure sensitive
                        int pressureRange = deviceData.Sequence - deviceData.Revision;
                        // Raw pressure is shifted by Revision and kept at least 1 when Revision >
                        // 0; with Revision 0, Sequence 1024, maxPressure 2048 and raw 512, the
                        // result is 1024.
                        int hardwarePressure = Math.Max(deviceData.Revision > 0 ? 1 : 0, buffer[offset + 2] - deviceData.Revision);
                        pressure = Math.Min(maxPressure, (short)((double)hardwarePressure / (double)pressureRange * maxPressure));
                    }

                    lastX = (int)xHim;
                    lastY = (int)yHim;
                    lastPressure = pressure;

                    var handler = PacketRecorded;

                    // Touch packets go to TouchPacketRecorded only when touch is accepted and the
                    // device label equals the touch kind's name.
                    if (acceptTouch && !string.IsNullOrEmpty(deviceData.Label))
                    {
                        if (deviceData.Label.Equals(TabletDeviceKind.TDK_Touch.ToString()))
                        {
                            handler = TouchPacketRecorded;
                            lastEventWasTouch = true;
                        }
                        else
                        {
                            lastEventWasTouch = false;
                        }
                    }
                    else
                    {
                        lastEventWasTouch = false;
                    }

                    if (handler != null)
                    {
                        var args = new TabletPcInkCollectorPacketRecordedEventArgs();
                        args.SetX(xHim);
                        args.SetY(yHim);
                        args.SetPressure(pressure);
                        handler(this, args);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the stored last point with null pressure to the event that got the stroke, then
        /// clears the stroke so the lift is reported only once.
        /// </summary>
        private void ForwardLastPressure()
        {
            lock (syncObject)
            {
                if (!lastX.HasValue || !lastY.HasValue || !lastPressure.HasValue)
                    return;

                var handler = lastEventWasTouch ? TouchPacketRecorded : PacketRecorded;

                if (handler != null)
                {
                    var args = new TabletPcInkCollectorPacketRecordedEventArgs();
                    args.SetX(lastX.Value);
                    args.SetY(lastY.Value);
                    args.SetPressure(null);
                    handler(this, args);
                }

                lastX = null;
                lastY = null;
                lastPressure = null;
            }
        }

        /// <summary>
        /// Matches the event's tablet against the device list built by Connect; null means the
        /// packets are ignored.
        /// </summary>
        private DeviceInfo FindSuitableInkTablet(IInkTablet inkTablet)
        {
            var descriptor = TabletPcHelper.CreateTabletDevice(inkTablet);
            return inkTabletDeviceData.FirstOrDefault(deviceData => descriptor.Matches(deviceData));
        }

        /// <summary>
        /// Packet data: X and Y in hundredths of a pixel; a null Pressure marks the end of a
        /// stroke.
        /// </summary>
        public class TabletPcInkCollectorPacketRecordedEventArgs : EventArgs
        {
            private double x;
            private double y;
            private short? pressure;

            public double X
            {
                get { return x; }
            }

            internal void SetX(double value)
            {
                x = value;
            }

            public double Y
            {
                get { return y; }
            }

            internal void SetY(double value)
            {
                y = value;
            }

            public short? Pressure
            {
                get { return pressure; }
            }

            internal void SetPressure(short? value)
            {
                pressure = value;
            }
        }
    }
}
