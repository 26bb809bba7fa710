/*
 * Result carrying only the certificate-to-algorithm mappings that CardInformationResult_v1 also
 * returns, without the card details.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types.SmartCard;

namespace quateza.DeviceService.DataTypes.Results.Smartcard
{
    [DataContract]
    public sealed class FindHashAlgorithmsResult_v1 : BaseResult_v1
    {
        [DataMember]
        public List<CertificateAlgorithmMapping_v1> AlgorithmsSupportedByCertificates { get; set; }
    }
}
