/*
 * Signs and checks XML responses whose content is a type T that converts itself to and from XML.
 * Creating serializes the content with ToXml and adds an enveloped signature through XmlDSig.Sign.
 * Verifying first loads T from the XML. It then checks the signature against the certificate
 * embedded in it and returns the content paired with that signature's result. ParseContent loads T
 * with no signature check at all. The class keeps no state, and T needs a parameterless
 * constructor for the verify and parse paths.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using quateza.Sdk.Signing;

namespace quateza.Sdk.Signing.SignedResponse {
    public static class SignedResponseBuilder<T> where T : ISignedResponseContent, new() {
        public static XmlDocument CreateFromContent(T responseContent, X509Certificate2 signingCertificate,
                                                    XmlDSig.Digests sigAlgorithm) {
            var doc = responseContent.ToXml();
            // The reference digest is fixed to SHA-1 here. Only the signature method follows
            // sigAlgorithm, and the key is the certificate's RSA private key.
            XmlDSig.Sign(doc, signingCertificate, XmlDSig.Digests.Sha1, sigAlgorithm);
            return doc;
        }

        public static XmlDocument CreateFromContent(T responseContent, X509Certificate2 signingCertificate,
                                                    AsymmetricAlgorithm signingKey, XmlDSig.Digests digestAlgorithm,
                                                    XmlDSig.Digests sigAlgorithm) {
            var doc = responseContent.ToXml();
            XmlDSig.Sign(doc, signingCertificate, signingKey, digestAlgorithm, sigAlgorithm);
            return doc;
        }

        public static KeyValuePair<T, XmlDSig.SignatureVerificationResult> Verify(string xmlString)
            => Verify(XmlDSig.LoadXmlFromString(xmlString));

        public static KeyValuePair<T, XmlDSig.SignatureVerificationResult> Verify(byte[] xmlBytes)
            => Verify(XmlDSig.LoadXmlFromBytes(xmlBytes));

        public static KeyValuePair<T, XmlDSig.SignatureVerificationResult> Verify(XmlDocument xml) {
            var responseContent = new T();
            // Content is parsed before the signature is checked, so a LoadFromXml failure surfaces
            // even for a validly signed document.
            responseContent.LoadFromXml(xml);

            var verificationResult = XmlDSig.VerifyWithSignatureContainedCertificates(xml);
            // Exactly one ds:Signature anywhere in the document is accepted. Zero signatures, or
            // two or more, raise ArgumentException before validity is looked at.
            if ((verificationResult.Signatures == null)
                || (verificationResult.Signatures.Length < 1))
                throw new ArgumentException("No XML-Signatures in the data available to verify.");
            if (verificationResult.Signatures.Length > 1)
                throw new ArgumentException("Data contains more than 1 XML-Signatures.");

            if (!verificationResult.Valid)
                throw new VerificationException("Signature verification failed.");

            return new KeyValuePair<T, XmlDSig.SignatureVerificationResult>(responseContent,
                                                                            verificationResult.Signatures[0]);
        }

        /// <summary>
        /// The signature is never checked here, so content is returned even from an unsigned or
        /// altered document.
        /// </summary>
        public static T ParseContent(string xmlString) => ParseContent(XmlDSig.LoadXmlFromString(xmlString));

        public static T ParseContent(byte[] xmlBytes) => ParseContent(XmlDSig.LoadXmlFromBytes(xmlBytes));

        public static T ParseContent(XmlDocument xml) {
            var responseContent = new T();
            responseContent.LoadFromXml(xml);
            return responseContent;
        }
    }
}
