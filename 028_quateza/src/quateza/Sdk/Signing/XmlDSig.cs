/*
 * Creates and checks enveloped XML digital signatures using RSA keys and X.509 certificates. Sign
 * builds a SignedXml over the whole document or a given reference URI, embeds the signing
 * certificate, computes the signature and inserts the Signature element under the root.
 * Verification runs in two phases that share one DocumentVerificationResult. VerifyPrepare finds
 * every ds:Signature element, and then the caller (or VerifyWithSignatureContainedCertificates)
 * fills in each entry's Certificate. VerifyFinish then checks each signature on that same
 * XmlDocument instance and writes Valid back into the entries. Helpers load documents from strings
 * or bytes and strip existing signatures.
 */
using System;

namespace quateza.Sdk.Signing
{
    using JetBrains.Annotations;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Cryptography.Xml;
    using System.Xml;
    using quateza.Sdk.Utilities.Certificates;

    [PublicAPI]
    public static class XmlDSig
    {
        /// <summary>
        /// One enum selects both the reference digest and the RSA signature hash, and Sign maps
        /// each value to the matching URI constant below. The two choices are independent, so
        /// mixing, for example, SHA-256 digests with an RSA-SHA1 signature is accepted.
        /// </summary>
        public enum Digests
        {
            Sha1,
            Sha256,
            Sha512
        }

        /// <summary>
        /// These algorithm URIs are written into SignedInfo and the references. The SHA1 and digest
        /// URIs come from SignedXml, while the RSA-SHA256 and RSA-SHA512 signature URIs are given
        /// as literals.
        /// </summary>
        public const string DigestSha1 = SignedXml.XmlDsigSHA1Url;
        public const string SignSha1 = SignedXml.XmlDsigRSASHA1Url;

        public const string DigestSha256 = SignedXml.XmlDsigSHA256Url;
        public const string SignSha256 = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";

        public const string DigestSha512 = SignedXml.XmlDsigSHA512Url;
        public const string SignSha512 = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha512";

        #region ------------------------------------ Sign

        /// <summary>
        /// Takes the signing key from the certificate itself. GetRSAPrivateKey returns null when
        /// the certificate holds no RSA private key, and that null is passed on as the signing key.
        /// </summary>
        public static void Sign([NotNull] XmlDocument xmlDocument,
                                [NotNull] X509Certificate2 signingCert,
                                Digests digestAlgorithm,
                                Digests signAlgorithm,
                                bool placeSigAtStart = false,
                                [CanBeNull] string optionalReferenceUri = null,
                                [CanBeNull] string canonicalizationMethodAlgorithm = null)
        {
            Sign(xmlDocument,
                 signingCert,
                 signingCert.GetRSAPrivateKey(),
                 digestAlgorithm,
                 signAlgorithm,
                 placeSigAtStart,
                 optionalReferenceUri,
                 canonicalizationMethodAlgorithm);
        }

