/*
 * Adds a runtime condition for the EnSign 11 model: USB detection is allowed only when the base
 * rule allows it and En11Driver reports its native library loaded.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
   using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native;

   public partial class WellKnownEnSign11Device : WellKnownEnSignDevice
   {
      public override bool AllowedToBeDetectedAsUsbDevice()
      {
         if (!base.AllowedToBeDetectedAsUsbDevice())
         {
            return false;
         }

         return En11Driver.HasNativeLibraryBeenLoaded();
      }
   }
}
