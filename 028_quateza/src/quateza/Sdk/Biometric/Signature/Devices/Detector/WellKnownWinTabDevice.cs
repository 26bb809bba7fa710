/*
 * Gives WinTab controls the device entry they serve by passing this instance to their
 * constructors.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
   using System;
   using System.Windows.Forms;

   /// <summary>This class represents the interface of WinTab devices.</summary>
   public partial class WellKnownWinTabDevice : WellKnownDevice
   {
      public const string UniqueDeviceTypeIdentifier = "WinTabPadDevice";

      /// <summary>
      /// ControlType must therefore have a constructor that takes the device, and one that takes
      /// the device plus the bool.
      /// </summary>
      public override DeviceControl CreateDeviceControl(Form parentForm)
      {
         var instance = (DeviceControl) Activator.CreateInstance(this.ControlType, new object[]{this});

         return instance;
      }

      public override DeviceControl CreateDeviceControl(Form parentForm, bool capturesBiometricData)
      {
         var instance = (DeviceControl) Activator.CreateInstance(this.ControlType, new object[]{this, capturesBiometricData});

         return instance;
      }
   }
}