        /// <summary>
        /// Signs with an explicit key, so the key need not come from the certificate, while the
        /// certificate is still embedded in KeyInfo.
        /// </summary>
        public static void Sign([NotNull] XmlDocument xmlDocument,
                                [NotNull] X509Certificate2 signingCert,
                                [NotNull] AsymmetricAlgorithm signingKey,
                                Digests digestAlgorithm,
                                Digests signAlgorithm,
                                bool placeSigAtStart = false,
                                [CanBeNull] string optionalReferenceUri = null,
                                [CanBeNull] string canonicalizationMethodAlgorithm = null)
        {
            // A root element is required because the signature is inserted as one of its children.
            if (xmlDocument.DocumentElement == null)
            {
                throw new ApplicationException("Unable to sign XML document! The document element must not be null!");
            }

            // Any ds:Signature element anywhere in the document, as found by VerifyPrepare, blocks
            // signing. Call RemoveSignature first to sign the document again.
            if (VerifyPrepare(xmlDocument).Signatures.Length > 0)
            {
                throw new ApplicationException("Unable to sign XML document! Document already signed!");
            }

            var signedXml = new SignedXml(xmlDocument) { SigningKey = signingKey };

            // Without an explicit value, SignedXml keeps its default canonicalization method.
            // Whichever method ends up in SignedInfo is also reused as a reference transform
            // below.
            if (!string.IsNullOrEmpty(canonicalizationMethodAlgorithm))
            {
                signedXml.SignedInfo.CanonicalizationMethod = canonicalizationMethodAlgorithm;
            }

            // Only the end certificate and its subject name are embedded, not the chain.
            // ReadCertificateFromSignatureNode picks this certificate up later when verifying from
            // embedded certificates.
            var keyInfoData = new KeyInfoX509Data(signingCert, X509IncludeOption.EndCertOnly);
            keyInfoData.AddSubjectName(signingCert.SubjectName.Name);
            signedXml.KeyInfo.AddClause(keyInfoData);

            // Values outside the three enum members raise ApplicationException before anything is
            // computed or inserted.
            switch (signAlgorithm)
            {
                case Digests.Sha1:
                    signedXml.SignedInfo.SignatureMethod = SignSha1;
                    break;

                case Digests.Sha256:
                    signedXml.SignedInfo.SignatureMethod = SignSha256;
                    break;
                case Digests.Sha512:
                    signedXml.SignedInfo.SignatureMethod = SignSha512;
                    break;

                default:
                    throw new ApplicationException($"Unknown signature algorithm '{signAlgorithm}'");
            }

            // A null URI becomes the empty string, which in XML-DSig refers to the whole document
            // containing the signature.
            var reference = new Reference {
                Uri = optionalReferenceUri ?? string.Empty
            };

            // The enveloped-signature transform leaves the Signature element out of the digest. It
            // is needed because the signature ends up inside the root it signs; without it,
            // verification would hash the signature into its own input.
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            // Canonicalization runs after the enveloped transform and uses the same method object
            // that was chosen for SignedInfo.
            reference.AddTransform(signedXml.SignedInfo.CanonicalizationMethodObject);

            switch (digestAlgorithm)
            {
                case Digests.Sha1:
                    reference.DigestMethod = DigestSha1;
                    break;

                case Digests.Sha256:
                    reference.DigestMethod = DigestSha256;
                    break;

                case Digests.Sha512:
                    reference.DigestMethod = DigestSha512;
                    break;

                default:
                    throw new ApplicationException($"Unknown digest method '{digestAlgorithm}'");
            }

            signedXml.AddReference(reference);

            // Digests the reference and signs SignedInfo with SigningKey. The document is not
            // changed until the element is inserted below.
            signedXml.ComputeSignature();

            // GetXml returns the finished Signature element. ImportNode copies it into
            // xmlDocument's ownership so it can be attached to the root.
            var signatureNode = signedXml.GetXml();

            // Prepending makes the signature the first child of the root, and appending makes it
            // the last. The digest was computed before insertion, and the enveloped transform
            // removes the element again at verification, so either position verifies.
            if (placeSigAtStart)
            {
                xmlDocument.DocumentElement.PrependChild(xmlDocument.ImportNode(signatureNode, true));
            }
            else
            {
                xmlDocument.DocumentElement.AppendChild(xmlDocument.ImportNode(signatureNode, true));
            }
        }

        #endregion

        #region ------------------------------------ Verify

        /// <summary>
        /// Holds the outcome of VerifyPrepare and VerifyFinish for one document. Xml is the
        /// instance that was searched, and Signatures holds one entry per ds:Signature element in
        /// document order.
        /// </summary>
        public class DocumentVerificationResult
        {
            public SignatureVerificationResult[] Signatures;
            public XmlDocument Xml;

