using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using quateza.Sdk.Utilities.Native;
using ScreenOrientation = quateza.Sdk.Utilities.Native.ScreenOrientation;

// ReSharper disable once CheckNamespace
namespace quateza.Sdk.Utilities
{
    /// <summary>
    /// Class for processing information about display settings and resolution.
    /// </summary>
    public class DisplayInfo
    {
        /// <summary>
        /// Cached result of AllScreens; null means the list is rebuilt on the next read. Every read
        /// and write goes through allDisplaysLock.
        /// </summary>
        private static DisplayInfo[] allDisplays;
        /// <summary>
        /// The lock is re-entrant on the same thread, so GetScreenRectangle and
        /// FindMatchingDisplayInfo can hold it while reading AllScreens, which takes it again.
        /// </summary>
        private static readonly object allDisplaysLock = new object();
        private bool primary;
        private Rectangle bounds;
        private Size dpiNormalizedSize;
        private string name;
        private string monitorFriendlyName;
        private SystemInfo.MonitorInfo monitorInfo;
        private EnumDisplayDevicesResult enumDisplayDevicesResult;
        /// <summary>
        /// Starts at 1.0 so a DisplayInfo built by hand or from Screen.AllScreens reports no
        /// scaling unless GetScalingFactor sets one.
        /// </summary>
        private double scaling = 1.0;
        private ScreenOrientation? orientation;

        /// <summary>
        /// Determines whether the monitor is the primary monitor.
        /// </summary>
        public bool Primary { get => primary; set => primary = value; }

        /// <summary>
        /// Gets the boundaries of the¸display.
        /// </summary>
        public Rectangle Bounds { get => bounds; set => bounds = value; }

