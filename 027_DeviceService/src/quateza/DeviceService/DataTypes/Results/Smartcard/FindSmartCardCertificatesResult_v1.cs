/*
 * Result listing the certificates found on a smart card.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types.SmartCard;

namespace quateza.DeviceService.DataTypes.Results.Smartcard
{
    [DataContract]
    public sealed class FindSmartCardCertificatesResult_v1 : BaseResult_v1
    {
        [DataMember]
        public List<SmartCardCertificate_v1> Certificates { get; set; }

        /// <summary>
        /// The constructor starts Certificates as an empty list, so a result that is built but
        /// finds nothing sends an empty list rather than null.
        /// </summary>
        public FindSmartCardCertificatesResult_v1()
            : base()
        {
            Certificates = new List<SmartCardCertificate_v1>();
        }
    }
}
