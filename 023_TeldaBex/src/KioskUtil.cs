/*
 * Checks for and restarts the "SIGNificant Kiosk SDK" process. AllDisplays lists displays through
 * user32's EnumDisplayDevices. CheckDisplay compares them with the SignScreenIndex setting in the
 * kiosk's config\_global.xml, and CheckWinTab probes for wintab32.dll. RestartKiosk kills running
 * instances and starts the executable at Settings.Default.KioskPath only when both checks pass.
 * Failures are wrapped in TeldaBexException with a numeric code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using NLog;
using TeldaBex.Properties;
using File = System.IO.File;

namespace TeldaBex
{
	public static class KioskUtil
	{
		/// <summary>
		/// Managed layout of the Win32 DISPLAY_DEVICE structure with fixed-size inline strings; cb
		/// must hold the marshaled size before every EnumDisplayDevices call.
		/// </summary>
		public struct DISPLAY_DEVICE
		{
			[MarshalAs(UnmanagedType.U4)] public int cb;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string DeviceName;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string DeviceString;

			[MarshalAs(UnmanagedType.U4)] public DisplayDeviceStateFlags StateFlags;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string DeviceID;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string DeviceKey;
		}

		[Flags]
		public enum DisplayDeviceStateFlags
		{
			/// <summary>The device is part of the desktop.</summary>
			AttachedToDesktop = 0x1,

			MultiDriver = 0x2,

			PrimaryDevice = 0x4,

			/// <summary>Represents a pseudo device used to mirror application drawing for remoting or other purposes.</summary>
			MirroringDriver = 0x8,

			/// <summary>The device is VGA compatible.</summary>
			VGACompatible = 0x10,

			/// <summary>The device is removable; it cannot be the primary display.</summary>
			Removable = 0x20,

			/// <summary>The device has more display modes than its output devices support.</summary>
			ModesPruned = 0x8000000,
			Remote = 0x4000000,
			Disconnect = 0x2000000
		}

		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern IntPtr LoadLibrary(string libname);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		private static extern bool FreeLibrary(IntPtr hModule);

		[DllImport("user32.dll")]
		private static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice,
			uint dwFlags);

		public static List<DisplayInfo> AllDisplays()
		{
			// Only one DISPLAY_DEVICE is reused for both the adapter query and the monitor query,
			// so cb is set here and reset after each use.
			var dd = new DISPLAY_DEVICE {cb = Marshal.SizeOf(typeof(DISPLAY_DEVICE))};

			try
			{
				var displays = new List<DisplayInfo>();
				// Walks adapter indexes from 0 until EnumDisplayDevices returns false, meaning
				// there is no device at that index.
				for (uint i = 0; EnumDisplayDevices(null, i, ref dd, 0); i++)
				{
					if (dd.StateFlags.HasFlag(DisplayDeviceStateFlags.AttachedToDesktop))
					{
						dd.cb = Marshal.SizeOf(typeof(DISPLAY_DEVICE));
						// Querying with the adapter's DeviceName and index 0 overwrites dd with
						// the first monitor on that adapter. The stored DeviceString and DeviceID
						// therefore describe the monitor, whose ID begins "MONITOR\".
						EnumDisplayDevices(dd.DeviceName, 0, ref dd, 0);

						var displayInfo = new DisplayInfo
						{
							DeviceName = dd.DeviceName,
							DeviceString = dd.DeviceString,
							DeviceId = dd.DeviceID
						};

						displays.Add(displayInfo);
					}

					dd.cb = Marshal.SizeOf(typeof(DISPLAY_DEVICE));
				}

				return displays;
			}
			catch (Exception e)
			{
				// Any exception during enumeration is rethrown with code 26.
				throw new TeldaBexException(26, "Error getting displays!", e);
			}
		}

		/// <summary>
		/// With startOnly true, an already running instance is left alone and the method returns.
		/// Otherwise every instance is killed and the executable is started again. If no file
		/// exists at KioskPath, the method returns quietly after killing.
		/// </summary>
		public static void RestartKiosk(bool startOnly)
		{
			var kiosks = new List<Process>();

			try
			{
				kiosks.AddRange(Process.GetProcessesByName("SIGNificant Kiosk SDK"));
				if (startOnly && kiosks.Any()) return;
			}
			catch (Exception e)
			{
				throw new TeldaBexException(24, "Unable to get Kiosk SDK instances!", e);
			}

			foreach (var kiosk in kiosks)
				try
				{
					kiosk.Kill();
				}
				catch (Exception e)
				{
					// The first kill that fails throws, so any remaining instances are not
					// attempted.
					throw new TeldaBexException(23, $"Unable to terminate process '{kiosk.Id}'", e);
				}

			var pathOfKiosk = Settings.Default.KioskPath;

			if (File.Exists(pathOfKiosk))
			{
				// WinTab is checked before the display, so a missing WinTab reports code 27 even
				// if the display check would also fail.
				if (!CheckWinTab()) throw new TeldaBexException(27, "Wintab not found!");

				if (!CheckDisplay()) throw new TeldaBexException(28, "Display not found!");

				try
				{
					Process.Start(pathOfKiosk);
				}
				catch (Exception e)
				{
					throw new TeldaBexException(25, "Unable to start Kiosk SDK", e);
				}
			}
		}

		public static string GetSignScreenIndex()
		{
			// The config path comes from the executable path; for example "C:\K\SIGNificant Kiosk
			// SDK.exe" becomes "C:\K\config\_global.xml". A null KioskPath makes Path.Combine
			// throw ArgumentNullException.
			var pathOfGlobalConfig = Path.Combine(
				Settings.Default.KioskPath?.Replace("SIGNificant Kiosk SDK.exe", ""),
				"config\\_global.xml");

			if (File.Exists(pathOfGlobalConfig))
			{
				var doc = new XmlDocument();
				doc.Load(pathOfGlobalConfig);
				// The XPath takes the first SignScreenIndex element anywhere in the document. If
				// there is none, the null node makes this line throw.
				return doc.SelectSingleNode("//SignScreenIndex").InnerText;
			}

			return null;
		}

		public static bool CheckDisplay()
		{
			var displays = AllDisplays();
			LogDisplays(displays);

			// Exactly one attached display fails the check. A count of zero does not return here
			// and goes on to the config check.
			if (displays.Count == 1)
				return false;

			var signIndex = GetSignScreenIndex();

			if (signIndex == null)
				return false;

			// Only values of the form "#screenHwString:DISPLAY#..." are matched against monitors;
			// any other non-null value passes.
			if (signIndex.StartsWith("#screenHwString:"))
			{
				// SignatureDriver is not consistent about the content of this config var
				var deviceId = signIndex.Replace("#screenHwString:", "");

				if (deviceId.StartsWith("DISPLAY#"))
				{
					deviceId = deviceId.Replace("DISPLAY#", "");

					// For example, "#screenHwString:DISPLAY#ABC1234" yields "ABC1234", which
					// passes only if some DeviceId starts with "MONITOR\ABC1234\".
					if (!displays.Any(x => x.DeviceId.StartsWith($"MONITOR\\{deviceId}\\")))
						return false;
				}
			}

			return true;
		}

		public static void LogDisplays(List<DisplayInfo> displays)
		{
			var builder = new System.Text.StringBuilder();
			builder.AppendLine("Available displays:");
			foreach (var display in displays)
				builder.Append("\t").Append(display.DeviceString).Append(" -> ").AppendLine(display.DeviceId);
			Log.Info(builder.ToString());
		}

		public static bool CheckWinTab()
		{
			// Loading the library only tests whether wintab32.dll can be found and loaded; the
			// handle is freed straight away.
			var handle = LoadLibrary("wintab32.dll");
			if (handle == IntPtr.Zero) return false;

			FreeLibrary(handle);

			return true;
		}
	}
}
