/*
 * Builds and caches one DisplayInfo record per attached monitor, then answers queries against that
 * cache. On Windows NT it enumerates monitors through User32. It pairs each monitor with an
 * adapter entry by device name, measures scaling from GDI device capabilities and reads
 * orientation. In a second pass it attaches SystemInfo monitor data by matching device IDs; on
 * other systems it copies WinForms Screen data instead. Every static member works under one shared
 * lock. ResetCache discards the array so the next read rebuilds it, while the rectangle,
 * Screen-matching and selector-parsing helpers all read from it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Utilities
{
    public class DisplayInfo
    {
        /// <summary>
        /// Cached result of AllScreens; null means not yet built, and it is only read or written
        /// while holding display_lock_object.
        /// </summary>
        private static DisplayInfo[] all_displays;

        public bool Primary { get; set; }

        public Rectangle Bounds { get; set; }

        /// <summary>
        /// Unscaled pixel size from the desktop resolution when scaling applies, otherwise
        /// Bounds.Size; the non-NT branch never sets it.
        /// </summary>
        public Size DpiNormalizedSize { get; set; }

        public string Name { get; set; }

        public string MonitorFriendlyName { get; set; }

        public SystemInfo.MonitorInfo MonitorInfo { get; set; }

        public EnumDisplayDevicesResult EnumDisplayDevicesResult { get; set; }

        /// <summary>
        /// Stays 1.0 unless get_display_scaling_info measures another ratio, which only happens in
        /// the NT branch.
        /// </summary>
        public double Scaling { get; set; } = 1.0f;

        /// <summary>
        /// Treats values within 0.0001 of 1.0 as unscaled: 1.25 gives true, 1.00005 gives false.
        /// </summary>
        public bool ScalingEnabled => Math.Abs(1.0 - Scaling) >= 0.0001;

        /// <summary>
        /// Null when EnumDisplaySettings fails, for the non-NT branch, and for synthetic "bounds|"
        /// displays.
        /// </summary>
        public Native.ScreenOrientation? Orientation { get; set; }

        public override string ToString()
        {
            // Scaling and orientation text appear only when meaningful, e.g. "Size: 1920x1080
            // Position: X0, Y0, Primary: True".
            string scalingString = ScalingEnabled ? $" Scaling: {Scaling}," : string.Empty;
            string orientationString = Orientation.HasValue ? $" Orientation: {Orientation}" : string.Empty;

            return $"Size: {Bounds.Width}x{Bounds.Height} Position: X{Bounds.X}, Y{Bounds.Y}, Primary: {Primary}{scalingString}{orientationString}";
        }

        /// <summary>
        /// Only clears the reference; the next read of AllScreens enumerates the monitors again.
        /// </summary>
        public static void ResetCache()
        {
            lock(display_lock_object)
            {
                all_displays = null;
            }
        }

        /// <summary>
        /// Returns the union of all monitor bounds, seeded with zeros so the origin is always
        /// included. Example: (0,0,1920,1080) plus (-1280,0,1280,1024) gives left -1280, right
        /// 1920, bottom 1080, so Rectangle(-1280,0,3200,1080). With no displays it returns an empty
        /// rectangle at (0,0). Reading AllScreens inside the lock works because C# locks are
        /// reentrant on the same thread.
        /// </summary>
        public static Rectangle GetScreenRectangle()
        {
            Rectangle screenRectangle;
            lock(display_lock_object)
            {
                int top = 0;
                int left = 0;
                int bottom = 0;
                int right = 0;
                DisplayInfo[] allScreens = AllScreens;
                DisplayInfo[] array = allScreens;
                foreach(DisplayInfo info in array)
                {
                    screenRectangle = info.Bounds;
                    if (screenRectangle.Left < left)
                    {
                        screenRectangle = info.Bounds;
                        left = screenRectangle.Left;
                    }
                    screenRectangle = info.Bounds;
                    if (screenRectangle.Top < top)
                    {
                        screenRectangle = info.Bounds;
                        top = screenRectangle.Top;
                    }
                    screenRectangle = info.Bounds;
                    if (screenRectangle.Right > right)
                    {
                        screenRectangle = info.Bounds;
                        right = screenRectangle.Right;
                    }
                    screenRectangle = info.Bounds;
                    if (screenRectangle.Bottom > bottom)
                    {
                        screenRectangle = info.Bounds;
                        bottom = screenRectangle.Bottom;
                    }
                }
                // Width and height are edge differences, so gaps between monitors are counted as
                // part of the area.
                screenRectangle = new Rectangle(left, top, right - left, bottom - top);
            }
            return screenRectangle;
        }

        /// <summary>
        /// Returns the first cached display whose trimmed name equals the Screen's device name,
        /// ignoring case.
        /// </summary>
        public static DisplayInfo FindMatchingDisplayInfo(Screen screen)
        {
            lock(display_lock_object)
            {
                DisplayInfo[] allScreens = AllScreens;
                foreach(DisplayInfo displayInfo in allScreens)
                {
                    if (displayInfo.Name.Trim().Equals(screen.DeviceName.Trim(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        return displayInfo;
                    }
                }
            }
            // Reached only when no cached name matched; the lock has already been released here.
            throw new ApplicationException($"Failed to match given Screen device name '{screen.DeviceName}' to existing display info.");
        }

        /// <summary>
        /// Guards all_displays for the build, the reset and every reader, so no reader sees a
        /// partly built array.
        /// </summary>
        private static readonly object display_lock_object = new object();

        /// <summary>
        /// Builds the list once and then returns the same array instance on every read, so all
        /// callers share its elements.
        /// </summary>
        public static DisplayInfo[] AllScreens
        {
            get
            {
                lock(display_lock_object)
                {
                    if(all_displays == null)
                    {
                        List<DisplayInfo> displayInfos = new List<DisplayInfo>();
                        // Fallback path: only bounds, primary flag and device name are known; no
                        // friendly name, scaling or orientation.
                        if (!SystemInfo.IsWindowsNt())
                        {
                            displayInfos.AddRange(Screen.AllScreens.Select(e => new DisplayInfo
                            {
                                Bounds = e.Bounds,
                                Primary = e.Primary,
                                Name = e.DeviceName,
                                EnumDisplayDevicesResult = null
                            }));
                        }
                        else
                        {
                            // Pairs of monitor friendly name and adapter result; the list may be
                            // null, which the callback checks.
                            IList<KeyValuePair<string, EnumDisplayDevicesResult>> ret = User32.EnumDisplayDevices();

                            // Runs once per monitor and returns true to keep enumerating. Monitors
                            // whose GetMonitorInfo call fails are skipped. List order follows
                            // enumeration order, which decides what numeric indexes and "last"
                            // select.
                            User32.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, delegate (IntPtr monitor, IntPtr device, ref RECT position, IntPtr uint_value)
                            {
                                MonitorInfoEx monitorInfoEx = default(MonitorInfoEx);
                                monitorInfoEx.Init();
                                if (User32.GetMonitorInfo(monitor, ref monitorInfoEx))
                                {
                                    string monitorName = string.Empty;
                                    EnumDisplayDevicesResult adapter = null;
                                    if (ret != null)
                                    {
                                        foreach (var adapterMonitor in ret)
                                        {
                                            // First adapter whose trimmed device name equals the
                                            // monitor's, ignoring case, supplies the friendly
                                            // name; blank names never match.
                                            if (!string.IsNullOrEmpty(adapterMonitor.Value?.Adapter.DeviceName)
                                                && !string.IsNullOrEmpty(monitorInfoEx.DeviceName)
                                                && adapterMonitor.Value.Adapter.DeviceName.Trim().Equals(monitorInfoEx.DeviceName.Trim(), StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                monitorName = adapterMonitor.Key;
                                                adapter = adapterMonitor.Value;
                                                break;
                                            }
                                        }

                                    }

                                    // Converts the edges of the RECT into origin plus size;
                                    // Primary is true only when Flags is exactly 1.
                                    DisplayInfo displayInfo = new DisplayInfo
                                    {
                                        Bounds = new Rectangle(monitorInfoEx.Monitor.Left, monitorInfoEx.Monitor.Top, monitorInfoEx.Monitor.Right - monitorInfoEx.Monitor.Left, monitorInfoEx.Monitor.Bottom - monitorInfoEx.Monitor.Top),
                                        Primary = monitorInfoEx.Flags == 1u,
                                        Name = monitorInfoEx.DeviceName,
                                        MonitorFriendlyName = monitorName,
                                        EnumDisplayDevicesResult = adapter
                                    };
                                    // Needs Name already set, since the DC is created from it;
                                    // throws when horizontal and vertical scaling disagree.
                                    DisplayInfo.get_display_scaling_info(displayInfo);

                                    DEVMODE settings = default(DEVMODE);
                                    // Mode number -1 requests the current settings rather than a
                                    // listed mode.
                                    if (User32.EnumDisplaySettings(monitorInfoEx.DeviceName, -1, ref settings))
                                    {
                                        displayInfo.Orientation = settings.dmDisplayOrientation;
                                    }

                                    displayInfos.Add(displayInfo);
                                }
                                return true;
                            }, IntPtr.Zero);

                            // Second pass: attach the first active SystemInfo monitor whose
                            // instance name appears inside one of this display's monitor device
                            // IDs.
                            List<SystemInfo.MonitorInfo> monitorInfo = SystemInfo.GetMonitorInfo();
                            foreach (DisplayInfo displayInfo2 in displayInfos)
                            {
                                if (displayInfo2?.EnumDisplayDevicesResult?.Monitors != null)
                                {
                                    // Device IDs are rewritten with '#' turned into '\' and
                                    // lowercased, so they can be compared with lowercased instance
                                    // names.
                                    foreach (string monitorString in displayInfo2.EnumDisplayDevicesResult.Monitors.Where((DISPLAY_DEVICE e) => !string.IsNullOrEmpty(e.DeviceID)).Select((DISPLAY_DEVICE e) => e.DeviceID.Replace('#', '\\').ToLowerInvariant()))
                                    {
                                        foreach (SystemInfo.MonitorInfo monitor_info in monitorInfo)
                                        {
                                            if (monitor_info != null && monitor_info.Active && !string.IsNullOrEmpty(monitor_info.InstanceName))
                                            {
                                                string systemInfoMonitorName = monitor_info.InstanceName.ToLowerInvariant();
                                                // Cuts a trailing "_uid" suffix, e.g. "abc_uid12"
                                                // becomes "abc"; a name beginning with "_uid" (index
                                                // 0) is left whole.
                                                int idx_uid = systemInfoMonitorName.LastIndexOf("_uid", StringComparison.InvariantCultureIgnoreCase);
                                                if (idx_uid > 0)
                                                {
                                                    systemInfoMonitorName = systemInfoMonitorName.Remove(idx_uid);
                                                }

                                                // Plain substring test; the first hit ends the inner
                                                // loop.
                                                if (monitorString.Contains(systemInfoMonitorName))
                                                {
                                                    displayInfo2.MonitorInfo = monitor_info;
                                                    break;
                                                }
                                            }
                                        }

                                        // Once a match is attached, the remaining device IDs of
                                        // this display are not examined.
                                        if (displayInfo2.MonitorInfo != null)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // The cache is assigned only after a full build, so if anything above
                        // throws, all_displays stays null and the next read retries.
                        all_displays = displayInfos.ToArray();
                    }

                    return all_displays;
                }
            }
        }

        /// <summary>
        /// Compares the desktop resolution (DESKTOPHORZRES/VERTRES) with the reported resolution
        /// (HORZRES/VERTRES). Example: 2560 against 2048 wide and 1440 against 1152 high gives
        /// Scaling 1.25 and DpiNormalizedSize 2560x1440. The DC is deleted in finally, even when
        /// the mismatch exception is thrown.
        /// </summary>
        static void get_display_scaling_info(DisplayInfo display)
        {
            IntPtr hDc = Gdi32.CreateDcForDisplay(display.Name);
            try
            {
                int unscaledWidth = Gdi32.GetDeviceCaps(hDc, Gdi32.DeviceCap.DESKTOPHORZRES);
                int unscaledHeight = Gdi32.GetDeviceCaps(hDc, Gdi32.DeviceCap.DESKTOPVERTRES);

                int scaledWidth = Gdi32.GetDeviceCaps(hDc, Gdi32.DeviceCap.HORZRES);
                int scaledHeight = Gdi32.GetDeviceCaps(hDc, Gdi32.DeviceCap.VERTRES);

                if (unscaledWidth == scaledWidth && unscaledHeight == scaledHeight)
                {
                    display.Scaling = 1.0f;
                    display.DpiNormalizedSize = display.Bounds.Size;
                }
                else
                {
                    double xScale = (double)unscaledWidth / scaledWidth;
                    double yScale = (double)unscaledHeight / scaledHeight;
                    // Ratios more than 0.01 apart are rejected rather than averaged.
                    if (Math.Abs(xScale - yScale) > 0.01)
                    {
                        throw new ApplicationException($"Error: Display should have same x and y scaling: {xScale} == {yScale}");
                    }
                    display.Scaling = xScale;
                    display.DpiNormalizedSize = new Size(unscaledWidth, unscaledHeight);
                }
            }
            finally
            {
                Gdi32.DeleteDC(hDc);
            }
        }

        /// <summary>
        /// Resolves the selector against the cached displays.
        /// </summary>
        public static DisplayInfo ParseScreenIndex(string indexString)
        {
            return ParseScreenIndex(AllScreens, indexString);
        }

        /// <summary>
        /// Accepts "last", "wincenter" (primary, else first), "windefault" (last non-primary, else
        /// last), "adapterdeviceidmatch:" plus text, "bounds|x:y:w:h", or a zero-based integer
        /// index. Keywords ignore case. With an empty array the keyword forms throw from First or
        /// Last.
        /// </summary>
        public static DisplayInfo ParseScreenIndex(DisplayInfo[] displays, string indexString)
        {
            if(string.IsNullOrWhiteSpace(indexString))
            {
                throw new ArgumentException("Display index string must not be empty or null");
            }

            if (indexString.Equals("last", StringComparison.CurrentCultureIgnoreCase))
            {
                return displays.Last();
            }
            else if (indexString.Equals("wincenter", StringComparison.CurrentCultureIgnoreCase))
            {
                return displays.FirstOrDefault(x => x.Primary) ?? displays.First();
            }
            else if (indexString.Equals("windefault", StringComparison.CurrentCultureIgnoreCase))
            {
                return displays.LastOrDefault(x => !x.Primary) ?? displays.Last();
            }
            else if (indexString.StartsWith("adapterdeviceidmatch:", StringComparison.InvariantCultureIgnoreCase))
            {
                // 21 is the length of the "adapterdeviceidmatch:" prefix, so the rest of the
                // string is the text to search for.
                string toMatch = indexString.Substring(21);
                foreach (DisplayInfo display in displays)
                {
                    if (display.EnumDisplayDevicesResult?.Monitors != null)
                    {
                        foreach (DISPLAY_DEVICE device in display.EnumDisplayDevicesResult.Monitors)
                        {
                            // Case-insensitive substring match on monitor device IDs; the first
                            // display in array order that contains it wins.
                            if (!string.IsNullOrEmpty(device.DeviceID)
                                && device.DeviceID.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains(toMatch.ToLower()))
                            {
                                return display;
                            }
                        }
                    }
                }
                throw new ArgumentException($"Unable to match given display string '{toMatch}' with an actual display");
            }
            else if(indexString.StartsWith("bounds|", StringComparison.CurrentCultureIgnoreCase))
            {
                // 7 skips "bounds|"; "bounds|100:200:800:600" yields Rectangle(100,200,800,600).
                // Fewer than four parts throws IndexOutOfRangeException, and non-integer parts
                // make XmlConvert throw; extra parts are ignored.
                string[] BoundaryParts = indexString.Substring(7).Split(new[] { ":" }, StringSplitOptions.None);
                Rectangle bounds = new Rectangle(
                    XmlConvert.ToInt32(BoundaryParts[0]),
                    XmlConvert.ToInt32(BoundaryParts[1]),
                    XmlConvert.ToInt32(BoundaryParts[2]),
                    XmlConvert.ToInt32(BoundaryParts[3])
                );
                // A synthetic display that is not in the cache; its Name holds the whole selector
                // and Scaling stays 1.0.
                return new DisplayInfo
                {
                    Bounds = bounds,
                    DpiNormalizedSize = bounds.Size,
                    EnumDisplayDevicesResult = null,
                    Name = indexString,
                    Primary = false
                };
            }

            // Invariant-culture parse, so "0" selects the first display; non-numeric or
            // out-of-range input becomes an ArgumentException wrapping the original error.
            try
            {
                return displays[int.Parse(indexString, System.Globalization.CultureInfo.InvariantCulture)];
            }
            catch(Exception ex)
            {
                throw new ArgumentException($"Unknown display index '{indexString}'", ex);
            }
        }
    }
}
