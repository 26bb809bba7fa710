using System;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.CryptoUtilities.Digests;
using quateza.Sdk.Utilities.Certificates;

namespace quateza.Sdk.Signing.Pkcs7
{
    /// <summary>
    /// Results of the preparation of a CMS
    /// </summary>
    [Serializable]
    public class CmsPreparationResult : ISerializable
    {
        /// <summary>
        /// Holds what is needed between preparing and completing a CMS signature, and can cross a
        /// process boundary through serialization.
        /// </summary>
        private byte[] _preparedCms;
        private byte[] _hash;
        private X509Certificate2 _signingCertificate;
        private Digest.DigestAlgorithms _hashAlgorithm;

        /// <summary>
        /// Constructor for deserialize
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public CmsPreparationResult(SerializationInfo info, StreamingContext context)
        {
            // The key names must match those written in GetObjectData, or deserialization fails.
            PreparedCms = (byte[])info.GetValue("PreparedCms", typeof(byte[]));
            Hash = (byte[])info.GetValue("Hash", typeof(byte[]));

            // Only the raw certificate bytes travel, so any private key is lost; EphemeralKeySet
            // keeps the parsed certificate from persisting key material on disk.
            SigningCertificate = CertificateHelper.ParseCertificate((byte[])info.GetValue("SigningCertificate", typeof(byte[])), null, X509KeyStorageFlags.EphemeralKeySet);
            HashAlgorithm = (Digest.DigestAlgorithms)info.GetValue("HashAlgorithm", typeof(Digest.DigestAlgorithms));
        }

        /// <summary>
        /// Return or set the prepared cms data
        /// </summary>
        public byte[] PreparedCms
        {
            get { return _preparedCms; }
            set { _preparedCms = value; }
        }

        /// <summary>
        /// Gets or sets the hash of the data used by this preparation
        /// </summary>
        public byte[] Hash
        {
            get { return _hash; }
            set { _hash = value; }
        }

        /// <summary>
        /// Gets or sets the certificate
        /// </summary>
        public X509Certificate2 SigningCertificate
        {
            get { return _signingCertificate; }
            set { _signingCertificate = value; }
        }

        /// <summary>
        /// Returns or sets the HashAlgorithm which has been used in the preparation
        /// </summary>
        public Digest.DigestAlgorithms HashAlgorithm
        {
            get { return _hashAlgorithm; }
            set { _hashAlgorithm = value; }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("PreparedCms", PreparedCms);
            info.AddValue("Hash", Hash);
            // Throws NullReferenceException if no signing certificate has been set.
            info.AddValue("SigningCertificate", SigningCertificate.RawData);
            // The enum is stored as its type, so renumbering DigestAlgorithms breaks data
            // serialized earlier.
            info.AddValue("HashAlgorithm", HashAlgorithm);
        }
    }
}
