using System.Collections.Generic;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice
{
    /// <summary>
    /// This class represents an example of a generic device where the type
    /// of device is not known to the SDK. The logic of displaying the professional signature panel
    /// to the user and recording signatures is moved to the higher levels of the program,
    /// because there are no capabilities which are supported by a majority of Devices e.g. USB.
    /// The programmer must decide and implement everything that needs to be done to
    /// display the professional signature panel and capture signatures.
    /// </summary>
    public class AndroidUsbDeviceControl : DeviceControl, IDeviceImplementationAndroidUsbExtension
    {
        /// <summary>
        /// Stays null only if the constructor fails, so every call below falls back to doing
        /// nothing or to false through the null-conditional operator.
        /// </summary>
        private readonly AndroidUsbDeviceImplementation _androidUsbDevice = null;

        /// <summary>
        /// This creates a new instance of the AndroidUsbDeviceControl
        /// </summary>
        /// <param name="capturesBiometricData">is true, if the device(implementation) that is baked by this library captures biometric data.</param>
        public AndroidUsbDeviceControl(bool capturesBiometricData)
            : base(capturesBiometricData)
        {
            // create a signing device implementation and set it in the base device control
            _androidUsbDevice = new AndroidUsbDeviceImplementation(this);
            // Registers the implementation with the base control so generic device calls reach the
            // same instance as the accessory-specific calls.
            SetImplementation(_androidUsbDevice);
        }

        /// <summary>
        /// The device is required to ask for access to Accessory Mode through a bluetooth
        /// command.
        /// </summary>
        /// <returns>Returns a boolean that shows if the
        /// request for the Accessory mode is going to be sent</returns>
        public bool AskDeviceToAccessAccessoryMode()
        {
            // Returns false both when the request is refused and when no implementation is
            // present.
            return _androidUsbDevice?.AskDeviceToAccessAccessoryMode() ?? false;
        }

        /// <summary>
        /// This starts signing using the allocated Accessory
        /// </summary>
        /// <param name="signingBackgroundImage">the background image that is shown in the professional signature panel</param>
        /// <param name="binding">contains the data that will be used when the user is asked to sign the signature document</param>
        /// <param name="deviceInformation">this object is returned upon signing finished. Containts device specific information.</param>
        /// <param name="noUserInteractionTimeoutInMilliseconds">how long should the device wait until it tries to determine if a user interaction expired. FOR SDK INTERNAL USE ONLY!</param>
        /// <param name="signatureFinishedTimeoutInMilliseconds">how long should the device wait until it tries to determine if the signing expired. AS THIS MAY OVERWRITE YOUR SETTINGS PASSED FROM DEVICE DETECTION!</param>
        /// <param name="docArea">The document area that should be shown in the projected area. This should be the content of the object area. The ratio of the area should be the same as the web browsers area ratio which may be different to docArea. Default all values are 1.0</param>
        /// <param name="signArea">If set, signArea defines where the document is located in the bounding rectangle, otherwise it gets adapted internally by layouting the document in the highest surface of the area. Default all values are 1.0</param>
        /// <param name="sigPositioning">The used method to define the positioning of the document within the device - shifting or auto positioning</param>
        /// <param name="texts">custom text dictionary for deviceText architecture</param>
        public void StartAccessorySigning(
            System.Drawing.Image signingBackgroundImage, IBinding binding,
            DeviceInformation deviceInformation,
            ref uint noUserInteractionTimeoutInMilliseconds,
            ref uint signatureFinishedTimeoutInMilliseconds,
            RectangleD? docArea = null,
            RectangleD? signArea = null,
            Types.SigPositioningType sigPositioning = Types.SigPositioningType.withinField,
            IDictionary<string, string> texts = null)
        {
            // The timeouts are passed by ref and are updated in place by the implementation.
            // Callers must read them after the call rather than assume they are unchanged.
            _androidUsbDevice?.StartAccessorySigning(
                signingBackgroundImage,
                binding,
                deviceInformation,
                ref noUserInteractionTimeoutInMilliseconds,
                ref signatureFinishedTimeoutInMilliseconds,
                docArea,
                signArea,
                sigPositioning,
                texts
            );
        }

        /// <summary>
        /// This checks if the device is currently in Accessory mode and returns
        /// true or false depending on the status.
        /// </summary>
        public bool IsConnectedToDeviceInAccessoryMode()
        {
            // Reports false when no implementation is present, the same as when the device is
            // simply not in accessory mode.
            return _androidUsbDevice?.IsConnectedToDeviceInAccessoryMode() ?? false;
        }

        /// The next methods are defined in IDeviceImplementationAndroidUsbExtension
        #region IDeviceImplementationAndroidUsbExtension methods

        /// <summary>
        /// Asks the device to close the accessory connection
        /// </summary>
        public void AndroidCloseConnection()
        {
            // Does nothing when no implementation is present, so it is safe to call repeatedly.
            _androidUsbDevice?.AndroidCloseConnection();
        }
        #endregion
    }
}
