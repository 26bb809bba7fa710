using System;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Signing;
using quateza.Sdk.Signing.XmlDSig;

namespace quateza.Sdk.Signing.XmlDSig {
    /// <summary>
    /// Signs byte Xml documents with a PFX file to get an ECM signed Xml
    /// document.
    /// </summary>
    public class XmlDSigner {
        /// <summary>
        /// Empty means the passed xmlDoc is signed. Any other value makes the document-taking
        /// overloads ignore xmlDoc and xmlSignatureType and sign this URI instead.
        /// </summary>
        private readonly string uriToSign = string.Empty;
        /// <summary>
        /// Initializes a new instance of the "XmlDSigner" class.
        /// </summary>
        public XmlDSigner() { }

        /// <summary>
        /// Pass a non-null value, because several overloads call uriToSign.Equals and would throw
        /// NullReferenceException on null.
        /// </summary>
        public XmlDSigner(string uriToSign) {
            this.uriToSign = uriToSign;
        }

        /// <summary>
        /// prepare signing.
        /// </summary>
        /// <param name="xmlDoc">xml document to sign</param>
        /// <param name="pfxPath">the path of the signing pfx</param>
        /// <param name="password">pfx password</param>
        /// <param name="xmlSignatureType">Xml Signature type.</param>
        /// <returns>Document containing the Xml signature.</returns>
        public SignedDocumentObject SignXMLPfx(XmlDocument xmlDoc, string pfxPath, string password,
            XmlSignatureType xmlSignatureType, XmlDSigSignatureAlgorithm signatureAlgorithm, bool insertAtFirst) {
            // Forwards with a null xPath.
            return SignXMLPfx(xmlDoc, pfxPath, password, xmlSignatureType, null, signatureAlgorithm, insertAtFirst);
        }

        /// <summary>
        /// prepare signing.
        /// </summary>
        /// <param name="xmlDoc">xml document to sign</param>
        /// <param name="pfxPath">the path of the signing pfx</param>
        /// <param name="password">pfx password</param>
        /// <param name="xmlSignatureType">Xml Signature type.</param>
        /// <param name="signatureAlgorithm">hash algorithm</param>
        /// <param name="insertAtFirst">if true insert the signature at first position, else append the signature to the end</param>
        /// <returns>Document containing the Xml signature.</returns>
        public SignedDocumentObject SignXMLPfx(XmlDocument xmlDoc, string pfxPath, string password,
            XmlSignatureType xmlSignatureType, string xPath, XmlDSigSignatureAlgorithm signatureAlgorithm, bool insertAtFirst) {
            X509Certificate2 signingCertificate;
            // A missing file throws IOException before any load is tried. Exportable marks the
            // imported private key as exportable.
            if (System.IO.File.Exists(pfxPath)) {
                signingCertificate = new X509Certificate2(pfxPath, password, X509KeyStorageFlags.Exportable);
            } else {
                throw new System.IO.IOException(Strings.XmlDSigner_PfxFileNotFound);
            }
            if (signingCertificate == null) {
                throw new Exception(Strings.XmlDSigner_CouldNotAccessSigningCertificateInPfx + pfxPath);
            }
            X509Certificate2 signingCertificate2 = signingCertificate;
            // Each call uses a fresh ControlledXmlDSig. PrepareSigning yields the bytes to sign,
            // SignXmlSignature signs them, and FinalizeSigning on the same instance completes the
            // result, so this order must be kept.
            ControlledXmlDSig _xmlSigner;
            // A configured URI takes precedence, so xmlDoc and xmlSignatureType are ignored in
            // that case.
            if (!uriToSign.Equals(string.Empty)) {
                _xmlSigner = new ControlledXmlDSig(uriToSign);
            } else {
                _xmlSigner = new ControlledXmlDSig(xmlDoc, xmlSignatureType);
            }
            // prepare the signing
            byte[] hash = _xmlSigner.PrepareSigning(signingCertificate2, null, xPath, signatureAlgorithm, PrepareReturnData.Data);


            // sign the prepared signature
            byte[] signedHash = SignXmlSignature(hash, signingCertificate, signatureAlgorithm);

            // finalize the process
            return _xmlSigner.FinalizeSigning(signedHash, insertAtFirst);
        }

