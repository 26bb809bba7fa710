/*
 * Serializes and parses an encrypted signature container: an RSA-wrapped session key with its
 * padding name and encryption certificate, plus AES ciphertext with its key, IV and block sizes,
 * cipher mode and padding mode. ToXmlDocument writes these as an EncryptedSignatureDataContainer
 * root holding an RSAEncryptedKey element and a CipherData element, with binary values in Base64.
 * LoadFromXmlDocument reads the same layout back through small static loaders that each fill one
 * property or check one attribute, and wraps any failure in a
 * SignatureDataXmlParseFailedException. Encryption and decryption are handed to
 * SignatureDataContainer; this type only carries their inputs and outputs.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Certificate;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    public partial class EncryptedSignatureDataContainer : ISignatureDataContainer
    {
        /// <summary>
        /// Same text as the root element name that ToXmlDocument writes and LoadFromXmlDocument
        /// requires.
        /// </summary>
        public const string XmlRootNode = "EncryptedSignatureDataContainer";

        private byte[] encryptedSessionKey;

        /// <summary>
        /// Holds the Algorithm attribute of RSAEncryptedKey verbatim; it is trimmed on load but its
        /// value is never checked here.
        /// </summary>
        private string rsaPadding;

        private X509Certificate2 encryptionCertificate;

        /// <summary>
        /// The three sizes are written and read as decimal attributes KeyLength, IVLength and
        /// BlockLength, and nothing here checks them against the fixed aes128-cbc algorithm URI.
        /// </summary>
        private int keySizeInBits;

        private int ivSizeInBits;

        private int cipherSizeInBits;

        private CipherMode cipherMode;

        private PaddingMode paddingMode;

        private byte[] encryptedData;

        /// <summary>
        /// Copies by writing the source to XML and parsing it back, so the copy gets freshly
        /// decoded byte arrays and a certificate parsed from the raw bytes; a null source leaves
        /// the fields as this() set them.
        /// </summary>
        public EncryptedSignatureDataContainer(EncryptedSignatureDataContainer signatureDataContainer) : this()
        {
            if (signatureDataContainer != null)
            {
                this.LoadFromXmlDocument(signatureDataContainer.ToXmlDocument());
            }
        }

        public byte[] EncryptedSessionKey
        {
            get
            {
                return this.encryptedSessionKey;
            }
            internal set
            {
                this.encryptedSessionKey = value;
            }
        }

        public string RsaPadding
        {
            get
            {
                return this.rsaPadding;
            }
            internal set
            {
                this.rsaPadding = value;
            }
        }

        public X509Certificate2 EncryptionCertificate
        {
            get
            {
                return this.encryptionCertificate;
            }
            internal set
            {
                this.encryptionCertificate = value;
            }
        }

        public int KeySizeInBits
        {
            get
            {
                return this.keySizeInBits;
            }
            internal set
            {
                this.keySizeInBits = value;
            }
        }

        public int IvSizeInBits
        {
            get
            {
                return this.ivSizeInBits;
            }
            internal set
            {
                this.ivSizeInBits = value;
            }
        }

        public int CipherSizeInBits
        {
            get
            {
                return this.cipherSizeInBits;
            }
            internal set
            {
                this.cipherSizeInBits = value;
            }
        }

        public CipherMode CipherMode
        {
            get
            {
                return this.cipherMode;
            }
            internal set
            {
                this.cipherMode = value;
            }
        }

        public PaddingMode PaddingMode
        {
            get
            {
                return this.paddingMode;
            }
            internal set
            {
                this.paddingMode = value;
            }
        }

        public byte[] EncryptedData
        {
            get
            {
                return this.encryptedData;
            }
            internal set
            {
                this.encryptedData = value;
            }
        }

        /// <summary>
        /// Hands the work to the container's own Encrypt, so a null argument throws
        /// NullReferenceException.
        /// </summary>
        public static EncryptedSignatureDataContainer Encrypt(SignatureDataContainer signatureDataContainer)
        {
            return signatureDataContainer.Encrypt();
        }

        /// <summary>
        /// EncryptionCertificate, EncryptedSessionKey and EncryptedData must all be set, because
        /// the certificate is dereferenced and the arrays go to Convert.ToBase64String. The
        /// CipherData Algorithm attribute is always the fixed aes128-cbc URI, whatever
        /// KeySizeInBits holds. CipherMode and PaddingMode are written by enum name (for example
        /// "CBC" and "PKCS7"), which the case-insensitive Enum.Parse in the loaders reads back.
        /// </summary>
        public XmlDocument ToXmlDocument()
        {
            XmlDocument xml;
            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
                {
                    writer.WriteStartElement("EncryptedSignatureDataContainer");
                    writer.WriteAttributeString("version", "1.1");

                    writer.WriteStartElement("RSAEncryptedKey");
                    writer.WriteAttributeString("xmlns", "http://www.w3.org/2001/04/xmlenc#");
                    writer.WriteAttributeString("Algorithm", this.RsaPadding);
                    writer.WriteAttributeString("X509Cert", Convert.ToBase64String(this.EncryptionCertificate.GetRawCertData()));
                    writer.WriteString(Convert.ToBase64String(this.EncryptedSessionKey));
                    writer.WriteEndElement();

                    writer.WriteStartElement("CipherData");
                    writer.WriteAttributeString("xmlns", "http://www.w3.org/2001/04/xmlenc#");
                    writer.WriteAttributeString("Algorithm", "http://www.w3.org/2001/04/xmlenc#aes128-cbc");
                    writer.WriteAttributeString("KeyLength", this.KeySizeInBits.ToString());
                    writer.WriteAttributeString("IVLength", this.IvSizeInBits.ToString());
                    writer.WriteAttributeString("BlockLength", this.CipherSizeInBits.ToString());
                    writer.WriteAttributeString("CipherMode", this.CipherMode.ToString());
                    writer.WriteAttributeString("Padding", this.PaddingMode.ToString());
                    writer.WriteString(Convert.ToBase64String(this.EncryptedData));
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                    // Flush pushes buffered output into the stream, and rewinding to position 0
                    // lets the parser read from the start. The document is read inside the using
                    // blocks because disposing XmlTextWriter also closes the MemoryStream.
                    writer.Flush();
                    stream.Position = 0;
                    xml = SafeXmlDocument.FromStream(stream, false);
                }
            }

            return xml;
        }

        public SignatureDataContainer Decrypt(System.Collections.Generic.IEnumerable<ICertificateStore> certificateStores)
        {
            return SignatureDataContainer.Decrypt(this, certificateStores);
        }

        public SignatureDataContainer DecryptSymmetric(byte[] aesSessionKey)
        {
            return SignatureDataContainer.DecryptSymmetric(this, aesSessionKey);
        }

        public SignatureDataContainer Decrypt(X509Certificate2 decryptionCertificate)
        {
            return SignatureDataContainer.Decrypt(this, decryptionCertificate);
        }

        /// <summary>
        /// The string is parsed into a document first, so malformed XML fails in
        /// SafeXmlDocument.FromString before the wrapping try in LoadFromXmlDocument runs.
        /// </summary>
        public void LoadFromXmlString(string encryptedSignatureDataContainerXmlString)
        {
            XmlDocument xml = SafeXmlDocument.FromString(encryptedSignatureDataContainerXmlString, false);
            this.LoadFromXmlDocument(xml);
        }

        /// <summary>
        /// A null document throws NullReferenceException before the try and is not wrapped. Loading
        /// is not atomic: the session key fields are set before CipherData is read, so a failure
        /// there leaves this instance with new key values and old cipher values.
        /// </summary>
        public void LoadFromXmlDocument(XmlDocument encryptedSignatureDataContainerXml)
        {
            XmlElement root = encryptedSignatureDataContainerXml.DocumentElement;

            try
            {
                // The root is matched by its qualified Name, while the child elements are found by
                // local-name() and so match whatever namespace they carry.
                if (root == null || !root.Name.Equals("EncryptedSignatureDataContainer"))
                {
                    throw new ArgumentException("Missing root node <EncryptedSignatureDataContainer>");
                }

                LoadEncryptedSessionKey(this, root);

                LoadEncryptedData(this, root);
            }
            catch (Exception ex)
            {
                // Every failure is wrapped, including the ArgumentExceptions thrown by the
                // loaders, and the offending document is kept for diagnosis.
                throw new SignatureDataXmlParseFailedException("Failed to parse XML.", encryptedSignatureDataContainerXml, ex);
            }
        }

        /// <summary>
        /// A fresh instance is returned only if loading succeeds; otherwise the wrapped exception
        /// propagates.
        /// </summary>
        public static EncryptedSignatureDataContainer FromXmlString(string encryptedSignatureDataContainerXmlString)
        {
            var encryptedSignatureDataContainer = new EncryptedSignatureDataContainer();
            encryptedSignatureDataContainer.LoadFromXmlString(encryptedSignatureDataContainerXmlString);
            return encryptedSignatureDataContainer;
        }

        public static EncryptedSignatureDataContainer FromXmlDocument(XmlDocument encryptedSignatureDataContainerXml)
        {
            var encryptedSignatureDataContainer = new EncryptedSignatureDataContainer();
            encryptedSignatureDataContainer.LoadFromXmlDocument(encryptedSignatureDataContainerXml);
            return encryptedSignatureDataContainer;
        }

        /// <summary>
        /// The first RSAEncryptedKey child supplies the key bytes from its trimmed text, then the
        /// padding name, then the certificate. Invalid Base64 raises FormatException, which the
        /// caller wraps.
        /// </summary>
        private static void LoadEncryptedSessionKey(EncryptedSignatureDataContainer encryptedSignatureDataContainer, XmlElement root)
        {
            var encryptedSessionKeyXml = root.SelectSingleNode("*[local-name()='RSAEncryptedKey']");
            if (encryptedSessionKeyXml == null)
            {
                throw new ArgumentException("Missing element </RSAEncryptedKey>");
            }

            encryptedSignatureDataContainer.EncryptedSessionKey = Convert.FromBase64String(encryptedSessionKeyXml.InnerText.Trim());

            LoadRsaPadding(encryptedSignatureDataContainer, encryptedSessionKeyXml);
            LoadEncryptionCertificate(encryptedSignatureDataContainer, encryptedSessionKeyXml);
        }

        private static void LoadEncryptionCertificate(EncryptedSignatureDataContainer encryptedSignatureDataContainer, XmlNode encryptedSessionKeyXml)
        {
            var encryptionCertificateAttribute = encryptedSessionKeyXml.Attributes["X509Cert"];
            if (encryptionCertificateAttribute == null)
            {
                throw new ArgumentException("Missing attribute 'X509Cert' on element </RSAEncryptedKey>");
            }

            var encryptionCertificateRawData = Convert.FromBase64String(encryptionCertificateAttribute.Value.Trim());
            // The attribute carries the raw DER bytes that ToXmlDocument takes from
            // GetRawCertData, so only the public certificate travels in the XML.
            encryptedSignatureDataContainer.EncryptionCertificate = CertificateHelper.ParseCertificate(encryptionCertificateRawData, (string)null, X509KeyStorageFlags.DefaultKeySet);
        }

        private static void LoadRsaPadding(EncryptedSignatureDataContainer encryptedSignatureDataContainer, XmlNode encryptedSessionKeyXml)
        {
            var paddingAttribute = encryptedSessionKeyXml.Attributes["Algorithm"];
            if (paddingAttribute == null)
            {
                throw new ArgumentException("Missing attribute 'Algorithm' on element </RSAEncryptedKey>");
            }

            encryptedSignatureDataContainer.RsaPadding = paddingAttribute.Value.Trim();
        }

        /// <summary>
        /// The ciphertext is decoded before the attributes are validated, so an unsupported
        /// Algorithm still leaves EncryptedData replaced.
        /// </summary>
        private static void LoadEncryptedData(EncryptedSignatureDataContainer encryptedSignatureDataContainer, XmlNode root)
        {
            var cipherDataXml = root.SelectSingleNode("*[local-name()='CipherData']");

            if (cipherDataXml == null)
            {
                throw new ArgumentException("Missing element </CipherData>");
            }

            encryptedSignatureDataContainer.EncryptedData = Convert.FromBase64String(cipherDataXml.InnerText.Trim());

            LoadAlgorithmKryptoType(encryptedSignatureDataContainer, cipherDataXml);
            LoadKeyLength(encryptedSignatureDataContainer, cipherDataXml);
            LoadIvLength(encryptedSignatureDataContainer, cipherDataXml);
            LoadCipherLength(encryptedSignatureDataContainer, cipherDataXml);
            LoadCipherMode(encryptedSignatureDataContainer, cipherDataXml);
            LoadPaddingMode(encryptedSignatureDataContainer, cipherDataXml);
        }

        /// <summary>
        /// Validates only and stores nothing: the trimmed value must equal the aes128-cbc URI
        /// exactly, so any other algorithm URI is rejected.
        /// </summary>
        private static void LoadAlgorithmKryptoType(EncryptedSignatureDataContainer encryptedSignatureDataContainer, XmlNode cipherDataXml)
        {
            var algorithmKryptoTypeAttribute = cipherDataXml.Attributes["Algorithm"];
            if (algorithmKryptoTypeAttribute == null)
            {
                throw new ArgumentException("Missing attribute 'Algorithm' on element </CipherData>");
            }
            if (!algorithmKryptoTypeAttribute.Value.Trim().Equals("http://www.w3.org/2001/04/xmlenc#aes128-cbc"))
            {
                throw new ArgumentException("Unsupported or invalid element 'Algorithm' on element </CipherData>");
            }
        }

        private static void LoadPaddingMode(EncryptedSignatureDataContainer encryptedSignatureDataContainer, XmlNode cipherDataXml)
        {
            var paddingModeAttribute = cipherDataXml.Attributes["Padding"];
            if (paddingModeAttribute == null)
            {
                throw new ArgumentException("Missing attribute 'Padding' on element </CipherData>");
            }

            // Enum.Parse ignores case and also accepts numeric text, so "pkcs7" and "2" both give
            // PaddingMode.PKCS7; unknown names throw ArgumentException.
            encryptedSignatureDataContainer.PaddingMode = (PaddingMode)Enum.Parse(typeof(PaddingMode), paddingModeAttribute.Value.Trim(), true);
        }

        private static void LoadCipherMode(EncryptedSignatureDataContainer encryptedSignatureDataContainer, XmlNode cipherDataXml)
        {
            var cipherModeAttribute = cipherDataXml.Attributes["CipherMode"];
            if (cipherModeAttribute == null)
            {
                throw new ArgumentException("Missing attribute 'Padding' on element </CipherData>");
            }

            // Parsed the same way as the padding mode: "cbc" or "1" both give CipherMode.CBC.
            encryptedSignatureDataContainer.CipherMode = (CipherMode)Enum.Parse(typeof(CipherMode), cipherModeAttribute.Value.Trim(), true);
        }

        private static void LoadCipherLength(EncryptedSignatureDataContainer encryptedSignatureDataContainer, XmlNode cipherDataXml)
        {
            var cipherSizeInBits = cipherDataXml.Attributes["BlockLength"];
            if (cipherSizeInBits == null)
            {
                throw new ArgumentException("Missing attribute 'BlockLength' on element </CipherData>");
            }

            // Convert.ToInt32 requires decimal text, for example "128" gives 128; non-numeric text
            // throws FormatException and values beyond the int range throw OverflowException.
            encryptedSignatureDataContainer.CipherSizeInBits = Convert.ToInt32(cipherSizeInBits.Value.Trim());
        }

        private static void LoadIvLength(EncryptedSignatureDataContainer encryptedSignatureDataContainer, XmlNode cipherDataXml)
        {
            var ivSizeInBits = cipherDataXml.Attributes["IVLength"];
            if (ivSizeInBits == null)
            {
                throw new ArgumentException("Missing attribute 'IVLength' on element </CipherData>");
            }

            encryptedSignatureDataContainer.IvSizeInBits = Convert.ToInt32(ivSizeInBits.Value.Trim());
        }

        private static void LoadKeyLength(EncryptedSignatureDataContainer encryptedSignatureDataContainer, XmlNode cipherDataXml)
        {
            var keySizeInBits = cipherDataXml.Attributes["KeyLength"];
            if (keySizeInBits == null)
            {
                throw new ArgumentException("Missing attribute 'KeyLength' on element </CipherData>");
            }

            encryptedSignatureDataContainer.KeySizeInBits = Convert.ToInt32(keySizeInBits.Value.Trim());
        }
    }
}
