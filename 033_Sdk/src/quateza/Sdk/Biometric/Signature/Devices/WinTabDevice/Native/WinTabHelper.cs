using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using quateza.Sdk.Biometric.Signature.Devices.Native;
using quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Utilities;

namespace quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Native
{
    /// <summary>
    /// A helper class for interacting with the WinTab library.
    /// </summary>
    public static class WinTabHelper
    {
        /// <summary>
        /// Determines whether a device is available or not
        /// </summary>
        public static bool DeviceAvailable()
        {
            // WTInfo writes a 4-byte value into this; a nonzero result means a tablet is present,
            // and a zero return from WTInfo itself is turned into a thrown WinTabException.
            uint marshaledData;
            // Determine whether a device is available or not
            WinTabException.CheckLastError(WinTabWrapper.WTInfo(
                (uint)WTI.WTI_INTERFACE,
                4u,
                out marshaledData) != 0u);

            // return result
            return marshaledData != 0;
        }

        /// <summary>
        /// Gets the x axis.
        /// </summary>
        /// <returns></returns>
        public static WinTabWrapper.Axis WinTabGetXAxis()
        {
            // Determine details about the x axes
            WinTabWrapper.Axis xAxis = new WinTabWrapper.Axis();
            // A zero return means the category was not filled in, so the last error is thrown; on
            // success the struct holds the X range, units and resolution.
            if (WinTabWrapper.WTInfo((UInt32)WTI.WTI_DEVICES,
                   (UInt32)DVC.DVC_X,
                   ref xAxis) == 0u)
            {
                // in error case: throw
                WinTabException.CheckLastError();
            }

            return xAxis;
        }

        /// <summary>
        /// Gets the y axis.
        /// </summary>
        /// <returns></returns>
        public static WinTabWrapper.Axis WinTabGetYAxis()
        {
            // Determine details about the y axes
            WinTabWrapper.Axis yAxis = new WinTabWrapper.Axis();
            // Same query as for X but for DVC_Y; the result feeds CalculatePhysicalHeightInPoints.
            if (WinTabWrapper.WTInfo((UInt32)WTI.WTI_DEVICES,
                   (UInt32)DVC.DVC_Y,
                   ref yAxis) == 0u)
            {
                // in error case: throw
                WinTabException.CheckLastError();
            }

            return yAxis;
        }

        /// <summary>
        /// Gets the signing context.
        /// </summary>
        /// <returns></returns>
        public static WinTabWrapper.LogContext WinTabGetSigningContext(bool isQuatevioPad = false)
        {
            // Get default context information.
            WinTabWrapper.LogContext context = new WinTabWrapper.LogContext();
            // Index 0 requests the whole default context; a zero return leaves the struct
            // unfilled, so the method throws instead of returning it.
            if (WinTabWrapper.WTInfo((uint)WTI.WTI_DEFCONTEXT, 0, ref context) != 0u)
            {
                // change context to quatevio signing content
                context.PktData = (uint)(PK.PK_X | PK.PK_Y |
                                         PK.PK_STATUS | PK.PK_NORMAL_PRESSURE | PK.PK_TIME | PK.PK_BUTTONS | PK.PK_CURSOR);
                // The move mask lists the same fields as PktData, so every one of them is reported
                // on pen movement and not only on button changes.
                context.MoveMask = (uint)(PK.PK_X | PK.PK_Y |
                                          PK.PK_STATUS | PK.PK_NORMAL_PRESSURE | PK.PK_TIME | PK.PK_BUTTONS | PK.PK_CURSOR);
                
                // really, really... IMPORTANT
                // we may not give away ownership of the context to WinTab in absolute mode
                // because ownership in absolute mode will move the mouse cursor to the tablet pc surface
                // when clicking on the tablet's touch-screen
                // this will also move the pen cursor to the same position as the mouse coursor
                // and this in turn may lead to the pen cursor being close to the pen tip, so that WinTab will
                // trigger a pen click instead of a pen movement!
                context.PktMode = 0;
                // Both modes are 0 so packets and the system cursor stay in absolute mode, as the
                // comment above requires.
                context.SysMode = 0;
                // also clearing the WH_HANDLEFOCUS flag should improve the situation
                context.Options &= ~(uint)0x00000001;

                // On this pad the output extents are only ever widened to cover the full virtual
                // desktop and are never narrowed.
                if (isQuatevioPad)
                {
                    var screens = DisplayInfo.AllScreens.ToList().ToArray();
                    // Width is measured from the leftmost edge, which can be negative, to the
                    // rightmost edge; e.g. screens spanning -1920..1920 give 1920 + 1920 = 3840.
                    var screenWidth = Math.Abs(screens.Min(e => e.Bounds.Left)) + screens.Max(e => e.Bounds.Right);

                    if (context.OutExtX < screenWidth)
                    {
                        context.OutExtX = screenWidth;
                    }

                    // Height is worked out the same way as width, from the topmost edge to the
                    // bottommost edge.
                    var screenHeight = Math.Abs(screens.Min(e => e.Bounds.Top)) + screens.Max(e => e.Bounds.Bottom);

                    if (context.OutExtY < screenHeight)
                    {
                        context.OutExtY = screenHeight;
                    }
                }
            }
            else
            {
                // in error case: throw
                WinTabException.CheckLastError();
            }

            // return result
            return context;
        }

