/*
 * Builds, during type initialization, the process-wide registry of signature device models that
 * HID device paths are matched against. The static constructor first creates the built-in models
 * in code and then creates one entry per device element in the SDK devices XML. Each
 * WellKnownDevice constructor adds itself to List, so List order is construction order.
 * FindMatchingDevice walks that list and returns the first model whose IDs appear in a path.
 * ComputerModelName and TabletPcFriendlyName read the same XML plus system model data to name the
 * Tablet PC entries, and cache the result under devicesLock.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
   using System;
   using System.Collections.Generic;
   using System.Drawing;
   using System.Globalization;
   using System.Xml;
   using quateza.Sdk.Biometric.Signature.Devices.AxiomDevice;
   using quateza.Sdk.Biometric.Signature.Devices.Centerm;
   using quateza.Sdk.Biometric.Signature.Devices.SignotecDevice;
   using quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice;
   using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
   using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice;
   using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
   using quateza.Sdk.Utilities;

   /// <summary>
   /// Any first access runs the static constructor, and that includes building a WellKnownDevice
   /// elsewhere, because its constructor reads List. So the built-in and XML entries always come
   /// before later additions in List.
   /// </summary>
   public static class WellKnownDevices
   {
      /// <summary>
      /// Guards only the lazy computation of computerModelName. List is locked on the list instance
      /// itself, both here and in the WellKnownDevice constructor.
      /// </summary>
      private static readonly object devicesLock = new object();

      /// <summary>
      /// Filled only by WellKnownDevice constructors, which skip the AndroidUsb type. Readers and
      /// writers lock on this instance. Order matters because FindMatchingDevice returns the first
      /// match.
      /// </summary>
      public static readonly List<WellKnownDevice> List;

      /// <summary>
      /// These fields refer to the built-in entries created in the static constructor, for code
      /// that needs one specific model rather than a lookup by path.
      /// </summary>
      public static readonly WellKnownDevice TopazHidDevice1;
      public static readonly WellKnownDevice TopazHidDevice2;
      public static readonly WellKnownDevice WacomStu300;
      public static readonly WellKnownDevice WacomStu500;
      public static readonly WellKnownDevice WacomStu430;
      public static readonly WellKnownDevice WacomStu520;
      public static readonly WellKnownDevice WacomStu530;
      public static readonly WellKnownDevice WacomStu540;
      public static readonly WellKnownDevice StepOverColor;
      public static readonly WellKnownDevice StepOverColorSignificantPad;
      public static readonly WellKnownDevice StepOverMobile;
      public static readonly WellKnownDevice StepOverFlawless;
      public static readonly WellKnownDevice StepOverFlawlessSignificantPad;
      public static readonly WellKnownDevice StepOverComfort;
      public static readonly WellKnownDevice StepOverComfortSignificantPad;
      public static readonly WellKnownDevice StepOverStandard2_Firmware_311;
      public static readonly WellKnownDevice StepOverStandard2_Firmware_311_2;
      public static readonly WellKnownDevice StepOverStandard2_Firmware_311plus;
      public static readonly WellKnownDevice StepOverStandard2_Firmware_1X;
      public static readonly WellKnownDevice StepOverDuraSignBrilliance;
      public static readonly WellKnownDevice GenericTabletPc;
      public static readonly WellKnownDevice ScriptelSt1550;
      public static readonly WellKnownDevice ScriptelSt1475;
      public static readonly WellKnownDevice Axiom;
      public static readonly WellKnownDevice SignotecSigma;
      public static readonly WellKnownDevice SignotecOmega;
      public static readonly WellKnownDevice SignotecDelta;
      public static readonly WellKnownDevice EuronovateEnSign10;
      public static readonly WellKnownDevice EuronovateEnSign10_35;
      public static readonly WellKnownDevice EuronovateEnSign11;
      public static readonly WellKnownDevice QuatevioNT5010;
      public static readonly WellKnownDevice ViewSonicPD0521;
      public static readonly WellKnownDevice ViewSonicPD0524;
      public static readonly WellKnownDevice CentermA10;

      /// <summary>
      /// Null means not yet computed. After the first read of ComputerModelName it holds a string,
      /// possibly empty, and is never computed again.
      /// </summary>
      private static string computerModelName = null;

      static WellKnownDevices()
      {
         // Must run before any device is created, because each WellKnownDevice constructor locks
         // on List and adds to it, and locking on a null reference throws.
         List = new List<WellKnownDevice>();

         // TOPAZ
         TopazHidDevice1 = new WellKnownTopazHidDevice("0001");
         // Both Topaz entries use vendor 05a9 in their base call and differ only by product ID,
         // 0001 or 0002.
         TopazHidDevice2 = new WellKnownTopazHidDevice("0002");
         
         // WACOM
         WacomStu300  = new WellKnownDevice(WellKnownDeviceType.Other, "0016", "056a", null, "Wacom STU-300", typeof(WacomStu300DeviceControl), "WacomSigStu300Control", false);
         // All Wacom entries share vendor 056a and differ only by product ID. A path containing
         // vid_056a and pid_00a1 therefore matches WacomStu500.
         WacomStu500  = new WellKnownDevice(WellKnownDeviceType.Other, "00a1", "056a", null, "Wacom STU-500", typeof(WacomStu500DeviceControl), "WacomSigStu500Control", false);
         WacomStu430  = new WellKnownDevice(WellKnownDeviceType.Other, "011d", "056a", null, "Wacom STU-430", typeof(WacomStu430DeviceControl), "WacomSigStu430Control", false);
         WacomStu520  = new WellKnownDevice(WellKnownDeviceType.Other, "015e", "056a", null, "Wacom STU-520", typeof(WacomStu520DeviceControl), "WacomSigStu520Control", false);
         WacomStu530  = new WellKnownDevice(WellKnownDeviceType.Other, "0151", "056a", null, "Wacom STU-530", typeof(WacomStu530DeviceControl), "WacomSigStu530Control", false);
         WacomStu540  = new WellKnownDevice(WellKnownDeviceType.Other, "015f", "056a", null, "Wacom STU-540", typeof(WacomStu540DeviceControl), "WacomSigStu540Control", false);

         // STEP-OVER
         StepOverColor                         = new WellKnownDevice(WellKnownDeviceType.Other, "015B", "1165", null, "QUATEZA NaturaColor",                  typeof(StepOverNaturaSignPadColourDeviceControl)  , "StepOverColor", false);
         // The same product ID appears here under a second vendor ID, 0674 here and 040d for some
         // Standard II entries. Both variants map to the same control type and unique identifier,
         // so they count as one model. Upper-case IDs such as 015B are lowercased by the
         // constructor, so they compare against lowercased paths.
         StepOverColorSignificantPad           = new WellKnownDevice(WellKnownDeviceType.Other, "015B", "0674", null, "QUATEZA NaturaColor",                  typeof(StepOverNaturaSignPadColourDeviceControl)  , "StepOverColor", false);
         StepOverMobile                        = new WellKnownDevice(WellKnownDeviceType.Other, "0155", "1165", null, "QUATEZA NaturaMobile",                 typeof(StepOverNaturaSignPadMobileDeviceControl)  , "StepOverMobile", false);
         StepOverFlawless                      = new WellKnownDevice(WellKnownDeviceType.Other, "0154", "1165", null, "QUATEZA NaturaFlawless" ,              typeof(StepOverNaturaSignPadFlawlessDeviceControl), "StepOverFlawless", false);
         StepOverFlawlessSignificantPad        = new WellKnownDevice(WellKnownDeviceType.Other, "0154", "0674", null, "QUATEZA NaturaFlawless",               typeof(StepOverNaturaSignPadFlawlessDeviceControl), "StepOverFlawless", false);
         // Product ID 0151 is also used by WacomStu530. Only the vendor ID, 1165 versus 056a,
         // tells the two apart in IsMatchingHidPath.
         StepOverComfort                       = new WellKnownDevice(WellKnownDeviceType.Other, "0151", "1165", null, "QUATEZA NaturaComfort",                typeof(StepOverNaturaSignPadComfortDeviceControl) , "StepOverComfort", false);
         StepOverComfortSignificantPad         = new WellKnownDevice(WellKnownDeviceType.Other, "0151", "0674", null, "QUATEZA NaturaComfort",                typeof(StepOverNaturaSignPadComfortDeviceControl) , "StepOverComfort", false);
         StepOverStandard2_Firmware_311        = new WellKnownDevice(WellKnownDeviceType.Other, "013B", "1165", null, "QUATEZA NaturaStandard II",            typeof(StepOverNaturaSignPadStandard2DeviceControl), "StepOverStandard2", false);
         StepOverStandard2_Firmware_311_2      = new WellKnownDevice(WellKnownDeviceType.Other, "013B", "040d", null, "QUATEZA NaturaStandard II",            typeof(StepOverNaturaSignPadStandard2DeviceControl), "StepOverStandard2", false);
         StepOverStandard2_Firmware_311plus    = new WellKnownDevice(WellKnownDeviceType.Other, "0125", "1165", null, "QUATEZA NaturaStandard II",            typeof(StepOverNaturaSignPadStandard2DeviceControl), "StepOverStandard2", false);
         StepOverStandard2_Firmware_1X         = new WellKnownDevice(WellKnownDeviceType.Other, "0122", "040d", null, "QUATEZA NaturaStandard II",            typeof(StepOverNaturaSignPadStandard2DeviceControl), "StepOverStandard2", false);
         StepOverDuraSignBrilliance            = new WellKnownDevice(WellKnownDeviceType.Other, "0115", "1165", null, "QUATEZA DuraSignBrilliance",           typeof(StepOverDuraSignPadBrillianceDeviceControl),  "StepOverDuraSign", false);
         // Reading TabletPcFriendlyName here runs ComputerModelName during type initialization,
         // which loads the devices XML and queries system model data. devicesLock already exists
         // at this point because static field initializers run before this constructor body.
         GenericTabletPc                       = new WellKnownTabletPcDevice(null, null, null, TabletPcFriendlyName);

         // SCRIPTEL
         ScriptelSt1550                        = new WellKnownDevice(WellKnownDeviceType.Other, "0024", "0527", null, "Scriptel St1550", typeof(ScriptelSt1550DeviceControl), "Scriptel1550Control", false);
         ScriptelSt1475                        = new WellKnownDevice(WellKnownDeviceType.Other, "0021", "0527", null, "Scriptel St1475", typeof(ScriptelSt1475DeviceControl), "Scriptel1475Control", false);

         // AXIOM
         Axiom                                 = new WellKnownDevice(WellKnownDeviceType.Other, "000", "000", null, "AxiomControl", typeof(AxiomDeviceControl), "AxiomControl", false);

         // SIGNCOTEC
         SignotecSigma                         = new WellKnownDevice(WellKnownDeviceType.Other, "0001", "04d8", null, "Signotec Sigma",  typeof(SignotecSigmaDeviceControl), "SignotecSigmaControl", false);
         // Sigma and Omega have identical pid and vid and no device string. For the same path,
         // FindMatchingDevice therefore returns whichever comes first in List, which is
         // SignotecSigma.
         SignotecOmega                         = new WellKnownDevice(WellKnownDeviceType.Other, "0001", "04d8", null, "Signotec Omega",  typeof(SignotecOmegaDeviceControl), "SignotecOmegaControl", false);
         // This is the only explicit true among the WellKnownDevice calls in this constructor, so
         // AllowedToBeDetectedAsUsbDevice returns true for this entry.
         SignotecDelta                         = new WellKnownDevice(WellKnownDeviceType.Other, "0002", "04d8", null, "Signotec Delta",  typeof(SignotecDeltaSignPadDeviceControl), "SignotecDeltaControl", allowedToBeDetectedAsUsbDevice:true);

         // ENSIGN
         EuronovateEnSign10                    = new WellKnownEnSign10Device(false);
         EuronovateEnSign10_35                 = new WellKnownEnSign10Device(true);
         EuronovateEnSign11                    = new WellKnownEnSign11Device();

         // ViewSonic
         QuatevioNT5010                        = new WellKnownDevice(WellKnownDeviceType.Other, "0003", "0974", null, "ViewSonic NT5010", typeof(NT5010DeviceControl), "ViewSonicNT5010Control", false);
         ViewSonicPD0521                       = new WellKnownDevice(WellKnownDeviceType.Other, "1001", "1fbc", null, "ViewSonic PD0521", typeof(ViewSonicPD0521DeviceControl), "ViewSonicPD0521Control", false);
         ViewSonicPD0524                       = new WellKnownDevice(WellKnownDeviceType.Other, "1002", "1fbc", null, "ViewSonic PD0524", typeof(ViewSonicPD0524DeviceControl), "ViewSonicPD0524Control", false);

         // CENTERM
         CentermA10 = new WellKnownDevice(WellKnownDeviceType.Other, "1A2A", "2614", null, "Centerm A10", typeof(CentermA10DeviceControl), "CentermA10", false);

         // Read standard WinTab devices from xml file
         var xmlDoc = SdkResources.GetXml(SdkConstants.SdkDevicesFilename);
         // A missing XML section yields no nodes, so that section adds no entries.
         var xmlWinTabDisplays = xmlDoc.SelectNodes("/DEVICES/WINTAB_DISPLAY_DEVICES/WINTAB_DISPLAY_DEVICE");
         if(xmlWinTabDisplays != null)
         {
            foreach (var item in xmlWinTabDisplays)
            {
               // The return value is discarded because any registration in List happens inside the
               // WellKnownDevice constructor that the factory calls. A missing or malformed
               // attribute throws ApplicationException, which escapes the static constructor and
               // surfaces as TypeInitializationException on every later use of WellKnownDevices.
               WELL_KNOWN_WINTABSCREEN_DEVICE((XmlElement)item);
            }
         }
         var xmlWinTabPds = xmlDoc.SelectNodes("/DEVICES/WINTAB_PAD_DEVICES/WINTAB_PAD_DEVICE");
         if (xmlWinTabPds != null)
         {
            foreach (var item in xmlWinTabPds)
            {
               // Pad entries are built the same way as screen entries but get no PHYSICAL_SIZE
               // override.
               WELL_KNOWN_WINTAB_PAD_DEVICE((XmlElement)item);
            }
         }
         var xmlTabletPcs = xmlDoc.SelectNodes("/DEVICES/TABLET_PC_DEVICES/TABLET_PC_DEVICE");
         if (xmlTabletPcs != null)
         {
            foreach (var item in xmlTabletPcs)
            {
               // For Tablet PC entries, {COMPUTER_MODEL} in the friendly name is replaced with the
               // computer's name.
               WELL_KNOWN_TABLETPC((XmlElement)item);
            }
         }

      }

      /// <summary>
      /// Computes a display name for this computer once and caches it. It uses the friendly name
      /// from TABLET_PC_MODELS when the system SKU is listed there, otherwise the system model with
      /// the manufacturer prefixed, otherwise an empty string. The whole computation runs under
      /// devicesLock, so concurrent first readers do not compute it twice.
      /// </summary>
      public static string ComputerModelName
      {
         get
         {
            lock (devicesLock)
            {
               // An empty string also counts as cached, so a failed or blank lookup is not
               // retried.
               if (computerModelName != null)
               {
                  return computerModelName;
               }

               try
               {                  
                  var xmlDoc = SdkResources.GetXml(SdkConstants.SdkDevicesFilename);
                  var modelSkusAndNames = xmlDoc.SelectNodes("/DEVICES/TABLET_PC_MODELS/MODEL");

                  var modelSkuNameDict = new Dictionary<string, string>();

                  if (modelSkusAndNames != null)
                  {
                     foreach (XmlElement node in modelSkusAndNames)
                     {
                        var currentSku = node.Attributes["sku"]?.Value;
                        if (!string.IsNullOrWhiteSpace(currentSku))
                        {
                           // Keys are trimmed and lowercased, so " AB-1 " in the XML matches a
                           // system SKU of "ab-1". A missing friendlyname maps to an empty string.
                           // A duplicate sku makes Add throw, and the catch below turns that into
                           // an empty name.
                           modelSkuNameDict.Add(currentSku.Trim().ToLowerInvariant(), node.Attributes["friendlyname"]?.Value ?? string.Empty);
                        }
                     }
                  }
                  var modelInfo = SystemInfo.GetModelInfo();

                  // The system SKU is normalized the same way as the keys before the lookup. A
                  // listed SKU takes priority over the model string even when its friendly name is
                  // empty.
                  if (!string.IsNullOrWhiteSpace(modelInfo?.Sku) && modelSkuNameDict.ContainsKey(modelInfo.Sku.Trim().ToLowerInvariant()))
                  {
                     computerModelName = modelSkuNameDict[modelInfo.Sku.Trim().ToLowerInvariant()];
                  }
                  else if (string.IsNullOrEmpty(modelInfo?.Model))
                  {
                     computerModelName = string.Empty;
                  }
                  else
                  {
                     // try to get manufacturer name as prefix (w/o that "Surface Pro" would be sufficient to identify the wacom pad
                     var manufacturer = modelInfo.Manufacturer;
                     computerModelName = modelInfo.Model;
                     // Example: manufacturer "Maker" and model "Pad 5" give "Maker Pad 5". Model
                     // "Maker Pad 5" stays unchanged, because the case-insensitive Contains
                     // already finds the manufacturer in it.
                     if (!string.IsNullOrEmpty(manufacturer) && !computerModelName.ToLowerInvariant().Contains(manufacturer.ToLowerInvariant()))
                     {
                        computerModelName = manufacturer + " " + computerModelName;
                     }

                  }
               }
               catch (Exception ex)
               {
                  // Any exception from loading the XML, building the dictionary or querying the
                  // system is logged and cached as an empty name. Callers then fall back to the
                  // generic name.
                  SdkLogging.Log("WellKnownDevices: ComputerModelName", ex);
                  computerModelName = string.Empty;
               }

               return computerModelName;
            }

         }
      }

      /// <summary>
      /// Falls back to "Windows Tablet" when no computer name was found, so the result is never
      /// empty.
      /// </summary>
      public static string TabletPcFriendlyName
      {
         get
         {
            if (string.IsNullOrEmpty(ComputerModelName))
            {
               return "Windows Tablet";
            }

            return ComputerModelName ?? string.Empty;
         }
      }

      /// <summary>
      /// Throws ApplicationException, naming the attribute and quoting the element XML, when the
      /// element has no attributes or lacks this one. An empty attribute value is returned as it is
      /// and is not treated as an error.
      /// </summary>
      private static string GetRequiredAttributeValueAsString(XmlNode node, string attributeName)
      {
         if (node.Attributes == null) throw new ApplicationException("Required XML attribute " + attributeName + " not found for device element " + node.OuterXml);
         XmlAttribute attr = node.Attributes[attributeName];
         if (attr == null) throw new ApplicationException("Required XML attribute " + attributeName + " not found for device element " + node.OuterXml);
         return attr.Value;
      }

      /// <summary>
      /// Parses with invariant culture and the default integer style, so "300" and " 300 " both
      /// give 300, while "300.5" or "3,000" fail. A parse failure is rethrown as
      /// ApplicationException with the parse error as inner exception. A missing attribute throws
      /// directly from GetRequiredAttributeValueAsString, without this wrapping.
      /// </summary>
      private static int GetRequiredAttributeValueAsInteger(XmlNode node, string attributeName)
      {
         string value = GetRequiredAttributeValueAsString(node, attributeName);
         try
         {
            return int.Parse(value, CultureInfo.InvariantCulture);
         }
         catch (Exception e)
         {
            throw new ApplicationException("Required XML attribute " + attributeName + " not found or invalid for device element " + node.OuterXml, e);
         }
      }

      /// <summary>
      /// Reads a PHYSICAL_SIZE child element, not an attribute; a child with width 300 and height
      /// 200 gives Size(300, 200). With no such child the result is null. A child with missing or
      /// non-integer values throws, and the error is wrapped once more with the outer device
      /// element.
      /// </summary>
      private static Size? GetOptionalAttributeValueAsSize(XmlElement node)
      {
         XmlNode childNode = node.SelectSingleNode("PHYSICAL_SIZE");
         if (childNode == null) return null;
         try
         {
            return new Size(GetRequiredAttributeValueAsInteger(childNode, "width"), GetRequiredAttributeValueAsInteger(childNode, "height"));
         }
         catch (Exception e)
         {
            throw new ApplicationException("Invalid size element for device element " + node.OuterXml, e);
         }
      }

      /// <summary>
      /// All four attributes are required, devicestring included. The physical size is set after
      /// construction and stays null when the element has no PHYSICAL_SIZE child.
      /// </summary>
      private static WellKnownDevice WELL_KNOWN_WINTABSCREEN_DEVICE(XmlElement node)
      {
         WellKnownWinTabScreenDevice result = new
            WellKnownWinTabScreenDevice(
               GetRequiredAttributeValueAsString(node, "pid"),
               GetRequiredAttributeValueAsString(node, "vid"),
               GetRequiredAttributeValueAsString(node, "devicestring"),
               GetRequiredAttributeValueAsString(node, "friendlyname"));
         result.OverridePhysicalSize = GetOptionalAttributeValueAsSize(node);
         return result;
      }

      /// <summary>
      /// Uses the same four required attributes as the screen variant, without a size override.
      /// </summary>
      private static WellKnownDevice WELL_KNOWN_WINTAB_PAD_DEVICE(XmlElement node)
      {
         return new WellKnownWinTabDevice(
            GetRequiredAttributeValueAsString(node, "pid"),
            GetRequiredAttributeValueAsString(node, "vid"),
            GetRequiredAttributeValueAsString(node, "devicestring"),
            GetRequiredAttributeValueAsString(node, "friendlyname"));
      }

      /// <summary>
      /// Replaces the {COMPUTER_MODEL} placeholder, case-sensitively, with TabletPcFriendlyName.
      /// For example, "{COMPUTER_MODEL} Pen" becomes "Windows Tablet Pen" when no model name is
      /// known.
      /// </summary>
      private static WellKnownDevice WELL_KNOWN_TABLETPC(XmlElement node)
      {
         return new WellKnownTabletPcDevice(
            GetRequiredAttributeValueAsString(node, "pid"),
            GetRequiredAttributeValueAsString(node, "vid"),
            GetRequiredAttributeValueAsString(node, "devicestring"),
            GetRequiredAttributeValueAsString(node, "friendlyname").Replace("{COMPUTER_MODEL}", TabletPcFriendlyName));
      }

      /// <summary>
      /// Holds the List lock for the whole scan, so it cannot interleave with a constructor adding
      /// an entry. Returns the first entry in construction order whose IsMatchingHidPath accepts
      /// the path, or null if none does. devicePath must not be null, because matching calls
      /// ToLowerInvariant on it.
      /// </summary>
      public static WellKnownDevice FindMatchingDevice(string devicePath)
      {
         lock (List)
         {
            foreach (var device in List)
            {
               if (device.IsMatchingHidPath(devicePath))
               {
                  return device;
               }
            }

            return null;
         }
      }
   }
}
