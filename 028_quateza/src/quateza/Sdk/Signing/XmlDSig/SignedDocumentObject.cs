using System;
using System.Xml;

namespace quateza.Sdk.Signing.XmlDSig {
    /// <summary>
    /// Object containing a signed XmlDocument object as well as the
    /// signature element.
    /// </summary>
    public class SignedDocumentObject {
        /// <summary>
        /// The signature element created from the signing process.
        /// </summary>
        public XmlDocument Signature {
            // Returns null until the private setter has assigned a document.
            get { return signature; }
        }

        private XmlDocument signature;

        /// <summary>
        /// Sets the document containing the signature element.
        /// </summary>
        /// <param name="signature">signature element</param>
        private void setSignature(XmlDocument signature) {
            this.signature = signature;
        }

        /// <summary>
        /// The assertion containing the signature element.
        /// </summary>
        public XmlDocument SignedDocument {
            // Read-only to callers, like Signature, and null until assigned.
            get { return signedDocument; }
        }

        private XmlDocument signedDocument;

        /// <summary>
        /// Sets the document containing the signature.
        /// </summary>
        /// <param name="signedXmlDoc">signed document</param>
        private void setSignedDocument(XmlDocument signedXmlDoc) {
            signedDocument = signedXmlDoc;
        }
    }
}
