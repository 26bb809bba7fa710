using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Xml;
using quateza.Sdk.Utilities;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>Language/culture-independent list of SDK-built-in signature pad device types the device detection will try to identify.</summary>
    public static class WellKnownDevices
    {
        /// <summary>
        /// Guards the lazily computed model name so concurrent first reads run the lookup only
        /// once.
        /// </summary>
        private static readonly object ComputerModelNameLock = new object();
        /// <summary>
        /// Null means not yet computed; after the first read it is never null again, with an empty
        /// string meaning no usable name.
        /// </summary>
        private static string ComputerModelNameBacking = null;

        /// <summary>Language/culture-independent list of SDK-built-in signature pad device types the device detection will try to identify.</summary>
        public static readonly List<WellKnownDevice> List = new List<WellKnownDevice>();

        //public TopazHidDevice1, TopazHidDevice2: A dynamic signature pad with a Topaz chip and hid connection type.
        public static readonly WellKnownDevice TopazHidDevice1 = new WellKnownTopazHidDevice(@"StepOver Color/Mobile/Flawless/Comfort/Natura Sign HID; first generation, connection over HID (Wacom USB hub).");
        /// <summary>
        /// Every field below registers itself in List through its base constructor, so the
        /// declaration order here is the order FindMatchingDevice tries candidates and the first
        /// match wins.
        /// </summary>
        public static readonly WellKnownDevice TopazHidDevice2 = new WellKnownTopazHidDevice(@"StepOver Color/Mobile/Flawless/Comfort/Natura Sign HID; second generation, connection over HID (direct USB).");

        //public WacomStu300, WacomStu500, WacomStu430, WacomStu520, WacomStu530, WacomStu540: A dynamic signature pad manufactured by Wacom Inc running in probably WinTab or USB mode.
        public static readonly WellKnownDevice WacomStu300 = new WellKnownDevice(WellKnownDeviceType.Other, @"0027", @"056a", null, @"Wacom Signature Tablet STU-300", typeof(global::quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.WacomStu300DeviceControl), @"58269902-5d19-4f8c-8038-04667cd95a60");
        public static readonly WellKnownDevice WacomStu500 = new WellKnownDevice(WellKnownDeviceType.Other, @"00a7", @"056a", null, @"Wacom Signature Tablet STU-500", typeof(global::quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.WacomStu500DeviceControl), @"b4265bc1-d9cd-4c14-a837-19994e24631a");
        public static readonly WellKnownDevice WacomStu430 = new WellKnownDevice(WellKnownDeviceType.Other, @"00A8", @"056a", null, @"Wacom STU-430", typeof(global::quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.WacomStu430DeviceControl), @"3ffea442-fe96-438b-b919-1f77b90575a5");
        public static readonly WellKnownDevice WacomStu520 = new WellKnownDevice(WellKnownDeviceType.Other, @"00a0", @"056a", null, @"Wacom STU-520", typeof(global::quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.WacomStu520DeviceControl), @"11b00f6c-613c-435a-92b1-8c3b49d314d4");
        public static readonly WellKnownDevice WacomStu530 = new WellKnownDevice(WellKnownDeviceType.Other, @"00a2", @"056a", null, @"Wacom Signature Tablet STU-530 (WinTab)", typeof(global::quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.WacomStu530DeviceControl), @"592560b5-bbab-4fad-849b-7dd810fe3a96");
        public static readonly WellKnownDevice WacomStu540 = new WellKnownDevice(WellKnownDeviceType.Other, @"0079", @"056a", null, @"Wacom Signature Tablet STU-540 (USB device)", typeof(global::quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.WacomStu540DeviceControl), @"85e93f3e-b455-4cf4-93eb-287efe26a3b4");

        //public StepOverColor, StepOverColorSignificantPad, StepOverMobile, StepOverFlawless, StepOverFlawlessSignificantPad, StepOverComfort, StepOverComfortSignificantPad, StepOverStandard2_Firmware_311 (with s/n "0802" at start), StepOverStandard2_Firmware_311_2 (all s/n up to "0803"), StepOverStandard2_Firmware_311plus (all s/n from "0803" onwards), StepOverStandard2_Firmware_1X, StepOverDuraSignBrilliance: A dynamic signature pad with a Topaz chip manufactured by StepOver AG running in probably HID, USB CDC/ACM serial or WinTab mode.
        public static readonly WellKnownDevice StepOverColor = new WellKnownDevice(WellKnownDeviceType.Other, @"0035", @"0d53", null, @"StepOver Color Sign", typeof(global::quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.StepOverNaturaSignPadColourDeviceControl), @"79f62918-0b3c-4513-a72b-8caf034cc8f0");
        /// <summary>
        /// Same product as the entry above under a second vendor ID; both share one unique
        /// identifier, so stored settings are the same for either.
        /// </summary>
        public static readonly WellKnownDevice StepOverColorSignificantPad = new WellKnownDevice(WellKnownDeviceType.Other, @"0035", @"0fe6", null, @"StepOver Color Sign", typeof(global::quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.StepOverNaturaSignPadColourDeviceControl), @"79f62918-0b3c-4513-a72b-8caf034cc8f0");
        public static readonly WellKnownDevice StepOverMobile = new WellKnownDevice(WellKnownDeviceType.Other, @"0030", @"0d53", null, @"StepOver Mobile Sign", typeof(global::quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.StepOverNaturaSignPadMobileDeviceControl), @"16434eae-032f-4bc8-bb71-c2acc29c516b");
        public static readonly WellKnownDevice StepOverFlawless = new WellKnownDevice(WellKnownDeviceType.Other, @"0031", @"0d53", null, @"StepOver Natura Sign", typeof(global::quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.StepOverNaturaSignPadFlawlessDeviceControl), @"d207b921-c27e-4a19-b560-c6ed59cd305b");
        public static readonly WellKnownDevice StepOverFlawlessSignificantPad = new WellKnownDevice(WellKnownDeviceType.Other, @"0031", @"0fe6", null, @"StepOver Natura Sign", typeof(global::quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.StepOverNaturaSignPadFlawlessDeviceControl), @"d207b921-c27e-4a19-b560-c6ed59cd305b");
        public static readonly WellKnownDevice StepOverComfort = new WellKnownDevice(WellKnownDeviceType.Other, @"0038", @"0d53", null, @"StepOver Comfort", typeof(global::quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.StepOverNaturaSignPadComfortDeviceControl), @"7731b1b1-6730-4ac6-8ca8-202c1d0355c4");
        public static readonly WellKnownDevice StepOverComfortSignificantPad = new WellKnownDevice(WellKnownDeviceType.Other, @"0038", @"0fe6", null, @"StepOver Comfort", typeof(global::quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.StepOverNaturaSignPadComfortDeviceControl), @"7731b1b1-6730-4ac6-8ca8-202c1d0355c4");
        public static readonly WellKnownDevice StepOverStandard2_Firmware_311 = new WellKnownDevice(WellKnownDeviceType.Other, @"0012", @"0d53", null, @"StepOver Standard 2.0", typeof(global::quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.StepOverNaturaSignPadStandard2DeviceControl), @"86f1c7c4-06cf-4667-8855-b66a4dd87634");
        /// <summary>
        /// Several Standard 2.0 entries share one identifier and name, so they count as one device
        /// type in settings storage.
        /// </summary>
        public static readonly WellKnownDevice StepOverStandard2_Firmware_311_2 = new WellKnownDevice(WellKnownDeviceType.Other, @"0012", @"0117", null, @"StepOver Standard 2.0", typeof(global::quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.StepOverNaturaSignPadStandard2DeviceControl), @"86f1c7c4-06cf-4667-8855-b66a4dd87634");
        public static readonly WellKnownDevice StepOverStandard2_Firmware_311plus = new WellKnownDevice(WellKnownDeviceType.Other, @"0039", @"0d53", null, @"StepOver Standard 2.0", typeof(global::quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.StepOverNaturaSignPadStandard2DeviceControl), @"86f1c7c4-06cf-4667-8855-b66a4dd87634");
        public static readonly WellKnownDevice StepOverStandard2_Firmware_1X = new WellKnownDevice(WellKnownDeviceType.Other, @"0039", @"0117", null, @"StepOver Standard 2.0", typeof(global::quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.StepOverNaturaSignPadStandard2DeviceControl), @"86f1c7c4-06cf-4667-8855-b66a4dd87634");
        public static readonly WellKnownDevice StepOverDuraSignBrilliance = new WellKnownDevice(WellKnownDeviceType.Other, @"0036", @"0d53", null, @"StepOver DuraSign Brilliance", typeof(global::quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.StepOverDuraSignPadBrillianceDeviceControl), @"af305597-e9aa-44d1-b8bb-f9b1d679d826");

        //public GenericTabletPc: An ordinary TabletPC with pen input.
        public static readonly WellKnownDevice GenericTabletPc = new WellKnownTabletPcDevice(null, null, null, TabletPcFriendlyName);
        //public ScriptelSt1550: A dynamic signature device made by Scriptel.
        public static readonly WellKnownDevice ScriptelSt1550 = new WellKnownDevice(WellKnownDeviceType.Other, @"0044", @"1134", null, @"SCRIPTEL ST-1550", typeof(global::quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice.ScriptelSt1550DeviceControl), @"fc732fe6-8365-4382-8cdd-33fd01880788");
        /// <summary>
        /// Shares vendor ID "1134" with the "Topaz" EN-SIGN 1.1 entry below; it sits earlier in
        /// List, so it is tried first.
        /// </summary>
        public static readonly WellKnownDevice ScriptelSt1475 = new WellKnownDevice(WellKnownDeviceType.Other, @"004D", @"1134", null, @"SCRIPTEL ST-1475", typeof(global::quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice.ScriptelSt1475DeviceControl), @"dc0d543f-121b-44a7-afa3-52b6e2642f27");
        public static readonly WellKnownDevice Axiom = new WellKnownAxiomDevice();
        public static readonly WellKnownDevice SignotecSigma = new WellKnownSignotecDevice(@"0002", @"53de", typeof(global::quateza.Sdk.Biometric.Signature.Devices.SignotecDevice.SignotecSigmaDeviceControl), @"70eebd06-3944-4a3d-9b42-4aed53b9be88");
        public static readonly WellKnownDevice SignotecOmega = new WellKnownSignotecDevice(@"0003", @"527e", typeof(global::quateza.Sdk.Biometric.Signature.Devices.SignotecDevice.SignotecOmegaDeviceControl), @"99d4e926-d864-44e3-958d-9ebb0cbb777b");
        /// <summary>
        /// Passed with its own "pid_" prefix, unlike the other pids here.
        /// </summary>
        public static readonly WellKnownDevice SignotecDelta = new WellKnownSignotecDevice(@"pid_0015", @"13d0", typeof(global::quateza.Sdk.Biometric.Signature.Devices.SignotecDevice.SignotecDeltaSignPadDeviceControl), @"bb84f378-c101-4c1d-b378-604e8a98b4df", allowedToBeDetectedAsUsbDevice: true);
        public static readonly WellKnownDevice EuronovateEnSign10 = new WellKnownEnSign10Device(false);
        public static readonly WellKnownDevice EuronovateEnSign10_35 = new WellKnownEnSign10Device(true);
        public static readonly WellKnownDevice EuronovateEnSign11 = new WellKnownEnSign11Device(@"0038", @"16d1");
        public static readonly WellKnownDevice EuronovateEnSign11_T = new WellKnownEnSign11Device(@"003c", @"16d1");
        public static readonly WellKnownDevice EuronovateEnSign11_Hid = new WellKnownEnSign11Device(@"0043", @"16d1");
        public static readonly WellKnownDevice EuronovateEnSign11_Nfc = new WellKnownEnSign11Device(@"0041", @"16d1");
        public static readonly WellKnownDevice EuronovateEnSign11_Lig = new WellKnownEnSign11Device(@"0042", @"16d1");
        public static readonly WellKnownDevice EuronovateEnSign11_Evo = new WellKnownEnSign11Device(@"0045", @"16d1");
        public static readonly WellKnownDevice EuronovateEnSign11_Topaz = new WellKnownEnSign11Device(@"0044", @"1134");
        public static readonly WellKnownDevice QuatevioNT5010 = new WellKnownDevice(WellKnownDeviceType.Other, @"2160", @"2d3c", null, @"Quatevio NT-5010-BS", typeof(global::quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.NT5010DeviceControl), @"24dea676-c980-42c8-9d7b-3a89f5456016");
        public static readonly WellKnownDevice ViewSonicPD0521 = new WellKnownDevice(WellKnownDeviceType.Other, @"0521", @"31b2", null, @"ViewSonic PD0521", typeof(global::quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.ViewSonicPD0521DeviceControl), @"79f87a18-5fdf-43f3-9417-c6c9c36fd881");
        public static readonly WellKnownDevice ViewSonicPD0524 = new WellKnownDevice(WellKnownDeviceType.Other, @"0524", @"31b2", null, @"ViewSonic PD0524", typeof(global::quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.ViewSonicPD0524DeviceControl), @"4598f491-1224-4ae2-b3f9-02c7db7c04d8");
        public static readonly WellKnownDevice CentermA10 = new WellKnownCentermDevice(@"pid_264f", @"&vid_0434&pid_2bc8", @"cnxt", typeof(global::quateza.Sdk.Biometric.Signature.Devices.Centerm.CentermA10DeviceControl), @"b7a81ce5-cd88-4e45-97c2-3aecb3e2729c");
        /// <summary>
        /// Static field initialisers run before this constructor, so the built-in types are already
        /// in List and the XML-defined types are appended after them.
        /// </summary>
        static WellKnownDevices()
        {
            // "import" (maybe extended) well known device types from known_devices.xml resource
            XmlDocument knownDevicesXml = SdkResources.GetXml(@"quateza.Sdk.Biometric.Signature.Devices.SdkResources.KnownDevices.xml");
            // Each node below must carry every attribute read by the register methods; a missing
            // or malformed one throws ApplicationException, which fails the type initialiser and
            // makes the whole class unusable.
            var classesNode = knownDevicesXml.SelectNodes(StringLookup.GetString(-1542809609));
            if (classesNode != null)
                foreach (XmlElement knownDevice in classesNode)
                    RegisterWinTabScreenDeviceType(knownDevice);
            classesNode = knownDevicesXml.SelectNodes(StringLookup.GetString(-1542809649));
            if (classesNode != null)
                foreach (XmlElement knownDevice in classesNode)
                    RegisterWinTabDeviceType(knownDevice);
            classesNode = knownDevicesXml.SelectNodes(StringLookup.GetString(-1542809822));
            if (classesNode != null)
                foreach (XmlElement knownDevice in classesNode)
                    RegisterTabletPcDeviceType(knownDevice);
        }

        /// <summary>Returns the make and model of the computers baseboard, e.g. "Dell Inc. Vostro 7510". Or <see langword="null"/> in case it could not be obtained.</summary>
        public static string ComputerModelName
        {
            get
            {
                lock (ComputerModelNameLock)
                {
                    if (ComputerModelNameBacking == null)
                        try
                        {
                            // get marketing name from known_devices.xml resource (if this computer is in the list), e.g. [svlte] 4960HQ (141F/B-1/D) => Dell Inc. Vostro 7510 (00TYHY)
                            var classesNode = SdkResources.GetXml(@"quateza.Sdk.Biometric.Signature.Devices.SdkResources.KnownDevices.xml").SelectNodes(@"/SignaturePadDevices/WellKnownComputerModels/WellKnownComputerModel");
                            // parse, e.g. node content: <WellKnownComputerModel vendor_sku="00TYHY" friendlyName="Dell Inc. Vostro 7510">[svlte] 4960HQ (141F/B-1/D)</WellKnownComputerModel>
                            Dictionary<string, string> marketingNameBySku = new Dictionary<string, string>();
                            if (classesNode != null) foreach (XmlElement knownDevice in classesNode)
                                {
                                    string vendorSku = knownDevice.Attributes[@"vendor_sku"]?.Value;
                                    // Entries without a vendor_sku are skipped; a duplicate SKU
                                    // makes Add throw, which the catch below turns into an empty
                                    // model name.
                                    if (!string.IsNullOrWhiteSpace(vendorSku))
                                        marketingNameBySku.Add(vendorSku.Trim().ToLowerInvariant(), knownDevice.Attributes["friendlyName"]?.Value ?? string.Empty);
                                }

                            // Reached only when no model name is cached yet; any exception here or
                            // above is caught and leaves an empty string cached.
                            var modelInfo = SystemInfo.GetModelInfo();

                            // The SKU lookup is trimmed and case-insensitive, matching how keys
                            // were stored above.
                            if (!string.IsNullOrWhiteSpace(modelInfo?.Sku) && marketingNameBySku.ContainsKey(modelInfo.Sku.Trim().ToLowerInvariant()))
                                // known cpu found, marketingName is in list -> use it
                                ComputerModelNameBacking = marketingNameBySku[modelInfo.Sku.Trim().ToLowerInvariant()];
                            else if (string.IsNullOrEmpty(modelInfo?.Model))
                                // unexpected "free speech/text" model name (or null if not obtainable at all)
                                ComputerModelNameBacking = string.Empty;
                            else
                            {
                                // well known parts (e.g. brand name common in multiple model names) of "free speech/text" model name
                                string modelBrand = modelInfo.Manufacturer;
                                // useful model name
                                ComputerModelNameBacking = modelInfo.Model;
                                // combine brand and model name (if still unique)
                                if (!string.IsNullOrEmpty(modelBrand) && !ComputerModelNameBacking.ToLowerInvariant().Contains(modelBrand.ToLowerInvariant()))
                                    ComputerModelNameBacking = modelBrand + " " + ComputerModelNameBacking;
                            }
                        }
                        catch (Exception x)
                        {
                            SdkLogging.Log(@"Could not determine computer model name:", x);
                            ComputerModelNameBacking = string.Empty;
                        }

                    // Returned while still holding the lock, so every caller sees the one cached
                    // value.
                    return ComputerModelNameBacking;
                }
            }
        }

        /// <summary>TabletPC's "friendly name" (reported as the generic TabletPC device type's "human readable" type name), e.g. "Dell Inc. Latitude 7490", or a generic name in case it could not be obtained.</summary>
        public static string TabletPcFriendlyName => string.IsNullOrEmpty(ComputerModelName) ? StringLookup.GetString(-1542809766) : ComputerModelName ?? string.Empty;

        private static string TryGetXmlAttribute(XmlNode xmlNode, string attributeName)
        {
            // Both a node without attributes and a missing attribute throw the same message,
            // naming the attribute and the element's XML.
            if (xmlNode.Attributes == null) throw new ApplicationException(StringLookup.GetString(-1542809942) + attributeName + StringLookup.GetString(-1542809980) + xmlNode.OuterXml + StringLookup.GetString(-1542811703));
            XmlAttribute xmlAttribute = xmlNode.Attributes[attributeName];
            if (xmlAttribute == null) throw new ApplicationException(StringLookup.GetString(-1542809942) + attributeName + StringLookup.GetString(-1542809980) + xmlNode.OuterXml + StringLookup.GetString(-1542811703));
            return xmlAttribute.Value;
        }

        private static int TryGetIntAttributeValue(XmlNode xmlNode, string attributeName)
        {
            string xmlAttributeString = TryGetXmlAttribute(xmlNode, attributeName);
            try
            {
                // Invariant culture keeps parsing independent of the machine's regional settings.
                return int.Parse(xmlAttributeString, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception x)
            {
                // Any parse failure is wrapped so the message names the attribute and element,
                // with the original exception as inner exception.
                throw new ApplicationException(StringLookup.GetString(-1542809957) + attributeName + StringLookup.GetString(-1542809980) + xmlNode.OuterXml + StringLookup.GetString(-1542809875), x);
            }
        }

        private static System.Drawing.Size? TryGetPhysicalSize(XmlElement xmlElement)
        {
            XmlNode physicalSizeNode = xmlElement.SelectSingleNode(StringLookup.GetString(-1542809915));
            // A missing size element is allowed and yields null; a present but malformed one
            // throws.
            if (physicalSizeNode == null)
                return null;
            try
            {
                return new System.Drawing.Size(TryGetIntAttributeValue(physicalSizeNode, StringLookup.GetString(-1542809896)), TryGetIntAttributeValue(physicalSizeNode, StringLookup.GetString(-1542810076)));
            }
            catch (Exception x)
            {
                throw new ApplicationException(StringLookup.GetString(-1542810061) + xmlElement.OuterXml + StringLookup.GetString(-1542811703), x);
            }
        }

        private static WellKnownDevice RegisterWinTabScreenDeviceType(XmlElement xmlElement)
        {
            // The returned device is not used by the caller; creating it is enough because the
            // base constructor adds it to List.
            return new WellKnownWinTabScreenDevice(TryGetXmlAttribute(xmlElement, StringLookup.GetString(-1542810014)), TryGetXmlAttribute(xmlElement, StringLookup.GetString(-1542810004)), TryGetXmlAttribute(xmlElement, StringLookup.GetString(-1542809994)), TryGetXmlAttribute(xmlElement, StringLookup.GetString(-1542809755)))
            {
                // The object initialiser sets the size after the base constructor has already
                // added the device to List.
                OverridePhysicalSize = TryGetPhysicalSize(xmlElement)
            };
        }

        private static WellKnownDevice RegisterWinTabDeviceType(XmlElement xmlElement)
        {
            return new WellKnownWinTabDevice(TryGetXmlAttribute(xmlElement, StringLookup.GetString(-1542810014)), TryGetXmlAttribute(xmlElement, StringLookup.GetString(-1542810004)), TryGetXmlAttribute(xmlElement, StringLookup.GetString(-1542809994)), TryGetXmlAttribute(xmlElement, StringLookup.GetString(-1542809755)));
        }

        private static WellKnownDevice RegisterTabletPcDeviceType(XmlElement xmlElement)
        {
            // A placeholder in the friendly name is replaced with this computer's model name,
            // which runs the model lookup during static initialisation.
            return new WellKnownTabletPcDevice(TryGetXmlAttribute(xmlElement, StringLookup.GetString(-1542810014)), TryGetXmlAttribute(xmlElement, StringLookup.GetString(-1542810004)), TryGetXmlAttribute(xmlElement, StringLookup.GetString(-1542809994)), TryGetXmlAttribute(xmlElement, StringLookup.GetString(-1542809755)).Replace(StringLookup.GetString(-1542810043), TabletPcFriendlyName));
        }


        /// <summary>Check which known well known device type (e.g. signature pad) fits the given value. Returns NULL if none known match the given (hw) device path.</summary>
        /// <returns>The device type that matches the device path or NULL if no known device type matches the value.</returns>
        public static WellKnownDevice FindMatchingDevice(string devicePath)
        {
            // Locks the same list the WellKnownDevice constructor locks while adding, so a search
            // does not overlap a registration.
            lock (List)
                return List.FirstOrDefault(potentialMatch => potentialMatch.IsMatchingHidPath(devicePath));
        }
    }

    /// <summary>
    /// Quateza driver "HID-to-USERMODE" accessor pathway id for Euronovate EN-SIGN 1.0 signature pads.
    /// <para>Hardware represents a device that the SDK's built-in device detection component is able to detect. (USB Vendor ID aka VID or 'vid', USB Product ID aka PID or 'pid' and driver type) </para>
    /// </summary>
    public partial class WellKnownEnSign10Device : WellKnownEnSignDevice
    {
        /// <summary>Checks availability of En10 native interface library. (Certain Windows release builds ran into an issue with it's embeded dependency.)</summary>
        /// <returns>True if the device's native handling library is available and ready for use.</returns>
        public override bool IsNativeDynamicDeviceLibraryLoaded() => quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native.En10Driver.Instance.IsNativeLibraryLoaded;
    }

    /// <summary>Quateza driver "HID-to-USERMODE" accessor pathway id for Euronovate EN-SIGN 1.1 signature pads.</summary>
    public partial class WellKnownEnSign11Device : WellKnownEnSignDevice
    {
        /// <summary>Checks availability of En11 native interface library. (Certain Windows release builds ran into an issue with it's embeded dependency.)</summary>
        /// <returns>True if the device's native handling library is available and ready for use.</returns>
        public override bool IsNativeDynamicDeviceLibraryLoaded() => quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native.En11Driver.Instance.IsNativeLibraryLoaded;
    }

    /// <summary>Signotec driver "HID-to-USERMODE" accessor pathway id</summary>
    public partial class WellKnownSignotecDevice : AbstractWellKnownDynamicDevice
    {
        /// <summary>Checks availability of signotec native interface library. (Certain Windows release builds ran into an issue with it's embeded dependency.)</summary>
        /// <returns>True if the device's native handling library is available and ready for use.</returns>
        public override bool IsNativeDynamicDeviceLibraryLoaded() => quateza.Sdk.Biometric.Signature.Devices.SignotecDevice.Native.STPadLib.Instance.IsNativeLibraryLoaded;
    }
}
