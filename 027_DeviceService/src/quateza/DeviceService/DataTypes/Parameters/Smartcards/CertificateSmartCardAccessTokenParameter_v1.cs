using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types.SmartCard;

namespace quateza.DeviceService.DataTypes.Parameters.Smartcards
{
    /// <summary>
    /// Version 1. Includes a Certificate object
    /// </summary>
    [DataContract]
    [KnownType(typeof(SignHashSmartCardAccessTokenParameter_v1))]
    public class CertificateSmartCardAccessTokenParameter_v1 : SmartCardAccessTokenParameter_v1 
    {
        /// <summary>
        /// Gets or sets the certificate that should be used
        /// </summary>
        [DataMember]
        public CardCertificateType_v1 Certificate { get; set; }
    }
}
