/*
 * Wraps an AndroidUsbDeviceImplementation in a DeviceControl and exposes the Android USB
 * accessory-mode extension by forwarding each call to it. The constructor builds the
 * implementation with this control as its argument and registers it through SetImplementation.
 * Every forwarding method first checks the field for null: the boolean queries then return false,
 * and the void methods do nothing.
 */
using System.Collections.Generic;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Utilities.Types;
using quateza.Sdk.Biometric.Signature.Types;
using IBinding = quateza.Sdk.Biometric.Signature.Types.Binding.IBinding;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice
{
    /// <summary>
    /// Control to interact with signature capturing device AndroidUsbDevice (.NET SDK version - provided with framework version 2.0)
    /// </summary>
    public class AndroidUsbDeviceControl : DeviceControl, IDeviceImplementationAndroidUsbExtension
    {
        #region Private Members

        // Main Class
        private readonly AndroidUsbDeviceImplementation AndroidUsbDeviceImplementation;

        #endregion Private Members

        /// <summary>
        /// Default constructor of AndroidUsbDevice device control implementation
        /// </summary>
        /// <param name="capturesBiometricData">Indicates if this implementation shall capture biometric data</param>
        public AndroidUsbDeviceControl(bool capturesBiometricData) :
            base(capturesBiometricData)
        {
            // The implementation must exist before SetImplementation registers it with the base
            // DeviceControl, so this assignment has to come first.
            AndroidUsbDeviceImplementation =
                new AndroidUsbDeviceImplementation(this);
            SetImplementation(AndroidUsbDeviceImplementation);
        }

        #region IDeviceImplementationAndroidUsbExtension members

        /// <exclude/>
        public bool AskDeviceToAccessAccessoryMode()
        {
            // If no implementation is present, the device is not asked and the method reports
            // false.
            if (AndroidUsbDeviceImplementation != null)
            {
                return AndroidUsbDeviceImplementation.
                    AskDeviceToAccessAccessoryMode();
            }
            return false;
        }

        /// <exclude/>
        public void StartAccessorySigning(Image signingBackgroundImage,
            IBinding binding, DeviceInformation deviceInformation,
            ref uint noUserInteractionTimeoutInMilliseconds,
            ref uint signatureFinishedTimeoutInMilliseconds,
            RectangleD? docArea = null, RectangleD? signArea = null,
            SigPositioningType sigPositioning = SigPositioningType.withinField,
            IDictionary<string, string> texts = null)
        {
            // Both timeouts are passed by ref, so any value the implementation writes back reaches
            // the caller; with no implementation they keep the caller's values.
            if (AndroidUsbDeviceImplementation != null)
            {
                AndroidUsbDeviceImplementation.StartAccessorySigning(
                    signingBackgroundImage, binding, deviceInformation,
                    ref noUserInteractionTimeoutInMilliseconds, ref signatureFinishedTimeoutInMilliseconds,
                    docArea, signArea, sigPositioning, texts);
            }
        }

        /// <exclude/>
        public bool IsConnectedToDeviceInAccessoryMode()
        {
            // Returns false instead of throwing when no implementation is set.
            if (AndroidUsbDeviceImplementation != null)
            {
                return AndroidUsbDeviceImplementation.
                    IsConnectedToDeviceInAccessoryMode();
            }
            return false;
        }

        /// <exclude/>
        public void AndroidCloseConnection()
        {
            // Closing the connection is skipped silently when no implementation exists.
            if (AndroidUsbDeviceImplementation != null)
            {
                AndroidUsbDeviceImplementation.AndroidCloseConnection();
            }
        }

        #endregion IDeviceImplementationAndroidUsbExtension members
    }
}
