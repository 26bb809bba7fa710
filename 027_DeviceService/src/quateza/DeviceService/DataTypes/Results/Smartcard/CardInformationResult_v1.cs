/*
 * Result describing a smart card: its reader, card number and name, the algorithms supported by
 * its certificates, a root certificate and free-form additional information.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;
using quateza.DeviceService.DataTypes.Types.SmartCard;

namespace quateza.DeviceService.DataTypes.Results.Smartcard
{
    [DataContract]
    public sealed class CardInformationResult_v1 : BaseResult_v1
    {
        [DataMember]
        public SmartCardReader_v1 CardReader { get; set; }

        [DataMember]
        public string CardNumber { get; set; }

        [DataMember]
        public string CardName { get; set; }

        /// <summary>
        /// Unlike FindSmartCardCertificatesResult_v1, no constructor creates this list, so it stays
        /// null unless set.
        /// </summary>
        [DataMember]
        public List<CertificateAlgorithmMapping_v1> AlgorithmsSupportedByCertificates { get; set; }

        [DataMember]
        public Certificate_v1 RootCertificate { get; set; }

        [DataMember]
        public string AdditionalInformation { get; set; }
    }
}
