/*
 * Same shape as FindSigningCertificatesResult_v1 but with Certificate_v2 entries;
 * FindSigningCertificatesResult_v3 groups such lists by CertificateLocation_v1.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Results
{
    [DataContract]
    public sealed class FindSigningCertificatesResult_v2 : BaseResult_v1
    {
        [DataMember]
        public List<Certificate_v2> Certificates;
    }
}