            /// <summary>
            /// True when no entry is invalid, so a document with null or zero signatures reports
            /// Valid; check Signed alongside it. Before VerifyFinish runs, every entry's Valid is
            /// still false, so this returns false for any signed document.
            /// </summary>
            public bool Valid
            {
                get
                {
                    if (Signatures == null) return true;
                    foreach (var sigVerRes in Signatures)
                    {
                        if (!sigVerRes.Valid)
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }

            /// <summary>
            /// True only when Signatures is non-null and non-empty.
            /// </summary>
            public bool Signed
            {
                get
                {
                    return Signatures != null && Signatures.Length > 0;
                }
            }
        }

        /// <summary>
        /// Per-signature state. VerifyPrepare sets SignatureNode, the caller must set Certificate
        /// before VerifyFinish, and VerifyFinish writes Valid.
        /// </summary>
        public class SignatureVerificationResult
        {
            public X509Certificate2 Certificate;

            public XmlElement SignatureNode;

            public bool Valid;

            /// <summary>
            /// Returns the document that owns SignatureNode. VerifyFinish compares it by reference
            /// with the document being verified.
            /// </summary>
            public XmlDocument Xml
            {
                get
                {
                    if (SignatureNode == null)
                    {
                        throw new ApplicationException("Unable to retrieve Xml document containing the signature, because the signature node hasn't been set!");
                    }
                    if (SignatureNode.OwnerDocument == null)
                    {
                        throw new ApplicationException("Unable to retrieve Xml document containing the signature, because the signature node doesn't have an owner document!");
                    }

                    return SignatureNode.OwnerDocument;
                }
            }

            /// <summary>
            /// Reads the first ds:X509Certificate at any depth below this signature node. It
            /// decodes the base64 text and passes the bytes to CertificateHelper.ParseCertificate
            /// with an ephemeral key set. A signature without that element raises
            /// ApplicationException, with the signature's XML in the message, and malformed base64
            /// raises FormatException from Convert.
            /// </summary>
            public X509Certificate2 ReadCertificateFromSignatureNode()
            {
                // retrieve certificate bytes directly from xml signature
                var namespaceManager = new XmlNamespaceManager(Xml.NameTable);
                namespaceManager.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);

                var certificateNode = SignatureNode.SelectSingleNode(".//ds:X509Certificate", namespaceManager);
                if (certificateNode == null)
                {
                    throw new ApplicationException("Certificate not included in signature!" + Environment.NewLine + SignatureNode.OuterXml);
                }

                var certBytes = Convert.FromBase64String(certificateNode.InnerText);
                return CertificateHelper.ParseCertificate(certBytes, null, X509KeyStorageFlags.EphemeralKeySet);
            }

            /// <summary>
            /// Returns the Algorithm URI of SignedInfo/SignatureMethod, or null when that path is
            /// absent. Compare the result against the Sign* constants.
            /// </summary>
            public string SignatureMethod
            {
                get
                {
                    var namespaceManager = new XmlNamespaceManager(Xml.NameTable);
                    namespaceManager.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);

                    return SignatureNode.SelectSingleNode("ds:SignedInfo/ds:SignatureMethod/@Algorithm", namespaceManager)?.Value;
                }
            }

            /// <summary>
            /// Returns one entry per Reference's DigestMethod Algorithm, in document order, and an
            /// empty array when there are none.
            /// </summary>
            public string[] DigestMethods
            {
                get
                {
                    var namespaceManager = new XmlNamespaceManager(Xml.NameTable);
                    namespaceManager.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);

                    var result = new System.Collections.Generic.List<string>();

                    var digestMethodNodes = SignatureNode.SelectNodes("ds:SignedInfo/ds:Reference/ds:DigestMethod/@Algorithm", namespaceManager);
                    if (digestMethodNodes != null)
                    {
                        foreach (XmlAttribute attr in digestMethodNodes)
                        {
                            result.Add(attr.Value);
                        }
                    }

                    return result.ToArray();
                }
            }