        /// <summary>
        /// Gets the pressure.
        /// </summary>
        /// <returns>PressureInformation</returns>
        public static PressureInformation WinTabGetPressure()
        {
            // Query WT for pressure information
            WinTabWrapper.Axis pressure = new WinTabWrapper.Axis();
            if (WinTabWrapper.WTInfo((UInt32)WTI.WTI_DEVICES, (UInt32)DVC.DVC_NPRESSURE, ref pressure) == 0u)
            {
                // in error case: throw
                WinTabException.CheckLastError();
            }

            // Min and max are cast to short below, so anything outside the short range is rejected
            // here instead of being truncated.
            if (pressure.Min > short.MaxValue || pressure.Min < short.MinValue)
            {
                throw new ApplicationException(string.Format(StringLookup.GetString(-1542797303), pressure.Min, short.MinValue, short.MaxValue));
            }

            if (pressure.Max > short.MaxValue || pressure.Max < short.MinValue)
            {
                throw new ApplicationException(string.Format(StringLookup.GetString(-1542797303), pressure.Max, short.MinValue, short.MaxValue));
            }

            // Pressure counts as supported only when the range spans more than one step; e.g. 0..1
            // gives false and 0..1023 gives true.
            return new PressureInformation
            {
                AirmovesSupported = false,
                Minimum = (short)pressure.Min,
                Maximum = (short)pressure.Max,
                Supported = (short)pressure.Max - (short)pressure.Min > 1
            };
        }

        /// <summary>
        /// Opens the signing context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="formHandle">The form handle.</param>
        /// <returns></returns>
        public static IntPtr WinTabOpenSigningContext(WinTabWrapper.LogContext context, IntPtr formHandle)
        {
            // Create WT context
            IntPtr hWinTabIn = WinTabWrapper.WTOpen(formHandle, ref context, true);

            // check for error
            WinTabException.CheckLastError(!hWinTabIn.Equals(IntPtr.Zero));

            // WTOverlap must succeed as well, or the call throws, so the handle is returned only
            // after the context has been brought to the top.
            WinTabException.CheckLastError(WinTabWrapper.WTOverlap(hWinTabIn, true));

            // return result
            return hWinTabIn;
        }

        /// <summary>
        /// Opens the signing context on the desktop window.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public static IntPtr WinTabOpenSigningContext(WinTabWrapper.LogContext context)
        {
            // Create WT context
            return WinTabOpenSigningContext(context, WinTabWrapper.GetDesktopWindow());
        }

        /// <summary>
        /// Gets the plug and play id of the device.
        /// </summary>
        /// <returns>The id, or an empty string if it is not available.</returns>
        public static string GetPnpId()
        {
            // The zeroed managed buffer is copied over the unmanaged block so the string read
            // below ends at a terminator even if WTInfo writes nothing.
            var lpOutput = new byte[256];
            var ouputPointer = Marshal.AllocCoTaskMem((int)256);

            try
            {
                Marshal.Copy(lpOutput, 0, ouputPointer, lpOutput.Length);

                // Index 100 with 19 is the query for the plug-and-play id; a zero return means it
                // is not available, so an empty string is returned.
                if (WinTabWrapper.WTInfo(100u, 19u, ouputPointer) == 0u)
                {
                    return string.Empty;
                }

                var id = Marshal.PtrToStringUni(ouputPointer);
                
                if (id == null)
                {
                    return string.Empty;
                }

                // An ASCII round trip changes any non-ASCII character into '?', so this is true
                // only when the id is pure ASCII.
                if (id.Equals(Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(id))))
                {
                    return id;
                }

                // Add short sleep because our code does not work when deactivating
                // and activating the core services in quick succession!
                Thread.Sleep(100);

                // The buffer is cleared again before the second attempt so no data from the first
                // read is left behind.
                Marshal.Copy(lpOutput, 0, ouputPointer, lpOutput.Length);

                if (WinTabWrapper.WTInfo(100u, 19u, ouputPointer) == 0u)
                {
                    return string.Empty;
                }

                id = Marshal.PtrToStringUni(ouputPointer);

                if (id == null)
                {
                    return string.Empty;
                }

                if (id.Equals(Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(id))))
                {
                    return id;
                }

