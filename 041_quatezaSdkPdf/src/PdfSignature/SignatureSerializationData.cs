/*
 * Carries the byte offsets and length of a signature's contents inside a prepared PDF, the
 * document hash, a PDF/A flag and an optional timestamp setup across a serialization boundary.
 * GetObjectData writes each scalar under its property name. It flattens the timestamp requester
 * into strings, flags and raw certificate bytes. The serialization constructor reads those same
 * keys back and rebuilds a requester from them. Derived types append their own entries through
 * AddObjectData, which runs after the base entries, and the copy constructor hands over references
 * rather than copies for the arrays and the timestamp configuration.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Certificate;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Signing.Common.Timestamping;

namespace quateza.Sdk.Pdf.PdfSignature
{
    /// <summary>
    /// Base for data that derived types extend: they supply AddObjectData and their own
    /// serialization constructor chaining to the protected one here.
    /// </summary>
    public abstract class SignatureSerializationData : ISerializable
    {
        /// <summary>
        /// Raw offsets and length as set by callers; no setter checks their range or sign.
        /// </summary>
        private int m_VDictOffset;
        private int m_ContentsOffsetInVDict;
        private int m_ContentsLength;
        private byte[] m_DocumentHash;
        private bool m_PdfACompliantSignature;
        private SignatureTimestampConfiguration m_SignatureTimestampConfiguration;
        private byte[] m_PreparedDocument;

        protected SignatureSerializationData()
        {
        }

        /// <summary>
        /// Walks every entry instead of calling GetValue per key, so a missing key leaves its
        /// default and unknown names, such as those a derived AddObjectData writes, fall through
        /// the switch. A value stored under a known key with a different type makes its cast throw
        /// InvalidCastException.
        /// </summary>
        protected SignatureSerializationData(SerializationInfo info, StreamingContext context)
        {
            // Used when the stream holds no digest entry; GetObjectData also writes Sha256
            // whenever no timestamp requester exists.
            var digestAlgorithm = Digest.DigestAlgorithms.Sha256;
            string timestampServerUri = null;
            string timestampUsername = null;
            string timestampPassword = null;
            byte[] timestampAuthenticationCertificateRawData = null;
            List<byte[]> timestampSigningCertificatesRawData = null;
            bool skipTimestampTokenCertificateVerification = false;
            bool skipTimestampNonce = false;
            // Stays 0 when absent, which is the case whenever GetObjectData took its no-requester
            // branch, since that branch never writes this key.
            int timestampPlaceholderIncreaseInBytes = 0;

            foreach (var entry in info)
            {
                switch (entry.Name)
                {
                    case nameof(VDictOffset):
                        VDictOffset = (int)entry.Value;
                        break;
                    case nameof(ContentsOffsetInVDict):
                        ContentsOffsetInVDict = (int)entry.Value;
                        break;
                    case nameof(ContentsLength):
                        ContentsLength = (int)entry.Value;
                        break;
                    case nameof(PdfACompliantSignature):
                        PdfACompliantSignature = (bool)entry.Value;
                        break;
                    case nameof(DocumentHash):
                        DocumentHash = (byte[])entry.Value;
                        break;
                    case nameof(Digest.DigestAlgorithms):
                        digestAlgorithm = (Digest.DigestAlgorithms)entry.Value;
                        break;
                    // Keys are built by concatenating two nameof results, e.g.
                    // "TimestampRequester" + "ServerUri" gives "TimestampRequesterServerUri"; they
                    // must match the strings GetObjectData builds character for character.
                    case nameof(TimestampRequester) + nameof(TimestampRequester.ServerUri):
                        timestampServerUri = (string)entry.Value;
                        break;
                    case nameof(TimestampRequester) + nameof(BasicAuthenticationTimeStampRequester.Username):
                        timestampUsername = (string)entry.Value;
                        break;
                    case nameof(TimestampRequester) + nameof(BasicAuthenticationTimeStampRequester.Password):
                        timestampPassword = (string)entry.Value;
                        break;
                    case nameof(TimestampRequester) + nameof(CertificateAuthenticationTimeStampRequester.AuthenticationCertificate):
                        timestampAuthenticationCertificateRawData = (byte[])entry.Value;
                        break;
                    case nameof(TimestampRequester) + nameof(TimestampRequester.SigningCertificates):
                        timestampSigningCertificatesRawData = (List<byte[]>)entry.Value;
                        break;
                    case nameof(SignatureTimestampConfiguration.SkipTimestampTokenCertificateVerification):
                        skipTimestampTokenCertificateVerification = (bool)entry.Value;
                        break;
                    case nameof(SignatureTimestampConfiguration.SkipNonce):
                        skipTimestampNonce = (bool)entry.Value;
                        break;
                    case nameof(SignatureTimestampConfiguration.TimestampPlaceholderIncreaseInBytes):
                        timestampPlaceholderIncreaseInBytes = (int)entry.Value;
                        break;
                }
            }

            // A configuration is rebuilt only when a non-empty server URI was read. The
            // no-requester branch of GetObjectData writes null here, so a configuration that had
            // no requester comes back as a null SignatureTimestampConfiguration.
            if (!string.IsNullOrEmpty(timestampServerUri))
            {
                SignatureTimestampConfiguration = new SignatureTimestampConfiguration
                {
                    HashAlgorithm = digestAlgorithm,
                    SkipTimestampTokenCertificateVerification = skipTimestampTokenCertificateVerification,
                    SkipNonce = skipTimestampNonce,
                    TimestampPlaceholderIncreaseInBytes = timestampPlaceholderIncreaseInBytes,
                };

                // Remains null when the entry was null, which GetObjectData writes for both a null
                // and an empty certificate list, so an empty list round-trips as null.
                List<X509Certificate2> signingCertificates = null;
                if (timestampSigningCertificatesRawData != null)
                {
                    signingCertificates = new List<X509Certificate2>();
                    foreach (var signingCertificateRawData in timestampSigningCertificatesRawData)
                    {
                        signingCertificates.Add(CertificateHelper.ParseCertificate(signingCertificateRawData));
                    }
                }

                // The presence of raw authentication-certificate bytes selects certificate
                // authentication; otherwise basic authentication is used with whatever username
                // and password were read, possibly null.
                if (timestampAuthenticationCertificateRawData != null)
                {
                    SignatureTimestampConfiguration.TimestampRequester = new CertificateAuthenticationTimeStampRequester(
                        new System.Uri(timestampServerUri),
                        null /* proxy */,
                        signingCertificates,
                        CertificateHelper.ParseCertificate(timestampAuthenticationCertificateRawData));
                }
                else
                {
                    // A requester of any other type serialized neither credentials nor a
                    // certificate, so it is rebuilt here as basic authentication with null
                    // username and password.
                    SignatureTimestampConfiguration.TimestampRequester = new BasicAuthenticationTimeStampRequester(
                        new System.Uri(timestampServerUri),
                        null /* proxy */,
                        signingCertificates,
                        timestampUsername,
                        timestampPassword,
                        false /* preemptiveAuthentication */);
                }
            }
        }

        /// <summary>
        /// Assigns each property from the source, so the hash, prepared document and timestamp
        /// configuration objects are shared with the source, not duplicated.
        /// </summary>
        protected SignatureSerializationData(SignatureSerializationData data)
        {
            ContentsLength = data.ContentsLength;
            VDictOffset = data.VDictOffset;
            ContentsOffsetInVDict = data.ContentsOffsetInVDict;
            PdfACompliantSignature = data.PdfACompliantSignature;
            SignatureTimestampConfiguration = data.SignatureTimestampConfiguration;
            PreparedDocument = data.PreparedDocument;
            DocumentHash = data.DocumentHash;
        }

        public int VDictOffset
        {
            get { return m_VDictOffset; }
            set { m_VDictOffset = value; }
        }

        public int ContentsOffsetInVDict
        {
            get { return m_ContentsOffsetInVDict; }
            set { m_ContentsOffsetInVDict = value; }
        }

        public int ContentsLength
        {
            get { return m_ContentsLength; }
            set { m_ContentsLength = value; }
        }

        public byte[] DocumentHash
        {
            get { return m_DocumentHash; }
            set { m_DocumentHash = value; }
        }

        public bool PdfACompliantSignature
        {
            get { return m_PdfACompliantSignature; }
            set { m_PdfACompliantSignature = value; }
        }

        public SignatureTimestampConfiguration SignatureTimestampConfiguration
        {
            get { return m_SignatureTimestampConfiguration; }
            set { m_SignatureTimestampConfiguration = value; }
        }

        public byte[] PreparedDocument
        {
            get { return m_PreparedDocument; }
            set { m_PreparedDocument = value; }
        }

        /// <summary>
        /// Writes the base entries first, then the timestamp entries under keys the serialization
        /// constructor recognizes, then calls AddObjectData.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(VDictOffset), VDictOffset);
            info.AddValue(nameof(ContentsOffsetInVDict), ContentsOffsetInVDict);
            info.AddValue(nameof(ContentsLength), ContentsLength);
            info.AddValue(nameof(PdfACompliantSignature), PdfACompliantSignature);
            info.AddValue(nameof(DocumentHash), DocumentHash);

            // The null-conditional sends both a null configuration and a configuration without a
            // requester to the else branch.
            if (SignatureTimestampConfiguration?.TimestampRequester != null)
            {
                info.AddValue(nameof(Digest.DigestAlgorithms), SignatureTimestampConfiguration.HashAlgorithm);
                info.AddValue(nameof(SignatureTimestampConfiguration.SkipNonce), SignatureTimestampConfiguration.SkipNonce);
                info.AddValue(nameof(SignatureTimestampConfiguration.SkipTimestampTokenCertificateVerification), SignatureTimestampConfiguration.SkipTimestampTokenCertificateVerification);
                info.AddValue(nameof(SignatureTimestampConfiguration.TimestampPlaceholderIncreaseInBytes), SignatureTimestampConfiguration.TimestampPlaceholderIncreaseInBytes);
                // Stored as the Uri's string form; the reader turns it back into a Uri with new
                // System.Uri.
                info.AddValue(nameof(TimestampRequester) + nameof(TimestampRequester.ServerUri), SignatureTimestampConfiguration.TimestampRequester.ServerUri.ToString());

                List<byte[]> signingCertificatesRawData = null;
                // A null or empty certificate collection is written as a null entry, not as an
                // empty list.
                if (SignatureTimestampConfiguration.TimestampRequester.SigningCertificates != null &&
                    SignatureTimestampConfiguration.TimestampRequester.SigningCertificates.Count > 0)
                {
                    signingCertificatesRawData = new List<byte[]>();

                    foreach (var signingCertificate in SignatureTimestampConfiguration.TimestampRequester.SigningCertificates)
                    {
                        signingCertificatesRawData.Add(signingCertificate.RawData);
                    }
                }
                info.AddValue(nameof(TimestampRequester) + nameof(TimestampRequester.SigningCertificates), signingCertificatesRawData);

                // Writes the unused credential kind as an explicit null, so the reader's choice
                // between the two requester types rests only on whether certificate bytes are
                // present.
                if (SignatureTimestampConfiguration.TimestampRequester is BasicAuthenticationTimeStampRequester timestampRequester)
                {
                    info.AddValue(nameof(TimestampRequester) + nameof(BasicAuthenticationTimeStampRequester.Password), timestampRequester.Password);
                    info.AddValue(nameof(TimestampRequester) + nameof(BasicAuthenticationTimeStampRequester.Username), timestampRequester.Username);
                    info.AddValue(nameof(TimestampRequester) + nameof(CertificateAuthenticationTimeStampRequester.AuthenticationCertificate), null);
                }
                else if (SignatureTimestampConfiguration.TimestampRequester is CertificateAuthenticationTimeStampRequester certificateTimestampRequester)
                {
                    info.AddValue(nameof(TimestampRequester) + nameof(CertificateAuthenticationTimeStampRequester.AuthenticationCertificate), certificateTimestampRequester.AuthenticationCertificate.RawData);
                    info.AddValue(nameof(TimestampRequester) + nameof(BasicAuthenticationTimeStampRequester.Password), null);
                    info.AddValue(nameof(TimestampRequester) + nameof(BasicAuthenticationTimeStampRequester.Username), null);
                }
            }
            else
            {
                // These defaults, above all the null server URI, make the reader skip building a
                // timestamp configuration.
                info.AddValue(nameof(Digest.DigestAlgorithms), Digest.DigestAlgorithms.Sha256);
                info.AddValue(nameof(TimestampRequester) + nameof(TimestampRequester.ServerUri), null);
                info.AddValue(nameof(SignatureTimestampConfiguration.SkipNonce), false);
                info.AddValue(nameof(SignatureTimestampConfiguration.SkipTimestampTokenCertificateVerification), false);
            }

            // Runs last, after every base key is added; SerializationInfo.AddValue throws
            // SerializationException on a repeated name, so derived entries must not reuse any
            // base key.
            AddObjectData(info, context);
        }

        /// <summary>
        /// Hook for derived types to add their own entries to the same SerializationInfo.
        /// </summary>
        protected abstract void AddObjectData(SerializationInfo info, StreamingContext context);
    }
}
