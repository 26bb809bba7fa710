/*
 * Serializable request parameter that adds the detected device to an access-token parameter, for
 * service calls that work on a specific device.
 */
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// The KnownType list lets the data contract serializer handle these subclasses wherever this
    /// base type is declared, so a new subclass sent that way needs its own entry.
    /// </summary>
    [DataContract]
    [KnownType(typeof(SetShowDocViewWithConfirmationMonitorParameter_v1))]
    [KnownType(typeof(ShowImageOnDeviceParameter_v1))]
    [KnownType(typeof(RotateByParameter_v1))]
    [KnownType(typeof(StartDocViewParameter_v1))]
    [KnownType(typeof(StartDocViewWithConfirmationParameter_v1))]
    [KnownType(typeof(PerformSignatureOnDeviceParameter_v1))]
    [KnownType(typeof(ShowSignFormParameter_v1))]
    [KnownType(typeof(RenderSignatureParameter_v1))]
    public class DeviceAccessTokenParameter_v1 : AccessTokenParameter_v1
    {
        /// <summary>
        /// The device that is identified by AccessToken
        /// </summary>
        [DataMember]
        public DetectedDevice_v1 Device { get; set; }
    }
}
