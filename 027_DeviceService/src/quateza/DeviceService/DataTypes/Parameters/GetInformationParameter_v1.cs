using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Unlike most parameters here, this type carries no access token.
    /// </summary>
    [DataContract]
    public sealed class GetInformationParameter_v1
    {
        /// <summary>
        /// Can contain information about the requesting client. This value is write only to the log file
        /// </summary>
        [DataMember]
        public string InformationAboutClient { get; set; }
    }
}
