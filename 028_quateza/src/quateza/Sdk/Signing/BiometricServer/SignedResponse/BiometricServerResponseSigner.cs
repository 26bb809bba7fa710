#define TRACE

using System;
using System.Linq;
using System.Xml;
using quateza.Sdk.Signing.XmlDSig;
using quateza.Sdk.Signing.BiometricServer.SignedResponse.Results;
using quateza.Sdk.Signing.Common.Verification.Signature;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography;
using Org.BouncyCastle.Cms;
using quateza.Sdk.CryptoUtilities.AsymmetricSigners;
using Org.BouncyCastle.Asn1;
using quateza.Sdk.CryptoUtilities;

namespace quateza.Sdk.Signing.BiometricServer.SignedResponse
{
    /// <summary>
    /// Creates XmlDigital (Enveloped) Signatures on XmlDocuments
    /// </summary>
    public static partial class BiometricServerResponseSigner
    {

        /// <summary>
        /// Signs a <see cref="BiometricServerResponse"/> response object. The signing will be performed with a certificate from the local store
        /// (CurrentUser or LocalMachine) identified by its subject name
        /// </summary>
        /// <param name="response">The object to be signed</param>
        /// <param name="certificateSubjectName">the subject name string which identifies the certificate to be used for 
        /// signing in the certificate store defined by <paramref name="storeLocation"/>. 
        /// This subject name is NOT case-sensitive. Partial values can be provided, e.g. CN=ACME will match a subject name CN=ACME, OU=TSD
        /// </param>
        /// <param name="storeLocation">the certificate store which holds the certificate. Can either be <see cref="StoreLocation.CurrentUser"/>
        /// or <see cref="StoreLocation.LocalMachine"/></param>
        /// <param name="sigAlgorithm">the signature algorithm to be used. Must be one the <see cref="quateza.Sdk.Signing.XmlDSig.XmlDSigSignatureAlgorithm"/> has. Cannot be SHA224. Use <c>XmlDSigSignatureAlgorithm.Sha384</c> as default</param>
        /// <returns>the signed Xml-Dsig Document</returns>
        public static XmlDocument SignResponse(BiometricServerResponse response, string certificateSubjectName, StoreLocation storeLocation,
            XmlDSigSignatureAlgorithm sigAlgorithm)
        {
            // Both argument checks run before the store is opened, so a bad argument never touches
            // the certificate store.
            if (response == null)
            {
                throw new ArgumentException("response may not be null.");
            }
            if (string.IsNullOrEmpty(certificateSubjectName))
            {
                throw new ArgumentException("certificateSubjectName may not be null or empty");
            }

            X509Store certStore = new X509Store(storeLocation);
            // With OpenExistingOnly, a store that does not exist is not created; Open throws
            // instead.
            certStore.Open(OpenFlags.OpenExistingOnly);
            
            X509Certificate2Collection certs = certStore.Certificates;

            X509Certificate2 signingCertificate = null;
            // The first certificate in store order that has a private key and whose subject
            // contains the text wins. When several match, the order of the store decides, and a
            // matching certificate without a private key is skipped.
            foreach (X509Certificate2 cert in certs)
            {
                // Both sides are lowered, so "cn=acme" matches a subject of "CN=ACME, OU=TSD".
                if (cert.SubjectName.Name.ToLower().Contains(certificateSubjectName.ToLower()) && cert.HasPrivateKey)
                {
                    signingCertificate = cert;
                    break;
                }
            }

            if (signingCertificate == null)
            {
                throw new ArgumentException("No certificate with the subject Name '" + certificateSubjectName + "' Could be found in store: " + storeLocation.ToString());
            }
            else
            {
                // sign it
                XmlDocument responseDoc = response.ToXmlDoc();
                // Signing has three steps. PrepareSigning returns the bytes to sign, SignData
                // makes the raw signature over them, and FinalizeSigning puts that signature into
                // the document. The same certificate and sigAlgorithm go to both PrepareSigning
                // and SignData, so the prepared bytes and the signature agree on one algorithm.
                ControlledXmlDSig ctrlXmlDSig = new ControlledXmlDSig(responseDoc, XmlSignatureType.Enveloped);
                byte[] dataToSign = ctrlXmlDSig.PrepareSigning(signingCertificate, null, sigAlgorithm, PrepareReturnData.Data);
                byte[] sigData = SignData(dataToSign, signingCertificate, sigAlgorithm);
                SignedDocumentObject sigState = ctrlXmlDSig.FinalizeSigning(sigData, false);
                certStore.Close();
                return sigState.SignedDocument;
            }
        }


