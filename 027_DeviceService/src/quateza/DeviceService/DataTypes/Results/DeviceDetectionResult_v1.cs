/*
 * Result listing detected devices; Devices stays null unless the service fills it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Results
{
    [DataContract]
    public sealed class DeviceDetectionResult_v1 : BaseResult_v1
    {
        [DataMember]
        public List<DetectedDevice_v1> Devices;
    }
}
