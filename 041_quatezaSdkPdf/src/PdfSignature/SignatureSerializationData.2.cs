/*
 * Carries the state between preparing a PDF for signing and embedding the signature: where the
 * signature contents sit inside the V dictionary and how long they are, the document hash, a PDF/A
 * flag, the prepared bytes and an optional timestamp configuration. GetObjectData flattens all of
 * it into named entries, including the timestamp authority's URI, credentials and certificates as
 * raw bytes, and then lets the derived class add its own entries through AddObjectData. The
 * serialization constructor reads those entries back and rebuilds the timestamp requester. Both
 * methods must agree on keys and value types, because each restored value is cast directly.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Certificate;
using DigestAlgorithms = quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms;
using quateza.Sdk.Signing.Common.Timestamping;

namespace quateza.Sdk.Pdf.PdfSignature
{
    /// <summary>
    /// This class stores all the data needed for signing PDF documents.
    /// </summary>
    public abstract partial class SignatureSerializationData : ISerializable
    {
        #region SignatureSerializationData

        /// <summary>
        /// Constructor, which restores all fields from the serialization data.
        /// </summary>
        protected SignatureSerializationData(SerializationInfo info, StreamingContext context)
        {
            // Timestamp settings go into locals first because entries arrive in whatever order the
            // SerializationInfo enumerates them. The requester can only be built once the URI,
            // credentials and certificates are all known.
            string signatureTimestampTsaUri = null;
            string signatureTimestampTsaUsername = null;
            string signatureTimestampTsaPassword = null;
            byte[] signatureTimestampTsaCertificate = null;
            List<byte[]> signatureTimestampTsaCertificateChain = null;
            bool skipNonce = false;
            bool skipTimestampTokenCertificateVerification = false;
            List<X509Certificate2> trustedTimestampAuthorityCertificates = null;
            // Defaults to SHA-256, the same value GetObjectData writes when no requester is
            // configured, so a missing entry and an unconfigured one restore the same way.
            DigestAlgorithms signatureTimestampHashAlgorithm = DigestAlgorithms.DIGEST_sha256;

            foreach (SerializationEntry entry in info)
            {
                var key = entry.Name;
                // Keys not matched here are skipped silently, including any written by a derived
                // class in AddObjectData. Each matched value is cast directly and throws
                // InvalidCastException if the stored type differs.
                switch (key)
                {
                    case Attribute_VDictOffset:
                        VDictOffset = (int)entry.Value;
                        break;

                    case Attribute_ContentsOffsetInVDict:
                        ContentsOffsetInVDict = (int)entry.Value;
                        break;

                    case Attribute_ContentsLength:
                        ContentsLength = (int)entry.Value;
                        break;

                    case Attribute_PdfACompliantSignature:
                        PdfACompliantSignature = (bool)entry.Value;
                        break;

                    case Attribute_DocumentHash:
                        DocumentHash = (byte[])entry.Value;
                        break;

                    case Attribute_SignatureTimestamp_HashAlgorithm:
                        signatureTimestampHashAlgorithm = (DigestAlgorithms)entry.Value;
                        break;

                    case Attribute_SignatureTimestamp_ServerUri:
                        signatureTimestampTsaUri = (string)entry.Value;
                        break;

                    case Attribute_SignatureTimestamp_Username:
                        signatureTimestampTsaUsername = (string)entry.Value;
                        break;

                    case Attribute_SignatureTimestamp_Password:
                        signatureTimestampTsaPassword = (string)entry.Value;
                        break;

                    case Attribute_SignatureTimestamp_AuthenticationCertificate:
                        signatureTimestampTsaCertificate = (byte[])entry.Value;
                        break;

                    case Attribute_SignatureTimestamp_ChainCertificates:
                        signatureTimestampTsaCertificateChain = (List<byte[]>)entry.Value;
                        break;

                    case Attribute_SignatureTimestamp_SkipNonce:
                        skipNonce = (bool)entry.Value;
                        break;

                    case Attribute_SignatureTimestamp_SkipTimestampTokenCertificateVerification:
                        skipTimestampTokenCertificateVerification = (bool)entry.Value;
                        break;
                }
            }

            // GetObjectData writes a null URI when no requester exists. A null or empty URI leaves
            // SignatureTimestampConfiguration unset and discards the other timestamp values read
            // above.
            if (!string.IsNullOrEmpty(signatureTimestampTsaUri))
            {
                SignatureTimestampConfiguration = new SignatureTimestampConfiguration
                {
                    HashAlgorithm = signatureTimestampHashAlgorithm,
                    SkipTimestampTokenCertificateVerification = skipTimestampTokenCertificateVerification,
                    SkipNonce = skipNonce
                };

                // GetObjectData stores the chain only when it has at least one certificate, so
                // null here means none. In that case a null list, not an empty one, is passed to
                // the requester.
                if (signatureTimestampTsaCertificateChain != null)
                {
                    trustedTimestampAuthorityCertificates = new List<X509Certificate2>();
                    foreach (byte[] certificateBytes in signatureTimestampTsaCertificateChain)
                    {
                        trustedTimestampAuthorityCertificates.Add(
                            CertificateHelper.ParseCertificate(certificateBytes, null,
                                X509KeyStorageFlags.EphemeralKeySet));
                    }
                }
                
                // The presence of an authentication certificate selects certificate
                // authentication; otherwise basic authentication is used, even when both username
                // and password are null. For example, a requester of neither type writes no
                // certificate, so it is restored as basic authentication with null credentials.
                if (signatureTimestampTsaCertificate != null)
                {
                    SignatureTimestampConfiguration.TimestampRequester =
                        new CertificateAuthenticationTimeStampRequester(
                            new Uri(signatureTimestampTsaUri),
                            null,
                            trustedTimestampAuthorityCertificates,
                            CertificateHelper.ParseCertificate(signatureTimestampTsaCertificate, null,
                                X509KeyStorageFlags.EphemeralKeySet));
                }
                else
                {
                    SignatureTimestampConfiguration.TimestampRequester = new BasicAuthenticationTimeStampRequester(
                        new Uri(signatureTimestampTsaUri),
                        null,
                        trustedTimestampAuthorityCertificates,
                        signatureTimestampTsaUsername,
                        signatureTimestampTsaPassword);
                }
            }
        }

        /// <summary>
        /// Constructor, which initializes all fields with the supplied data.
        /// </summary>
        /// <param name="data">The SignatureSerializationData to use to populate the new instance.</param>
        protected SignatureSerializationData(SignatureSerializationData data)
        {
            // Reference-type values such as the byte arrays and the timestamp configuration are
            // assigned, not copied, so the new instance shares them with data.
            ContentsLength = data.ContentsLength;
            VDictOffset = data.VDictOffset;
            ContentsOffsetInVDict = data.ContentsOffsetInVDict;
            PdfACompliantSignature = data.PdfACompliantSignature;
            SignatureTimestampConfiguration = data.SignatureTimestampConfiguration;
            PreparedDocument = data.PreparedDocument;
            DocumentHash = data.DocumentHash;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the offset to V dictionary.
        /// </summary>
        public int VDictOffset { get; set; }

        /// <summary>
        /// Gets or sets the offset contents of signature in V dictionary.
        /// </summary>
        public int ContentsOffsetInVDict { get; set; }

        /// <summary>
        /// Gets or sets the length of contents signature in V dictionary.
        /// </summary>
        public int ContentsLength { get; set; }

        /// <summary>
        /// Gets or sets the document hash.
        /// </summary>
        public byte[] DocumentHash { get; set; }

        /// <summary>
        /// Gets or sets Whether or not this signatures has to be PDFA compliant.
        /// </summary>
        public bool PdfACompliantSignature { get; set; }

        /// <summary>
        /// Gets or sets the configuration for signature timestamps
        /// to be inserted into signature documents.
        /// </summary>
        public SignatureTimestampConfiguration SignatureTimestampConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the prepared document.
        /// </summary>
        public byte[] PreparedDocument { get; set; }

        #endregion

        #region ISerializable

        /// <summary>
        /// Writes the base fields, then the timestamp settings, then passes the same
        /// SerializationInfo to AddObjectData so the derived class can append its own entries.
        /// Derived keys must not reuse these names, because AddValue rejects duplicate names.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(Attribute_VDictOffset, VDictOffset);
            info.AddValue(Attribute_ContentsOffsetInVDict, ContentsOffsetInVDict);
            info.AddValue(Attribute_ContentsLength, ContentsLength);
            info.AddValue(Attribute_PdfACompliantSignature, PdfACompliantSignature);
            info.AddValue(Attribute_DocumentHash, DocumentHash);

            // With no configuration or no requester, only fixed values are written: SHA-256, a
            // null URI and both skip flags false. The chain, credential and certificate keys are
            // omitted, and the constructor then restores them as null.
            if (SignatureTimestampConfiguration?.TimestampRequester == null)
            {
                info.AddValue(Attribute_SignatureTimestamp_HashAlgorithm, DigestAlgorithms.DIGEST_sha256);
                info.AddValue(Attribute_SignatureTimestamp_ServerUri, null);
                info.AddValue(Attribute_SignatureTimestamp_SkipNonce, false);
                info.AddValue(Attribute_SignatureTimestamp_SkipTimestampTokenCertificateVerification, false);
            }
            else
            {
                info.AddValue(Attribute_SignatureTimestamp_HashAlgorithm, SignatureTimestampConfiguration.HashAlgorithm);
                info.AddValue(Attribute_SignatureTimestamp_SkipNonce, SignatureTimestampConfiguration.SkipNonce);
                info.AddValue(Attribute_SignatureTimestamp_SkipTimestampTokenCertificateVerification, SignatureTimestampConfiguration.SkipTimestampTokenCertificateVerification);
                // The URI is stored as a string and turned back into a Uri by the constructor. A
                // non-empty string there is what makes the constructor rebuild the requester.
                info.AddValue(Attribute_SignatureTimestamp_ServerUri, SignatureTimestampConfiguration.TimestampRequester.ServerUri.ToString());

                // Certificates are saved as their RawData bytes. A null collection and an empty
                // one are both written as a null list: zero certificates → null → the restored
                // requester gets a null trusted list.
                List<byte[]> tsaCertificateChainBytes = null;
                if (SignatureTimestampConfiguration.TimestampRequester.SigningCertificates != null)
                {
                    if (SignatureTimestampConfiguration.TimestampRequester.SigningCertificates.Count > 0)
                    {
                        tsaCertificateChainBytes = new List<byte[]>();
                        foreach (var certificate in SignatureTimestampConfiguration.TimestampRequester.SigningCertificates)
                        {
                            tsaCertificateChainBytes.Add(certificate.RawData);
                        }
                    }
                }

                info.AddValue(Attribute_SignatureTimestamp_ChainCertificates, tsaCertificateChainBytes);
                // Only one credential set is kept. Basic authentication writes username and
                // password with a null certificate; certificate authentication writes the
                // certificate bytes with null credentials.
                var tsaBasicAuthentication = SignatureTimestampConfiguration.TimestampRequester as BasicAuthenticationTimeStampRequester;

                if (tsaBasicAuthentication != null)
                {
                    var basicTimeStampAuthenticationConfig = tsaBasicAuthentication;

                    info.AddValue(Attribute_SignatureTimestamp_Password, basicTimeStampAuthenticationConfig.Password);
                    info.AddValue(Attribute_SignatureTimestamp_Username, basicTimeStampAuthenticationConfig.Username);
                    info.AddValue(Attribute_SignatureTimestamp_AuthenticationCertificate, null);
                }
                else
                {
                    var tsaCertificateAuthentication = SignatureTimestampConfiguration.TimestampRequester as CertificateAuthenticationTimeStampRequester;

                    if (tsaCertificateAuthentication != null)
                    {
                        // Only the authentication certificate's RawData is written, so the
                        // certificate rebuilt from these bytes carries no private key.
                        info.AddValue(Attribute_SignatureTimestamp_AuthenticationCertificate, tsaCertificateAuthentication.AuthenticationCertificate.RawData);
                        info.AddValue(Attribute_SignatureTimestamp_Password, null);
                        info.AddValue(Attribute_SignatureTimestamp_Username, null);
                    }
                }
            }
            AddObjectData(info, context);
        }

        /// <summary>
        /// Called last by GetObjectData so implementations can append their own entries. The base
        /// serialization constructor ignores keys it does not know, so derived entries must be read
        /// back elsewhere.
        /// </summary>
        protected abstract void AddObjectData(SerializationInfo info, StreamingContext context);

        #endregion
    }
}
