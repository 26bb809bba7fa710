/*
 * Turns response content into a signed XML document and reads such documents back, with or without
 * a signature check. Creation calls the content's ToXml and then XmlDSig.Sign on that document.
 * Verify loads the content, checks the document with the certificates embedded in its signature,
 * and returns content and signature result only when exactly one signature exists and the document
 * verifies. The string and byte overloads load an XmlDocument through XmlDSig and delegate to the
 * XmlDocument overloads. ParseContent fills the content and never looks at signatures.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Signing.SignedResponse
{
    /// <summary>
    /// T needs a parameterless constructor because Verify and ParseContent create an empty instance
    /// and fill it through LoadFromXml.
    /// </summary>
    public static class SignedResponseBuilder<T> where T : ISignedResponseContent, new()
    {
        public static XmlDocument CreateFromContent(T responseContent, X509Certificate2 signingCertificate, XmlDSig.Digests sigAlgorithm)
        {
            XmlDocument xml = responseContent.ToXml();
            // This overload passes XmlDSig.Digests.SHA1 in the position where the other overload
            // passes the caller's digest algorithm, and it supplies no separate signing key.
            XmlDSig.Sign(xml, signingCertificate, XmlDSig.Digests.SHA1, sigAlgorithm, false, null, null);
            return xml;
        }

        public static XmlDocument CreateFromContent(T responseContent, X509Certificate2 signingCertificate, AsymmetricAlgorithm signingKey, XmlDSig.Digests digestAlgorithm, XmlDSig.Digests sigAlgorithm)
        {
            XmlDocument xml = responseContent.ToXml();
            XmlDSig.Sign(xml, signingCertificate, signingKey, digestAlgorithm, sigAlgorithm, false, null, null);
            return xml;
        }
        
        public static KeyValuePair<T, XmlDSig.SignatureVerificationResult> Verify(string xmlString)
        {
            return Verify(XmlDSig.LoadXmlFromString(xmlString));
        }

        public static KeyValuePair<T, XmlDSig.SignatureVerificationResult> Verify(byte[] xmlBytes)
        {
            return Verify(XmlDSig.LoadXmlFromBytes(xmlBytes));
        }

        public static KeyValuePair<T, XmlDSig.SignatureVerificationResult> Verify(XmlDocument xml)
        {
            // The content is loaded before the signature is checked. A document that LoadFromXml
            // rejects therefore fails with that exception before verification runs, and the
            // content is returned only after the checks below pass.
            T content = new T();
            content.LoadFromXml(xml);

            XmlDSig.DocumentVerificationResult verifyResult = XmlDSig.VerifyWithSignatureContainedCertificates(xml);

            // Zero signatures and more than one both throw ArgumentException, and a single
            // signature whose document result is not Valid throws VerificationException. So a
            // returned pair always carries exactly one signature from a document that verified.
            if (verifyResult.Signatures == null || verifyResult.Signatures.Length < 1)
            {
                throw new ArgumentException("No signature found");
            }
            if (verifyResult.Signatures.Length > 1)
            {
                throw new ArgumentException("More than one signature found");
            }
            if (!verifyResult.Valid)
            {
                throw new VerificationException("Signature verification failed");
            }

            return new KeyValuePair<T, XmlDSig.SignatureVerificationResult>(content, verifyResult.Signatures[0]);
        }

        public static T ParseContent(string xmlString)
        {
            return ParseContent(XmlDSig.LoadXmlFromString(xmlString));
        }

        public static T ParseContent(byte[] xmlBytes)
        {
            return ParseContent(XmlDSig.LoadXmlFromBytes(xmlBytes));
        }

        /// <summary>
        /// This loads the content only. No signature in the document is looked at or checked.
        /// </summary>
        public static T ParseContent(XmlDocument xml)
        {
            T content = new T();
            content.LoadFromXml(xml);
            return content;
        }
    }
}
