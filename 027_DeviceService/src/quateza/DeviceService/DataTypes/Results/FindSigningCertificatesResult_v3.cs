using System.Collections.Generic;
using System.Runtime.Serialization;

using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Results
{
    /// <summary>
    /// List of certificates grouped by their location. With this result-object you can determine 
    /// which certificates are located in file-system and which one is located on a smartcard 
    /// </summary>
    [DataContract]
    public sealed class FindSigningCertificatesResult_v3 : BaseResult_v1
    {
        /// <summary>
        /// A list of pairs, not a dictionary, so nothing stops the same location from appearing
        /// twice. CertificateLocation_v1 defines equality for grouping.
        /// </summary>
        [DataMember]
        public List<KeyValuePair<CertificateLocation_v1, List<Certificate_v2>>> Certificates;
    }
}
