using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Version 1. This service function moves the digital signform vertically by the provided values on an attached Sign Monitor or tablet computer. Signform and Shadow form will be moved and checked, that no part of the shadow is outside of the client screen
    /// </summary>
    [DataContract]
    public sealed class MoveSignFormParameter_v1 : AccessTokenParameter_v1
    {
        /// <summary>
        /// Gets or sets the sign form location change.
        /// </summary>
        /// <value>The sign form location change.</value>
        [DataMember]
        public Point_v1 SignFormLocationChange { get; set; }

        /// <summary>
        /// Gets or sets the shadow form loation change.
        /// </summary>
        /// <value>The shadow form loation change.</value>
        [DataMember]
        public Point_v1 ShadowFormLoationChange { get; set; }
    }
}
