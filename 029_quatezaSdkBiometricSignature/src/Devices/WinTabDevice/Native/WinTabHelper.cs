using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Utilities;

namespace quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Native
{
    /// <summary>
    /// A helper for the WinTab API exposed on the <see cref="WinTabWrapper"/>.
    /// </summary>
    /// <remarks>
    /// Methods in this class act independent of the position of the signing device, independent
    /// if it is a signature pad, a screen, or a signature pad mounted on top of a screen.
    /// </remarks>
    public static class WinTabHelper
    {
        /// <summary>
        /// Actively poll if there is any WinTab device.
        /// </summary>
        /// <returns>Indicates whether or not a WinTab device is available</returns>
        public static bool DeviceAvailable()
        {
            uint numberOfDevices;
            // A zero return from WTInfo is treated as failure and turned into an exception before
            // the device count is read.
            WinTabException.CheckLastError(WinTabWrapper.WTInfo(
                (uint)WinTabWrapper.WTI_INTERFACE,
                (uint)WinTabWrapper.WTI_INTERFACE_Indexes.IFC_NDEVICES,
                out numberOfDevices) != 0);
            // Returns false when WinTab is present but reports zero devices.
            return (numberOfDevices > 0);
        }

        public static WinTabWrapper.Axis WinTabGetXAxis()
        {
            var xAxis = new WinTabWrapper.Axis();
            // WTInfo returns the number of bytes written, so zero means the axis was not filled in
            // and the last error is checked.
            if (WinTabWrapper.WTInfo(
                (uint)WinTabWrapper.WTI_DEVICES,
                (uint)WinTabWrapper.WTI_DEVICES_Indexes.DVC_X,
                ref xAxis) == 0)
            {
                WinTabException.CheckLastError();
            }
            return xAxis;
        }

        public static WinTabWrapper.Axis WinTabGetYAxis()
        {
            var yAxis = new WinTabWrapper.Axis();
            if (WinTabWrapper.WTInfo(
                (uint)WinTabWrapper.WTI_DEVICES,
                (uint)WinTabWrapper.WTI_DEVICES_Indexes.DVC_Y,
                ref yAxis) == 0)
            {
                WinTabException.CheckLastError();
            }

            return yAxis;
        }


        /// <summary>
        /// Starts from the default system context so every field not set here keeps its WinTab
        /// default.
        /// </summary>
        public static WinTabWrapper.LogContext WinTabGetSigningContext
            (bool isQuatevioPad = false)
        {
            // To make working with WinTab easy we will collect all
            // packets on one LogContext which SpanVirtualDesktop
            var outputContext = new WinTabWrapper.LogContext();

            if (WinTabWrapper.WTInfo(
                (uint)WinTabWrapper.WTI_DEFSYSCONTEXT,
                0,
                ref outputContext) == 0)
            {
                WinTabException.CheckLastError();
            }

            // Packet items to report and to track for movement
            outputContext.MoveMask = 0x1FF6;
            // The same mask is used for reported packet fields and movement tracking; changing one
            // without the other alters which fields raise packets.
            outputContext.PktData = 0x1FF6;

            // Zero leaves every packet field in absolute mode.
            outputContext.PktMode = 0x0; //Relative or absolute mode
            outputContext.SysMode = 0;
            // Don't let the system cursor follow the pen
            outputContext.Options &= ~(uint)WinTabWrapper.ContextOptions.CXO_SYSTEM;

            // If not told any different the ounput of WinTab context is just the size given
            // by the device for desktop. On multi monitor systems with different resolutions
            // that is to small and Winyab scaling is not quite exact. That leaves some space
            // on the border of the virtual desktop where x or y are 0. So we are telling the
            // WinTab to use a bigger virtual screen. For that we need the sum of all widths
            // and the maximum height of all monitors. This is different as Windows does for 
            // desktop size where all monitors are stacked and there is the same amount of
            // space in with on all monitors even if this area is not actually monitor.

            // We only want this at Pads, Screens it should not be needed
            if (isQuatevioPad)
            {
                var allDisplays = DisplayInfo.AllScreens;

                // Widths are summed rather than taken from the virtual desktop, e.g. monitors 1920
                // and 1280 wide give 3200.
                var width = allDisplays.Sum(b => b.Bounds.Width);
                // The extent is only ever enlarged, never shrunk below what the device reported.
                if (outputContext.OutExtX < width)
                    outputContext.OutExtX = width;

                // Uses the lowest bottom edge, so a monitor offset downwards raises the height
                // beyond its own size.
                var height = allDisplays.Max(b => b.Bounds.Bottom);
                if (outputContext.OutExtY < height)
                    outputContext.OutExtY = height;
            }

            return outputContext;
        }