        /// <summary>
        /// Digitally signs a byte array using a given certificae
        /// </summary>
        /// <param name="dataToSign">The byte array to be signed</param>
        /// <param name="certificate">the certificate use for signing. Must include a privte key which is accessible (smce propagram must be allowed to read it</param>
        /// <param name="sigAlgorithm">the signature algorithm used for signing</param>
        /// <returns>the raw signature bytes</returns>
        private static byte[] SignData(byte[] dataToSign, X509Certificate2 certificate, XmlDSigSignatureAlgorithm sigAlgorithm)
        {
            byte[] result = null;

            // Every supported branch returns the bare signature value, not a CMS container. Sha224
            // and any value not listed end in ArgumentException.
            switch (sigAlgorithm)
            {
                case XmlDSigSignatureAlgorithm.MD5:
                    // The MD5 branch casts the private key directly, so a key of any other type
                    // throws InvalidCastException here.
                    RSACryptoServiceProvider signingKey = (RSACryptoServiceProvider)certificate.PrivateKey;
                    result = signingKey.SignData(dataToSign, "MD5");
                    break;
                case XmlDSigSignatureAlgorithm.Sha1:
                    // SHA-1 always goes through CMS and has no OS version check.
                    byte[] sha1SignedCms = SignWithSystemCryptEncodedMessage(certificate, dataToSign, new Oid(SecurityExtensions.SignatureAlgorithmSha1Oid));
                    result = ExtractSignatureFromSignedCms(sha1SignedCms, dataToSign);
                    break;
                case XmlDSigSignatureAlgorithm.Sha256:
                    // before windows vista we won't use a rsaencryptedmessage because it behaves wrongly
                    Version sigMinOsVersion = new Version(Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor);
                    Version sigMinOsVersionNeeded = new Version(6, 0); // that is windows Vista and above
                    if(sigMinOsVersion.CompareTo(sigMinOsVersionNeeded) < 0)
                    {
                        RsaSigner rsaSigner = new RsaSigner(certificate);
                        result = rsaSigner.SignData(dataToSign, SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha256);
                    }
                    else
                    {
                        byte[] sha256SignedCms = SignWithSystemCryptEncodedMessage(certificate, dataToSign, new Oid(SecurityExtensions.SignatureAlgorithmSha256Oid));
                        result = ExtractSignatureFromSignedCms(sha256SignedCms, dataToSign);
                    }
                    break;
                case XmlDSigSignatureAlgorithm.Sha384:
                    // Same version rule as the Sha256 branch. Only the algorithm identifier
                    // differs.
                    Version sig384MinOsVersion = new Version(Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor);
                    Version sig384MinOsVersionNeeded = new Version(6, 0); // that is windows Vista and above
                    if (sig384MinOsVersion.CompareTo(sig384MinOsVersionNeeded) < 0)
                    {
                        RsaSigner rsaSigner = new RsaSigner(certificate);
                        result = rsaSigner.SignData(dataToSign, SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha384);
                    }
                    else
                    {
                        byte[] sha384SignedCms = SignWithSystemCryptEncodedMessage(certificate, dataToSign, new Oid(SecurityExtensions.SignatureAlgorithmSha384Oid));
                        result = ExtractSignatureFromSignedCms(sha384SignedCms, dataToSign);
                    }
                    break;
                case XmlDSigSignatureAlgorithm.Sha512:
                    // Same version rule as the Sha256 branch. Only the algorithm identifier
                    // differs.
                    Version sig512MinOsVersion = new Version(Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor);
                    Version sig512MinOsVersionNeeded = new Version(6, 0); // that is windows Vista and above
                    if (sig512MinOsVersion.CompareTo(sig512MinOsVersionNeeded) < 0)
                    {
                        RsaSigner rsaSigner = new RsaSigner(certificate);
                        result = rsaSigner.SignData(dataToSign, SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha512);
                    }
                    else
                    {
                        byte[] sha512SignedCms = SignWithSystemCryptEncodedMessage(certificate, dataToSign, new Oid(SecurityExtensions.SignatureAlgorithmSha512Oid));
                        result = ExtractSignatureFromSignedCms(sha512SignedCms, dataToSign);
                    }
                    break;
                case XmlDSigSignatureAlgorithm.Sha224:
                default:
                    throw new ArgumentException("Signature algorithm: " + sigAlgorithm + " is not supported at the moment.");
            }
            return result;
        }

