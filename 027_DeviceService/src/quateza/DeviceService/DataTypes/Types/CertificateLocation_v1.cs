/*
 * Key describing where a certificate is stored, compared by location string and card reader name,
 * which lets it group certificate lists as in FindSigningCertificatesResult_v3.
 */
using System;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types
{
    [DataContract]
    public sealed class CertificateLocation_v1 : IEquatable<CertificateLocation_v1>
    {
        /// <summary>
        /// IsRequired makes deserialization fail when CertificateLocation is missing, while
        /// CardReaderName may be absent.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string CertificateLocation { get; set; }

        [DataMember(IsRequired = false)]
        public string CardReaderName { get; set; }

        public bool Equals(CertificateLocation_v1 other)
        {
            if (other == null)
            {
                return false;
            }

            return CertificateLocation == other.CertificateLocation && CardReaderName == other.CardReaderName;
        }

        public override bool Equals(object other)
        {
            return Equals(other as CertificateLocation_v1);
        }

        public override int GetHashCode()
        {
            // Null members hash as 0, so two nulls give 0; equal strings give equal hashes, which
            // keeps this consistent with Equals.
            return (CertificateLocation?.GetHashCode() ?? 0) * 397 ^ (CardReaderName?.GetHashCode() ?? 0);
        }
    }
}
