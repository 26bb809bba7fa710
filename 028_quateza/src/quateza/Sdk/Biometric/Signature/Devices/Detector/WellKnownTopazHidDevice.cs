/*
 * Registers a Topaz HID entry for vendor 05a9 and the given product ID, then fills in its name,
 * identifier and control type from the Topaz specs that are found.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
   using System;
   using quateza.Sdk.Biometric.Signature.Devices.TopazDevice;

   /// <summary>This class represents the interface of Topaz signature pads that are detected as a (standard) HID device.</summary>
   public class WellKnownTopazHidDevice : WellKnownDevice
   {
      /// <summary>
      /// The base constructor has already added this entry to List with the placeholder
      /// DeviceControl type. If Find returns null or throws, the exception is logged and the
      /// placeholder values remain.
      /// </summary>
      public WellKnownTopazHidDevice(string pid)
         : base(WellKnownDeviceType.Other, pid, "05a9", null, "Topaz HID", typeof (DeviceControl), "Topaz HID")
      {
         try
         {
            var topazSpecs = TopazDeviceSpecs.Find();
            if (topazSpecs != null)
            {
               this.FriendlyName = topazSpecs.FriendlyName;
               this.UniqueDeviceTypeIdentifier = topazSpecs.UniqueDeviceTypeIdentifier;
               this.ControlType = topazSpecs.ControlType;
            }
         }
         catch (Exception x)
         {
            SdkLogging.Log("WellKnownTopazHidDevice", x);
         }
      }
   }
}
