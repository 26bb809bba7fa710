/*
 * Queries the WinTab interface through WTInfo for device count, axis ranges, pressure range, PnP
 * id and interface name, and prepares and opens the context used to capture signatures.
 * WinTabGetSigningContext starts from the default system context, sets packet fields and modes,
 * and for the pad option widens the output extents to cover every screen. WinTabOpenSigningContext
 * then opens that context on a window handle and calls WTOverlap on it. The axes from
 * WinTabGetXAxis and WinTabGetYAxis feed CalculatePhysicalWidthInPoints and
 * CalculatePhysicalHeightInPoints. The class keeps no state; numeric queries route a FAILURE
 * return to WinTabException.CheckLastError, while the two string queries return an empty string
 * instead.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Utilities;
using LogContext = quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Native.WinTabWrapper.LogContext;

namespace quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Native
{
	public static class WinTabHelper
	{
		#region methods

		public static bool DeviceAvailable()
		{
			// IFC_NDEVICES writes the device count into numDevices; a FAILURE return is handed to
			// CheckLastError as false before that count is used.
			var returnCode = WinTabWrapper.WTInfo((uint)WinTabWrapper.WTCategories.WTI_INTERFACE, (uint) WinTabWrapper.WTInfoTagInterface.IFC_NDEVICES, out uint numDevices);
			WinTabException.CheckLastError(returnCode != (uint)WinTabWrapper.WintabErrors.FAILURE);
			return numDevices != 0;
		}

		public static WinTabWrapper.Axis WinTabGetXAxis()
		{
			var the = new WinTabWrapper.Axis();
			// The Axis struct is filled in place through ref with the X range, units and
			// resolution; the last error is checked only when WTInfo reports FAILURE.
			if (WinTabWrapper.WTInfo((uint)WinTabWrapper.CategoriesExtension.WTI_DEVICES, (uint)WinTabWrapper.DevicesTagDevices.DVC_X, ref the) == (uint)WinTabWrapper.WintabErrors.FAILURE)
			{
				WinTabException.CheckLastError();
			}
			return the;
		}

		public static WinTabWrapper.Axis WinTabGetYAxis()
		{
			var the = new WinTabWrapper.Axis();
			if (WinTabWrapper.WTInfo((uint)WinTabWrapper.CategoriesExtension.WTI_DEVICES, (uint)WinTabWrapper.DevicesTagDevices.DVC_Y, ref the) == (uint)WinTabWrapper.WintabErrors.FAILURE)
			{
				WinTabException.CheckLastError();
			}
			return the;
		}

		public static LogContext WinTabGetSigningContext(bool isQuatevioPad = false)
		{
			#region read default windows context

			// Starting from the default system context keeps every field this method doesn't
			// overwrite at the driver's values.
			var context = new LogContext();

			if (WinTabWrapper.WTInfo((uint)WinTabWrapper.WTCategories.WTI_DEFSYSCTX, (uint)WinTabWrapper.WTInfoTagContext.CTX, ref context) == (uint)WinTabWrapper.WintabErrors.FAILURE)
			{
				WinTabException.CheckLastError();
			}

			// Each packet delivered by the opened context will carry position, timestamp, status,
			// cursor serial number and pressure, and nothing else.
			context.PktData = (uint)(WinTabWrapper.PacketDataFlags.PK_X | WinTabWrapper.PacketDataFlags.PK_Y | WinTabWrapper.PacketDataFlags.PK_TIME | WinTabWrapper.PacketDataFlags.PK_STATUS | WinTabWrapper.PacketDataFlags.PK_SERIAL_NUMBER |
				WinTabWrapper.PacketDataFlags.PK_PRESSURE);
			context.PktMode = 0x0; // 0 = absolute; any other value = relative (connected to cursor of mouse)
			context.SysMode = (int)WinTabWrapper.SystemCursorMode.SYSTEM_COARSE;
			context.Options &= ~(uint)WinTabWrapper.ContextOptions.CXO_SYSTEM; // we want to capture the signature from start until finish (even outside of our application) - so true is bad

			if (isQuatevioPad)
			{
				var allDisplayBounds = DisplayInfo.AllScreens;
				int spanningWidth = allDisplayBounds.Sum(a => a.Bounds.Width);
				int maxSpanningHeight = allDisplayBounds.Max(a => a.Bounds.Bottom);

				// Extents only ever grow here: with two 1920x1080 screens side by side,
				// spanningWidth is 3840 and maxSpanningHeight is 1080, so an OutExtX of 1920
				// becomes 3840.
				if (context.OutExtX < spanningWidth)
				{
					context.OutExtX = spanningWidth;
				}

				if (context.OutExtY < maxSpanningHeight)
				{
					context.OutExtY = maxSpanningHeight;
				}
			}

			#endregion

			return context;
		}

		public static PressureInformation WinTabGetPressure()
		{
			var the = new WinTabWrapper.Axis();
			// DVC_NPRESSURE returns the normal pressure axis in the same Axis layout used for X
			// and Y.
			if (WinTabWrapper.WTInfo((uint)WinTabWrapper.CategoriesExtension.WTI_DEVICES, (uint)WinTabWrapper.DevicesTagDevices.DVC_NPRESSURE, ref the) == (uint)WinTabWrapper.WintabErrors.FAILURE)
			{
				WinTabException.CheckLastError();
			}

			#region validate device specifications

			// Both bounds are cast to short below, so values outside the short range throw
			// ApplicationException rather than being silently truncated.
			if (the.Min > short.MaxValue || the.Min < short.MinValue)
			{
				throw new ApplicationException(String.Format("Signature pad pressure info {0} differs from expected [{1}..{2}]", the.Min, short.MinValue, short.MaxValue));
			}

			if (the.Max > short.MaxValue || the.Max < short.MinValue)
			{
				throw new ApplicationException(String.Format("Signature pad pressure info {0} differs from expected [{1}..{2}]", the.Max, short.MinValue, short.MaxValue));
			}

			#endregion

			// Supported needs a span above 1: Min 0 and Max 1 gives false, Min 0 and Max 1023
			// gives true.
			return new PressureInformation()
			{
				AirmovesSupported = false,
				Minimum = (short)the.Min,
				Maximum = (short)the.Max,
				Supported = ((short)the.Max - (short)the.Min) > 1 ? true : false,
			};
		}

		public static IntPtr WinTabOpenSigningContext(LogContext context, IntPtr formHandle)
		{
			// The handle must be non-zero before WTOverlap runs on it; a failed WTOverlap is
			// checked as well.
			var ctx = WinTabWrapper.WTOpen(formHandle, ref context, true);
			WinTabException.CheckLastError(!ctx.Equals(IntPtr.Zero));
			WinTabException.CheckLastError(WinTabWrapper.WTOverlap(ctx, true));
			return ctx;
		}

		public static IntPtr WinTabOpenSigningContext(LogContext context)
		{
			// Uses the desktop window as the owner handle when the caller supplies none.
			return WinTabOpenSigningContext(context, WinTabWrapper.GetDesktopWindow());
		}

		public static string GetPnpId()
		{
			// The 256-byte buffer is released in the finally block on every path, including each
			// early return.
			var buffer = Marshal.AllocCoTaskMem(256);
			try
			{
				byte[] managedArray1 = new byte[256];
				byte[] managedArray = managedArray1;
				// Copying a zeroed array clears the buffer, so PtrToStringUni stops at a zero
				// character even when the API writes a short string.
				Marshal.Copy(managedArray1, 0, buffer, managedArray1.Length);

				//GET WINTAB DEVICE ORIGIN
				if (WinTabWrapper.WTInfo((uint)WinTabWrapper.CategoriesExtension.WTI_DEVICES, (uint)WinTabWrapper.DevicesTagDevices.DVC_PNPID, buffer) == (uint)WinTabWrapper.WintabErrors.FAILURE)
				{
					return string.Empty;
				}

				var pnpId = Marshal.PtrToStringUni(buffer);
				if (pnpId == null)
				{
					return string.Empty;
				}

				// The ASCII round trip turns each non-ASCII character into '?', so the comparison
				// holds only when every character is ASCII, e.g. "ü" fails.
				if (Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(pnpId)).Equals(pnpId))
				{
					return pnpId;
				}
				// the string doesn't seem to be correct, maybe the buffer has been used already so try it again by calling the API to read the buffer once more...
				Thread.Sleep(100);
				// managedArray is the same zeroed array, so this clears the buffer again before
				// the single retry.
				Marshal.Copy(managedArray, 0, buffer, managedArray.Length);

				if (WinTabWrapper.WTInfo((uint)WinTabWrapper.CategoriesExtension.WTI_DEVICES, (uint)WinTabWrapper.DevicesTagDevices.DVC_PNPID, buffer) == (uint)WinTabWrapper.WintabErrors.FAILURE)
				{
					return string.Empty;
				}

				pnpId = Marshal.PtrToStringUni(buffer);
				if (pnpId == null)
				{
					return string.Empty;
				}

				if (Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(pnpId)).Equals(pnpId))
				{
					return pnpId;
				}

				// still a non-mathing string, so return an empty string to signal there's really a problem with this data
				return string.Empty;
			}
			finally
			{
				// get rid of the (un-managed) buffer
				Marshal.FreeCoTaskMem(buffer);
			}
		}

		public static string GetDeviceName()
		{
			var buffer = Marshal.AllocCoTaskMem(256);
			try
			{
				byte[] managedArray1 = new byte[256];
				byte[] managedArray = managedArray1;
				Marshal.Copy(managedArray1, 0, buffer, managedArray1.Length);

				// IFC_WINTABID is read into the cleared buffer and returned as a UTF-16 string; on
				// FAILURE the method returns an empty string.
				if (WinTabWrapper.WTInfo((uint)WinTabWrapper.WTCategories.WTI_INTERFACE, (uint)WinTabWrapper.WTInfoTagInterface.IFC_WINTABID, buffer) == (uint)WinTabWrapper.WintabErrors.FAILURE)
				{
					// no device connected: leave the methods
					return string.Empty;
				}

				// convert from unmanager- to managed-mem:
				return Marshal.PtrToStringUni(buffer);
			}
			finally
			{
				// get rid of the (un-managed) buffer
				Marshal.FreeCoTaskMem(buffer);
			}
		}

		/// <summary>
		/// calculates the height of the WinTab device in points (72 = 1 inch)
		/// </summary>
		public static int CalculatePhysicalHeightInPoints(WinTabWrapper.Axis yAxis)
		{
			// The axis span in device units divided by this resolution gives the length in the
			// axis Units, e.g. span 10160 with High 1000 and Low 0 gives 10.16.
			float drivenResolution = yAxis.Resolution.High + yAxis.Resolution.Low / ushort.MaxValue;
			var drivenWidth = (yAxis.Max - yAxis.Min) / drivenResolution;

			var actualWidthInPoints = 0;
			switch (yAxis.Units)
			{
				case WinTabWrapper.PhysicalUnits.TU_CENTIMETERS:
					// Adding 0.5 before Floor rounds to the nearest point: 10.16 cm is 288.0
					// points, which becomes 288.
					actualWidthInPoints = (int)Math.Floor(drivenWidth / 2.54 * (72) + 0.5);
					break;

				case WinTabWrapper.PhysicalUnits.TU_INCHES:
					actualWidthInPoints = (int)Math.Floor(drivenWidth * 72 + 0.5);
					break;

				case WinTabWrapper.PhysicalUnits.TU_CIRCLE:
				case WinTabWrapper.PhysicalUnits.TU_NONE:
					// TU_CIRCLE and TU_NONE throw; any Units value not listed falls through and
					// the method returns 0.
					throw new NotSupportedException("unsupported resolution / unit measurement");
			}

			return actualWidthInPoints;
		}

		/// <summary>
		/// calculates the width of the WinTab device in points (72 = 1 inch)
		/// </summary>
		public static int CalculatePhysicalWidthInPoints(WinTabWrapper.Axis xAxis)
		{
			// Same derivation as the height: with TU_INCHES, span 15200 and High 2540, Low 0, the
			// width is about 5.984 inches.
			float drivenResolution = xAxis.Resolution.High + xAxis.Resolution.Low / ushort.MaxValue;
			// we take the maximum value of the device, because I couldn't figure out where to get that from the device properties:
			var drivenWidth = (xAxis.Max - xAxis.Min) / drivenResolution;

			var actualWidthInPoints = 0;
			switch (xAxis.Units)
			{
				case WinTabWrapper.PhysicalUnits.TU_CENTIMETERS:
					actualWidthInPoints = (int)Math.Floor(drivenWidth / 2.54 * (72) + 0.5);
					break;

				case WinTabWrapper.PhysicalUnits.TU_INCHES:
					// 5.984 inches times 72 is 430.87; adding 0.5 and taking Floor yields 431
					// points.
					actualWidthInPoints = (int)Math.Floor(drivenWidth * 72 + 0.5);
					break;

				case WinTabWrapper.PhysicalUnits.TU_CIRCLE:
				case WinTabWrapper.PhysicalUnits.TU_NONE:
					// Unlisted units again fall through and leave the result at 0.
					throw new NotSupportedException("unsupported resolution / unit measurement");
			}

			return actualWidthInPoints;
		}

		#endregion
	}
}
