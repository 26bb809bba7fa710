/*
 * Clockwise rotations for data contract serialization; each numeric value equals its angle in
 * degrees, so By90Degrees is 90.
 */
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types
{
    [DataContract]
    public enum ClockwiseRotation_v1
    {
        [EnumMember]
        NoRotation = 0,
        [EnumMember]
        By90Degrees = 90,
        [EnumMember]
        By180Degrees = 180,
        [EnumMember]
        By270Degrees = 270
    }
}
