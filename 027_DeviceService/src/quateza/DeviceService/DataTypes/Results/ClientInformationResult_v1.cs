/*
 * Result describing the client connection: the machine name used for licensing, protocol level,
 * connection id, whether the remote channel is in use, server and client operating systems, and a
 * version string.
 */
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Results
{
    [DataContract]
    public sealed class ClientInformationResult_v1 : BaseResult_v1
    {
        [DataMember]
        public string MachineNameForLicensing;

        [DataMember]
        public int ProtocolLevel;

        [DataMember]
        public string ConnectionId;

        [DataMember]
        public bool RemoteChannelInUse;

        [DataMember]
        public string ServerOperatingSystem;

        [DataMember]
        public string ClientOperatingSystem;

        [DataMember]
        public string Version;
    }
}
