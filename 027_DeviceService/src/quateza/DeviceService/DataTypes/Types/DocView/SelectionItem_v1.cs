/*
 * Serializable data-contract record for one selectable item: an id, its value and whether it is
 * currently chosen.
 */
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types.DocView
{
    [DataContract]
    public sealed class SelectionItem_v1
    {
        [DataMember]
        public string ItemId { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public bool IsSelected { get; set; }
    }
}
