/*
 * Serializable description of one screen, holding its name, whether it is primary, and its bounds
 * rectangle.
 */
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types
{
    [DataContract]
    public sealed class Screen_v1
    {
        public Screen_v1() { }

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public bool Primary { get; set; }
        [DataMember]
        public Rectangle_v1 Bounds { get; set; }
    }
}
