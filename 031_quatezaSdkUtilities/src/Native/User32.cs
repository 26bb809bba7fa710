namespace quateza.Sdk.Utilities.Native
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Wraps the user32 display enumeration calls.
    /// </summary>
    public static class User32
    {
        public const int ENUM_CURRENT_SETTINGS = DEVMODE.ENUM_CURRENT_SETTINGS;

        public delegate bool MonitorEnumDelegate(IntPtr hMonitor, IntPtr hdcMonitor, ref RECT lprcMonitor, IntPtr dwData);

        [DllImport("user32.dll")]
        public static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip, MonitorEnumDelegate lpfnEnum, IntPtr dwData);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool GetMonitorInfo(IntPtr hMonitor, ref MonitorInfoEx lpmi);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE devMode);

        [DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "EnumDisplayDevices")]
        private static extern bool EnumDisplayDevicesNative(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);

        /// <summary>
        /// Lists the display adapters with the monitors attached to each, keyed by the adapter's
        /// device string.
        /// </summary>
        public static Dictionary<string, EnumDisplayDevicesResult> EnumDisplayDevices()
        {
            var result = new Dictionary<string, EnumDisplayDevicesResult>();
            var adapter = DISPLAY_DEVICE.Create();
            for (uint adapterIndex = 0; EnumDisplayDevicesNative(null, adapterIndex, ref adapter, 0); adapterIndex++)
            {
                var entry = new EnumDisplayDevicesResult { Adapter = adapter };
                var monitor = DISPLAY_DEVICE.Create();
                for (uint monitorIndex = 0; EnumDisplayDevicesNative(adapter.DeviceName, monitorIndex, ref monitor, 0); monitorIndex++)
                {
                    entry.Monitors.Add(monitor);
                    monitor = DISPLAY_DEVICE.Create();
                }

                result[adapter.DeviceString + " (" + adapter.DeviceName + ")"] = entry;
                adapter = DISPLAY_DEVICE.Create();
            }

            return result;
        }

        [DllImport("user32.dll")]
        private static extern bool PhysicalToLogicalPoint(IntPtr hWnd, ref POINT lpPoint);

        /// <summary>
        /// Converts a point from physical to logical coordinates of the window (DPI virtualization).
        /// </summary>
        public static bool TransformPhysicalToLogical(IntPtr hWnd, ref POINT point)
        {
            return PhysicalToLogicalPoint(hWnd, ref point);
        }

        /// <summary>
        /// Converts a client point of the control with the window handle to screen coordinates; it may be
        /// called from any thread.
        /// </summary>
        public static System.Drawing.Point ThreadSavePointToScreen(IntPtr hWnd, System.Drawing.Point point)
        {
            return System.Windows.Forms.Control.FromHandle(hWnd).PointToScreen(point);
        }

        /// <summary>
        /// Converts a screen point to client coordinates of the control with the window handle; it may be
        /// called from any thread.
        /// </summary>
        public static void ThreadSavePointToClient(IntPtr hWnd, ref POINT point)
        {
            System.Drawing.Point clientPoint = System.Windows.Forms.Control.FromHandle(hWnd).PointToClient(new System.Drawing.Point(point.x, point.y));
            point = new POINT(clientPoint.X, clientPoint.Y);
        }
    }

    /// <summary>
    /// A point in window coordinates (Win32 POINT).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;

        public POINT(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public POINT(POINT point)
        {
            x = point.x;
            y = point.y;
        }
    }

    /// <summary>
    /// One display adapter and the monitors attached to it.
    /// </summary>
    public class EnumDisplayDevicesResult
    {
        public DISPLAY_DEVICE Adapter;
        public List<DISPLAY_DEVICE> Monitors = new List<DISPLAY_DEVICE>();
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct DISPLAY_DEVICE
    {
        public int cb;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DeviceName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceString;
        public DisplayDeviceStateFlags StateFlags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceKey;

        public static DISPLAY_DEVICE Create()
        {
            var device = new DISPLAY_DEVICE();
            device.cb = Marshal.SizeOf(device);
            return device;
        }
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct MonitorInfoEx
    {
        public int Size;
        public RECT Monitor;
        public RECT WorkArea;
        public MonitorInfoFlags Flags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DeviceName;

        public void Init()
        {
            this.Size = Marshal.SizeOf(typeof(MonitorInfoEx));
            this.DeviceName = string.Empty;
        }
    }

    [Flags]
    public enum MonitorInfoFlags
    {
        None = 0,
        Primary = 1
    }

    public enum ScreenOrientation
    {
        Angle0 = 0,
        Angle90 = 1,
        Angle180 = 2,
        Angle270 = 3
    }
}
