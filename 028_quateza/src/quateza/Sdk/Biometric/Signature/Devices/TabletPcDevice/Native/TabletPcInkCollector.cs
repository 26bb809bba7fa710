/*
 * Wraps a COM ink collector bound to a WinForms control and turns its pen, touch and mouse packets
 * into position and pressure events. Connect binds the collector to the control's window,
 * enumerates tablets and derives the area bounds, screen DPI and maximum pressure that later
 * scaling relies on. Start and Stop switch event delivery and collection on and off, and
 * Disconnect detaches the window. Each packet batch goes through HandleMouseAction, which scales
 * coordinates to hundredths of a pixel, scales pressure into 0..max, stores the last point and
 * raises PacketRecorded or TouchPacketRecorded. Lift events and out-of-area packets go through
 * RaiseMouseUp, which repeats the stored point once with null pressure and then clears it.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice.Native
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    using quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice.Exceptions;

    /// <summary>
    /// Expected call order is Connect, then Start, with Stop and Disconnect to finish; the packet
    /// handlers read state that only Connect fills in.
    /// </summary>
    public class TabletPcInkCollector
    {
        /// <summary>
        /// Created and subscribed once in the constructor, so every later Connect reuses the same
        /// collector and handlers.
        /// </summary>
        private readonly MSINKAUTLib.InkCollector _inkCollector;
        private readonly bool _tabletPcMultitouchModeEnabled;
        /// <summary>
        /// Static, so packet and lift handling is serialized across all instances, not just within
        /// one.
        /// </summary>
        private static readonly object _syncRoot = new object();

        private float _dpiX;
        private float _dpiY;
        /// <summary>
        /// The last accepted point and pressure; all three are set together and cleared together,
        /// and RaiseMouseUp acts only when all are present.
        /// </summary>
        private int? _mouseScreenPositionX;
        private int? _mouseScreenPositionY;
        private short? _mousePressure;
        /// <summary>
        /// Full-scale pressure from Connect: 1 when no active tablet exists, otherwise the largest
        /// active tablet range.
        /// </summary>
        private short _maxPressure;
        /// <summary>
        /// Area bounds are in hundredths of a pixel: a 200-pixel-wide control gives a maximum X of
        /// 20000.
        /// </summary>
        private int _areaMaxX;
        private int _areaMaxY;
        private int _areaMinX;
        private int _areaMinY;
        /// <summary>
        /// Only packets from tablets matching one of these entries are processed.
        /// </summary>
        private TabletInfo[] _tablets;
        /// <summary>
        /// Remembers whether the last accepted packet came from touch, so the lift event goes to
        /// the same event as the packets before it.
        /// </summary>
        private bool _isHandlingTouchPacket;

        public TabletPcInkCollector(bool tabletPcMultitouchModeEnabled = true)
        {
            _inkCollector = new MSINKAUTLib.InkCollector();
            _tabletPcMultitouchModeEnabled = tabletPcMultitouchModeEnabled;
            // NewInAirPackets goes to the handler that passes simulateMouseDown, so hover packets
            // are reported with pressure 0.
            _inkCollector.NewPackets += InkCollector_MouseMove;
            _inkCollector.NewInAirPackets += InkCollector_CursorButtonDown;
            _inkCollector.MouseUp += InkCollector_MouseUp;
            _inkCollector.CursorButtonUp += InkCollector_CursorButtonUp;
        }

        public void Connect(Control control, out bool isPressureSupported, out short maxPressure, out Rectangle boundaries, out string printName)
        {
            Exception inkCollectorException = null;
            IntPtr hwnd;

            // Outputs are set up front because a null control or a control without a handle
            // returns early with these defaults.
            isPressureSupported = false;
            maxPressure = 0;
            boundaries = new Rectangle();
            printName = string.Empty;

            if (control == null || control.Handle == IntPtr.Zero)
            {
                return;
            }

            // Clears any point left from an earlier session so no stale lift event is raised after
            // reconnecting.
            _mouseScreenPositionX = null;
            _mouseScreenPositionY = null;
            _mousePressure = null;

            // The collector is switched off before its window and settings are changed; a failure
            // here is wrapped and rethrown.
            if (_inkCollector.Enabled)
            {
                try
                {
                    _inkCollector.Enabled = false;
                }
                catch (Exception ex)
                {
                    inkCollectorException = ex;
                    throw new ApplicationException(StringResourceCache.GetCachedString(-1440385972), inkCollectorException);
                }
            }

            _inkCollector.hWnd = (hwnd = control.Handle).ToInt32();
            _inkCollector.DynamicRendering = false;
            _inkCollector.AutoRedraw = false;
            _inkCollector.CollectionMode = MSINKAUTLib.InkCollectionMode.ICM_InkOnly;
            // A zero-sized rectangle is created from a CLSID string and passed as the window input
            // rectangle.
            MSINKAUTLib.InkRectangle inkRectangle = (MSINKAUTLib.InkRectangle)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid(StringResourceCache.GetCachedString(-1440385649))));
            inkRectangle.Left = 0;
            inkRectangle.Right = 0;
            inkRectangle.Top = 0;
            inkRectangle.Bottom = 0;
            MSINKAUTLib.InkRectangle inkWindowRectangle = inkRectangle;
            _inkCollector.SetWindowInputRectangle(inkWindowRectangle);

            // The handlers read each packet's first two values as X and Y and its third, when
            // present, as pressure.
            _inkCollector.DesiredPacketDescription = new string[] { StringResourceCache.GetCachedString(-1440385564), StringResourceCache.GetCachedString(-1440385577), StringResourceCache.GetCachedString(-1440385810) };
            _tablets = TabletPcHelper.EnumerateTablets(out List<TabletInfo> systemDevices, _tabletPcMultitouchModeEnabled).ToArray();
            // Connecting fails outright when enumeration yields no usable tablet.
            if (_tablets.Length == 0)
            {
                throw new TabletPcException(StringResourceCache.GetCachedString(-1440385790));
            }

            var printNameBuilder = new StringBuilder();
            foreach (var tablet in _tablets)
            {
                printNameBuilder.Append(tablet.ToDisplayString());
                printNameBuilder.Append(' ');

                // Only active tablets count toward pressure support. With Count 0 and Level 1024,
                // the range and maximum pressure become 1024.
                if (tablet.IsActive)
                {
                    isPressureSupported = true;
                    int range = tablet.Level - tablet.Count;
                    maxPressure = Math.Max(maxPressure, (short)range);
                }
            }

            // System devices that were enumerated separately only add to the display name after a
            // separator; they are not matched against packets.
            if (systemDevices.Count > 0)
            {
                printNameBuilder.Append(StringResourceCache.GetCachedString(-1440385690));
                foreach (var tablet in systemDevices)
                {
                    printNameBuilder.Append(' ');
                    printNameBuilder.Append(tablet.ToDisplayString());
                }
            }

            printName = printNameBuilder.ToString();

            _inkCollector.SetAllTabletsMode(_tabletPcMultitouchModeEnabled);
            _areaMinX = 0;
            _areaMinY = 0;
            // Bounds are scaled by 100 to match the hundredths-of-a-pixel coordinates that
            // HandleMouseAction produces.
            _areaMaxX = control.Width * 100;
            _areaMaxY = control.Height * 100;
            boundaries = GetBoundaries();
            // Screen DPI is captured here because packet coordinates are converted from HIMETRIC
            // units using it.
            using (var g = control.CreateGraphics())
            {
                _dpiX = g.DpiX;
                _dpiY = g.DpiY;
            }
            // A device without pressure reports a maximum of 1, and contact packets then always
            // carry that full value.
            short num = isPressureSupported ? Math.Min((short)32767, maxPressure) : (short)1;
            _maxPressure = maxPressure = num;
        }

        public Rectangle GetBoundaries()
        {
            return new Rectangle(this._areaMinX, this._areaMinY, this._areaMaxX - this._areaMinX, this._areaMaxY - this._areaMinY);
        }

        public bool IsConnected()
        {
            // Disconnect resets hWnd to zero even when disabling throws, so this returns false
            // after any Disconnect that got that far.
            return this._inkCollector.hWnd != IntPtr.Zero.ToInt32();
        }

        public void Start()
        {
            this._inkCollector.SetEventInterest(MSINKAUTLib.InkCollectorEventInterest.ICEI_NewPackets, true);
            this._inkCollector.SetEventInterest(MSINKAUTLib.InkCollectorEventInterest.ICEI_NewInAirPackets, true);
            this._inkCollector.SetEventInterest(MSINKAUTLib.InkCollectorEventInterest.ICEI_MouseUp, true);
            this._inkCollector.SetEventInterest(MSINKAUTLib.InkCollectorEventInterest.ICEI_CursorButtonUp, true);
            this._inkCollector.Enabled = true;
        }

        public void Stop()
        {
            this._inkCollector.SetEventInterest(MSINKAUTLib.InkCollectorEventInterest.ICEI_NewPackets, false);
            this._inkCollector.SetEventInterest(MSINKAUTLib.InkCollectorEventInterest.ICEI_NewInAirPackets, false);
            this._inkCollector.SetEventInterest(MSINKAUTLib.InkCollectorEventInterest.ICEI_MouseUp, false);
            this._inkCollector.SetEventInterest(MSINKAUTLib.InkCollectorEventInterest.ICEI_CursorButtonUp, false);
            this._inkCollector.Enabled = false;
        }

        /// <summary>
        /// Polls every 50 ms for up to five seconds until no stroke is being collected, then
        /// disables the collector. An error while disabling is logged and swallowed, and the
        /// timeout throws.
        /// </summary>
        public void Disconnect()
        {
            var timeStart = DateTime.Now;
            while (DateTime.Now.Subtract(timeStart).TotalSeconds < 5)
            {
                if (!this._inkCollector.CollectingInk)
                {
                    try
                    {
                        this._inkCollector.Enabled = false;
                        return;
                    }
                    catch (Exception ex)
                    {
                        string message = StringResourceCache.GetCachedString(-1440385676);
                        SdkLogging.Log(message, ex);
                        return;
                    }
                    finally
                    {
                        this._inkCollector.hWnd = IntPtr.Zero.ToInt32();
                    }
                }

                Thread.Sleep(50);
            }

            throw new ApplicationException(StringResourceCache.GetCachedString(-1440385362));
        }

        private void InkCollector_MouseMove(MSINKAUTLib.IInkCursor cursor, MSINKAUTLib.IInkStrokeDisp inkStroke, int cPackets, ref object packetsData)
        {
            this.HandleMouseAction(cursor, cPackets, ref packetsData);
        }

        private void InkCollector_CursorButtonDown(MSINKAUTLib.IInkCursor cursor, int cPackets, ref object packetsData)
        {
            this.HandleMouseAction(cursor, cPackets, ref packetsData, true);
        }

        private void InkCollector_CursorButtonUp(MSINKAUTLib.IInkCursor Cursor, MSINKAUTLib.IInkCursorButton Button)
        {
            this.RaiseMouseUp();
        }

        private void InkCollector_MouseUp(MSINKAUTLib.InkMouseButton Button, MSINKAUTLib.InkShiftKeyModifierFlags Shift, int x, int y, ref bool Cancel)
        {
            this.RaiseMouseUp();
        }

        /// <summary>
        /// Packet data is flat, with packetCount values per packet. With cPackets 3 and 9 values,
        /// the stride is 3 and packets start at indices 0, 3 and 6.
        /// </summary>
        private void HandleMouseAction(MSINKAUTLib.IInkCursor cursor, int cPackets, ref object packetsData, bool simulateMouseDown = false)
        {
            lock (_syncRoot)
            {
                TabletInfo tabletDeviceInfo = FindTabletDeviceInfo((MSINKAUTLib.IInkTablet)cursor.Tablet);
                // Packets from unknown tablets and empty batches are dropped without any event.
                if (tabletDeviceInfo == null || cPackets <= 0)
                {
                    return;
                }

                int[] packetData = (int[])packetsData;
                int packetCount = packetData.Length / cPackets;
                int packetIndex = 0;
                while (true)
                {
                    if (packetIndex < packetData.Length)
                    {
                        double x = packetData[packetIndex];
                        double y = packetData[packetIndex + 1];
                        // HIMETRIC (0.01 mm) to hundredths of a pixel: x 2540 at 96 DPI gives
                        // 2540*96/2540*100 = 9600, which is 96 pixels.
                        x = Math.Round(x * this._dpiX / 2540 * 100);
                        y = Math.Round(y * this._dpiY / 2540 * 100);
                        // A point outside the control area ends the current stroke instead of
                        // being reported; the next in-area packet starts a new point.
                        if (x < this._areaMinX || x > this._areaMaxX || y < this._areaMinY || y > this._areaMaxY)
                        {
                            this.RaiseMouseUp();
                        }
                        else
                        {
                            short pressure = simulateMouseDown ? (short)0 : this._maxPressure;
                            if (!simulateMouseDown && packetCount > 2)
                            {
                                var range = tabletDeviceInfo.Level - tabletDeviceInfo.Count;
                                // Raw pressure is shifted down by Count with a floor of 1 when
                                // Count is positive. With Count 0, Level 1024, max 1024 and raw
                                // 512, the result is 512/1024*1024 = 512.
                                var value = Math.Max((tabletDeviceInfo.Count > 0) ? 1 : 0, packetData[packetIndex + 2] - tabletDeviceInfo.Count);
                                pressure = Math.Min(this._maxPressure, (short)(value / (double)range * this._maxPressure));
                            }

                            this._mouseScreenPositionX = (int)x;
                            this._mouseScreenPositionY = (int)y;
                            this._mousePressure = pressure;
                            var eventParam = this.PacketRecorded;
                            // Touch is recognized by the tablet name matching the touch
                            // device-kind enum name, and only when multitouch mode is on.
                            if (_tabletPcMultitouchModeEnabled && !string.IsNullOrEmpty(tabletDeviceInfo.name) && tabletDeviceInfo.name.Equals(MSINKAUTLib.TabletDeviceKind.TDK_Touch.ToString()))
                            {
                                eventParam = this.TouchPacketRecorded;
                                _isHandlingTouchPacket = true;
                            }
                            else
                            {
                                _isHandlingTouchPacket = false;
                            }

                            // The event field is copied before the null check, so a handler
                            // removed in between does not cause a null call.
                            if (eventParam != null)
                            {
                                var eventArgs = new TabletPcInkCollectorPacketRecordedEventArgs();
                                eventArgs.SetX(x);
                                eventArgs.SetY(y);
                                eventArgs.SetPressure(pressure);
                                eventParam(this, eventArgs);
                            }
                        }

                        packetIndex += packetCount;
                        continue;
                    }

                    break;
                }
            }
        }

        private void RaiseMouseUp()
        {
            lock (_syncRoot)
            {
                // Only a pending point triggers an event, so repeated lift notifications raise at
                // most one event per stroke.
                if (this._mouseScreenPositionX.HasValue && this._mouseScreenPositionY.HasValue && this._mousePressure.HasValue)
                {
                    var eventParam = _isHandlingTouchPacket ? this.TouchPacketRecorded : this.PacketRecorded;
                    if (eventParam != null)
                    {
                        var eventArgs = new TabletPcInkCollectorPacketRecordedEventArgs();
                        eventArgs.SetX(this._mouseScreenPositionX.Value);
                        eventArgs.SetY(this._mouseScreenPositionY.Value);
                        // Null pressure is what marks this event as the end of a stroke, as
                        // opposed to a hover packet with pressure 0.
                        eventArgs.SetPressure(null);
                        eventParam(this, eventArgs);
                    }

                    this._mouseScreenPositionX = null;
                    this._mouseScreenPositionY = null;
                    this._mousePressure = null;
                }
            }
        }

        /// <summary>
        /// The COM tablet is converted to a TabletInfo and compared with IsSameAs against the
        /// tablets from Connect; it returns null when none matches.
        /// </summary>
        private TabletInfo FindTabletDeviceInfo(MSINKAUTLib.IInkTablet tablet)
        {
            var tabletPcDeviceInfo = TabletPcHelper.BuildTabletInfo(tablet);
            return _tablets.FirstOrDefault((a) => tabletPcDeviceInfo.IsSameAs(a));
        }

        public event EventHandler<TabletPcInkCollectorPacketRecordedEventArgs> PacketRecorded;

        public event EventHandler<TabletPcInkCollectorPacketRecordedEventArgs> TouchPacketRecorded;

        /// <summary>
        /// X and Y are in hundredths of a pixel. Pressure is null for a lift, 0 for hover and up to
        /// the maximum for contact.
        /// </summary>
        public class TabletPcInkCollectorPacketRecordedEventArgs : EventArgs
        {
            private double _x;
            private double _y;
            private short? _pressure;

            public double X
            {
                get { return _x; }
            }

            /// <summary>
            /// The setters are internal, so only this assembly fills in event data and handlers see
            /// it as read-only.
            /// </summary>
            internal void SetX(double x)
            {
                _x = x;
            }

            public double Y
            {
                get { return _y; }
            }

            internal void SetY(double y)
            {
                _y = y;
            }

            public short? Pressure
            {
                get { return _pressure; }
            }

            internal void SetPressure(short? pressure)
            {
                _pressure = pressure;
            }
        }
    }
}
