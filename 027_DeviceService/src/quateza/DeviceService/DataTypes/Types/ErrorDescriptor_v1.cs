/*
 * Serializable error payload that pairs an error code string with optional free-text details.
 */
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types
{
    [DataContract]
    public sealed class ErrorDescriptor_v1
    {
        [DataMember]
        public string AdditionalInformation;

        [DataMember]
        public string Code;
    }
}
