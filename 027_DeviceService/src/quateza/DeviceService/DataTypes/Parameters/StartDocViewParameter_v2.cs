using System.Collections.Generic;
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types.DocView;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Adds a list of positioned elements to v1. Being sealed, it cannot be extended further.
    /// </summary>
    [DataContract]
    public sealed class StartDocViewParameter_v2 : StartDocViewParameter_v1
    {
        public StartDocViewParameter_v2()
            : base()
        {
            // The list starts empty, not null. Deserialization skips this constructor, so a
            // received instance can still hold null.
            Elements = new List<PositionedElement_v1>();
        }

        /// <summary>
        /// These elements, will be displayed on the DocView in the given order and the given position.
        /// User interaction will only be allowed on controls, that are defined here.
        /// </summary>
        [DataMember]
        public IList<PositionedElement_v1> Elements
        {
            get;
            set;
        }
    }
}
