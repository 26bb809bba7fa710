/*
 * Produces and checks enveloped XML-DSig signatures on XmlDocument instances with the .NET
 * SignedXml class. Signing refuses any document that already holds a ds:Signature element. It
 * builds one reference with enveloped and canonicalization transforms and inserts the signature
 * under the root. Verification takes two steps that share a DocumentVerificationResult.
 * VerifyPrepare collects every ds:Signature node, the caller sets a certificate for each one, and
 * VerifyFinish checks each signature against that same document instance.
 * VerifyWithSignatureContainedCertificates takes those certificates from each signature's own
 * KeyInfo.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using quateza.Sdk.Certificate;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Signing {
    public static class XmlDSig {
        #region Constants and Enumerations

        /// <summary>
        /// Selects both the reference digest and, in Sign, the RSA signature method; for example
        /// Sha256 maps to DigestSha256 and SignSha256.
        /// </summary>
        public enum Digests {
            Sha1,
            Sha256,
            Sha512,
        };

        /// <summary>
        /// Standard XML-DSig algorithm identifiers written into DigestMethod and SignatureMethod.
        /// All the signature URIs are RSA-based, so the signing key must be RSA.
        /// </summary>
        public const string DigestSha1   = "http://www.w3.org/2000/09/xmldsig#sha1";
        public const string SignSha1     = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
        public const string DigestSha256 = "http://www.w3.org/2001/04/xmlenc#sha256";
        public const string SignSha256   = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
        public const string DigestSha512 = "http://www.w3.org/2001/04/xmlenc#sha512";
        public const string SignSha512   = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha512";

        #endregion

        /// <summary>
        ///     Signs a xmlDocument using a enveloped signature.
        /// </summary>
        /// <param name="xmlDocument">the xmlDocument to sign. xmlDocument can't be signed before.</param>
        /// <param name="signingCert">the signing certificate, containing the private key.</param>
        /// <param name="digestAlgorithm">the digest algorithm to use.</param>
        /// <param name="signAlgorithm">the signature algorithm to use.</param>
        /// <param name="placeSigAtStart">
        ///     Specifies at which Position the Signature will be placed inside the xmlDocument. If
        ///     not specified, the signature will be placed as the last child of the root node.
        /// </param>
        /// <param name="optionalReferenceUri">(optional) partial reference URI (can be empty or null)</param>
        /// <param name="canonicalizationMethodAlgorithm">
        ///     custom canonicalization method for the signature. if not provided,
        ///     use builtin from dotnet
        /// </param>
        public static void Sign(XmlDocument xmlDocument, X509Certificate2 signingCert, Digests digestAlgorithm,
                                Digests signAlgorithm, bool placeSigAtStart = false, string? optionalReferenceUri = null,
                                string? canonicalizationMethodAlgorithm = null)
            => Sign(xmlDocument, signingCert, signingCert.GetRSAPrivateKey(), digestAlgorithm, signAlgorithm,
                    placeSigAtStart, optionalReferenceUri, canonicalizationMethodAlgorithm);

        /// <summary>
        /// The key produces the signature value, while the certificate only fills KeyInfo. The two
        /// must belong together for a later check against the embedded certificate to pass.
        /// </summary>
        public static void Sign(XmlDocument xmlDocument, X509Certificate2 signingCert, AsymmetricAlgorithm signingKey,
                                Digests digestAlgorithm, Digests signAlgorithm, bool placeSigAtStart = false,
                                string? optionalReferenceUri = null, string? canonicalizationMethodAlgorithm = null) {
            if (xmlDocument.DocumentElement == null)
                throw new ApplicationException(
                    "null document element -> Xml document can't be signed because it does not contain root node");
            // VerifyPrepare searches the whole document, so a signature nested anywhere, not only
            // directly under the root, blocks signing.
            if (VerifyPrepare(xmlDocument).Signatures.Length != 0)
                throw new ApplicationException("Xml document is already signed");

            var signedXml = new SignedXml(xmlDocument) { SigningKey = signingKey };
            // Null and empty both keep the SignedXml default. The override must happen before the
            // reference transforms are added below, because the reference takes
            // CanonicalizationMethodObject as it stands at that point.
            if (!string.IsNullOrEmpty(canonicalizationMethodAlgorithm ?? ""))
                signedXml.SignedInfo.CanonicalizationMethod = canonicalizationMethodAlgorithm;

            // EndCertOnly embeds just the signing certificate with no chain, and the subject name
            // is added to the same X509Data.
            var keyInfoData = new KeyInfoX509Data(signingCert, X509IncludeOption.EndCertOnly);
            keyInfoData.AddSubjectName(signingCert.SubjectName.Name);
            signedXml.KeyInfo.AddClause(keyInfoData);

            // The default branch is reached only by a value cast outside the three enum members.
            switch (signAlgorithm) {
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
                    throw new ApplicationException($"invalid digest algorithm[{signAlgorithm}] on determining sign algorithm.");
            }

            // In XML-DSig an empty URI refers to the whole document. Null is turned into that
            // empty URI, while any other caller value is used as given.
            var reference = new Reference {
                Uri = optionalReferenceUri ?? string.Empty,
            };
            // The enveloped transform leaves the signature element out of the digested content.
            // This is needed because the signature is inserted inside the root it signs; without
            // it the digest would no longer match once the signature is added.
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            reference.AddTransform(signedXml.SignedInfo.CanonicalizationMethodObject);

            switch (digestAlgorithm) {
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
                    throw new ApplicationException($"invalid digest algorithm[{digestAlgorithm}] on determining sign algorithm.");
            }

            signedXml.AddReference(reference);
            // The digest covers the document as it is now, so the signature element is inserted
            // only after this call.
            signedXml.ComputeSignature();

            var xmlDigitalSignature = signedXml.GetXml();

            // ImportNode copies the signature into this document, since a node can only be
            // appended to the document that owns it. The enveloped transform makes first or last
            // position irrelevant to the digest.
            if (placeSigAtStart)
                xmlDocument.DocumentElement.PrependChild(xmlDocument.ImportNode(xmlDigitalSignature, true));
            else
                xmlDocument.DocumentElement.AppendChild(xmlDocument.ImportNode(xmlDigitalSignature, true));
        }

        #region Verify Signature Functions

        public static DocumentVerificationResult VerifyWithSignatureContainedCertificates(byte[] xmlDocumentBytes) =>
            VerifyWithSignatureContainedCertificates(LoadXmlFromBytes(xmlDocumentBytes));

        /// <summary>
        /// Each signature is checked only against the certificate found in its own KeyInfo. A
        /// missing or unreadable certificate aborts the whole call with an ApplicationException
        /// that wraps the cause.
        /// </summary>
        public static DocumentVerificationResult VerifyWithSignatureContainedCertificates(XmlDocument xmlDocument) {
            var wipData = VerifyPrepare(xmlDocument);

            // just trust certificates contained in the xml document
            foreach (var t in wipData.Signatures) {
                try {
                    t.Certificate = t.ReadCertificateFromSignatureNode();
                }
                catch (Exception x) {
                    throw new ApplicationException("Error on reading certificate from signature node.", x);
                }
            }

            return VerifyFinish(xmlDocument, wipData);
        }

        /// <summary>
        ///     Remains instance of xml string,
        /// </summary>
        public static XmlDocument LoadXmlFromString(string xmlDocumentString) {
            // Null is rejected with ArgumentException rather than ArgumentNullException, and
            // parsing is left to SafeXmlDocument.
            if (xmlDocumentString == null)
                throw new ArgumentException("Parameter 'xmlDocumentString' is null which is not allowed.");
            return SafeXmlDocument.FromString(xmlDocumentString, true);
        }

        /// <summary>
        ///     Remains instance of xml bytes,
        /// </summary>
        public static XmlDocument LoadXmlFromBytes(byte[] xmlDocumentBytes) {
            if (xmlDocumentBytes == null)
                throw new ArgumentException("Parameter 'xmlDocumentBytes' is null which is not allowed.");
            return SafeXmlDocument.FromBytes(xmlDocumentBytes, true);
        }

        public static DocumentVerificationResult VerifyPrepare(byte[] xmlDocumentBytes) =>
            VerifyPrepare(LoadXmlFromBytes(xmlDocumentBytes));

        /// <summary>
        /// Collects every ds:Signature element in document order, each starting with no certificate
        /// and Valid false. A document without signatures yields an empty array, not null.
        /// </summary>
        public static DocumentVerificationResult VerifyPrepare(XmlDocument xmlDocument) {
            XmlElement domSignatureElement = null;
            if (xmlDocument == null)
                throw new ArgumentException("Parameter xmlDocument can not be 'null'.");
            var sigs = new List<SignatureVerificationResult>();

            foreach (XmlElement signatureNode in GetSignatureNodes(xmlDocument)) {
                domSignatureElement = signatureNode;
                sigs.Add(new SignatureVerificationResult { SignatureNode = domSignatureElement });
            }

            return new DocumentVerificationResult {
                Xml = xmlDocument,
                Signatures = sigs.ToArray(),
            };
        }

        /// <summary>
        ///     Removes the Signature node (if available) from the xml document. Does nothing if no signature node is available.
        /// </summary>
        public static void RemoveSignature(XmlDocument xmlDocument) {
            // Nodes are gathered first so the removal loop does not change the node list being
            // enumerated. Every signature, nested ones included, is removed, and a node without a
            // parent is skipped.
            XmlElement domSignatureElement = null;
            var nodes = new List<XmlNode>();
            foreach (XmlElement signatureNode in GetSignatureNodes(xmlDocument)) {
                domSignatureElement = signatureNode;
                nodes.Add(domSignatureElement);
            }

            foreach (var node in nodes)
                node.ParentNode?.RemoveChild(node);
        }

        /// <summary>
        /// The ds prefix exists only for this query, so signatures match by namespace URI whatever
        /// prefix the document uses. The // step includes nested signatures.
        /// </summary>
        private static XmlNodeList GetSignatureNodes(XmlDocument xml) {
            var nsmgr = new XmlNamespaceManager(xml.NameTable);
            nsmgr.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
            return xml.SelectNodes("//ds:Signature", nsmgr);
        }

        /// <summary>
        /// The prepare result must come from this exact XmlDocument instance. A reloaded or cloned
        /// document fails the ReferenceEquals checks even when its content is identical.
        /// </summary>
        public static DocumentVerificationResult VerifyFinish(XmlDocument xmlDocument,
                                                              DocumentVerificationResult prepareResult) {
            if (xmlDocument == null)
                throw new ArgumentException("Parameter xmlDocument can not be 'null'.");
            if (prepareResult == null)
                throw new ArgumentException("Parameter prepareResult can not be 'null'.");
            if (prepareResult.Xml == null)
                throw new ArgumentException("Parameter prepareResult.Xml can not be 'null'.");
            if (prepareResult.Signatures == null)
                throw new ArgumentException("Parameter prepareResult.Signatures can not be 'null'.");
            if (!ReferenceEquals(xmlDocument, prepareResult.Xml))
                throw new CryptographicException(
                    "Can't finish verifying process because the base xml document does not match the document on which prepate was made. The resulting signatures can not be read from the provided base xml document. Please make sure that the prepare result was generated from the given base xml document.");

            // One SignedXml is reused, and LoadXml replaces its loaded signature on each pass. A
            // missing node or certificate throws in the middle of the loop, leaving the earlier
            // entries already updated.
            var sx = new SignedXml(xmlDocument);
            foreach (var signature in prepareResult.Signatures) {
                if (signature.SignatureNode == null)
                    throw new CryptographicException(
                        "Problem on performing the prepare/finish verification operation. Prepared result item had no signatureNode information");
                if (!ReferenceEquals(signature.Xml, xmlDocument))
                    throw new CryptographicException(
                        "Problem on performing the prepare/finish verification operation. Mismatch in the root xml document reference and the referenced document by the given prepare result signature items.");
                if (signature.Certificate == null)
                    throw new CryptographicException(
                        "Prepare and finish verification does not support empty certificates for verifying. Please set the certificate for all signatures in the prepared result before calling Finish");
                sx.LoadXml(signature.SignatureNode);

                // Passing true makes CheckSignature verify only the signature value with the
                // certificate's public key, without building or validating a certificate chain.
                signature.Valid = sx.CheckSignature(signature.Certificate, true);
            }

            // The same object is returned, with its Valid flags updated in place.
            return prepareResult;
        }

        #endregion

        #region Inner Classes

        /// <summary>
        /// Holds the signatures and the document they were read from, passed from prepare to
        /// finish.
        /// </summary>
        public class DocumentVerificationResult {
            public SignatureVerificationResult[] Signatures;
            public XmlDocument Xml;

            public bool Valid {
                get {
                    // Null and empty Signatures both report valid, so an unsigned document counts
                    // as Valid and callers should also check Signed. For example, two signatures
                    // with Valid true and false give false.
                    if (Signatures == null)
                        return true;

                    foreach (var sig in Signatures)
                        if (sig.Valid == false)
                            return false;

                    return true;
                }
            }

            public bool Signed => (Signatures != null) && (Signatures.Length > 0);
        }

        public class SignatureVerificationResult {
            /// <summary>
            /// The owner document of the signature node, which VerifyFinish compares against the
            /// document being verified.
            /// </summary>
            public XmlDocument Xml {
                get {
                    if (SignatureNode == null)
                        throw new ApplicationException("Signature-Node not yet available.");
                    if (SignatureNode.OwnerDocument == null)
                        throw new ApplicationException("SingatureNode has no OwnerDocument, which must not happen!");
                    return SignatureNode.OwnerDocument;
                }
            }

            /// <summary>
            /// Certificate must be set before VerifyFinish, and Valid stays false until it runs.
            /// </summary>
            public X509Certificate2 Certificate;
            public XmlElement SignatureNode;
            public bool Valid;

            public X509Certificate2 ReadCertificateFromSignatureNode() {
                var nsmgr = new XmlNamespaceManager(Xml.NameTable);
                nsmgr.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
                // Takes the first X509Certificate under this signature's KeyInfo/X509Data in
                // document order; any further certificates there are ignored.
                var cert = SignatureNode.SelectSingleNode(".//ds:KeyInfo/ds:X509Data/ds:X509Certificate", nsmgr);
                if (cert == null)
                    throw new ApplicationException("No embedded certificate found according to some standards " +
                                                   Environment.NewLine +
                                                   SignatureNode.OuterXml);
                // The element text is base64-decoded, and malformed base64 makes
                // Convert.FromBase64String throw FormatException.
                return CertificateHelper.ParseCertificate(Convert.FromBase64String(cert.InnerText), null,
                                                          X509KeyStorageFlags.DefaultKeySet);
            }

            public string SignatureMethod {
                get {
                    var nsmgr = new XmlNamespaceManager(Xml.NameTable);
                    nsmgr.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
                    // Null when the signature has no SignatureMethod Algorithm attribute.
                    return SignatureNode.SelectSingleNode(".//ds:SignedInfo/ds:SignatureMethod/@Algorithm", nsmgr)?.Value;
                }
            }

            /// <summary>
            /// One entry per Reference that carries a DigestMethod Algorithm, in document order.
            /// References without one are skipped, so indices need not line up with ReferenceUris.
            /// </summary>
            public string[] DigestMethods {
                get {
                    var nsmgr = new XmlNamespaceManager(Xml.NameTable);
                    nsmgr.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
                    var lst = new List<string>();
                    var nl = SignatureNode.SelectNodes(
                        ".//ds:SignedInfo/ds:Reference/ds:DigestMethod/@Algorithm", nsmgr);
                    if (nl != null)
                        foreach (XmlAttribute node in nl)
                            lst.Add(node.Value);

                    return lst.ToArray();
                }
            }

            /// <summary>
            /// References without a URI attribute are left out, while an empty URI shows up as an
            /// empty string.
            /// </summary>
            public string[] ReferenceUris {
                get {
                    var nsmgr = new XmlNamespaceManager(Xml.NameTable);
                    nsmgr.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
                    var lst = new List<string>();
                    var nl = SignatureNode.SelectNodes(".//ds:SignedInfo/ds:Reference/@URI", nsmgr);
                    if (nl != null)
                        foreach (XmlAttribute node in nl)
                            lst.Add(node.Value);

                    return lst.ToArray();
                }
            }
        }

        #endregion
    }
}