        /// <summary>
        /// prepare signing.
        /// </summary>
        /// <param name="xmlDoc">Xml document containing xml sig</param>
        /// <param name="cert_m">X509Certificate2 instance</param>
        /// <param name="xmlSignatureType">Xml signature type.</param>
        /// <param name="signatureAlgorithm">hash algorithm</param>
        /// <param name="insertAtFirst">if true insert the signature at first position, else append the signature to the end</param>
        /// <returns>Document containing the Xml signature.</returns>
        public SignedDocumentObject SignXMLPfx2(XmlDocument xmlDoc, X509Certificate2 cert_m, 
            XmlSignatureType xmlSignatureType, XmlDSigSignatureAlgorithm signatureAlgorithm, bool insertAtFirst) {
            // Forwards with no root certificate and a null xPath.
            return SignXMLPfx2(xmlDoc, cert_m, null, xmlSignatureType, null, signatureAlgorithm, insertAtFirst);
        }

        /// <summary>
        /// prepare signing.
        /// </summary>
        /// <param name="xmlDoc">Xml document containing xml sig</param>
        /// <param name="cert_m">X509Certificate2 instance</param>
        /// <param name="rootCert">root X509Certificate2 instance</param>
        /// <param name="xmlSignatureType">Xml signature type.</param>
        /// <param name="signatureAlgorithm">hash algorithm</param>
        /// <param name="insertAtFirst">if true insert the signature at first position, else append the signature to the end</param>
        /// <returns>Document containing the Xml signature.</returns>
        public SignedDocumentObject SignXMLPfx2(XmlDocument xmlDoc, X509Certificate2 cert_m,
            X509Certificate2 rootCert, XmlSignatureType xmlSignatureType, XmlDSigSignatureAlgorithm signatureAlgorithm, bool insertAtFirst) {
            // Forwards with a null xPath.
            return SignXMLPfx2(xmlDoc, cert_m, rootCert, xmlSignatureType, null, signatureAlgorithm, insertAtFirst);
        }

        /// <summary>
        /// prepare signing.
        /// </summary>
        /// <param name="xmlDoc">Xml document containing xml sig</param>
        /// <param name="cert_m">X509Certificate2 instance</param>
        /// <param name="xmlSignatureType">Xml signature type.</param>
        /// <param name="xPath">x path where signature schould be inserted</param>
        /// <param name="signatureAlgorithm">hash algorithm</param>
        /// <param name="insertAtFirst">if true insert the signature at first position, else append the signature to the end</param>
        /// <returns>Document containing the Xml signature.</returns>
        public SignedDocumentObject SignXMLPfx2(XmlDocument xmlDoc, X509Certificate2 cert_m, 
            XmlSignatureType xmlSignatureType, string xPath, XmlDSigSignatureAlgorithm signatureAlgorithm, bool insertAtFirst) {
            // Forwards with no root certificate.
            return SignXMLPfx2(xmlDoc, cert_m, null, xmlSignatureType, xPath, signatureAlgorithm, insertAtFirst);
        }

