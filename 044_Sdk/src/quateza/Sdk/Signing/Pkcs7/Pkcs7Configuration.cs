/*
 * Settings read by the Pkcs7 signers: digest algorithm, signing certificate, optional local time,
 * revocation data, extra root certificates and two flags.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Crypto.Utilities.Digests;

namespace quateza.Sdk.Signing.Pkcs7
{
    public class Pkcs7Configuration
    {
        public Digest.DigestAlgorithms HashAlgorithm { get; set; }
        public X509Certificate2 SigningCertificate { get; set; }
        public bool Detached { get; set; }
        public DateTime? LocalTime { get; set; }
        /// <summary>
        /// PrepareDocument passes these, and CrlData, into the signed attributes only when
        /// AdobeSignature is true.
        /// </summary>
        public List<byte[]> OcspResponses { get; set; }
        public List<byte[]> CrlData { get; set; }
        public List<X509Certificate2> RootCertificateChain { get; set; }
        public bool AdobeSignature { get; set; }
    }
}
