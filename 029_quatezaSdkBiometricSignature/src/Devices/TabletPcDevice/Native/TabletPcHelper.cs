/*
 * Lists the tablet devices reported by the Ink automation COM library and splits them into
 * supported and excluded tablets. GetTabletList creates the tablet collection, turns each tablet
 * into an OSETabletInformation through GetTabletInfo, and sorts it by device kind. HasDigitizer
 * calls GetTabletList and keeps only whether the supported list is non-empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

using quateza.Sdk.Native;


namespace quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice.Native
{
    public class TabletPcHelper
    {
        /// <summary>
        /// Pen tablets always count as supported, and touch tablets count only when supportsTouch
        /// is true. Every other kind goes to excludedTablets, which is a fresh list on each call.
        /// </summary>
        internal static List<OSETabletInformation> GetTabletList(out List<OSETabletInformation> excludedTablets, bool supportsTouch)
        {
            MSINKAUTLib.InkTablets tablets = (MSINKAUTLib.InkTablets)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("A7611F3C-1086-4D6B-897F-FF57B7DBDC6E")));
            List<OSETabletInformation> supportedTablets = new List<OSETabletInformation>();
            excludedTablets = new List<OSETabletInformation>();
            foreach (object item in tablets as IEnumerable)
            {
                MSINKAUTLib.IInkTablet2 tablet = item as MSINKAUTLib.IInkTablet2;
                // Items that do not expose IInkTablet2 are skipped and appear in neither list.
                if (tablet == null)
                    continue;

                // The info is built before the kind check, so supported and excluded entries carry
                // the same details.
                OSETabletInformation osetab = GetTabletInfo(tablet as MSINKAUTLib.IInkTablet);
                if (tablet.DeviceKind == MSINKAUTLib.TabletDeviceKind.TDK_Pen ||
                    (supportsTouch && (tablet.DeviceKind == MSINKAUTLib.TabletDeviceKind.TDK_Touch)))
                {
                    supportedTablets.Add(osetab);
                }
                else
                {
                    excludedTablets.Add(osetab);
                }
            }

            return supportedTablets;
        }

        /// <summary>
        /// A null Name or PlugAndPlayId becomes an empty string. DeviceKind is filled when
        /// IInkTablet2 is available. Otherwise IInkTablet3, when present, supplies multiTouchInfo
        /// in a form such as "True, 2 finger".
        /// </summary>
        internal static OSETabletInformation GetTabletInfo(MSINKAUTLib.IInkTablet tablet)
        {
            OSETabletInformation osetab = new OSETabletInformation();
            osetab.Device = tablet;
            osetab.Name = tablet.Name ?? string.Empty;
            osetab.PlugAndPlayID = tablet.PlugAndPlayId ?? string.Empty;

            MSINKAUTLib.IInkTablet2 tablet2 = tablet as MSINKAUTLib.IInkTablet2;
            if (tablet2 != null)
                osetab.DeviceKind = tablet2.DeviceKind.ToString();
            else
            {
                MSINKAUTLib.IInkTablet3 tablet3 = tablet as MSINKAUTLib.IInkTablet3;
                if (tablet3 != null)
                    osetab.multiTouchInfo = tablet3.IsMultiTouch.ToString(CultureInfo.InvariantCulture) + ", " + tablet3.MaximumCursors.ToString(CultureInfo.InvariantCulture) + " finger";
            }

            // When pressure is supported, only the minimum and maximum from the metrics are
            // stored; the unit and resolution outputs are not kept.
            osetab.PressureSupported = tablet.IsPacketPropertySupported("NORMAL_PRESSURE");
            if (osetab.PressureSupported)
            {
                int pressureSupportedMin, pressureSupportedMax;
                MSINKAUTLib.TabletPropertyMetricUnit pressureSupportedMetric;
                float pressureResolution;
                tablet.GetPropertyMetrics("NORMAL_PRESSURE", out pressureSupportedMin, out pressureSupportedMax, out pressureSupportedMetric, out pressureResolution);
                osetab.pressureMin = pressureSupportedMin;
                osetab.pressureMax = pressureSupportedMax;
            }
            else
            {
                // Without pressure support, the range is set to 0 to 1.
                osetab.pressureMin = 0;
                osetab.pressureMax = 1;
            }
            return osetab;
        }

        /// <summary>
        /// Each call creates a new COM tablet collection and discards the excluded list. The result
        /// is true when at least one pen tablet is present, or one touch tablet when supportsTouch
        /// is true.
        /// </summary>
        public static bool HasDigitizer(bool supportsTouch = false)
        {
            List<OSETabletInformation> dummy;
            return GetTabletList(out dummy, supportsTouch).Count > 0;
        }
    }
}