        /// <summary>
        /// prepare signing.
        /// </summary>
        /// <param name="xmlDoc">Xml document containing xml sig</param>
        /// <param name="cert_m">X509Certificate2 instance</param>
        /// <param name="rootCert">root X509Certificate2 instance</param>
        /// <param name="xmlSignatureType">Xml signature type.</param>
        /// <param name="xPath">x path where signature schould be inserted</param>
        /// <param name="signatureAlgorithm">hash algorithm</param>
        /// <param name="insertAtFirst">if true insert the signature at first position, else append the signature to the end</param>
        /// <returns>Document containing the Xml signature.</returns>
        public SignedDocumentObject SignXMLPfx2(XmlDocument xmlDoc, X509Certificate2 cert_m, X509Certificate2 rootCert,
            XmlSignatureType xmlSignatureType, string xPath, XmlDSigSignatureAlgorithm signatureAlgorithm, bool insertAtFirst) {
            // cert_m both goes into the prepared signature and signs it, so it must carry a
            // private key. rootCert is only passed to PrepareSigning.
            X509Certificate2 signingCertificate = cert_m;

            ControlledXmlDSig _xmlSigner;
            if (!uriToSign.Equals(string.Empty)) {
                _xmlSigner = new ControlledXmlDSig(uriToSign);
            } else {
                _xmlSigner = new ControlledXmlDSig(xmlDoc, xmlSignatureType);
            }
            // prepare the signing
            byte[] hash = _xmlSigner.PrepareSigning(signingCertificate, rootCert, xPath, signatureAlgorithm, PrepareReturnData.Data);


            // sign the prepared signature
            byte[] signedHash = SignXmlSignature(hash, cert_m, signatureAlgorithm);

            // finalize the process
            return _xmlSigner.FinalizeSigning(signedHash, insertAtFirst);
        }

        /// <summary>
        /// prepares signing
        /// </summary>
        /// <param name="cert_m"></param>
        /// <param name="signatureAlgorithm"></param>
        /// <param name="insertAtFirst"></param>
        /// <returns></returns>
        public SignedDocumentObject SignXMLPfx2(X509Certificate2 cert_m, 
            XmlDSigSignatureAlgorithm signatureAlgorithm, bool insertAtFirst) {

            // This overload takes no document, so only URI signing is possible. A null or empty
            // field throws before any work is done.
            if (string.IsNullOrEmpty(uriToSign)) {
                throw new NotSupportedException("this function needs a uri to sign, it cannot be empty!");
            }

            X509Certificate2 signingCertificate = cert_m;

            ControlledXmlDSig _xmlSigner = new ControlledXmlDSig(uriToSign);
            // prepare the signing
            byte[] hash = _xmlSigner.PrepareSigning(signingCertificate, null, signatureAlgorithm, PrepareReturnData.Data);

            
            // sign the prepared signature
            byte[] signedHash = SignXmlSignature(hash, cert_m, signatureAlgorithm);

            // finalize the process
            return _xmlSigner.FinalizeSigning(signedHash, insertAtFirst);
        }


