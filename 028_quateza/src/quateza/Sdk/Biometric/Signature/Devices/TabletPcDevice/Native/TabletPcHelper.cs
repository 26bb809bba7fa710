using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using MSINKAUTLib;

namespace quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice.Native
{
    public class TabletPcHelper
    {
        /// <summary>
        /// Returns pen digitizers, plus touch digitizers when supportsTouch is true. Every other
        /// tablet goes into otherTablets, so every IInkTablet2 ends up in exactly one of the two
        /// lists.
        /// </summary>
        internal static List<TabletInfo> EnumerateTablets(out List<TabletInfo> otherTablets, bool supportsTouch)
        {
            var result = new List<TabletInfo>();

            //create an inktablets instance
            var tablets = (InkTablets)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("{2bd27f77-90bd-4c4b-8fc8-0a8e30f77226}")));

            //we can enum over an InkTablets object
            otherTablets = new List<TabletInfo>();
            foreach (var item in tablets)
            {
                // Items that do not implement IInkTablet2 have no DeviceKind, so they are skipped
                // and appear in neither list.
                if (!(item is IInkTablet2 tablet))
                {
                    continue;
                }

                var info = BuildTabletInfo((IInkTablet)tablet);
                if (tablet.DeviceKind == TabletDeviceKind.TDK_Pen ||
                    (supportsTouch && tablet.DeviceKind == TabletDeviceKind.TDK_Touch))
                {
                    result.Add(info);
                }
                else
                {
                    otherTablets.Add(info);
                }
            }

            return result;
        }

        internal static TabletInfo BuildTabletInfo(IInkTablet tablet)
        {
            var info = new TabletInfo
            {
                Tablet = tablet,
                id = tablet.Name ?? string.Empty,
                code = tablet.PlugAndPlayId ?? string.Empty
            };

            // if this is a tablet2 interface, we can get more detailed information about the device
            if (tablet is IInkTablet2 tablet2)
            {
                info.name = tablet2.DeviceKind.ToString();
            }

            if (tablet is IInkTablet3 tablet3)
            {
                // This gives text such as "True (10 Touch Points)". Using the invariant culture
                // keeps the text the same on every system locale.
                info.owner = tablet3.IsMultiTouch.ToString(CultureInfo.InvariantCulture) + @" (" + tablet3.MaximumCursors.ToString(CultureInfo.InvariantCulture) + @" " + "Touch Points" + ")";
            }

            // this is a packetproperty (eg. Pressurelevel), which we want to catch
            info.IsActive = tablet.IsPacketPropertySupported(InkTabletProperty.TabletPropertyX);

            // The X metrics give the range of raw coordinates the tablet records, which is needed
            // to scale its input to pixels.
            if (info.IsActive)
            {
                // to convert the received values into pixels based on the backgroundimage, we need to know the range of x and y values, where the tablet can record data 
                // Resolution = (Maximum - Minimum) / Unit
                tablet.GetPropertyMetrics(InkTabletProperty.TabletPropertyX, out var resolutionMax, out var resolutionMin, out _, out _);

                info.Count = resolutionMax;
                info.Level = resolutionMin;
            }
            else
            {
                // With no X property, Count 0 and Level 1 stand in for the range, so nothing is
                // read from an unsupported property.
                info.Count = 0;
                info.Level = 1;
            }

            return info;
        }

        /// <summary>
        /// Builds a full list of tablets only to count them; other tablets are dropped.
        /// </summary>
        public static bool HasDigitizer(bool supportsTouch = false)
        {
            return EnumerateTablets(out _, supportsTouch).Count > 0;
        }
    }
}
