/*
 * Defines a fixed set of known HID signature devices as an enumeration-like class and maps each
 * one to a DeviceControl. The static constructor builds every instance, and the private
 * constructor registers each in a dictionary keyed by its byte value. FindMatchingDevice walks
 * that dictionary and returns the first instance whose vendor and product strings both occur in a
 * device path. CreateDeviceControl then picks the control class for that instance, with the WinTab
 * screen test checked before the device-specific ones.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Devices.WinTabDevice;
using quateza.Sdk.Biometric.Signature.Devices.EnSign10Device;

namespace quateza.Sdk.Biometric.Signature.Devices.Enumerations
{
    /// <summary>
    /// Instances are compared by reference; because the constructor is private, only the instances
    /// built in the static constructor exist.
    /// </summary>
    public class WellKnownHidDevices
    {
        #region Enum declaration

        public static WellKnownHidDevices WacomStu300;
        public static WellKnownHidDevices WacomStu500;
        public static WellKnownHidDevices WacomStu500B;
        public static WellKnownHidDevices WacomStu520;

        public static WellKnownHidDevices StepOverColor;
        public static WellKnownHidDevices StepOverColorSignificantPad;
        public static WellKnownHidDevices StepOverMobile;
        public static WellKnownHidDevices StepOverFlawless;
        public static WellKnownHidDevices StepOverFlawlessSignificantPad;
        public static WellKnownHidDevices StepOverComfort;
        public static WellKnownHidDevices StepOverComfortSignificantPad;
        public static WellKnownHidDevices StepOverStandard2_Firmware_311;
        public static WellKnownHidDevices StepOverStandard2_Firmware_311_2;
        public static WellKnownHidDevices StepOverStandard2_Firmware_311plus;
        public static WellKnownHidDevices StepOverStandard2_Firmware_1X;

        public static WellKnownHidDevices WacomCintiq12W;
        public static WellKnownHidDevices WacomDtu1631;
        public static WellKnownHidDevices WacomPl720;
        public static WellKnownHidDevices Elcom;
        public static WellKnownHidDevices WacomAdonis;
        public static WellKnownHidDevices WacomCintiq13Hd;
        public static WellKnownHidDevices EuronovateEnSign10;

        public static WellKnownHidDevices GenericWacomTabletPc;
        public static WellKnownHidDevices Signolabs101Ws;

        #endregion
        #region Static fields

        /// <summary>
        /// Filled as each instance is constructed; its initializer runs before the static
        /// constructor body, so it exists by the time the constructors call Add.
        /// </summary>
        private static readonly Dictionary<Byte, WellKnownHidDevices> instances = new Dictionary<byte, WellKnownHidDevices>();

        #endregion
        #region Instance fields

        /// <summary>
        /// Lower-cased strings looked for after "vid_" and, for _adapterMatch, after "pid_" in a
        /// device path.
        /// </summary>
        private readonly String _pathMatch;
        private readonly String _vendorName;
        /// <summary>
        /// Must be unique: a repeated value makes Dictionary.Add throw during type initialization,
        /// leaving the whole type unusable.
        /// </summary>
        private readonly Byte _enumValue;
        private readonly String _adapterMatch;
        #endregion

        /// <summary>
        /// Byte values run from 0 to 23 with no gaps. One vendor and product pair repeats: 056a
        /// with 27b2 belongs to WacomStu500, WacomStu500B and WacomStu520, so a path carrying it
        /// matches all three.
        /// </summary>
        static WellKnownHidDevices()
        {
            WacomStu300 = new WellKnownHidDevices("0531", "27b2", 0, "Wacom Signature Pad (STU-300 PC-Only)");
            WacomStu500 = new WellKnownHidDevices("056a", "27b2", 1, "Wacom Signature Pad (Classic Model)");
            WacomStu500B = new WellKnownHidDevices("056a", "27b2", 2, "Wacom Signature Pad (Classic Model Revision B)");
            WacomStu520 = new WellKnownHidDevices("056a", "27b2", 3, "Wacom Signature Pad (New Model)");
            StepOverColor = new WellKnownHidDevices("0596", "051b", 4, "StepOver Natura SignPad 24\" (Color Display)");
            StepOverColorSignificantPad = new WellKnownHidDevices("0596", "0515", 5, "StepOver Natura SignPad (Significant Pad Surface)");
            StepOverMobile = new WellKnownHidDevices("2013", "051b", 6, "StepOver Natura SignPad 16\"");
            StepOverFlawless = new WellKnownHidDevices("2014", "051b", 7, "StepOver Natura SignPad Flawless");
            StepOverFlawlessSignificantPad = new WellKnownHidDevices("2014", "0515", 8, "StepOver Natura SignPad Flawless");
            StepOverComfort = new WellKnownHidDevices("2015", "051b", 9, "StepOver Natura SignPad Comfort");
            StepOverComfortSignificantPad = new WellKnownHidDevices("2015", "0515", 10, "StepOver Natura SignPad Comfort");
            StepOverStandard2_Firmware_311 = new WellKnownHidDevices("2016", "051b", 11, "StepOver Natura SignPad Standard");
            StepOverStandard2_Firmware_311_2 = new WellKnownHidDevices("2016", "001f", 12, "StepOver Natura SignPad Standard");
            StepOverStandard2_Firmware_311plus = new WellKnownHidDevices("ec30", "051b", 13, "StepOver Natura SignPad Standard");
            StepOverStandard2_Firmware_1X = new WellKnownHidDevices("ec3b", "001f", 14, "StepOver Natura SignPad Standard");
            WacomCintiq12W = new WellKnownHidDevices("ec7c", "27b2", 15, "Wacom Cintiq 12 WX");
            WacomDtu1631 = new WellKnownHidDevices("ec90", "27b2", 16, "Wacom Cintiq 16 DTU-1631");
            WacomPl720 = new WellKnownHidDevices("ecae", "27b2", 17, "Wacom PL720");
            Elcom = new WellKnownHidDevices("ecba", "ecb5", 18, "Elcom Rahmenmonitor");
            WacomAdonis = new WellKnownHidDevices("ecc0", "27b2", 19, "Wacom Tab DTK-2451");
            WacomCintiq13Hd = new WellKnownHidDevices("ecef", "27b2", 20, "Wacom Cintiq 13 HD");
            EuronovateEnSign10 = new WellKnownHidDevices("ecf2", "ece7", 21, "Euronovate enSign10");
            GenericWacomTabletPc = new WellKnownHidDevices("ecf5", "0340", 22, "Generic Wacom Tablet PC");
            Signolabs101Ws = new WellKnownHidDevices("ed03", "ecfc", 23, "Signolabs 101WS");
        }

        private WellKnownHidDevices(String pathMatch, String adapterMatch, Byte enumValue, String vendorName)
        {
            // Registration comes first, so a duplicate byte throws before any field is assigned.
            instances.Add(enumValue, this);
            this._pathMatch = pathMatch.ToLowerInvariant();
            this._adapterMatch = adapterMatch.ToLowerInvariant();
            this._enumValue = enumValue;
            this._vendorName = vendorName;
        }

        #region Public methods
        public Byte GetValue()
        {
            return this._enumValue;
        }

        public override String ToString()
        {
            return this._vendorName;
        }

        /// <summary>
        /// Case-insensitive substring test: the path must contain "vid_" plus the first string and
        /// "pid_" plus the second anywhere, so a path containing vid_ecf2 and pid_ece7 matches
        /// EuronovateEnSign10. A null path throws.
        /// </summary>
        public Boolean IsMatchingHidPath(String devicePath)
        {
            if (devicePath.ToLowerInvariant().IndexOf("vid_" + this._pathMatch) >= 0)
            {
                return devicePath.ToLowerInvariant().IndexOf("pid_" + this._adapterMatch) >= 0;
            }
            return false;
        }

        /// <summary>
        /// Seven instances count as WinTab screens; CreateDeviceControl gives them a WinTab screen
        /// control named after their vendor text.
        /// </summary>
        public Boolean IsWinTabScreen()
        {
            return
                (this == WacomCintiq12W)
                || (this == WacomDtu1631)
                || (this == WacomPl720)
                || (this == Elcom)
                || (this == WacomAdonis)
                || (this == WacomCintiq13Hd)
                || (this == Signolabs101Ws)
                ;
        }

        /// <summary>
        /// Returns false for every instance.
        /// </summary>
        public Boolean IsWinTabPad()
        {
            return
                false
                ;
        }
        #endregion

        /// <summary>
        /// Returns the first match in dictionary enumeration order, or null when none matches; for
        /// the shared Wacom pair this decides between WacomStu500 or WacomStu500B, which get one
        /// control class, and WacomStu520, which gets another.
        /// </summary>
        public static WellKnownHidDevices FindMatchingDevice(String devicePath)
        {
            foreach (WellKnownHidDevices curDevice in instances.Values)
            {
                if (curDevice.IsMatchingHidPath(devicePath))
                {
                    return curDevice;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks run in order and the first match wins; each of the 24 instances built in the
        /// static constructor reaches one of these branches.
        /// </summary>
        public DeviceControl CreateDeviceControl()
        {
            if (this.IsWinTabScreen())
            {
                return new WinTabScreenDeviceControl(this._vendorName);
            }

            if (this.IsWinTabPad())
            {
                return new WinTabPadDeviceControl(this._vendorName);
            }

            // Variants that differ only in their product string share one control class.
            if ((this == StepOverColor) || (this == StepOverColorSignificantPad))
            {
                return new StepOverNaturaSignPadColourDeviceControl();
            }

            if ((this == StepOverComfort) || (this == StepOverComfortSignificantPad))
            {
                return new StepOverNaturaSignPadComfortDeviceControl();
            }

            if ((this == StepOverFlawless) || (this == StepOverFlawlessSignificantPad))
            {
                return new StepOverNaturaSignPadFlawlessDeviceControl();
            }

            if (this == StepOverMobile)
            {
                return new StepOverNaturaSignPadMobileDeviceControl();
            }
            if ((this == StepOverStandard2_Firmware_1X)
                || (this == StepOverStandard2_Firmware_311)
                || (this == StepOverStandard2_Firmware_311_2)
                || (this == StepOverStandard2_Firmware_311plus)
                )
            {
                return new StepOverNaturaSignPadStandard2DeviceControl();
            }

            if (this == WacomStu300)
            {
                return new WacomStu300DeviceControl();
            }
            if ((this == WacomStu500) || (this == WacomStu500B))
            {
                return new WacomStu500DeviceControl();
            }

            if (this == WacomStu520)
            {
                return new WacomStu520DeviceControl();
            }
            if (this == EuronovateEnSign10)
            {
                return new EnSign10DeviceControl();
            }
            if (this == GenericWacomTabletPc)
            {
                return new TabletPcDeviceControl();
            }
            return null;
        }
    }
}