        /// <summary>
        /// prepares signing
        /// </summary>
        /// <param name="cert_m"></param>
        /// <param name="signatureAlgorithm"></param>
        /// <param name="insertAtFirst"></param>
        /// <returns></returns>
        public SignedDocumentObject SignXMLPfxGlobalDoc(X509Certificate2 cert_m,
            XmlDSigSignatureAlgorithm signatureAlgorithm, bool insertAtFirst) {

            X509Certificate2 signingCertificate = cert_m;

            ControlledXmlDSig _xmlSigner;
            if (!string.IsNullOrEmpty(uriToSign)) {
                _xmlSigner = new ControlledXmlDSig(uriToSign);
            } else {
                throw new NotSupportedException("this function needs a uri to sign, it cannot be empty!");
            }
            // prepare the signing
            byte[] hash = _xmlSigner.PrepareSigning(signingCertificate, null, signatureAlgorithm, PrepareReturnData.Data);


            // sign the prepared signature
            byte[] signedHash = SignXmlSignature(hash, cert_m, signatureAlgorithm);

            // finalize the process
            return _xmlSigner.FinalizeSigning(signedHash, insertAtFirst);
        }
        /// <summary>
        /// Uses the uri argument and ignores the uriToSign field.
        /// </summary>
        public SignedDocumentObject SignXMLPfxGlobalDoc(X509Certificate2 cert_m, string uri,
            XmlDSigSignatureAlgorithm signatureAlgorithm, bool insertAtFirst) {

            X509Certificate2 signingCertificate = cert_m;

            ControlledXmlDSig _xmlSigner;
            if (!string.IsNullOrEmpty(uri)) {
                _xmlSigner = new ControlledXmlDSig(uri);
            } else {
                throw new NotSupportedException("this function needs a uri to sign, it cannot be empty!");
            }
            // prepare the signing
            byte[] hash = _xmlSigner.PrepareSigning(signingCertificate, null, signatureAlgorithm, PrepareReturnData.Data);

            // sign the prepared signature
            byte[] signedHash = SignXmlSignature(hash, cert_m, signatureAlgorithm);

            // finalize the process
            return _xmlSigner.FinalizeSigning(signedHash, insertAtFirst);
        }
        /// <summary>
        /// sign xml with a certificate from the current user's store
        /// </summary>
        /// <param name="xmlDoc">document that should be signed</param>
        /// <param name="certificateThumbHex">the cert thumb to signb</param>
        /// <param name="xmlSignatureType">Xml signature type</param>
        /// <param name="signatureAlgorithm"></param>
        /// <param name="insertAtFirst"></param>
        /// <returns>xml signed document object containing signed xml document
        /// and the signature</returns>
        public SignedDocumentObject SignXMLThumb(XmlDocument xmlDoc,
            string certificateThumbHex, XmlSignatureType xmlSignatureType,
            XmlDSigSignatureAlgorithm signatureAlgorithm, bool insertAtFirst) {
            // Stays null when no certificate in the store matches, and is then passed on as null.
            X509Certificate2 signingCert = null;
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            X509Certificate2Collection certs = store.Certificates;

            // The loop has no break, so with duplicate thumbprints the last match wins. The
            // comparison ignores case, so lowercase hex also matches.
            foreach (X509Certificate2 x509cert in certs) {
                if (string.Equals(x509cert.Thumbprint, certificateThumbHex, StringComparison.OrdinalIgnoreCase)) {
                    signingCert = x509cert;
                }
            }

            ControlledXmlDSig _xmlSigner;
            if (!uriToSign.Equals(string.Empty)) {
                _xmlSigner = new ControlledXmlDSig(uriToSign);
            } else {
                _xmlSigner = new ControlledXmlDSig(xmlDoc, xmlSignatureType);
            }

            // prepare signature
            byte[] hash = _xmlSigner.PrepareSigning(signingCert, null, signatureAlgorithm, PrepareReturnData.Data);
            // create signature
            byte[] signedHash = SignXmlSignature(hash, signingCert, signatureAlgorithm);
            // finalize
            return _xmlSigner.FinalizeSigning(signedHash, insertAtFirst);
        }

