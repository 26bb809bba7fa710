using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types.SmartCard;

namespace quateza.DeviceService.DataTypes.Parameters.Smartcards
{
    /// <summary>
    /// Version 1. This is the base class for all parameters that work on smart cards
    /// </summary>
    [DataContract]
    [KnownType(typeof(CertificateSmartCardAccessTokenParameter_v1))]
    public class SmartCardAccessTokenParameter_v1 : AccessTokenParameter_v1 
    {
        /// <summary>
        /// Gets or sets the name of the smart card slot.
        /// </summary>
        [DataMember]
        public string SmartCardSlotName { get; set; }
    }
}
