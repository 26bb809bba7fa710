using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Names a registry key and value to read. SetRegistryParameter_v1 extends it and is registered
    /// so it deserializes through this base.
    /// </summary>
    [DataContract]
    [KnownType(typeof(SetRegistryParameter_v1))]
    public class LookupRegistryParameter_v1 : AccessTokenParameter_v1
    {
        /// <summary>
        /// returns the path to the key, where the value should be stored/read from
        /// </summary>
        [DataMember]
        public string Key { get; set; }

        /// <summary>
        /// returns the name of the value inside the key, where the value should be stored/read from
        /// </summary>
        [DataMember]
        public string ValueName { get; set; }
    }
}