        /// <summary>
        /// sign an xml signature
        /// </summary>
        /// <param name="signature">the signature to sign</param>
        /// <param name="cert">the cert to sign</param>
        /// <returns>signed signature</returns>
        static internal byte[] SignXmlSignature(byte[] signature, X509Certificate2 cert, XmlDSigSignatureAlgorithm signatureAlgorithm) {
            // Signs the prepared bytes with the certificate's private key. The branch is chosen
            // first by key algorithm OID, then by the requested algorithm. ECC keys support only
            // EcdsaSha1, and any other key algorithm throws NotSupportedException.
            byte[] signedHash;
            try {
                // With an RSA key and an algorithm not listed below, such as EcdsaSha1, no branch
                // matches and this empty array is returned.
                signedHash = new byte[0];
                // The same rsaSigner instance also serves the ECDSA branch.
                CryptoUtilities.AsymmetricSigners.RsaSigner rsaSigner = new CryptoUtilities.AsymmetricSigners.RsaSigner(cert);
                if (cert.GetKeyAlgorithm().Equals(XmlSignPackage.XmlDSig.CryptoUtil.GetOIDForAlgoEcDsa)) {
                    if (signatureAlgorithm == XmlDSigSignatureAlgorithm.EcdsaSha1) {
                        signedHash = rsaSigner.SignData(signature, CryptoUtilities.AsymmetricSigners.SignatureAlgorithmIdentifier.SignatureAlgorithm.EcdsaWithSha1);
                    } else {
                        throw new NotSupportedException("Hash algorithm '" + signatureAlgorithm + "' not implemented for signing ecc keys");
                    }
                } else if (cert.GetKeyAlgorithm().Equals(XmlSignPackage.XmlDSig.CryptoUtil.GetOIDForAlgoRsa)) {
                    if (signatureAlgorithm == XmlDSigSignatureAlgorithm.Sha1) {
                        // Only the SHA-1 path hashes here, because RSAPKCS1SignatureFormatter
                        // signs a digest rather than data. The other branches hand the unhashed
                        // bytes to SignData.
                        SHA1 sha1 = SHA1.Create();
                        byte[] hash = sha1.ComputeHash(signature);

                        // Transform the hash
                        RSAPKCS1SignatureFormatter XSigner = new RSAPKCS1SignatureFormatter(cert.PrivateKey);
                        // The formatter's hash algorithm must match the 20-byte SHA-1 digest
                        // computed above.
                        XSigner.SetHashAlgorithm(CryptoUtilities.AsymmetricSigners.SignatureAlgorithmIdentifier.AlgorithmIdentfier_Sha1);
                        // Return the signature.
                        signedHash = XSigner.CreateSignature(hash);
                    } else if (signatureAlgorithm == XmlDSigSignatureAlgorithm.Sha224) {
                        signedHash = rsaSigner.SignData(signature, CryptoUtilities.AsymmetricSigners.SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha224);
                    } else if (signatureAlgorithm == XmlDSigSignatureAlgorithm.Sha256) {
                        signedHash = rsaSigner.SignData(signature, CryptoUtilities.AsymmetricSigners.SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha256);
                    } else if (signatureAlgorithm == XmlDSigSignatureAlgorithm.Sha384) {
                        signedHash = rsaSigner.SignData(signature, CryptoUtilities.AsymmetricSigners.SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha384);
                    } else if (signatureAlgorithm == XmlDSigSignatureAlgorithm.Sha512) {
                        signedHash = rsaSigner.SignData(signature, CryptoUtilities.AsymmetricSigners.SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha512);
                    } else if (signatureAlgorithm == XmlDSigSignatureAlgorithm.Ripemd160) {
                        signedHash = rsaSigner.SignData(signature, CryptoUtilities.AsymmetricSigners.SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithRipeMd160);
                    } else if (signatureAlgorithm == XmlDSigSignatureAlgorithm.MD5) {
                        signedHash = rsaSigner.SignData(signature, CryptoUtilities.AsymmetricSigners.SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithMd5);
                    }
                } else {
                    throw new NotSupportedException("Private key algorithm '" + cert.GetKeyAlgorithm() + "' not implemented for signing xml signature");
                }
            } catch {
                throw;
            }
            return signedHash;
        }

        /// <summary>
        /// signs given hash with given cert and returns the signed hash
        /// </summary>
        /// <param name="hash">hash to sign</param>
        /// <param name="cert">cert to sign the hash</param>
        /// <returns>signed hash</returns>
        static internal byte[] SignXmlHash(byte[] hash, X509Certificate2 cert) {
            // The formatter is fixed to SHA-1, so hash must already be a 20-byte SHA-1 digest and
            // cert must carry an RSA private key.
            byte[] signedHash;
            try {
                // sign the xml hash   
                RSAPKCS1SignatureFormatter XSigner = new RSAPKCS1SignatureFormatter(cert.PrivateKey);
                XSigner.SetHashAlgorithm(CryptoUtilities.AsymmetricSigners.SignatureAlgorithmIdentifier.AlgorithmIdentfier_Sha1);
                signedHash = XSigner.CreateSignature(hash);
            } catch {
                throw;
            }
            return signedHash;
        }
    }
}