        /// <summary>
        /// Builds a detached CMS SignedData, because the second SignedCms argument is true, so the
        /// encoded message carries no copy of dataToSign. The oid sets only the digest algorithm;
        /// the key algorithm comes from the certificate.
        /// </summary>
        private static byte[] SignWithSystemCryptEncodedMessage(X509Certificate2 certificate, byte[] dataToSign, Oid signingOid)
        {
            ContentInfo contentInfo = new ContentInfo(dataToSign);
            SignedCms signedCms = new SignedCms(contentInfo, true);
            CmsSigner signer = new CmsSigner(certificate);
            signer.DigestAlgorithm = signingOid;
            // With silent set to false, ComputeSignature may show a prompt when the private key
            // asks for user input.
            signedCms.ComputeSignature(signer, false);
            byte[] signBytes = signedCms.Encode();
            return signBytes;
        }

        /// <summary>
        /// The CMS is detached, so the signed bytes must be passed in again to rebuild
        /// CmsSignedData. Returns the first signer's signature bytes, or null when there is no
        /// signer.
        /// </summary>
        private static byte[] ExtractSignatureFromSignedCms(byte[] messageData, byte[] dataSigned)
        {
            CmsProcessable contents = new CmsProcessableByteArray(dataSigned);
            CmsSignedData cmSigned = new CmsSignedData(contents, Org.BouncyCastle.Asn1.Cms.ContentInfo.GetInstance(Asn1Object.FromByteArray(messageData)));
            byte[] signature = null;
            foreach (SignerInformation si in cmSigned.GetSignerInfos().GetSigners())
            {
                signature = si.GetSignature(); // "real" sigbytes
                break; // we just take the first one - we expect only one
            }
            return signature;
        }

        /// <summary>
        /// Verifies a <see cref="BiometricServerResponse"/> for validity and extracts the original object on success
        /// </summary>
        /// <param name="filePathToSignedResponse">The path to a XmlFile containing a signed <see cref="BiometricServerResponse"/>. The file must be a valid and signed response XML file.</param>
        /// <returns>A wrapper object containing the <see cref="BiometricServerResponse"/> object and the <see cref="X509Certificate2"/> used for signing. If any error occures
        /// during verification, an exception will be thrown</returns>
        /// <exception cref="ArgumentException">the document is not a signed <see cref="BiometricServerResponse"/></exception>
        /// <exception cref="VerificationException">the siganture could not be verified</exception>
        public static VerificationResult VerifyResponse(string filePathToSignedResponse)
        {

            XmlDocument signedResponse = new XmlDocument();
            // Whitespace must be kept before Load, because the digest covers the XML as it was
            // signed. Dropping whitespace nodes would change it.
            signedResponse.PreserveWhitespace = true;
            signedResponse.Load(filePathToSignedResponse);

            return VerifyResponse(signedResponse);
        }