        public static PressureInformation WinTabGetPressure()
        {
            // Get the pressure information
            var axis = new WinTabWrapper.Axis();
            if (WinTabWrapper.WTInfo(
                (uint)WinTabWrapper.WTI_DEVICES,
                (uint)WinTabWrapper.WTI_DEVICES_Indexes.DVC_NPRESSURE,
                ref axis) == 0)
            {
                WinTabException.CheckLastError();
            }
            // Both limits must fit a short because PressureInformation stores them as shorts; a
            // larger range throws instead of being truncated.
            if (axis.Min > short.MaxValue || axis.Min < short.MinValue)
            {
                throw new ApplicationException(string.Format(global::StringResolver.GetString(623824202), axis.Min,
                    short.MinValue, short.MaxValue));
            }
            if (axis.Max > short.MaxValue || axis.Max < short.MinValue)
            {
                throw new ApplicationException(string.Format(global::StringResolver.GetString(623824202), axis.Max,
                    short.MinValue, short.MaxValue));
            }
            var pressure = new PressureInformation
            {
                AirmovesSupported = false,
                Minimum = (short)axis.Min,
                Maximum = (short)axis.Max,
                Supported = (short)axis.Max - (short)axis.Min > 1
            };
            return pressure;
        }

        public static IntPtr WinTabOpenSigningContext(
            WinTabWrapper.LogContext context,
            IntPtr formHandle)
        {
            IntPtr hctx = WinTabWrapper.WTOpen(
                formHandle,
                ref context,
                true);
            // A null handle means the open failed and the last error becomes a WinTabException.
            WinTabException.CheckLastError(!hctx.Equals(IntPtr.Zero));

            // Bring this context to the top of the overlap order
            WinTabException.CheckLastError(WinTabWrapper.WTOverlap(
                hctx,
                true));
            return hctx;
        }

        public static IntPtr WinTabOpenSigningContext(WinTabWrapper.LogContext context)
        {
            // Falls back to the desktop window when no form handle is supplied.
            return WinTabOpenSigningContext(context, WinTabWrapper.GetDesktopWindow());
        }