                // If the id still contains non-ASCII characters after the retry, it is treated as
                // unavailable.
                return string.Empty;
            }
            finally
            {
                // The unmanaged block is freed on every path, including the early returns and any
                // exception.
                Marshal.FreeCoTaskMem(ouputPointer);
            }
        }

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        /// <returns>The device name, or an empty string if it is not available.</returns>
        public static string GetDeviceName()
        {
            var lpOutput = new byte[256];
            var pOutput = Marshal.AllocCoTaskMem((int)256);

            try
            {
                // The buffer is zeroed first, so the string read ends inside the 256-byte block.
                Marshal.Copy(lpOutput, 0, pOutput, lpOutput.Length);

                // device name
                if (WinTabWrapper.WTInfo(1u, 1u, pOutput) == 0u)
                {
                    return string.Empty;
                }

                var result = Marshal.PtrToStringUni(pOutput);

                return result;
            }
            finally
            {
                Marshal.FreeCoTaskMem(pOutput);
            }
        }

        /// <summary>
        /// Converts the axis length from it's physical resolution into 1/72 inch
        /// </summary>
        /// <param name="yAxis">Y-Axis physical parameters from WinTab</param>
        /// <returns>Point length [1/72"]</returns>
        public static int CalculatePhysicalHeightInPoints(WinTabWrapper.Axis yAxis)
        {
            // Resolution is a 16.16 fixed-point value; e.g. High 2540 with Low 32768 gives about
            // 2540.5 lines per unit.
            var fResolution = yAxis.Resolution.High + yAxis.Resolution.Low / 65535.0f;
            // The same worked numbers apply here, e.g. a 0..50800 range at 2540 lines per
            // centimeter gives 20 cm.
            var fHeight = (yAxis.Max - yAxis.Min) / fResolution;

            var dbHeight = 0;

            switch (yAxis.Units)
            {
                case WinTabWrapper.PhysicalUnits.TU_CENTIMETERS:
                    {
                        // Centimeters are converted to inches and then to points, rounding half
                        // up; e.g. 20 cm becomes 566.9, which rounds to 567.
                        dbHeight = (int)Math.Floor((fHeight / 2.54 * 72.0) + 0.5);
                        break;
                    }
                case WinTabWrapper.PhysicalUnits.TU_INCHES:
                    {
                        dbHeight = (int)Math.Floor(fHeight * 72.0f + 0.5f);
                        break;
                    }
                // These units cannot be converted to a length, so they throw; any unit not listed
                // here falls through and returns 0.
                case WinTabWrapper.PhysicalUnits.TU_NONE:
                case WinTabWrapper.PhysicalUnits.TU_CIRCLE:
                    {
                        throw new NotSupportedException(StringLookup.GetString(-1542797241));
                    }
            }

            return dbHeight;
        }

        /// <summary>
        /// Converts the axis length from it's physical resolution into 1/72 inch
        /// </summary>
        /// <param name="xAxis">X-Axis physical parameters from WinTab</param>
        /// <returns>Point length [1/72"]</returns>
        public static int CalculatePhysicalWidthInPoints(WinTabWrapper.Axis xAxis)
        {
            // The width uses the same 16.16 resolution decoding as the height.
            var fResolution = xAxis.Resolution.High + xAxis.Resolution.Low / 65535.0f;
            var fWidth = (xAxis.Max - xAxis.Min) / fResolution;

            var dbWidth = 0;

            switch (xAxis.Units)
            {
                case WinTabWrapper.PhysicalUnits.TU_CENTIMETERS:
                    {
                        // The same rounding is used as for the height; e.g. 2.54 cm becomes 72
                        // points.
                        dbWidth = (int)Math.Floor((fWidth / 2.54 * 72.0) + 0.5);
                        break;
                    }
                case WinTabWrapper.PhysicalUnits.TU_INCHES:
                    {
                        dbWidth = (int)Math.Floor(fWidth * 72.0f + 0.5f);
                        break;
                    }
                // As for the height, unsupported units throw, and any unit not listed returns 0.
                case WinTabWrapper.PhysicalUnits.TU_NONE:
                case WinTabWrapper.PhysicalUnits.TU_CIRCLE:
                    {
                        throw new NotSupportedException(StringLookup.GetString(-1542797438));
                    }
            }

            return dbWidth;
        }
    }
}