        /// <summary>
        /// Verifies a <see cref="BiometricServerResponse"/> for validity and extracts the original object on success
        /// </summary>
        /// <param name="signedResponse">a byte array containing a signed <see cref="BiometricServerResponse"/>. The bytes must represent a valid and signed response XML file.</param>
        /// <returns>A wrapper object containing the <see cref="BiometricServerResponse"/> object and the <see cref="X509Certificate2"/> used for signing. If any error occures
        /// during verification, an exception will be thrown</returns>
        /// <exception cref="ArgumentException">the document is not a signed <see cref="BiometricServerResponse"/></exception>
        /// <exception cref="VerificationException">the siganture could not be verified</exception>
        public static VerificationResult VerifyResponse(byte[] signedResponse)
        {
            XmlDocument signedResponseDoc = new XmlDocument();
            // Same whitespace rule as the file path overload.
            signedResponseDoc.PreserveWhitespace = true;
            signedResponseDoc.Load(new System.IO.MemoryStream(signedResponse));
            return VerifyResponse(signedResponseDoc);
        }

        /// <summary>
        /// Verifies a <see cref="BiometricServerResponse"/> for validity and extracts the original object on success
        /// </summary>
        /// <param name="signedResponse">a valid and signed <see cref="BiometricServerResponse"/></param>
        /// <returns>A wrapper object containing the <see cref="BiometricServerResponse"/> object and the <see cref="X509Certificate2"/> used for signing. If any error occures
        /// during verification, an exception will be thrown</returns>
        /// <exception cref="ArgumentException">the document is not a signed <see cref="BiometricServerResponse"/></exception>
        /// <exception cref="VerificationException">the siganture could not be verified</exception>
        public static VerificationResult VerifyResponse(XmlDocument signedResponse)
        {
            // check xml root node, maybe someone gave us an unsigned document
            if (signedResponse.DocumentElement == null || signedResponse.DocumentElement.Name != BiometricServerResponse.XmlRootNode)
            {
                throw new ArgumentException("The provided document's root node is not a BiometricServerResponse node");
            }

            XmlDSigVerifier verifier = new XmlDSigVerifier();
            // Only the first result is examined; further signatures in the document do not affect
            // the outcome.
            XmlDSigVerificationResult[] result = verifier.VerifyDSigDocument(signedResponse, false, false);
            // A missing or empty result means ArgumentException (unsigned), while a present but
            // invalid signature means VerificationException. Callers can tell the two apart by
            // type.
            if (result == null || result.Length < 1)
            {
                throw new ArgumentException("The provided document seems to be unsigned - signature check failed");
            }
            // Success depends only on DocumentIntegrityStatus of the first result.
            if (result[0].DocumentIntegrityStatus != XmlDocumentIntegrityStatus.Ok)
            {
                throw new VerificationException("The provided document could not be verified for integrity (signature not valid).  Reason: "+ result[0].DocumentIntegrityStatus.ToString());
            }
            else
            {
                VerificationResult verifyResult = new VerificationResult();
                verifyResult.SigningCertificate = result[0].CertificateTrustStatus.ValidatedCertificate;
                // The response is parsed only after the integrity check has passed.
                verifyResult.BioServerResponse = BiometricServerResponse.FromXmlDocument(signedResponse);
                return verifyResult;
            }
        }

        /// <summary>
        /// Encapsualtes the result of a successfull verification of a <see cref="BiometricServerResponse"/> object
        /// </summary>
        public class VerificationResult
        {
            /// <summary>
            /// Filled only by VerifyResponse after a successful integrity check. A new instance
            /// holds nulls.
            /// </summary>
            private BiometricServerResponse mResponse;
            /// <summary>
            /// The verified response object
            /// </summary>
            public BiometricServerResponse BioServerResponse
            {
                get { return mResponse; }
                set { mResponse = value; }
            }

            private X509Certificate2 mSigningCert;
            /// <summary>
            /// Gets or sets the validated signing certificate.
            /// </summary>
            public X509Certificate2 SigningCertificate
            {
                get { return mSigningCert; }
                set { mSigningCert = value; }
            }
        }
    }
}