        public static string GetPnpId()
        {
            var buffer = new byte[256];
            var bufferPtr = Marshal.AllocCoTaskMem(256);
            try
            {
                // The buffer is zeroed first so text WTInfo leaves unterminated ends in zeros
                // rather than leftover memory.
                Marshal.Copy(buffer, 0, bufferPtr, buffer.Length);
                var result = WinTabWrapper.WTInfo((uint)WinTabWrapper.WTI_DEVICES,
                                       (uint)WinTabWrapper.WTI_DEVICES_Indexes.DVC_PNPID,
                                       bufferPtr);
                if (result == 0)
                    return string.Empty;

                var pnPId = Marshal.PtrToStringUni(bufferPtr);
                if (pnPId == null)
                    return string.Empty;

                // When we query Wintab Pad directly, memory (from Marshal.Copy) is not overwritten
                // with null but rather with spaces (32 ?). 
                // We want to make sure we always return a null-terminted string
                if (Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(pnPId))
                     .Equals(pnPId))
                    return pnPId;

                // The pad is given a short pause, then the buffer is cleared and queried once
                // more; if that also fails an empty string is returned.
                Thread.Sleep(100);
                Marshal.Copy(buffer, 0, bufferPtr, buffer.Length);

                result = WinTabWrapper.WTInfo((uint)WinTabWrapper.WTI_DEVICES,
                                       (uint)WinTabWrapper.WTI_DEVICES_Indexes.DVC_PNPID,
                                       bufferPtr);
                if (result == 0)
                    return string.Empty;

                pnPId = Marshal.PtrToStringUni(bufferPtr);
                if (pnPId == null)
                    return string.Empty;

                return Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(pnPId))
                     .Equals(pnPId)
                    ? pnPId
                    : string.Empty;
            }
            finally
            {
                // Frees the unmanaged buffer on every return path, including the early
                // empty-string returns.
                Marshal.FreeCoTaskMem(bufferPtr);
            }
        }

        public static string GetDeviceName()
        {
            var buffer = new byte[256];
            var bufferPtr = Marshal.AllocCoTaskMem(256);
            try
            {
                Marshal.Copy(buffer, 0, bufferPtr, buffer.Length);
                var result = WinTabWrapper.WTInfo((uint)WinTabWrapper.WTI_INTERFACE,
                                       (uint)WinTabWrapper.WTI_INTERFACE_Indexes.IFC_WINTABID,
                                       bufferPtr);
                if (result == 0)
                    return string.Empty;

                // Unlike GetPnpId, this result is returned without the ASCII check.
                return Marshal.PtrToStringUni(bufferPtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(bufferPtr);
            }
        }

        /// <summary>
        /// Returns the physical axis length in typographic points, 72 per inch. Resolution is a
        /// 16.16 fixed-point count per unit, so High 1000 and Low 0 over 0..20000 gives a span of
        /// 20 units.
        /// </summary>
        public static int CalculatePhysicalHeightInPoints(WinTabWrapper.Axis yAxis)
        {
            // Calculate the height of the device by size
            var resolution = yAxis.Resolution.High + (yAxis.Resolution.Low / 65535.0f);
            var span = ((yAxis.Max - yAxis.Min) / resolution);
            var secondarySpan = 0;

            switch (yAxis.Units)
            {
                case WinTabWrapper.PhysicalUnits.TU_CENTIMETERS:
                    // Centimetres are converted to inches before scaling, so 20 cm gives 567
                    // points; adding 0.5 before flooring rounds to nearest.
                    secondarySpan = (int)Math.Floor(span / 2.54 * 72.0 + 0.5);
                    break;

                case WinTabWrapper.PhysicalUnits.TU_INCHES:
                    secondarySpan = (int)Math.Floor(span * 72f + 0.5f);
                    break;

                case WinTabWrapper.PhysicalUnits.TU_NONE:
                case WinTabWrapper.PhysicalUnits.TU_CIRCLE:
                    throw new NotSupportedException(global::StringResolver.GetString(623823496));
            }

            // Any unit not listed in the switch yields zero.
            return secondarySpan;
        }

        /// <summary>
        /// Same computation as the height, applied to the x axis; 5 inches gives 360 points.
        /// </summary>
        public static int CalculatePhysicalWidthInPoints(WinTabWrapper.Axis xAxis)
        {
            // Calculate the width of the device by size
            var resolution = xAxis.Resolution.High + (xAxis.Resolution.Low / 65535.0f);
            var span = ((xAxis.Max - xAxis.Min) / resolution);
            var secondarySpan = 0;

            switch (xAxis.Units)
            {
                case WinTabWrapper.PhysicalUnits.TU_CENTIMETERS:
                    secondarySpan = (int)Math.Floor(span / 2.54 * 72.0 + 0.5);
                    break;

                case WinTabWrapper.PhysicalUnits.TU_INCHES:
                    secondarySpan = (int)Math.Floor(span * 72f + 0.5f);
                    break;

                case WinTabWrapper.PhysicalUnits.TU_NONE:
                case WinTabWrapper.PhysicalUnits.TU_CIRCLE:
                    throw new NotSupportedException(global::StringResolver.GetString(623823565));
            }

            return secondarySpan;
        }
    }
}
