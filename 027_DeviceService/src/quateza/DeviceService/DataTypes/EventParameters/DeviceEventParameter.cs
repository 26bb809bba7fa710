/*
 * Data contracts for device events: a base with an event name and receiver connection id, and a
 * sealed subtype adding a detected device and a string parameter.
 */
using quateza.DeviceService.DataTypes.Types;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.EventParameters
{
    /// <summary>
    /// KnownType lets a DataContractSerializer restore either subtype where this base class is
    /// declared.
    /// </summary>
    [DataContract]
    [KnownType(typeof(DeviceEventParameter_v1))]
    [KnownType(typeof(Smartcards.SmartCardEventParameter_v1))]
    public class BaseEventParameter_v1
    {
        [DataMember]
        public string EventName;

        [DataMember]
        public string ReceiverConnectionId;
    }

    [DataContract]
    public sealed class DeviceEventParameter_v1 : BaseEventParameter_v1
    {
        [DataMember]
        public DetectedDevice_v1 Device;

        [DataMember]
        public string EventParameter;
    }
}
