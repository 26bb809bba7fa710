/*
 * Ties a DeviceControl to an AndroidUsbDeviceImplementation and exposes that implementation's
 * Android USB accessory operations as public methods. The constructor creates the implementation
 * with a back-reference to this control and registers it through SetImplementation, so the base
 * class and these methods share one object. Each method forwards to the stored implementation.
 * When that field is null, the bool queries return false and the void calls do nothing.
 */
using System.Collections.Generic;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice
{
    public class AndroidUsbDeviceControl : DeviceControl, IDeviceImplementationAndroidUsbExtension
    {
        private readonly AndroidUsbDeviceImplementation AndroidUsbDeviceImplementation;

        public AndroidUsbDeviceControl(bool capturesBiometricData)
            : base(capturesBiometricData)
        {
            // The readonly field is set before SetImplementation, so the instance registered with
            // the base class is the one the forwarding methods use.
            AndroidUsbDeviceImplementation = new AndroidUsbDeviceImplementation(this);
            SetImplementation(AndroidUsbDeviceImplementation);
        }
        
        public bool AskDeviceToAccessAccessoryMode()
        {
            if (null != this.AndroidUsbDeviceImplementation)
            {
                return this.AndroidUsbDeviceImplementation.AskDeviceToAccessAccessoryMode();
            }
            else
            {
                return false;
            }
        }

        public void StartAccessorySigning(Image signingBackgroundImage, IBinding binding, DeviceInformation deviceInformation,
            ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, RectangleD? docArea = null,
            RectangleD? signArea = null, SigPositioningType sigPositioning = SigPositioningType.withinField,
            IDictionary<string, string> texts = null)
        {
            // The timeouts are passed by ref, so any value the implementation writes back reaches
            // the caller's variables. The optional areas, positioning and texts pass through
            // unchanged.
            AndroidUsbDeviceImplementation?.StartAccessorySigning(signingBackgroundImage, binding, deviceInformation,
                ref noUserInteractionTimeoutInMilliseconds, ref signatureFinishedTimeoutInMilliseconds, docArea, signArea, sigPositioning, texts);
        }

        public bool IsConnectedToDeviceInAccessoryMode()
        {
            if (null != this.AndroidUsbDeviceImplementation)
            {
                return this.AndroidUsbDeviceImplementation.IsConnectedToDeviceInAccessoryMode();
            }
            else
            {
                return false;
            }
        }

        public void AndroidCloseConnection()
        {
            AndroidUsbDeviceImplementation?.AndroidCloseConnection();
        }
    }
}
