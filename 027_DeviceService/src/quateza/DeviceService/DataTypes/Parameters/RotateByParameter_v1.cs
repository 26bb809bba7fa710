using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Carries the target device rotation. It is registered as a known type on
    /// DeviceAccessTokenParameter_v1.
    /// </summary>
    [DataContract]
    public sealed class RotateByParameter_v1 : DeviceAccessTokenParameter_v1
    {
        /// <summary>
        /// Sets the clockwise absolute value of rotation of the signature device (Always: negative - counterclockwise, 0 - no rotation and positive - clockwise)
        /// </summary>
        [DataMember]
        public ClockwiseRotation_v1 AbsoluteClockwiseRotation { get; set; }
    }
}
