/*
 * Lists the ink tablets reported by the Windows ink automation COM library, through an InkTablets
 * object created from a fixed CLSID, and sorts them into pen-capable devices and others.
 * CreateTabletDevice turns each tablet into a DeviceInfo holding its name, Plug and Play id, kind
 * and pressure range. HasDigitizer runs the same enumeration to report whether any pen tablet, or
 * optionally any touch tablet, exists.
 */
using MSINKAUTLib;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice.Native
{
    public class TabletPcHelper
    {
        /// <summary>
        /// Returns pen tablets, plus touch tablets when supportsTouch is true; every other tablet
        /// goes to otherTablets. Tablets that do not implement IInkTablet2 go into neither list.
        /// </summary>
        internal static List<DeviceInfo> GetTabletDevices(out List<DeviceInfo> otherTablets, bool supportsTouch)
        {
            List<DeviceInfo> penTablets;
            IInkTablet currentTablet;
            InkTablets tablets = (InkTablets)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("{078540a7-e68f-4dd6-b9b6-eaf643902243}")));
            penTablets = new List<DeviceInfo>();
            otherTablets = new List<DeviceInfo>();
            foreach (IInkTablet tmpTablet in tablets)
            {
                currentTablet = tmpTablet;
                if (!((currentTablet as IInkTablet2) is IInkTablet2 tablet2))
                {
                    continue;
                }

                var t = TabletPcHelper.CreateTabletDevice(currentTablet);

                if (tablet2.DeviceKind == TabletDeviceKind.TDK_Pen || (supportsTouch && tablet2.DeviceKind == TabletDeviceKind.TDK_Touch))
                {
                    penTablets.Add(t);
                }
                else
                {
                    otherTablets.Add(t);
                }
            }

            return penTablets;
        }

        internal static DeviceInfo CreateTabletDevice(IInkTablet tmpTablet)
        {
            DeviceInfo tabletProperty = new DeviceInfo();
            tabletProperty.Tablet = tmpTablet;
            tabletProperty.Name = tmpTablet.Name ?? string.Empty;
            tabletProperty.Location = tmpTablet.PlugAndPlayId ?? string.Empty;

            // This is checked before IInkTablet3, so a tablet implementing both gets only a Label.
            // Tablets coming from GetTabletDevices always implement IInkTablet2, so Description is
            // never filled on that path.
            if (tmpTablet is IInkTablet2 tablet2)
            {
                tabletProperty.Label = tablet2.DeviceKind.ToString();
            }
            else if (tmpTablet is IInkTablet3 tablet3)
            {
                tabletProperty.Description = tablet3.IsMultiTouch.ToString(System.Globalization.CultureInfo.InvariantCulture)
                                             + "; " + tablet3.MaximumCursors.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            // Revision and Sequence hold the NormalPressure minimum and maximum; a tablet without
            // pressure support gets 0 and 1 instead.
            tabletProperty.IsActive = tmpTablet.IsPacketPropertySupported("NormalPressure");
            if (tabletProperty.IsActive == true)
            {
                int _min, _max;
                TabletPropertyMetricUnit _unit;
                Single _res;
                tmpTablet.GetPropertyMetrics("NormalPressure", out _min, out _max, out _unit, out _res);
                tabletProperty.Revision = _min;
                tabletProperty.Sequence = _max;
            }
            else
            {
                tabletProperty.Revision = 0;
                tabletProperty.Sequence = 1;
            }

            return tabletProperty;
        }

        public static Boolean HasDigitizer(Boolean supportsTouch = false)
        {
            // The list of non-pen tablets is discarded, so only a qualifying pen or touch tablet
            // makes this return true.
            var filteredTablets = TabletPcHelper.GetTabletDevices(out _, supportsTouch);
            return filteredTablets.Count > 0;
        }
    }
}
