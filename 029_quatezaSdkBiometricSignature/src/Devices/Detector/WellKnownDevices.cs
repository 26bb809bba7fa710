/*
 * Builds the SDK's static catalogue of signature-capture devices and matches a HID device path
 * against it. Fixed vendor pads are created as static fields. The static constructor then reads an
 * embedded XML resource and builds WinTab screen, WinTab pad and Tablet PC entries from its Device
 * elements; the Tablet PC entries get names that depend on the computer's model. That model name
 * is computed once under a lock, from the same resource's SKU mapping or from system model info,
 * and then cached. FindMatchingDevice walks List under a lock and returns the first entry whose
 * HID path test succeeds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using quateza.Sdk.Biometric.Signature.Devices.Centerm;
using quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice;
using quateza.Sdk.Biometric.Signature.Devices.SignotecDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.TopazDevice;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice;
using quateza.Sdk.Biometric.Signature.Devices.QuatevioDevice;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
using quateza.Sdk.Utilities;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// contains a list of all those known devices that may be attached to the computer
    /// </summary>
    public static class WellKnownDevices
    {
        /// <summary>
        /// This field must stay above the device fields. The GenericTabletPc initializer reads
        /// TabletPcFriendlyName, which locks on this object, and static initializers run in textual
        /// order. A lock object declared further down would still be null at that point, and lock
        /// would throw ArgumentNullException.
        /// </summary>
        private static readonly object _computerModelNameLock = new object();

        /// <summary>
        /// device list
        /// </summary>
        public static readonly List<WellKnownDevice> List = new List<WellKnownDevice>();

        /// <summary>
        /// Part of the hardware id of an Android device in accessory mode (PID 2D00 to 2D0F) behind the Google vendor id.
        /// </summary>
        internal const string AndroidUsbDeviceHardwareIdUsbIfClass0Subclass0_Protocol0 = "pid_2d0";

        /// <summary>
        /// Topaz device type 1
        /// </summary>
        public static readonly WellKnownDevice TopazHidDevice1 = new WellKnownTopazHidDevice("0014");

        /// <summary>
        /// Topaz device type 2
        /// </summary>
        public static readonly WellKnownDevice TopazHidDevice2 = new WellKnownTopazHidDevice("0013");

        /// <summary>
        /// Wacom STU 300
        /// </summary>
        public static readonly WellKnownDevice WacomStu300 = new WellKnownDevice(WellKnownDeviceType.Other, "Wacom STU 300", "WacSignPad", null, "WacomStu300SignPad", typeof(WacomStu300DeviceControl), "WacomStu300SignPad", false);

        /// <summary>
        /// Wacom STU 500 series
        /// </summary>
        public static readonly WellKnownDevice WacomStu500 = new WellKnownDevice(WellKnownDeviceType.Other, "Wacom STU 500", "WacSignPad", null, "WacomStu500SignPad", typeof(WacomStu500DeviceControl), "WacomStu500SignPad", false);

        /// <summary>
        /// Wacom STU 430
        /// </summary>
        public static readonly WellKnownDevice WacomStu430 = new WellKnownDevice(WellKnownDeviceType.Other, "Wacom STU 430", "WacSignPad", null, "WacomStu430SignPad", typeof(WacomStu430DeviceControl), "WacomStu430SignPad", false);

        /// <summary>
        /// Wacom STU 520 series
        /// </summary>
        public static readonly WellKnownDevice WacomStu520 = new WellKnownDevice(WellKnownDeviceType.Other, "Wacom STU 520", "WacSignPad", null, "WacomStu520SignPad", typeof(WacomStu520DeviceControl), "WacomStu520SignPad", false);

        /// <summary>
        /// Wacom STU 530 series
        /// </summary>
        public static readonly WellKnownDevice WacomStu530 = new WellKnownDevice(WellKnownDeviceType.Other, "Wacom STU 530", "WacSignPad", null, "WacomStu530SignPad", typeof(WacomStu530DeviceControl), "WacomStu530SignPad", false);

        /// <summary>
        /// Wacom STU 540 series
        /// </summary>
        public static readonly WellKnownDevice WacomStu540 = new WellKnownDevice(WellKnownDeviceType.Other, "Wacom STU 540", "WacSignPad", null, "WacomStu540SignPad", typeof(WacomStu540DeviceControl), "WacomStu540SignPad", false);

        /// <summary>
        /// StepOver Natura SignPad
        /// </summary>
        public static readonly WellKnownDevice StepOverColor = new WellKnownDevice(WellKnownDeviceType.Other, "STEPOVER (Natura Color)", "StepOverDevice", null, "StepOverNaturaColorSignPad", typeof(StepOverNaturaSignPadColourDeviceControl), "StepOverNaturaColorSignPadSignificantPad", false);

        /// <summary>
        /// StepOver Natura SignPad
        /// </summary>
        public static readonly WellKnownDevice StepOverColorSignificantPad = new WellKnownDevice(WellKnownDeviceType.Other, "STEPOVER (Natura Color)", "StepOverDevice", null, "StepOverNaturaColorSignPad", typeof(StepOverNaturaSignPadColourDeviceControl), "StepOverNaturaColorSignPadSignificantPad", false);

        /// <summary>
        /// StepOver Natura Mobile USB SignPad
        /// </summary>
        public static readonly WellKnownDevice StepOverMobile = new WellKnownDevice(WellKnownDeviceType.Other, "STEPOVER (Natura Mobile)", "StepOverDevice", null, "StepOverNaturaMobile", typeof(StepOverNaturaSignPadMobileDeviceControl), "StepOverNaturaColorSignPad", false);

        /// <summary>
        /// StepOver Natura Flawless SignPad
        /// </summary>
        public static readonly WellKnownDevice StepOverFlawless = new WellKnownDevice(WellKnownDeviceType.Other, "STEPOVER (Natura Flawless/PRO)", "StepOverDevice", null, "StepOverNaturaFlawless", typeof(StepOverNaturaSignPadFlawlessDeviceControl), "StepOverNaturaColorSignPad", false);

        /// <summary>
        /// StepOver Natura Flawless SignPad
        /// </summary>
        public static readonly WellKnownDevice StepOverFlawlessSignificantPad = new WellKnownDevice(WellKnownDeviceType.Other, "STEPOVER (Natura Flawless/PRO)", "StepOverDevice", null, "StepOverNaturaFlawless", typeof(StepOverNaturaSignPadFlawlessDeviceControl), "StepOverNaturaColorSignPad", false);

        /// <summary>
        /// StepOver Natura Comfort 21
        /// </summary>
        public static readonly WellKnownDevice StepOverComfort = new WellKnownDevice(WellKnownDeviceType.Other, "STEPOVER (Natura Comfort)", "StepOverDevice", null, "StepOverNaturaComfort", typeof(StepOverNaturaSignPadComfortDeviceControl), "StepOverNaturaComfort", false);

        /// <summary>
        /// StepOver Natura Comfort 21
        /// </summary>
        public static readonly WellKnownDevice StepOverComfortSignificantPad = new WellKnownDevice(WellKnownDeviceType.Other, "STEPOVER (Natura Comfort)", "StepOverDevice", null, "StepOverNaturaComfort", typeof(StepOverNaturaSignPadComfortDeviceControl), "StepOverNaturaComfort", false);

        /// <summary>
        /// StepOver Natura Standard 2, Firmware 3.11
        /// </summary>
        public static readonly WellKnownDevice StepOverStandard2_Firmware_311 = new WellKnownDevice(WellKnownDeviceType.Other, "STEPOVER (Natura Standard 2)", "StepOverDevice", null, "StepOverNaturaStandard2", typeof(StepOverNaturaSignPadStandard2DeviceControl), "StepOverNaturaStandard2", false);

        /// <summary>
        /// StepOver Natura Standard 2, Firmware 3.11
        /// </summary>
        public static readonly WellKnownDevice StepOverStandard2_Firmware_311_2 = new WellKnownDevice(WellKnownDeviceType.Other, "STEPOVER (Natura Standard 2)", "StepOverDevice", null, "StepOverNaturaStandard2", typeof(StepOverNaturaSignPadStandard2DeviceControl), "StepOverNaturaStandard2", false);

        /// <summary>
        /// StepOver Natura Standard 2, Firmware 3.11+
        /// </summary>
        public static readonly WellKnownDevice StepOverStandard2_Firmware_311plus = new WellKnownDevice(WellKnownDeviceType.Other, "STEPOVER (Natura Standard 2)", "StepOverDevice", null, "StepOverNaturaStandard2", typeof(StepOverNaturaSignPadStandard2DeviceControl), "StepOverNaturaStandard2", false);

        /// <summary>
        /// StepOver Natura Standard 2, Firmware 1.X
        /// </summary>
        public static readonly WellKnownDevice StepOverStandard2_Firmware_1X = new WellKnownDevice(WellKnownDeviceType.Other, "STEPOVER (Natura Standard 2)", "StepOverDevice", null, "StepOverNaturaStandard2", typeof(StepOverNaturaSignPadStandard2DeviceControl), "StepOverNaturaStandard2", false);

        /// <summary>
        /// StepOver DuraSign Brilliance
        /// </summary>
        public static readonly WellKnownDevice StepOverDuraSignBrilliance = new WellKnownDevice(WellKnownDeviceType.Other, "STEPOVER (DuraSign Brilliance)", "StepOverDevice", null, "StepOverDuraSignBrilliance", typeof(StepOverDuraSignPadBrillianceDeviceControl), "StepOverDuraSignBrilliance", false);

        /// <summary>
        /// WIN-Tab generic
        /// </summary>
        public static readonly WellKnownDevice GenericTabletPc = new WellKnownTabletPcDevice(null, null, null, TabletPcFriendlyName);

        /// <summary>
        /// ScripTEL ST 1550 / 1550 GN
        /// </summary>
        public static readonly WellKnownDevice ScriptelSt1550 = new WellKnownDevice(WellKnownDeviceType.Other, "ScripTEL ST-1550/1550 GN", "ScripTelManagedHidFactory_Hidden", null, "ScripTelST1550SignPad", typeof(ScriptelSt1550DeviceControl), "ScripTelST1550SignPad", false);

        /// <summary>
        /// ScripTEL ST 1475/QB
        /// </summary>
        public static readonly WellKnownDevice ScriptelSt1475 = new WellKnownDevice(WellKnownDeviceType.Other, "ScripTEL ST-1475/QB", "ScripTelManagedHidFactory_Hidden", null, "ScripTelST1475SignPad", typeof(ScriptelSt1475DeviceControl), "ScripTelST1475SignPad", false);

        /// <summary>
        /// Axiom
        /// </summary>
        public static readonly WellKnownDevice Axiom = new WellKnownAxiomDevice();

        /// <summary>
        /// Signotec Sigma
        /// </summary>
        public static readonly WellKnownDevice SignotecSigma = new WellKnownSignotecDevice("Signotec Sigma", "Signotec Sigma WS", typeof(SignotecSigmaDeviceControl), "SignotecSigmaSignPad", false);

        /// <summary>
        /// Signotec Omega
        /// </summary>
        public static readonly WellKnownDevice SignotecOmega = new WellKnownSignotecDevice("Signotec Omega", "Signotec Omega WS", typeof(SignotecOmegaDeviceControl), "SignotecOmegaSignPad", false);

        /// <summary>
        /// Signotec Delta
        /// </summary>
        public static readonly WellKnownDevice SignotecDelta = new WellKnownSignotecDevice("Signotec Delta", "Signotec Delta WS", typeof(SignotecDeltaSignPadDeviceControl), "SignotecDeltaSignPad", true);

        /// <summary>
        /// Euronovate EnSign 10
        /// </summary>
        public static readonly WellKnownDevice EuronovateEnSign10 = new WellKnownEnSign10Device(false);

        /// <summary>
        /// Euronovate EnSign 10 (35mm)
        /// </summary>
        public static readonly WellKnownDevice EuronovateEnSign10_35 = new WellKnownEnSign10Device(true);

        /// <summary>
        /// Euronovate EnSign 11
        /// </summary>
        public static readonly WellKnownDevice EuronovateEnSign11 = new WellKnownEnSign11Device("EnSignSignPad11");

        /// <summary>
        /// Euronovate EnSign 11T
        /// </summary>
        public static readonly WellKnownDevice EuronovateEnSign11_T = new WellKnownEnSign11Device("EnSignTblSignPad11");

        /// <summary>
        /// Quatevio NT-5010
        /// </summary>
        public static readonly WellKnownDevice QuatevioNT5010 = new WellKnownDevice(WellKnownDeviceType.Other, "NT-5010", "PCWACOMSGP1", null, "NT5010SignPad", typeof(NT5010DeviceControl), "NT5010SignPad", false);

        /// <summary>
        /// ViewSonic PD0521
        /// </summary>
        public static readonly WellKnownDevice ViewSonicPD0521 = new WellKnownDevice(WellKnownDeviceType.Other, "PD0521", "ViewSonicProtocol", null, "ViewSonicPD0521SignPad", typeof(ViewSonicPD0521DeviceControl), "ViewSonicPD0521SignPad", false);

        /// <summary>
        /// ViewSonic PD0524
        /// </summary>
        public static readonly WellKnownDevice ViewSonicPD0524 = new WellKnownDevice(WellKnownDeviceType.Other, "PD0524", "ViewSonicProtocol", null, "ViewSonicPD0524SignPad", typeof(ViewSonicPD0524DeviceControl), "ViewSonicPD0524SignPad", false);

        /// <summary>
        /// Centerm A10
        /// </summary>
        public static readonly WellKnownDevice CentermA10 = new WellKnownCentermDevice("5Sign1D47D471", "vid_0483&pid_5751", "5Sign1D47D471", typeof(CentermA10DeviceControl), "CentermA10SignPad", false);

        /// <summary>
        /// This runs after every static field initializer above, so the fixed devices already exist
        /// here. An exception from the helpers below, such as a missing attribute or a non-integer
        /// size, escapes the static constructor and surfaces as TypeInitializationException on
        /// every later use of this class.
        /// </summary>
        static WellKnownDevices()
        {
            // Loads the embedded device catalogue; ComputerModelName loads the same resource again
            // to read its SKU mapping.
            XmlDocument xmlDocument = SdkResources.GetXml(SignPadDetectorResources.WellknownDevices);

            // The // prefix selects Device elements at any depth, filtered by their type
            // attribute. Each of the three passes handles one type, in this order: screen tablets,
            // pads, Tablet PC digitizers.
            XmlNodeList nodes = xmlDocument.SelectNodes("//Device[@type='WinTabScreenDevice']");
            if (nodes != null)
            {
                foreach (XmlElement topazDev in nodes)
                {
                    RegisterWinTabScreenDevice(topazDev);
                }
            }

            nodes = xmlDocument.SelectNodes("//Device[@type='WinTabPadDevice']");
            if (nodes != null)
            {
                foreach (XmlElement topazDev in nodes)
                {
                    RegisterWinTabPadDevice(topazDev);
                }
            }

            // Building each Tablet PC entry reads TabletPcFriendlyName. By now the model name is
            // already cached, because the GenericTabletPc initializer read it first.
            nodes = xmlDocument.SelectNodes("//Device[@type='TabletPcDevice']");
            if (nodes != null)
            {
                foreach (XmlElement topazDev in nodes)
                {
                    RegisterTabletPcDevice(topazDev);
                }
            }
        }

        /// <summary>
        /// Null means not yet computed. After the first read of ComputerModelName it is never null
        /// again, because every branch, the catch included, assigns a string.
        /// </summary>
        private static string _computerModelName;

        /// <summary>
        /// Resolves a display name for this computer and caches it. The first choice is a
        /// friendlyName from KnownManufactureModelMapping whose sku matches the system SKU. Next
        /// comes the system model, prefixed with the manufacturer when needed. Failing both, the
        /// result is an empty string.
        /// </summary>
        public static string ComputerModelName
        {
            get
            {
                // The lock makes concurrent first reads compute the name once; later reads still
                // take the lock but return the cached value straight away.
                lock (_computerModelNameLock)
                {
                    if (_computerModelName != null)
                    {
                        return _computerModelName;
                    }

                    try
                    {
                        // Each child of KnownManufactureModelMapping adds one entry keyed by its
                        // sku attribute; elements with a missing or blank sku are skipped.
                        var nodeList = SdkResources.GetXml(SignPadDetectorResources.WellknownDevices).SelectNodes("//KnownManufactureModelMapping/*");
                        var mapping = new Dictionary<string, string>();

                        if (nodeList != null)
                        {
                            foreach (XmlElement element in nodeList)
                            {
                                string attributeValue = element.Attributes["sku"]?.Value;

                                if (!string.IsNullOrWhiteSpace(attributeValue))
                                {
                                    // Keys are trimmed and lowercased, so " AB12 " in the resource
                                    // matches a system SKU "ab12". Dictionary.Add throws on a
                                    // duplicate key, which lands in the catch below and leaves the
                                    // name empty. A missing friendlyName maps to an empty string,
                                    // which TabletPcFriendlyName then treats as no name.
                                    mapping.Add(attributeValue.Trim().ToLowerInvariant(), element.Attributes["friendlyName"]?.Value ?? string.Empty);
                                }
                            }
                        }

                        SystemInfo.ModelInfo modelInfo = SystemInfo.GetModelInfo();

                        // The system SKU is normalized the same way as the keys before the lookup.
                        // A null modelInfo fails both null-conditional checks and ends in the
                        // empty-name branch.
                        if (!string.IsNullOrWhiteSpace(modelInfo?.Sku) && mapping.ContainsKey(modelInfo.Sku.Trim().ToLowerInvariant()))
                        {
                            _computerModelName = mapping[modelInfo.Sku.Trim().ToLowerInvariant()];
                        }
                        else if (string.IsNullOrEmpty(modelInfo?.Model))
                        {
                            _computerModelName = string.Empty;
                        }
                        else
                        {
                            // Example: manufacturer "Acme" and model "Pad 7" give "Acme Pad 7".
                            // Model "ACME Pad 7" stays unchanged, because the containment check
                            // ignores case.
                            var manufacturer = modelInfo.Manufacturer;
                            _computerModelName = modelInfo.Model;

                            // if the model name does not already contain the manufacturer, prefix the name
                            if (!string.IsNullOrEmpty(manufacturer) && !_computerModelName.ToLowerInvariant().Contains(manufacturer.ToLowerInvariant()))
                            {
                                _computerModelName = manufacturer + @" " + _computerModelName;
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure, including a duplicate SKU key or an error from the system
                        // model query, is logged and cached as an empty name, so the lookup is not
                        // tried again.
                        SdkLogging.Log("Detection of concrete model name failed", ex);
                        _computerModelName = string.Empty;
                    }

                    return _computerModelName;
                }
            }
        }

        public static string TabletPcFriendlyName
        {
            get
            {
                // An empty model name falls back to the fixed generic label, so callers always get
                // a non-empty text.
                if (string.IsNullOrEmpty(ComputerModelName))
                {
                    return "Generic WinTab device";
                }
                return $"{ComputerModelName ?? string.Empty}";
            }
        }

        /// <summary>
        /// Returns the raw attribute text, which may be empty. A missing attribute, or a node with
        /// no attribute collection, throws ApplicationException carrying the node's XML so the
        /// faulty catalogue entry can be found.
        /// </summary>
        private static string GetXmlAttributeValue(XmlNode node, string attributeName)
        {
            if (node.Attributes == null)
            {
                throw new ApplicationException("Cannot extract information for device. Attribute \"" + attributeName + @""" incomplete: """ + node.OuterXml + @"""");
            }

            XmlAttribute attribute = node.Attributes[attributeName];

            if (attribute == null)
            {
                throw new ApplicationException("Cannot extract information for device. Attribute \"" + attributeName + @""" incomplete: """ + node.OuterXml + @"""");
            }

            return attribute.Value;
        }

        /// <summary>
        /// Parses with the invariant culture so the catalogue reads the same under every locale. A
        /// missing attribute throws from GetXmlAttributeValue before the try and is not wrapped
        /// again. Text such as "12.5", "abc" or a number beyond int range becomes an
        /// ApplicationException with the parse error as its inner exception.
        /// </summary>
        private static int GetXmlIntAttributeValue(XmlNode node, string attributeName)
        {
            string result = GetXmlAttributeValue(node, attributeName);

            try
            {
                return int.Parse(result, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Cannot convert attribute to integer value for device . Attribute \"" + attributeName + @""" incomplete: """ + node.OuterXml + @"""", ex);
            }
        }

        /// <summary>
        /// Reads the optional PhysicalOverrideSizeMillimeter child of a Device element. For
        /// example, width="217" height="136" gives Size(217, 136). Returns null when the child is
        /// absent.
        /// </summary>
        private static Size? ExtractPhysicalSizeFromConfig(XmlElement deviceNode)
        {
            var node = deviceNode.SelectSingleNode(@"PhysicalOverrideSizeMillimeter");
            if (node == null)
            {
                return null;
            }

            try
            {
                // Once the element exists, both attributes are required; either one missing or
                // non-numeric fails the whole device entry.
                return new Size(GetXmlIntAttributeValue(node, @"width"), GetXmlIntAttributeValue(node, @"height"));
            }
            catch (Exception ex)
            {
                // Wraps the inner error with the XML of the whole Device element, which identifies
                // the entry better than the child element alone.
                throw new ApplicationException(@"Cannot convert element to physical size. Element: """ + deviceNode.OuterXml + @"""", ex);
            }
        }

        /// <summary>
        /// Only screen devices take the optional physical size override; the pad and Tablet PC
        /// helpers never read that child element.
        /// </summary>
        private static WellKnownDevice RegisterWinTabScreenDevice(XmlElement deviceNode)
        {
            return new WellKnownWinTabScreenDevice(GetXmlAttributeValue(deviceNode, @"vendorId"), GetXmlAttributeValue(deviceNode, @"productId"), GetXmlAttributeValue(deviceNode, @"productFriendlyName"), GetXmlAttributeValue(deviceNode, @"friendlyName")) { OverridePhysicalSize = ExtractPhysicalSizeFromConfig(deviceNode) };
        }

        private static WellKnownDevice RegisterWinTabPadDevice(XmlElement deviceNode)
        {
            return new WellKnownWinTabDevice(GetXmlAttributeValue(deviceNode, @"vendorId"), GetXmlAttributeValue(deviceNode, @"productId"), GetXmlAttributeValue(deviceNode, @"productFriendlyName"), GetXmlAttributeValue(deviceNode, @"friendlyName"));
        }

        private static WellKnownDevice RegisterTabletPcDevice(XmlElement deviceNode)
        {
            // Replaces the %ComputerModelName% placeholder in friendlyName with
            // TabletPcFriendlyName. For example, "Pen of %ComputerModelName%" becomes "Pen of Acme
            // Pad 7", or "Pen of Generic WinTab device" when no model is known.
            return new WellKnownTabletPcDevice(GetXmlAttributeValue(deviceNode, @"vendorId"), GetXmlAttributeValue(deviceNode, @"productId"), GetXmlAttributeValue(deviceNode, @"productFriendlyName"), GetXmlAttributeValue(deviceNode, @"friendlyName").Replace(@"%ComputerModelName%", TabletPcFriendlyName));
        }

        /// <summary>
        /// Tries to match a device path string that was returned by HID enumeration with any known devices
        /// </summary>
        /// <param name="devicePath">device path</param>
        /// <returns>matching device or null if no match</returns>
        public static WellKnownDevice FindMatchingDevice(string devicePath)
        {
            // Locks the list so this scan cannot overlap with other code holding the same lock.
            // When several entries match one path, the earliest in List wins.
            lock (List)
            {
                foreach (WellKnownDevice device in List)
                {
                    if (device.IsMatchingHidPath(devicePath))
                    {
                        return device;
                    }
                }

                // No entry matched; callers get null rather than an exception.
                return null;
            }
        }
    }
}
