/*
 * Smart card event payload that inherits the event name and receiver connection id, and carries a
 * smart card reader instead of a detected device.
 */
using quateza.DeviceService.DataTypes.Types.SmartCard;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.EventParameters.Smartcards
{
    [DataContract]
    public sealed class SmartCardEventParameter_v1 : BaseEventParameter_v1
    {
        [DataMember]
        public SmartCardReader_v1 Device;

        [DataMember]
        public string EventParameter;
    }
}
