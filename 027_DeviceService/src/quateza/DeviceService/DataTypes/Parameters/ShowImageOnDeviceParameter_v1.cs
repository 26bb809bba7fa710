/*
 * Adds the image to show on the detected device, with its text, to a device request.
 */
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Lets confirmation requests be serialized wherever this type is declared.
    /// </summary>
    [DataContract]
    [KnownType(typeof(PerformConfirmationOnDeviceParameter_v1))]
    public class ShowImageOnDeviceParameter_v1 : DeviceAccessTokenParameter_v1
    {
        /// <summary>
        /// The image that is shown
        /// </summary>
        [DataMember]
        public ImageDescriptorWithText_v1 Image { get; set; }
    }
}