        /// <summary>
        /// Gets the display resolution normalized to a scaling of 100%.
        /// Primarily used to normalize signature capturing artwork for higher resolution tablets.
        /// </summary>
        public Size DpiNormalizedSize { get => dpiNormalizedSize; set => dpiNormalizedSize = value; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        public string Name { get => name; set => name = value; }

        /// <summary>
        /// Gets or sets the monitor friendly name.
        /// </summary>
        public string MonitorFriendlyName { get => monitorFriendlyName; set => monitorFriendlyName = value; }

        /// <summary>
        /// Gets or sets monitor information, like serial numbers.
        /// </summary>
        public SystemInfo.MonitorInfo MonitorInfo { get => monitorInfo; set => monitorInfo = value; }

        /// <summary>
        /// Null for displays built from Screen.AllScreens or from an "area:" index, and when no
        /// adapter matched the monitor's device name.
        /// </summary>
        public EnumDisplayDevicesResult EnumDisplayDevicesResult { get => enumDisplayDevicesResult; set => enumDisplayDevicesResult = value; }

        /// <summary>
        /// Gets or sets the display scaling factor.
        /// </summary>
        public double Scaling { get => scaling; set => scaling = value; }

        /// <summary>
        /// Gets whether the operating system has scaling enabled. This is typical for high resolution displays.
        /// </summary>
        public bool ScalingEnabled { get => Math.Abs(1.0 - Scaling) >= 0.0001; }

        /// <summary>
        /// Gets or sets the display orientation.
        /// </summary>
        public ScreenOrientation? Orientation { get => orientation; set => orientation = value; }

        /// <summary>
        /// Gets a string representation (used for logging).
        /// </summary>
        /// <returns>A human readable string.</returns>
        public override string ToString()
        {
            // This local hides the field of the same name, so the text reads the Scaling property.
            // It is left out at 100% scaling, meaning within 0.0001 of 1.0.
            var scaling = this.ScalingEnabled
                ? $" Scaling: {this.Scaling}"
                : string.Empty;
            var orientation = this.Orientation.HasValue
                ? $" Orientation: {this.Orientation}"
                : string.Empty;

            // The first part has the form WIDTHxHEIGHT+X+Y, for example 1920x1080+-1920+0 for a
            // monitor placed left of the primary one.
            return $"{this.Bounds.Width}x{this.Bounds.Height}+{this.Bounds.X}+{this.Bounds.Y} Primary: {this.Primary} {this.Name} MonitorFriendlyName {this.MonitorFriendlyName} {scaling} {orientation}";
        }

        /// <summary>
        /// Resets the cached information. Can be useful in case some display settings have changed.
        /// </summary>
        public static void ResetCache()
        {
            // After this, the next AllScreens read enumerates the monitors again. Instances handed
            // out earlier keep their old values.
            lock (allDisplaysLock)
            {
                allDisplays = null;
            }
        }

        /// <summary>
        /// Gets a rectangle representing the combined dimensions of all connected monitors.
        /// </summary>
        public static Rectangle GetScreenRectangle()
        {
            Rectangle value;

            lock (allDisplaysLock)
            {
                // Starting at zero keeps the virtual-screen origin inside the result even if no
                // monitor covers it. With no displays at all the result is an empty rectangle at
                // 0,0.
                int top = 0, left = 0, bottom = 0, right = 0;

                foreach (var display in AllScreens)
                {
                    if (display.Bounds.Left < left)
                    {
                        left = display.Bounds.Left;
                    }

                    if (display.Bounds.Top < top)
                    {
                        top = display.Bounds.Top;
                    }

                    if (display.Bounds.Right > right)
                    {
                        right = display.Bounds.Right;
                    }

                    if (display.Bounds.Bottom > bottom)
                    {
                        bottom = display.Bounds.Bottom;
                    }
                }

                // For example, a screen at -1920,0 of size 1920x1080 next to one at 0,0 of size
                // 2560x1440 gives a result of -1920,0 and 4480x1440.
                value = new Rectangle(left, top, right - left, bottom - top);
            }

            return value;
        }

        /// <summary>
        /// Finds the DisplayInfo that matches a Screen.
        /// </summary>
        /// <param name="screen">The screen to evaluate.</param>
        /// <returns>Whether a match exists.</returns>
        public static DisplayInfo FindMatchingDisplayInfo(Screen screen)
        {
            lock (allDisplaysLock)
            {
                foreach (var display in AllScreens)
                {
                    // The match is by device name only, ignoring case and surrounding whitespace,
                    // so screen.DeviceName must be non-null.
                    if (display.Name.Trim().Equals(screen.DeviceName.Trim(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        return display;
                    }
                }
            }

            // This is reached when the cached list is stale, for example after a monitor was
            // attached; ResetCache makes the next read rebuild it.
            throw new ApplicationException("No matching DisplayInfo found for Screen '" + screen.DeviceName + "'.");
        }

        /// <summary>
        /// Gets a list of all connected monitors.
        /// </summary>
        public static DisplayInfo[] AllScreens
        {
            get
            {
                lock (allDisplaysLock)
                {
                    // The list is built once and shared. Callers get the same array instance, so
                    // changing an element changes it for every caller until ResetCache.
                    if (allDisplays == null)
                    {
                        var displays = new List<DisplayInfo>();

                        if (SystemInfo.IsWindowsNt())
                        {
                            // This runs before EnumDisplayMonitors because the callback links each
                            // monitor to an adapter entry from this result.
                            var enumDisplayDevicesResult = User32.EnumDisplayDevices();
                            // "EnumDisplayMonitors" will complete the remaining fields in "DisplayInfo" with all these properties being returned by MonInfoDelegate:
                            // - "Monitor" (real physical monitor). It contains information about its physical dimensions.
                            // - "WorkArea".
                            // - "Flags".
                            // - "DeviceName" (Full name of virtual monitor, e.g. \\.\DISPLAY1, and which relates to the "DisplayName" of the EnumDisplayDevices method. The enumeration returns all virtual monitors or virtual displays. " Virtual monitors aren't always attached to the virtual displays. They are normal software objects and may or may not be attached to the virtual displays. Because a virtual display is a memory buffer, the virtual monitor is similar to the mouse or keyboard devices. It's a normal object waiting for input or doing something." [https://stackoverflow.com/a/35551789]
                            // Now there's only left to find the EnumDisplayDevices:
                            // - "Adapter.DeviceID" and "Adapter.DeviceName" - To determine the corresponding virtual monitor DeviceID with a link to its DisplayName. Example:
                            //     Desktop ('Settings' -> 'System' -> 'Display')
                            //     |
                            //     └── Monitor 0 ('WorkArea', Full name of virtual monitor: \\.\DISPLAY1)
                            //         |
                            //         ├── Intel(R) Iris(R) (DISPLAY1)
                            //         ├── Intel(R) Iris(R) (Microsoft Basic Render Driver)
                            //         └── NVIDIA GeForce RTX 2080 Ti with Max-Q Design
                            //             └── DISPLAY1 (ugly monitor model name of the real physical monitor)
                            // - Monitor.DeviceName and Monitor.DeviceId - To match the virtual monitor. Both are correctly set to \Registry\Machine\System\CurrentControlSet\Enum\<PNPDeviceID> of defined monitor, which is the same as virtual monitor.
                            // - Monitor.StateFlags.DeviceID - links to physical monitor, if connected.
                            User32.EnumDisplayMonitors(
                                IntPtr.Zero,
                                IntPtr.Zero,
                                (IntPtr hMonitor, IntPtr hdcMonitor, ref RECT lprcMonitor, IntPtr dwData) =>
                                {
                                    // Init has to run before GetMonitorInfo, which needs the
                                    // structure size field set in order to fill the extended
                                    // DeviceName.
                                    var mi = default(MonitorInfoEx);
                                    mi.Init();
                                    // If the call fails the monitor is skipped, but enumeration
                                    // goes on because the callback still returns true.
                                    if (User32.GetMonitorInfo(hMonitor, ref mi))
                                    {
                                        var monitorFriendlyName = string.Empty;
                                        EnumDisplayDevicesResult edd = null;
                                        if (enumDisplayDevicesResult != null)
                                        {
                                            foreach (var kvp in enumDisplayDevicesResult)
                                            {
                                                // The first adapter whose DeviceName matches the
                                                // monitor's DeviceName wins. Its dictionary key
                                                // becomes the friendly name; with no match, that
                                                // name stays empty.
                                                if (
                                                    !string.IsNullOrEmpty(kvp.Value?.Adapter.DeviceName)
                                                    && !string.IsNullOrEmpty(mi.DeviceName)
                                                    && kvp.Value.Adapter.DeviceName.Trim().Equals(mi.DeviceName.Trim(), StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    monitorFriendlyName = kvp.Key;
                                                    edd = kvp.Value;
                                                    break;
                                                }
                                            }
                                        }

                                        // Bounds must be set before GetScalingFactor, because the
                                        // unscaled branch copies Bounds.Size into
                                        // DpiNormalizedSize.
                                        var di = new DisplayInfo
                                        {
                                            Bounds = new Rectangle(mi.Monitor.Left, mi.Monitor.Top, mi.Monitor.Right - mi.Monitor.Left, mi.Monitor.Bottom - mi.Monitor.Top), Primary = mi.Flags == MonitorInfoFlags.Primary, Name = mi.DeviceName, MonitorFriendlyName = monitorFriendlyName, EnumDisplayDevicesResult = edd
                                        };
                                        // This can throw when horizontal and vertical scaling
                                        // differ. The exception then leaves the property getter
                                        // and allDisplays stays null.
                                        GetScalingFactor(di);

                                        var dd = new DEVMODE();
                                        if (User32.EnumDisplaySettings(mi.DeviceName, User32.ENUM_CURRENT_SETTINGS, ref dd))
                                        {
                                            // Orientation stays null when the current settings
                                            // can't be read.
                                            di.Orientation = (ScreenOrientation)dd.dmDisplayOrientation;
                                        }

                                        displays.Add(di);
                                    }

                                    // Returning false would stop the enumeration at this monitor.
                                    return true;
                                },
                                IntPtr.Zero);

                            // This second pass joins the monitor records to displays through the
                            // device path of each adapter's monitors.
                            var mis = SystemInfo.GetMonitorInfo();
                            foreach (var display in displays)
                            {
                                if (display?.EnumDisplayDevicesResult?.Monitors == null)
                                {
                                    continue;
                                }

                                // The device id uses '#' where the instance name uses '\', so it
                                // is normalised to '\' and lower case before the substring test.
                                foreach (var edddev in display.EnumDisplayDevicesResult.Monitors.Where(_ => !string.IsNullOrEmpty(_.DeviceID)).Select(_ => _.DeviceID.Replace('#', '\\').ToLowerInvariant()))
                                {
                                    foreach (var mi in mis)
                                    {
                                        if (mi == null || !mi.Active || string.IsNullOrEmpty(mi.InstanceName))
                                        {
                                            continue;
                                        }

                                        var mivalue = mi.InstanceName.ToLowerInvariant();
                                        // A trailing instance suffix starting at the last "_0" is
                                        // cut off so the rest can be found inside the device path.
                                        // When "_0" is at index 0 or absent, nothing is cut.
                                        var startIndex = mivalue.LastIndexOf("_0", StringComparison.InvariantCultureIgnoreCase);
                                        if (startIndex > 0)
                                        {
                                            mivalue = mivalue.Remove(startIndex);
                                        }

                                        if (!edddev.Contains(mivalue))
                                        {
                                            continue;
                                        }

                                        display.MonitorInfo = mi;
                                        break;
                                    }

                                    // Only the first matching monitor record is kept for each
                                    // display.
                                    if (display.MonitorInfo != null)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // this works for Mono under linux. The Screen.Bounds are not correct under 
                            // windows but we need them under windows, so we have to keep this conditional
                            displays.AddRange(Screen.AllScreens.Select(_ => new DisplayInfo { Bounds = _.Bounds, Primary = _.Primary, Name = _.DeviceName, EnumDisplayDevicesResult = null }));
                        }

                        // On Windows, a display whose monitor info call failed is missing from the
                        // array, so indexes count only the monitors that were read.
                        allDisplays = displays.ToArray();
                    }

                    return allDisplays;
                }
            }
        }

        /// <summary>
        /// Calculates the scaling factor.
        /// 
        /// On Windows the display metrics might have a scaling factor set than must be applied exactly, there might be some serious rounding errors introduced if this isn't considered.
        /// For some weird reason DisplayInfo.Bounds returns the scaled size, while the Desktop[Horzres|Vertres] and Horzres|Vertres report back the size without scaling.
        /// </summary>
        /// <param name="displayInfo">The display to evaluate.</param>
        private static void GetScalingFactor(DisplayInfo displayInfo)
        {
            // The DC is always released in the finally block, even when the scaling check throws.
            var monitorHandle = Gdi32.CreateDcForDisplay(displayInfo.Name);
            try
            {
                var scalingHandlezWidth = Gdi32.GetDeviceCaps(monitorHandle, Gdi32.DeviceCap.Desktophorzres);
                var horzing = Gdi32.GetDeviceCaps(monitorHandle, Gdi32.DeviceCap.Horzres);
                var scalingHandleHeight = Gdi32.GetDeviceCaps(monitorHandle, Gdi32.DeviceCap.Desktopvertres);
                var vertAsdf = Gdi32.GetDeviceCaps(monitorHandle, Gdi32.DeviceCap.Vertres);
                // The DESKTOP values are the real pixel resolution and HORZRES/VERTRES the logical
                // one. When they are equal there is no scaling.
                if (scalingHandlezWidth == horzing && scalingHandleHeight == vertAsdf)
                {
                    displayInfo.Scaling = 1.0;
                    displayInfo.DpiNormalizedSize = displayInfo.Bounds.Size;
                }
                else
                {
                    // For example, 3840 desktop pixels over 2560 logical pixels gives a factor of
                    // 1.5.
                    var horizontalScalingFactor = (double)scalingHandlezWidth / (double)horzing;
                    var verticalScalingFactor = (double)scalingHandleHeight / (double)vertAsdf;
                    // The two factors may differ by up to 0.01 to allow for rounding. A larger
                    // difference is treated as an error.
                    if (Math.Abs(horizontalScalingFactor - verticalScalingFactor) > 0.01)
                    {
                        throw new ApplicationException(string.Format("H-scaling != V-scaling: {0} != {1}", horizontalScalingFactor, verticalScalingFactor));
                    }

                    displayInfo.Scaling = horizontalScalingFactor;
                    // This normalized size is the physical desktop resolution, not Bounds.Size.
                    displayInfo.DpiNormalizedSize = new Size(scalingHandlezWidth, scalingHandleHeight);
                }
            }
            finally
            {
                Gdi32.DeleteDC(monitorHandle);
            }
        }

        /// <summary>
        /// Parses a screen index, which can be an integer (index), "last", "primary", "withoutprimary", "xpath" or a screen area.
        /// </summary>
        /// <param name="indexString">The screen index, which can be an integer (index), "last", "primary", "withoutprimary", "xpath" or a screen area.</param>
        /// <returns>the DisplayInfo that matches the provided index.</returns>
        public static DisplayInfo ParseScreenIndex(string indexString)
        {
            // This reads AllScreens, so it can trigger the enumeration and its exceptions.
            return ParseScreenIndex(AllScreens, indexString);
        }

        /// <summary>
        /// Parses a screen index, which can be an integer (index), "last", "primary", "withoutprimary", "xpath" or a screen area.
        /// </summary>
        /// <param name="displays">The displays to evaluate.</param>
        /// <param name="indexString">The screen index, which can be an integer (index), "last", "primary", "withoutprimary", "xpath" or a screen area.</param>
        /// <returns>the DisplayInfo that matches the provided index.</returns>
        public static DisplayInfo ParseScreenIndex(DisplayInfo[] displays, string indexString)
        {
            if (string.IsNullOrWhiteSpace(indexString))
            {
                throw new ArgumentException("Invalid screen index.");
            }

            // These keywords use current-culture comparison, while "xpath:" uses invariant
            // comparison.
            if (indexString.Equals("last", StringComparison.CurrentCultureIgnoreCase))
            {
                // Last and First throw on an empty array.
                return displays.Last();
            }

            if (indexString.Equals("primary", StringComparison.CurrentCultureIgnoreCase))
            {
                // Falls back to the first display when none is flagged as primary.
                return displays.FirstOrDefault(_ => _.Primary) ?? displays.First();
            }

            if (indexString.Equals("withoutprimary", StringComparison.CurrentCultureIgnoreCase))
            {
                // Picks the last non-primary display, or the last display when only the primary
                // exists.
                return displays.LastOrDefault(_ => !_.Primary) ?? displays.Last();
            }

            if (indexString.StartsWith("xpath:", StringComparison.InvariantCultureIgnoreCase))
            {
                // Despite the prefix, this is only a case-insensitive substring match against each
                // monitor DeviceID; the first display containing it is returned.
                var xpath = indexString.Substring("xpath:".Length);
                foreach (var display in displays)
                {
                    if (display.EnumDisplayDevicesResult?.Monitors == null)
                    {
                        continue;
                    }

                    foreach (var monitor in display.EnumDisplayDevicesResult.Monitors)
                    {
                        if (string.IsNullOrEmpty(monitor.DeviceID)
                            || !monitor.DeviceID.ToLower(CultureInfo.InvariantCulture).Contains(xpath.ToLower()))
                        {
                            continue;
                        }

                        return display;
                    }
                }

                throw new ArgumentException("Screen not found: '" + xpath + "'. Please note xpath is not validated by W3C rules.");
            }

            if (indexString.StartsWith("area:", StringComparison.CurrentCultureIgnoreCase))
            {
                // Expects "area:X:Y:W:H", for example "area:0:0:800:600". Fewer than four parts
                // throw IndexOutOfRange, extra parts are ignored, and each part must parse as an
                // XML integer.
                var parts = indexString.Substring("area:".Length).Split(new[] { ":" }, StringSplitOptions.None);

                var bounds = new Rectangle(
                    XmlConvert.ToInt32(parts[0]),
                    XmlConvert.ToInt32(parts[1]),
                    XmlConvert.ToInt32(parts[2]),
                    XmlConvert.ToInt32(parts[3]));

                // The result is a synthetic display. It isn't taken from AllScreens and so isn't
                // cached, and Name keeps the whole index string.
                return new DisplayInfo()
                {
                    Bounds = bounds,
                    DpiNormalizedSize = bounds.Size,
                    EnumDisplayDevicesResult = null,
                    Name = indexString,
                    Primary = false,
                };
            }

            // Any parse or range failure, including negative or too-large indexes, is turned into
            // an ArgumentException that keeps the cause.
            try
            {
                return displays[int.Parse(indexString, CultureInfo.InvariantCulture)];
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Invalid screen index value: '" + indexString + "'.", ex);
            }
        }
    }
}
