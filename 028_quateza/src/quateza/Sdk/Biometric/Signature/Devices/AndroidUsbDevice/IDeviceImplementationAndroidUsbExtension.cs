/*
 * Android USB extension: asks the attached device to switch to accessory mode, reports whether an
 * accessory-mode connection exists, starts a signing session on it with a background image,
 * binding and device information, and closes the connection.
 */
using System.Collections.Generic;
using System.Drawing;

using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice
{
    public interface IDeviceImplementationAndroidUsbExtension
    {
        bool AskDeviceToAccessAccessoryMode();

        /// <summary>
        /// The two timeouts are passed by ref, so an implementation can write changed values back
        /// to the caller; document area, signing area and texts are optional and default to null.
        /// </summary>
        void StartAccessorySigning(Image signingBackgroundImage,
                                   IBinding binding,
                                   DeviceInformation deviceInformation,
                                   ref uint noUserInteractionTimeoutInMilliseconds,
                                   ref uint signatureFinishedTimeoutInMilliseconds,
                                   RectangleD? docArea = null,
                                   RectangleD? signArea = null,
                                   SigPositioningType sigPositioning = SigPositioningType.withinField,
                                   IDictionary<string,string> texts = null);

        bool IsConnectedToDeviceInAccessoryMode();

        void AndroidCloseConnection();
    }
}
