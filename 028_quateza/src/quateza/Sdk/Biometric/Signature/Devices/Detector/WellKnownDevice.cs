namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
   using System;
   using System.Windows.Forms;

   /// <summary>This class represents a "known" or "well known" biometric devices. I.e. this is a specific model of a signature pad or tablet.</summary>
   public class WellKnownDevice
   {
      #region Private data members

      /// <summary>The type of the device.</summary>
      private readonly WellKnownDeviceType _deviceType;

      /// <summary>Product ID (PID) of the device, sometimes provided as device ID. Formatted as "1234" (i.e. four hexadecimal digits).</summary>
      private readonly string _productId;

      /// <summary>Vendor ID (VID) of the device. Formatted as "1234" (i.e. four hexadecimal digits).</summary>
      private readonly string _vendorId;

      /// <summary>Device type string, sometimes provided in addition to the product id.</summary>
      private readonly string _devStr;

      /// <summary>Whether this device model may be detected as a USB device.</summary>
      private readonly bool _allowedToBeDetectedAsUsbDevice;

      /// <summary>Friendly human-readable name of this device.</summary>
      private string _friendlyName;

      /// <summary>An arbitrarily chosen string, that identifies, that two <seealso cref="WellKnownDevice">WellKnownDevices</seealso> of the same model device type are actually of the same model. This unique identifier does NOT have to match the <seealso cref="ControlType">ControlType</seealso>, as that one is used to know the Control class that is responsible for it - the two values do not have to be directly related into more than default behavior.</summary>
      private string _uniqueDeviceTypeIdentifier;

      /// <summary>The <seealso cref="System.Type"/> of the <seealso cref="DeviceControl">DeviceControl</seealso> derived type being responsible to handle this device model.</summary>
      private Type _controlType;

      #endregion

      #region Constructors and Finalizer

      /// <summary>
      /// Every instance except AndroidUsb registers itself in WellKnownDevices.List before its
      /// fields are set, so the list order is construction order and decides which model
      /// FindMatchingDevice returns first. Subclass constructors run after this registration.
      /// </summary>
      public WellKnownDevice(WellKnownDeviceType deviceType,
                             string pid, string vid, string devStr,
                             string friendlyName, Type controlType,
                             string uniqueDeviceTypeIdentifier,
                             bool allowedToBeDetectedAsUsbDevice = false)
      {
         // Locks the shared list so a device built on another thread cannot add while
         // FindMatchingDevice is iterating.
         lock (WellKnownDevices.List)
         {
            if (deviceType != WellKnownDeviceType.AndroidUsb)
            {
               WellKnownDevices.List.Add(this);
            }
         }

         this.ControlType      = controlType;
         _deviceType           = deviceType;
         this.FriendlyName     = friendlyName;
         // IDs are stored lower-cased so matching against a lower-cased device path is
         // case-insensitive; for example "015B" becomes "015b".
         _productId            = pid?.ToLowerInvariant();
         _vendorId             = vid?.ToLowerInvariant();
         _devStr               = devStr?.ToLowerInvariant();
         UniqueDeviceTypeIdentifier = uniqueDeviceTypeIdentifier;
         _allowedToBeDetectedAsUsbDevice = allowedToBeDetectedAsUsbDevice;
      }

      #endregion

      #region Properties, Indexer, and Events

      /// <summary>Friendly human-readable name of this device.</summary>
      public string FriendlyName
      {
         get { return _friendlyName; }
         protected set { _friendlyName = value; }
      }

      /// <summary>The unique device type this device model is assigned to.</summary>
      public string UniqueDeviceTypeIdentifier
      {
         get { return _uniqueDeviceTypeIdentifier; }
         protected set { _uniqueDeviceTypeIdentifier = value; }
      }

      /// <summary>The <seealso cref="System.Type"/> of the <seealso cref="DeviceControl">DeviceControl</seealso> class that is responsible to handle this device type.</summary>
      public Type ControlType
      {
         get { return _controlType; }
         protected set { _controlType = value; }
      }

      #endregion

      #region Public methods

      public override string ToString()
      {
         return this.FriendlyName;
      }

      /// <summary>
      /// Returns true only when every non-empty ID and device string is a substring of the path.
      /// For example, pid "0016" and vid "056a" match "...vid_056a&amp;pid_0016...". Throws if
      /// devicePath is null.
      /// </summary>
      public bool IsMatchingHidPath(string devicePath)
      {
         // A device with no identifiers at all never matches; without this check it would match
         // every path.
         if (string.IsNullOrEmpty(_productId) && string.IsNullOrEmpty(_vendorId) && string.IsNullOrEmpty(_devStr))
         {
            return false;
         }

         bool isMatch = true;

         if (!string.IsNullOrEmpty(_productId))
         {
            // Matches a substring, so "pid_0001" also matches a path containing "pid_00012".
            isMatch = devicePath.ToLowerInvariant().Contains("pid_" + _productId);
         }

         if (!string.IsNullOrEmpty(_vendorId))
         {
            isMatch = isMatch && devicePath.ToLowerInvariant().Contains("vid_" + _vendorId);
         }

         if (!string.IsNullOrEmpty(_devStr))
         {
            // The device string has no "pid_"/"vid_" prefix and may match anywhere in the path.
            isMatch = isMatch && devicePath.ToLowerInvariant().Contains(_devStr);
         }

         return isMatch;
      }

      public WellKnownDeviceType GetWellKnownDeviceType()
      {
         return _deviceType;
      }

      /// <summary>
      /// Creates an instance of the Control derived class <seealso cref="ControlType"/> that is responsible to handle this device model.
      /// </summary>
      public virtual DeviceControl CreateDeviceControl(Form parentForm)
      {
         // ControlType must have a public parameterless constructor. parentForm is not used here.
         var instance = (DeviceControl) Activator.CreateInstance(this.ControlType);

         return instance;
      }

      /// <summary>
      /// Creates an instance of the Control derived class <seealso cref="ControlType"/> that is responsible to handle this device model.
      /// </summary>
      public virtual DeviceControl CreateDeviceControl(Form parentForm, bool capturesBiometricData)
      {
         // ControlType must have a public constructor taking a single bool.
         var instance = (DeviceControl) Activator.CreateInstance(this.ControlType, new object[]{capturesBiometricData});

         return instance;
      }

      public virtual bool AllowedToBeDetectedAsUsbDevice()
      {
         return _allowedToBeDetectedAsUsbDevice;
      }

      public string GetPid()
      {
         return _productId;
      }

      public string GetVid()
      {
         return _vendorId;
      }

      public string GetDevString()
      {
         return _devStr;
      }

      #endregion
   }
}
