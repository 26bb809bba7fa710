/*
 * Result describing a resource: whether it exists, its data length, and a hash of its data
 * together with the name of the hash algorithm.
 */
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Results
{
    [DataContract]
    public sealed class ResourceStateResult_v1 : BaseResult_v1
    {
        [DataMember]
        public bool Exists;

        [DataMember]
        public long DataLength;

        [DataMember]
        public string DataHash;

        [DataMember]
        public string DataHashAlgorithm;
    }
}
