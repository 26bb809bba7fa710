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
	/// <summary>Information about a display.</summary>
	public class DisplayInfo
	{
		private static readonly object _syncObj = new object();
		private static DisplayInfo[] __displayInfos;

		/// <summary>Gets or sets whether this display is the primary display.</summary>
		public bool Primary { get; set; }
		/// <summary>Gets or sets the display's bounds.</summary>
		public Rectangle Bounds { get; set; }
		/// <summary>When this display uses high-DPI mode, the size this display actually SAYS that it is;
		/// that is: multiply this by <see cref="Scaling"/> to get <see cref="Bounds"/>.</summary>
		public Size DpiNormalizedSize { get; set; }
		/// <summary>Gets the display's device name.</summary>
		/// <remarks>
		/// <para>For Windows Forms: Screen.DeviceName; Example: "\\.\DISPLAY4".</para>
		/// <para>For WebSocket display information: DISPLAY_DEVICE.DeviceString; Example: "NVIDIA GeForce GT 710", "(3)".</para>
		/// </remarks>
		public string Name { get; set; }
		/// <summary>This property contains the DISLAY_DEVICE.DeviceString of the monitor attached to this DisplayInfo instance, if any;
		/// Example: "NVIDIA GeForce GT 710", "Intel(R) UHD Graphics 630".</summary>
		public string MonitorFriendlyName { get; set; }
		/// <summary>Gets the information about the monitor/display.</summary>
		public SystemInfo.MonitorInfo MonitorInfo { get; set; }
		/// <summary>The EnumDisplayDevicesResult instance related to this DisplayInfo instance.</summary>
		public EnumDisplayDevicesResult EnumDisplayDevicesResult { get; set; }
		/// <summary>The amount that this display is scaled, normally 1; >1 for high-DPI mode; example: 1.25.</summary>
		public double Scaling { get; set; } = 1;
		/// <summary>Whether scaling is enabled; when <see cref="Scaling"/> is not 1, for example 1.25, this property will be true.</summary>
		public bool ScalingEnabled => Math.Abs(1 - Scaling) >= .0001;

		public override string ToString()
		{
			return $"[{Name}] Bounds={Bounds.Width}x{Bounds.Height}+{Bounds.X}+{Bounds.Y}, Primary={Primary}, DeviceString={MonitorFriendlyName}, DeviceName={Name}{(ScalingEnabled ? $" Scaling={Scaling:0.#}" : "")}";
		}

		/// <summary>This method resets the cache of the <see cref="AllScreens"/> property.</summary>
		public static void ResetCache()
		{
			lock (_syncObj)
				__displayInfos = null;
		}

		/// <summary>This finds a rectangle that spans all monitors.</summary>
		public static Rectangle GetScreenRectangle()
		{
			// Every bound starts at 0, so the result always includes the origin, even if all
			// displays lie at positive coordinates.
			Rectangle rc;
			lock (_syncObj)
			{
				var minimumTop = 0;
				var minimumLeft = 0;
				var maximumBottom = 0;
				var maximumRight = 0;
				var allScreens = AllScreens;
				for (var i = 0; i < allScreens.Length; i++)
				{
					var screen = allScreens[i];
					rc = screen.Bounds;
					if (rc.Left < minimumLeft)
					{
						rc = screen.Bounds;
						minimumLeft = rc.Left;
					}
					rc = screen.Bounds;
					if (rc.Top < minimumTop)
					{
						rc = screen.Bounds;
						minimumTop = rc.Top;
					}
					rc = screen.Bounds;
					if (rc.Right > maximumRight)
					{
						rc = screen.Bounds;
						maximumRight = rc.Right;
					}
					rc = screen.Bounds;
					if (rc.Bottom > maximumBottom)
					{
						rc = screen.Bounds;
						maximumBottom = rc.Bottom;
					}
				}
				// Example: displays at (-1920,0,1920x1080) and (0,0,2560x1440) give
				// (-1920,0,4480x1440).
				rc = new Rectangle(minimumLeft, minimumTop, maximumRight - minimumLeft, maximumBottom - minimumTop);
			}
			return rc;
		}

		/// <summary>Finds the <see cref="AllScreens"/> instance that matches <paramref name="screen"/>. This is because:
		/// <see cref="Screen.AllScreens"/> may not always represent the same objects; a display may disappears/reappears;
		/// hence, we need to find the freshest <see cref="DisplayInfo"/> instance to work with.</summary>
		public static DisplayInfo FindMatchingDisplayInfo(Screen screen)
		{
			// Holding the lock across the AllScreens read keeps a concurrent ResetCache from
			// swapping the array mid-search.
			lock (_syncObj)
			{
				var allScreens = AllScreens;
				for (var i = 0; i < allScreens.Length; i++)
				{
					var displayInfo = allScreens[i];
					// Matches on device name only, trimmed and case-insensitive; the first match
					// wins.
					if (displayInfo.Name.Trim().Equals(screen.DeviceName.Trim(), StringComparison.InvariantCultureIgnoreCase))
						return displayInfo;
				}
			}
			// Reached when the display has gone since the cache was built; calling ResetCache
			// first refreshes the list.
			throw new ApplicationException("Could not find matching DisplayInfo instance for '" + screen.DeviceName + "'.");
		}

		/// <summary> Gets the information about the displays.</summary>
		/// <remarks>This is like a caching wrapper for <see cref="Screen.AllScreens"/>.
		/// When the displays are changed, e.g. new display added or removed, you MUST call <see cref="ResetCache"/>.</remarks>
		public static DisplayInfo[] AllScreens
		{
			get
			{
				lock (_syncObj)
				{
					// The list is built once and kept until ResetCache clears it, so display
					// changes are not seen until then.
					if (__displayInfos == null)
					{
						var allScreens = new List<DisplayInfo>();
						if (SystemInfo.IsWindowsNt())
						{
							var enumInfos = User32.EnumDisplayDevices();
							// Runs once per monitor; monitors for which GetMonitorInfo fails are
							// left out of the list.
							User32.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, delegate (IntPtr hMonitor, IntPtr hdcMonitor, ref RECT monitorRect, IntPtr data)
							{
								var info = new MonitorInfoEx();
								info.Init();
								if (User32.GetMonitorInfo(hMonitor, ref info))
								{
									var friendlyName = string.Empty;
									EnumDisplayDevicesResult enumDisplayDeviceResult = null;
									// Links the monitor to its adapter entry by device name;
									// friendlyName stays empty and the result stays null when none
									// matches.
									foreach (var enumInfo in enumInfos)
										if (!string.IsNullOrEmpty(enumInfo.Value?.Adapter.DeviceName)
											&& !string.IsNullOrEmpty(info.DeviceName)
											&& enumInfo.Value.Adapter.DeviceName.Trim().Equals(info.DeviceName.Trim(), StringComparison.InvariantCultureIgnoreCase))
										{
											friendlyName = enumInfo.Key;
											enumDisplayDeviceResult = enumInfo.Value;
											break;
										}
									var displayInfo = new DisplayInfo
									{
										Bounds = new Rectangle(info.Monitor.Left, info.Monitor.Top, info.Monitor.Right - info.Monitor.Left, info.Monitor.Bottom - info.Monitor.Top),
										Primary = (info.Flags == 1),
										Name = info.DeviceName,
										MonitorFriendlyName = friendlyName,
										EnumDisplayDevicesResult = enumDisplayDeviceResult
									};
									// Needs Name set first, because the device context is created
									// from it.
									FillDpiNormalizedSize(displayInfo);
									allScreens.Add(displayInfo);
								}
								return true;
							}, IntPtr.Zero);

							// 20141120 Determine associated monitor's EDID
							var monitorInfos = SystemInfo.GetMonitorInfo();
							// Displays whose EnumDisplayDevicesResult is null, because no adapter
							// matched above, are skipped.
							foreach (var info in allScreens.Where(s => s.EnumDisplayDevicesResult != null))
								foreach (var enumInfo in info.EnumDisplayDevicesResult.Monitors)
								{
									// Device IDs use '#' where instance names use '\', so both are
									// brought to one form and lower case before the substring
									// test.
									var enumInfoDeviceId = enumInfo.DeviceID.Replace('#', '\\').ToLowerInvariant();
									foreach (var monitorInfo in monitorInfos)
										if (monitorInfo.Active)
										{
											var instanceName = monitorInfo.InstanceName.ToLowerInvariant();
											// Cuts a trailing "_0..." suffix from the instance
											// name before matching; an index of 0 is not cut, so
											// the name is never emptied.
											var index = instanceName.LastIndexOf("_0", StringComparison.InvariantCultureIgnoreCase);
											if (index > 0)
												instanceName = instanceName.Remove(index);
											if (enumInfoDeviceId.Contains(instanceName))
											{
												info.MonitorInfo = monitorInfo;
												break;
											}
										}
									// Stops at the first monitor of this display that yields a
									// match; later monitors are not examined.
									if (info.MonitorInfo != null)
										break;
								}
						}
						else
							// 20141214 in Windows XP, calling GetMonitorInfo is somehow problematic/inconsistent, when one has >1 monitor.
							// so just fall back.
							foreach (var screen in Screen.AllScreens)
							{
								var displayInfo = new DisplayInfo
								{
									Bounds = screen.Bounds,
									Primary = screen.Primary,
									Name = screen.DeviceName,
									EnumDisplayDevicesResult = null
								};
								allScreens.Add(displayInfo);
							}

						// Saved only after the list is fully built, so a failure leaves the cache
						// null and the next read tries again.
						__displayInfos = allScreens.ToArray();
					}
					return __displayInfos;
				}
			}
		}

		/// <summary>This fills in the DpiNormalizedSize of a DisplayInfo created using User32.GetMonitorInfo.</summary>
		private static void FillDpiNormalizedSize(DisplayInfo displayInfo)
		{
			// The device context is always released in the finally block, including when the
			// scaling check throws.
			var dc = Gdi32.CreateDcForDisplay(displayInfo.Name);
			try
			{
				// for non-high-DPI displays, DESKTOPHORZRESx should be same as HORZRESx...
				var desktopHorzRes = Gdi32.GetDeviceCaps(dc, Gdi32.DeviceCap.Desktophorzres);
				var horzRes = Gdi32.GetDeviceCaps(dc, Gdi32.DeviceCap.Horzres);
				var desktopVertRes = Gdi32.GetDeviceCaps(dc, Gdi32.DeviceCap.Desktopvertres);
				var vertRes = Gdi32.GetDeviceCaps(dc, Gdi32.DeviceCap.Vertres);
				// Example: DESKTOPHORZRES 2560 against HORZRES 2048 gives a scaling of 1.25.
				if (desktopHorzRes != horzRes || desktopVertRes != vertRes)
				{
					// ...otherwise the ratio gives the scaling factor; the horizontal and
					// vertical resolutions are expected to be scaled by the same amount.
					var horizontalScaling = (double)desktopHorzRes / horzRes;
					var verticalScaling = (double)desktopVertRes / vertRes;
					// Tolerates up to 0.01 difference from integer rounding; a larger gap throws
					// and the display is not added.
					if (Math.Abs(horizontalScaling - verticalScaling) > .01)
						throw new ApplicationException(
							"The horizontal scaling (" + horizontalScaling + ") does not equal " +
							"the vertical scaling (" + verticalScaling + ").");
					displayInfo.Scaling = horizontalScaling;
					// Stores the desktop resolution from GetDeviceCaps, not the monitor rectangle.
					displayInfo.DpiNormalizedSize = new Size(desktopHorzRes, desktopVertRes);
				}
				else
				{
					displayInfo.Scaling = 1;
					// Without scaling, the monitor rectangle already gives the size.
					displayInfo.DpiNormalizedSize = displayInfo.Bounds.Size;
				}
			}
			finally
			{
				Gdi32.DeleteDC(dc);
			}
		}

		/// <summary>Parses a screen index and returns a corresponding DisplayInfo instance.</summary>
		/// <exception cref="ArgumentException">When the string could not be parsed.</exception>
		public static DisplayInfo ParseScreenIndex(string indexString)
		{
			return ParseScreenIndex(AllScreens, indexString);
		}

		/// <summary>Parses a screen index and returns a corresponding DisplayInfo instance.</summary>
		/// <exception cref="ArgumentException">When the string could not be parsed.</exception>
		public static DisplayInfo ParseScreenIndex(DisplayInfo[] displays, string indexString)
		{
			// Null, empty and whitespace-only input is rejected before any keyword checks.
			if (string.IsNullOrWhiteSpace(indexString))
				throw new ArgumentException("The index string must not be empty for this overload.");
			if (indexString.Equals("first", StringComparison.CurrentCultureIgnoreCase))
				return displays.FirstOrDefault(d => d.Primary) ?? displays.First();
			if (indexString.Equals("last", StringComparison.CurrentCultureIgnoreCase))
				return displays.Last();
			if (indexString.Equals("secondary", StringComparison.CurrentCultureIgnoreCase))
				return displays.LastOrDefault(d => !d.Primary) ?? displays.Last();

			// check if a DeviceID is specified
			if (indexString.StartsWith("DeviceID:", StringComparison.InvariantCultureIgnoreCase))
			{
				var deviceIdString = indexString.Substring(9);
				foreach (var displayInfo in displays)
				{
					var monitors = displayInfo.EnumDisplayDevicesResult?.Monitors;
					if (monitors != null)
						foreach (var monitor in monitors)
							if (!string.IsNullOrEmpty(monitor.DeviceID) && monitor.DeviceID.ToLower(CultureInfo.InvariantCulture).Contains(deviceIdString.ToLower()))
								return displayInfo;
				}
				throw new ArgumentException("Could not find a monitor with device ID '" + deviceIdString + "'.");
			}

			// check if a rectangle is specified
			if (indexString.StartsWith("Rectangle:", StringComparison.CurrentCultureIgnoreCase))
			{
				// Expects four semicolon-separated integers in the order X, Y, width and height;
				// fewer than four throws IndexOutOfRangeException, not ArgumentException.
				var coordinateStrings = indexString.Substring(10).Split(new[] { ";" }, StringSplitOptions.None);
				var rectangle = new Rectangle(XmlConvert.ToInt32(coordinateStrings[0]), XmlConvert.ToInt32(coordinateStrings[1]), XmlConvert.ToInt32(coordinateStrings[2]), XmlConvert.ToInt32(coordinateStrings[3]));
				// Builds a detached display that is not in AllScreens and has scaling 1.
				return new DisplayInfo { Bounds = rectangle, DpiNormalizedSize = rectangle.Size, EnumDisplayDevicesResult = null, Name = indexString, Primary = false };
			}

			// parse as an integer index then
			try { return displays[int.Parse(indexString, CultureInfo.InvariantCulture)]; }
			catch (Exception ex) { throw new ArgumentException("Could not parse '" + indexString + "'.", ex); }
		}
	}
}
