/*
 * Carries a prepared CMS, a hash, the signing certificate and the hash algorithm, and supports
 * binary serialization through ISerializable. The certificate is written as its raw encoded bytes
 * and parsed again on read, while the byte arrays and the enum are stored directly.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Certificate;
using quateza.Sdk.Crypto.Utilities.Digests;

namespace quateza.Sdk.Signing.Pkcs7
{
    [Serializable]
    public class CmsPreparationResult : ISerializable
    {
        private byte[] _preparedCms;
        public byte[] PreparedCms
        {
            get { return _preparedCms; }
            set { _preparedCms = value; }
        }

        private byte[] _hash;
        public byte[] Hash
        {
            get { return _hash; }
            set { _hash = value; }
        }

        private X509Certificate2 _signingCertificate;
        public X509Certificate2 SigningCertificate
        {
            get { return _signingCertificate; }
            set { _signingCertificate = value; }
        }

        private Digest.DigestAlgorithms _hashAlgorithm;
        public Digest.DigestAlgorithms HashAlgorithm
        {
            get { return _hashAlgorithm; }
            set { _hashAlgorithm = value; }
        }

        public CmsPreparationResult()
        {
        }

        /// <summary>
        /// Deserialization constructor: it reads the same four keys that GetObjectData writes, so
        /// renaming a key on only one side breaks the round trip.
        /// </summary>
        public CmsPreparationResult(SerializationInfo info, StreamingContext context)
        {
            PreparedCms = (byte[])info.GetValue("PreparedCms", typeof(byte[]));
            Hash = (byte[])info.GetValue("Hash", typeof(byte[]));
            // Only RawData is stored, so the rebuilt certificate has no private key; it is parsed
            // with DefaultKeySet.
            SigningCertificate = CertificateHelper.ParseCertificate((byte[])info.GetValue("SigningCertificate", typeof(byte[])), null, X509KeyStorageFlags.DefaultKeySet);
            HashAlgorithm = (Digest.DigestAlgorithms)info.GetValue("HashAlgorithm", typeof(Digest.DigestAlgorithms));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("PreparedCms", PreparedCms);
            info.AddValue("Hash", Hash);
            // SigningCertificate must be set before serializing, since RawData is read from it
            // directly.
            info.AddValue("SigningCertificate", SigningCertificate.RawData);
            info.AddValue("HashAlgorithm", HashAlgorithm);
        }
    }
}
