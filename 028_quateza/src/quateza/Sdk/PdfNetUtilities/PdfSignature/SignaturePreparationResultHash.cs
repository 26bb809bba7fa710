/*
 * Carries the result of preparing a PDF signature from a hash, and makes it serializable so that
 * signing can finish in a later step or process. GetObjectData flattens the data into a
 * SerializationInfo. That data is the prepared CMS bytes, the hash, the certificates as raw bytes,
 * the hash algorithm, the inherited offsets and PDF/A flag, and any timestamp requester setup. The
 * serialization constructor reads the same keys back and rebuilds the certificates and the
 * requester. Both sides must keep the same keys and value types, or deserialization fails.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.CryptoUtilities.Digests;
using quateza.Sdk.Signing.Common.Timestamping;

namespace quateza.Sdk.PdfNetUtilities.PdfSignature
{
    /// <summary>
    /// Uses custom ISerializable serialization, so the formatter calls GetObjectData when writing
    /// and the (SerializationInfo, StreamingContext) constructor when reading, instead of copying
    /// fields.
    /// </summary>
    [Serializable]
    public class SignaturePreparationResultHash : SignatureSerializationData, ISerializable
    {
        #region private fields
        
        private byte[] _preparedCms;
        private byte[] _hash;
        private X509Certificate2 _signingCertificate;
        private Digest.DigestAlgorithms _hashAlgorithm;
        /// <summary>
        /// Null and empty differ here: a null chain is written as a null list and read back as
        /// null, while an empty list round-trips as an empty list.
        /// </summary>
        private List<X509Certificate2> _certificateChain;
        
        #endregion

        #region ctor
        
        /// <summary>
        /// Initializes a new instance of the <see cref="SignaturePreparationResultHash" /> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public SignaturePreparationResultHash(SerializationInfo info, StreamingContext context)
        {
            // VDictOffset, ContentsOffsetInVDict, ContentsLength, PdfACompliantSignature and
            // SignatureTimestampConfiguration are not declared in this class, so they come from
            // SignatureSerializationData; each Get call throws if its key is missing.
            VDictOffset = info.GetInt32(Strings.VdictOffset);
            ContentsOffsetInVDict = info.GetInt32(Strings.ContentsOffsetInVdict);
            ContentsLength = info.GetInt32(Strings.ContentsLength);
            PdfACompliantSignature = info.GetBoolean(Strings.PdfAcomplianceRequested);
            PreparedCms = (byte[])info.GetValue(Strings.PreparedCms, typeof(byte[]));
            Hash = (byte[])info.GetValue(Strings.Hash, typeof(byte[]));
            // Only the certificate's DER bytes (RawData) were stored, so the rebuilt certificate
            // carries the public certificate without any private key.
            SigningCertificate = new X509Certificate2((byte[])info.GetValue(Strings.SigningCertificateBytes, typeof(byte[])));

            // A null list means no chain was set, and CertificateChain then stays null instead of
            // becoming an empty list.
            List<byte[]> byteArrayCertificateChain = (List<byte[]>)info.GetValue(Strings.CertificateChainByteArray, typeof(List<byte[]>));
            if (byteArrayCertificateChain != null)
            {
                CertificateChain = new List<X509Certificate2>();
                foreach (byte[] certificateBytes in byteArrayCertificateChain)
                {
                    CertificateChain.Add(new X509Certificate2(certificateBytes));
                }
            }

            HashAlgorithm = (Digest.DigestAlgorithms)info.GetValue(Strings.HashAlgorithm, typeof(Digest.DigestAlgorithms));

            // Read unconditionally, which is why GetObjectData writes this key even when no
            // timestamp requester is configured.
            Digest.DigestAlgorithms hashAlgorithm = (Digest.DigestAlgorithms)info.GetValue(Strings.HashAlgorithmTimestamp, typeof(Digest.DigestAlgorithms));
            string timestampUri = info.GetString(Strings.TimestampUri);
            // A null or empty URI means no timestamp requester was stored; the credential keys are
            // then not read, and SignatureTimestampConfiguration keeps whatever the base class
            // holds.
            if (!string.IsNullOrEmpty(timestampUri))
            {
                SignatureTimestampConfiguration = new SignatureTimestampConfiguration()
                {
                    HashAlgorithm = hashAlgorithm
                };
                
                string password = info.GetString(Strings.Password);
                string username = info.GetString(Strings.Username);
                byte[] authenticationCertificateBytes = (byte[])info.GetValue(Strings.AuthenticationCertificate, typeof(byte[]));

                // The requester type follows from which credential was stored: a non-null
                // authentication certificate selects certificate authentication, otherwise the
                // username and password select basic authentication. For example, a basic
                // requester writes a null certificate, so reading it lands in the else branch.
                if (authenticationCertificateBytes != null)
                {
                    // The URI text written through Uri.ToString is parsed again by new Uri, and
                    // the authentication certificate is rebuilt from its raw bytes.
                    SignatureTimestampConfiguration.TimestampRequester = new CertificateAuthenticationTimeStampRequester(new Uri(timestampUri), null,null,
                                                                            new X509Certificate2(authenticationCertificateBytes));
                }
                else
                {
                    SignatureTimestampConfiguration.TimestampRequester = new BasicAuthenticationTimeStampRequester(new Uri(timestampUri), null,null, username,
                                                                            password);
                }
            }
        }

        #endregion

        #region public properties
        
        /// <summary>
        /// Gets or sets the pdf data containing a prepared CMS.
        /// </summary>
        /// <value>
        /// The pdf data.
        /// </value>
        public byte[] PreparedCms
        {
            get
            {
                return _preparedCms;
            }
            set
            {
                _preparedCms = value;
            }
        }

        /// <summary>
        /// Gets or sets the hash.
        /// </summary>
        /// <value>
        /// The hash.
        /// </value>
        public byte[] Hash
        {
            get
            {
                return _hash;
            }
            set
            {
                _hash = value;
            }
        }

        /// <summary>
        /// Gets or sets the signing certificate.
        /// </summary>
        /// <value>
        /// The signing certificate.
        /// </value>
        public X509Certificate2 SigningCertificate
        {
            get
            {
                return _signingCertificate;
            }
            set
            {
                _signingCertificate = value;
            }
        }

        /// <summary>
        /// Gets or sets the hash algorithm.
        /// </summary>
        /// <value>
        /// The hash algorithm.
        /// </value>
        public Digest.DigestAlgorithms HashAlgorithm
        {
            get
            {
                return _hashAlgorithm;
            }
            set
            {
                _hashAlgorithm = value;
            }
        }

        /// <summary>
        /// Gets or sets the certificate chain  to be used for signing (used to create the signature CMS).
        /// </summary>
        /// <value>
        /// The certificate chain.
        /// </value>
        public List<X509Certificate2> CertificateChain
        {
            get
            {
                return _certificateChain;
            }
            set
            {
                _certificateChain = value;
            }
        }

        /// <summary>
        /// When implemented by a class, populates a <see cref="T:System.Runtime.Serialization.SerializationInfo" /> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext" />) for this serialization.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Every key and value type here must match the constructor's reads; changing one side
            // only breaks deserialization of data written by the other.
            info.AddValue(Strings.VdictOffset, VDictOffset);
            info.AddValue(Strings.ContentsOffsetInVdict, ContentsOffsetInVDict);
            info.AddValue(Strings.ContentsLength, ContentsLength);
            info.AddValue(Strings.PdfAcomplianceRequested, PdfACompliantSignature);
            info.AddValue(Strings.PreparedCms, PreparedCms);
            info.AddValue(Strings.Hash, Hash);
            info.AddValue(Strings.SigningCertificateBytes, SigningCertificate.RawData);

            // Stays null when CertificateChain is null, so the reader can tell a missing chain
            // from an empty one.
            List<byte[]> certificateChainByteArray = null;
            if (CertificateChain != null)
            {
                certificateChainByteArray = new List<byte[]>();
                foreach (X509Certificate2 certificate in CertificateChain)
                {
                    certificateChainByteArray.Add(certificate.RawData);

                }
            }

            info.AddValue(Strings.CertificateChainByteArray, certificateChainByteArray);

            info.AddValue(Strings.HashAlgorithm, HashAlgorithm);

            // A timestamp configuration without a requester is written as if there were none, so
            // the reader will not recreate a timestamp configuration for it.
            if (SignatureTimestampConfiguration != null && SignatureTimestampConfiguration.TimestampRequester != null)
            {
                info.AddValue(Strings.HashAlgorithmTimestamp, SignatureTimestampConfiguration.HashAlgorithm);
                info.AddValue(Strings.TimestampUri, SignatureTimestampConfiguration.TimestampRequester.ServerUri.ToString());

                // Each requester type writes all three credential keys, the unused ones as null,
                // because the constructor reads all three whenever a URI is present.
                if (SignatureTimestampConfiguration.TimestampRequester is BasicAuthenticationTimeStampRequester)
                {
                    info.AddValue(Strings.Password, (SignatureTimestampConfiguration.TimestampRequester as BasicAuthenticationTimeStampRequester).Password);
                    info.AddValue(Strings.Username, (SignatureTimestampConfiguration.TimestampRequester as BasicAuthenticationTimeStampRequester).Username);
                    info.AddValue(Strings.AuthenticationCertificate, null);
                } 
                else if (SignatureTimestampConfiguration.TimestampRequester is CertificateAuthenticationTimeStampRequester)
                {
                    info.AddValue(Strings.AuthenticationCertificate, (SignatureTimestampConfiguration.TimestampRequester as CertificateAuthenticationTimeStampRequester).AuthenticationCertificate.RawData);
                    info.AddValue(Strings.Password, null);
                    info.AddValue(Strings.Username, null);
                }
            } 
            else
            {
                // The constructor reads both of these keys regardless of configuration, so Sha1
                // and a null URI are written here; the null URI then makes the reader skip the
                // timestamp branch.
                info.AddValue(Strings.HashAlgorithmTimestamp, Digest.DigestAlgorithms.Sha1);
                info.AddValue(Strings.TimestampUri, null);
            }
        }

        #endregion
    }
}
