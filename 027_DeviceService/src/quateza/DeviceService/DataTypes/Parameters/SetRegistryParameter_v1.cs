/*
 * Extends the registry lookup parameter with the value to write under its key and value name.
 */
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    [DataContract]
    public sealed class SetRegistryParameter_v1 : LookupRegistryParameter_v1
    {
        /// <summary>
        /// returns the value to store.
        /// </summary>
        [DataMember]
        public string Value { get; set; }
    }
}
