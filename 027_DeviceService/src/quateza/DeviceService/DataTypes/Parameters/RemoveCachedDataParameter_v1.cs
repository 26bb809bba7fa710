using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Holds the cache name to remove, plus the inherited access token.
    /// </summary>
    [DataContract]
    public sealed class RemoveCachedDataParameter_v1 : AccessTokenParameter_v1 
    {
        /// <summary>
        /// Gets or sets the name of the cache
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }
}
