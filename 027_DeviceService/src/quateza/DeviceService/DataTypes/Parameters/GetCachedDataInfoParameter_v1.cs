using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// This is the parameter object of the GetCachedDataInfo-service function
    /// </summary>
    [DataContract]
    public sealed class GetCachedDataInfoParameter_v1 : AccessTokenParameter_v1 
    {
        /// <summary>
        /// Gets or sets the name of the cache to look for
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the name of the hash algortithm used by the client (supported are SHA1, SHA256, SHA512)
        /// </summary>
        [DataMember]
        public string HashAlgorithm { get; set; }
    }
}
