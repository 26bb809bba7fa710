/*
 * Result listing signing certificates as Certificate_v1 entries; FindSigningCertificatesResult_v2
 * carries Certificate_v2 entries instead.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Results
{
    [DataContract]
    public sealed class FindSigningCertificatesResult_v1 : BaseResult_v1
    {
        [DataMember]
        public List<Certificate_v1> Certificates;
    }
}