            /// <summary>
            /// Collects the URI attribute of each Reference. References without a URI attribute
            /// contribute nothing, so this array can be shorter than DigestMethods and their
            /// indexes need not line up.
            /// </summary>
            public string[] ReferenceUris
            {
                get
                {
                    var namespaceManager = new XmlNamespaceManager(Xml.NameTable);
                    namespaceManager.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);

                    var result = new System.Collections.Generic.List<string>();

                    var digestMethodNodes = SignatureNode.SelectNodes("ds:SignedInfo/ds:Reference/@URI", namespaceManager);
                    if (digestMethodNodes != null)
                    {
                        foreach (XmlAttribute attr in digestMethodNodes)
                        {
                            result.Add(attr.Value);
                        }
                    }

                    return result.ToArray();
                }
            }
        }

        /// <summary>
        /// Parses the bytes with LoadXmlFromBytes and verifies the resulting document.
        /// </summary>
        [PublicAPI]
        public static DocumentVerificationResult VerifyWithSignatureContainedCertificates(
            [NotNull] byte[] xmlDocumentBytes)
        {
            return VerifyWithSignatureContainedCertificates(
                LoadXmlFromBytes(xmlDocumentBytes)
            );
        }

        /// <summary>
        /// Runs both verification phases, using each signature's own embedded certificate. It shows
        /// only that the document matches the key in that certificate; the certificate's chain is
        /// not validated here.
        /// </summary>
        [PublicAPI]
        public static DocumentVerificationResult VerifyWithSignatureContainedCertificates(
            [NotNull] XmlDocument xmlDocument)
        {
            var result = VerifyPrepare(xmlDocument);

            foreach (var result1 in result.Signatures)
            {
                try
                {
                    // Any failure to read a certificate, including a signature with no embedded
                    // certificate, aborts the whole call instead of marking that signature
                    // invalid.
                    result1.Certificate = result1.ReadCertificateFromSignatureNode();
                }
                catch (Exception e)
                {
                    throw new ApplicationException("Unable to parse certificate from signature!", e);
                }

            }

            // A document with no signatures reaches VerifyFinish with an empty array and comes
            // back with Signed set to false.
            return VerifyFinish(xmlDocument, result);
        }

        #region ------------------------------------ Xml Helpers

        [PublicAPI]
        [NotNull]
        public static XmlDocument LoadXmlFromString([NotNull] string xmlDocumentString)
        {
            // Null is rejected with ArgumentException, not ArgumentNullException, before parsing
            // is handed to SafeXmlDocument.
            if (xmlDocumentString == null)
            {
                throw new ArgumentException("Unable to load xml document from null string!");
            }

            return Utilities.Xml.SafeXmlDocument.FromString(xmlDocumentString, true);
        }

        [PublicAPI]
        [NotNull]
        public static XmlDocument LoadXmlFromBytes([NotNull] byte[] xmlDocumentBytes)
        {
            // Null is rejected with ArgumentException before the bytes are parsed.
            if (xmlDocumentBytes == null)
            {
                throw new ArgumentException("Unable to load xml document from null byte array!");
            }

            return Utilities.Xml.SafeXmlDocument.FromBytes(xmlDocumentBytes, true);
        }

        #endregion

        #region ------------------------------------ Verify Public

        [PublicAPI]
        public static DocumentVerificationResult VerifyPrepare([NotNull] byte[] xmlDocumentBytes)
        {
            return VerifyPrepare(LoadXmlFromBytes(xmlDocumentBytes));
        }

        /// <summary>
        /// First verification phase. Lists every ds:Signature element in document order, nested
        /// ones included, and leaves Certificate and Valid unset. It changes nothing in the
        /// document, which is why Sign can use it to detect existing signatures.
        /// </summary>
        [PublicAPI]
        public static DocumentVerificationResult VerifyPrepare([NotNull] XmlDocument xmlDocument)
        {
            if (xmlDocument == null)
            {
                throw new ArgumentException("Unable to verify signature by using null xml document!");
            }

            XmlElement signatureNode = null;

            var signatures = new System.Collections.Generic.List<SignatureVerificationResult>();

            foreach (XmlElement signatureNode_ in GetSignatureNodes(xmlDocument))
            {
                signatureNode = signatureNode_;

                signatures.Add(new SignatureVerificationResult {
                    SignatureNode = signatureNode
                });
            }

            return new DocumentVerificationResult {
                Xml = xmlDocument,
                Signatures = signatures.ToArray()
            };
        }

        /// <summary>
        /// Remove signature from the xml document.
        /// </summary>
        /// <param name="xmlDocument">Xml document which shall have it's signature removed.</param>
        [PublicAPI]
        public static void RemoveSignature([NotNull] XmlDocument xmlDocument)
        {
            XmlElement signatureNode = null;

            var signatureNodesToRemove = new System.Collections.Generic.List<XmlNode>();
            foreach (XmlElement signatureNode_ in GetSignatureNodes(xmlDocument))
            {
                signatureNode = signatureNode_;
                signatureNodesToRemove.Add(signatureNode);
            }

            // Nodes are removed only after the search completes, so the document is not changed
            // while the query result is being enumerated. A node without a parent is skipped.
            foreach (var signatureNode_ in signatureNodesToRemove)
            {
                signatureNode_.ParentNode?.RemoveChild(signatureNode_);
            }
        }

        /// <summary>
        /// The ds prefix is bound to the XML-DSig namespace, so only Signature elements in that
        /// namespace match, at any depth.
        /// </summary>
        private static XmlNodeList GetSignatureNodes(XmlDocument xmlDocument)
        {
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
            namespaceManager.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);
            return xmlDocument.SelectNodes("//ds:Signature", namespaceManager);
        }

        /// <summary>
        /// Second verification phase. Checks each prepared signature, stores the outcome in its
        /// Valid field and returns the same prepareResult object. Each entry needs a SignatureNode
        /// from this exact document instance and a Certificate; otherwise CryptographicException is
        /// thrown, possibly after earlier entries were already marked.
        /// </summary>
        [PublicAPI]
        public static DocumentVerificationResult VerifyFinish([NotNull] XmlDocument xmlDocument,
                                                              [NotNull] DocumentVerificationResult prepareResult)
        {
            if (xmlDocument == null)
            {
                throw new ArgumentException("Unable to verify signature by using null xml document!");
            }

            if (prepareResult == null)
            {
                throw new ArgumentException("Unable to verify signature by using null prepare verification result!");
            }

            if (prepareResult.Xml == null)
            {
                throw new ArgumentException("Unable to verify signature because the prepare result contains no xml document!");
            }

            if (prepareResult.Signatures == null)
            {
                throw new ArgumentException("Unable to verify signature because the prepare result contains no signatures!");
            }

            // do not continue if xml documents don't match
            if (!ReferenceEquals(xmlDocument, prepareResult.Xml))
            {
                throw new CryptographicException("Unable to finish signature verification because the xml document doesn't match the prepare result!");
            }

            // One SignedXml is reused for all entries. LoadXml replaces its signature state for
            // each entry, while references are resolved against xmlDocument.
            SignedXml signedXml = new SignedXml(xmlDocument);

            foreach (var verResult in prepareResult.Signatures)
            {
                if (verResult.SignatureNode == null)
                {
                    throw new CryptographicException("Unable to finish signature verification because the signature doesn't contain any signature node!");
                }

                if (!ReferenceEquals(verResult.Xml, xmlDocument))
                {
                    throw new CryptographicException("Unable to finish signature verification because the signature node doesn't belong to the specified xml document!");
                }

                if (verResult.Certificate == null)
                {
                    throw new CryptographicException("Unable to finish signature verification because the signature doesn't contain a valid signing certificate!");
                }

                signedXml.LoadXml(verResult.SignatureNode);
                // The true flag checks only the cryptographic signature against the certificate's
                // public key, without building or validating a certificate chain.
                verResult.Valid = signedXml.CheckSignature(verResult.Certificate, true);
            }

            return prepareResult;
        }

        #endregion

        #endregion
    }
}
