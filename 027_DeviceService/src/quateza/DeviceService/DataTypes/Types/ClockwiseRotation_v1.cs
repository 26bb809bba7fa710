using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types
{
    [DataContract]
    public enum ClockwiseRotation_v1
    {
        [DataMember]
        NoRotation = 0,
        [DataMember]
        By90Degrees = 90,
        [DataMember]
        By180Degrees = 180,
        [DataMember]
        By270Degrees = 270
    }
}
