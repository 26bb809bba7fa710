using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Collections;
using quateza.Sdk.Crypto.Utilities.AsymmetricSigners;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Signing.Common.Timestamping;
using quateza.Sdk.Common.Exceptions;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace quateza.Sdk.Signing.Pkcs7
{
    /// <inheritdoc />
    public class Pkcs7ExternalSigner : IPkcs7Signer
    {
        #region Fields
        /// <summary>
        /// CMS built around a placeholder key whose signed attributes are what the external party
        /// signs; its signature value is replaced on finalize.
        /// </summary>
        protected CmsSignedData DummyCms;

        /// <summary>
        /// Digest of the encoded signed attributes of the last signer in DummyCms; the external
        /// signature is checked against it.
        /// </summary>
        protected byte[] HashToSign;

        /// <summary>
        /// Set only when the signing certificate has an EC public key, so finalize expects raw R
        /// and S values instead of an RSA signature.
        /// </summary>
        protected bool IsEcdsaSig;

        /// <summary>
        /// Guards FinalizeDocument, which throws until preparation has produced DummyCms and
        /// HashToSign.
        /// </summary>
        protected bool Prepared;

        /// <summary>
        /// Properties of prepared signature.
        /// </summary>
        protected Pkcs7Configuration Configuration;
        #endregion

        /// <summary>
        /// Finalize the prepared document with the provided parameters.
        /// </summary>
        /// <param name="signature">Signature raw data.</param>
        /// <returns>CMS byte data including signature.</returns>
        public byte[] FinalizeDocument(byte[] signature)
        {
            return FinalizeDocument(signature, null);
        }

        /// <summary>
        /// Finalize the prepared document with the provided parameters.
        /// </summary>
        /// <param name="signature">Signature raw data</param>
        /// <param name="timestampConfiguration">Time stamp trust configuration.</param>
        /// <returns>CMS byte data including signature.</returns>
        public byte[] FinalizeDocument(byte[] signature, SignatureTimestampConfiguration timestampConfiguration)
        {
            bool verified;
            if (!Prepared || DummyCms == null)
            {
                throw new InvalidOperationException("Signature has not been prepared.");
            }
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }

            // SignatureAlgorithm must have been set beforehand by PrepareDocument(byte[], ...) or
            // FinalizeSignature; otherwise the digest type cannot be mapped.
            var signatureAlgorithmDigestType = Digest.MapOidToDigestAlgorithm(SignatureAlgorithm);
            if (IsEcdsaSig)
            {
                var ecdsaSignature = new EcdsaSignatureValues(signature);
                var signer = new EcdsaSigner(Configuration.SigningCertificate);

                // The supplied signature is checked against the prepared hash before it is
                // embedded, so a mismatched signature throws instead of producing an unusable
                // container.
                verified = signer.VerifyHash(HashToSign, ecdsaSignature);
            }
            else
            {
                var signer = new RsaSigner(Configuration.SigningCertificate);
                verified = signer.VerifyDataByHash(HashToSign, signature, signatureAlgorithmDigestType);
            }

            if (!verified)
            {
                throw new InvalidSignatureException("Signature verification not successful.");
            }

            // Set signature
            if (IsEcdsaSig)
            {
                // CMS stores ECDSA signatures as a DER SEQUENCE of two INTEGERs, so the raw R and
                // S values are re-encoded after verification; the positive sign flag keeps a high
                // leading bit from reading as negative.
                var ecdsaSignatureValues = new EcdsaSignatureValues(signature);
                signature = new DerSequence(new DerInteger(new BigInteger(1, ecdsaSignatureValues.SignatureR)),
                    new DerInteger(new BigInteger(1, ecdsaSignatureValues.SignatureS))).GetDerEncoded();
            }

            // First sigAttrs (authenticatedAttributes)
            var signerCert = DotNetUtilities.FromX509Certificate(Configuration.SigningCertificate);
            List<SignerInformation> outSignInfo = new List<SignerInformation>();
            // Every signer in the placeholder CMS is rebuilt with the real signature, keeping its
            // digest algorithm and signed and unsigned attributes unchanged so the prepared hash
            // still matches.
            foreach (SignerInformation si in DummyCms.GetSignerInfos().GetSigners())
            {
                var infoStruct = si.ToSignerInfo();

                DerOctetString encodedData = new DerOctetString(signature);
                // The signer identifier is rebuilt from the real certificate's issuer and serial
                // number because, in the RSA case, the placeholder CMS was built with a different
                // certificate.
                TbsCertificateStructure tbscertificate = TbsCertificateStructure.GetInstance(Asn1Object.FromByteArray(signerCert.GetTbsCertificate()));
                SignerInformation signerInfo =  ToSignerInformation(
                    new SignerInfo(
                        new SignerIdentifier(new IssuerAndSerialNumber(tbscertificate.Issuer, tbscertificate.SerialNumber.Value)),
                        infoStruct.DigestAlgorithm, infoStruct.AuthenticatedAttributes,
                        infoStruct.DigestEncryptionAlgorithm, encodedData, infoStruct.UnauthenticatedAttributes),
                    DummyCms);

                if (timestampConfiguration != null)
                {
                    // The timestamp is applied after the real signature is set, because it covers
                    // the signature value.
                    signerInfo = IPkcs7Signer.TimestampSingleSignerInformation(signerInfo, timestampConfiguration);
                }

                outSignInfo.Add(signerInfo);
            }

            var outInfo = new SignerInformationStore(outSignInfo);

            var outCms = CmsSignedData.ReplaceSigners(DummyCms, outInfo);
            var certs = new List<X509Certificate>() {signerCert};
            // Certificates already in the CMS are kept alongside the signing certificate, so the
            // list may contain duplicates.
            getAllCertificatesFromCms(outCms, certs);

            // Certificates with one particular issuer DN are dropped from the output, compared
            // case-insensitively in the current culture.
            certs.RemoveAll(s => ResourceStringDecoder.GetString(126540469).Equals(s.IssuerDN.ToString(), StringComparison.CurrentCultureIgnoreCase));

            var cs = IPkcs7Signer.AddCertificateListToCertificateStore(Configuration.RootCertificateChain, certs);
            // Only the CRLs of the placeholder CMS are carried over; the attribute certificate
            // store is cleared.
            return IPkcs7Signer.EncodeSignedCms(CmsSignedData.ReplaceCertificatesAndCrls(outCms, cs, DummyCms.GetCrls(), null));
        }

        /// <summary>
        /// Prepares a Signature to be finalized later with a provided Hash.
        /// </summary>
        /// <param name="data">The document data.</param>
        /// <param name="configuration">Properties of the signature.</param>
        /// <returns>The hash of the merged attributes to be signed.</returns>
        protected byte[] PrepareDocument(CmsProcessable data, Pkcs7Configuration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            Configuration = configuration;
            // OCSP responses and CRLs go into the signed attributes only for Adobe-style
            // signatures and are otherwise passed as null.
            var ocspResponses = configuration.AdobeSignature ? configuration.OcspResponses : null;
            DefaultSignedAttributeTableGenerator signedAttributeTable = GetSignedAttributes(ocspResponses,
                configuration.AdobeSignature ? configuration.CrlData : null,
                configuration.LocalTime, configuration.SigningCertificate);

            string keyAlgorithm = configuration.SigningCertificate.PublicKey.Oid.Value;
            // Only RSA and EC keys are handled; any other key leaves DummyCms null, which makes
            // FinalizePreparing fail.
            switch (keyAlgorithm)
            {
                case "1.2.840.113549.1.1.1": // http://www.oid-info.com/get/1.2.840.113549.1.1.1
                {
                    // RSA preparation signs with a generated certificate and key pair; only the
                    // signed-attribute digest is used later, so this signature is discarded.
                    DummyCms = IPkcs7Signer.Sign(CertificateFactory.CreateCertificate(), CertificateFactory.GetKeyPair(), data,
                        signedAttributeTable, Configuration);
                    break;
                }
                case "1.2.840.10045.2.1": // http://www.oid-info.com/get/1.2.840.10045.2.1
                {
                    IsEcdsaSig = true;
                    var cert = DotNetUtilities.FromX509Certificate(Configuration.SigningCertificate);
                    var kpg = GeneratorUtilities.GetKeyPairGenerator("ECDSA");
                    // A throwaway EC key of 239 bits signs the placeholder CMS; the real
                    // certificate is used so that the signer identifier and attributes refer to
                    // it.
                    kpg.Init(new KeyGenerationParameters(new SecureRandom(), 239));

                    DummyCms = IPkcs7Signer.Sign(cert, kpg.GenerateKeyPair(), data, signedAttributeTable, Configuration);
                    break;
                }
            }

            // FinalizePreparing has to run after DummyCms is assigned above.
            return FinalizePreparing();
        }

        /// <summary>
        /// Prepares a Signature to be finalized later with a provided Hash.
        /// </summary>
        /// <param name="data">The document data.</param>
        /// <param name="configuration">Properties of the signature.</param>
        /// <returns>The hash of the merged attributes to be signed.</returns>
        public byte[] PrepareDocument(byte[] data, Pkcs7Configuration configuration)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // The signature algorithm is derived here because the protected overload does not set
            // it; without it, finalizing fails.
            SignatureAlgorithm = IPkcs7Signer.MapSignatureAlgorithms(configuration.HashAlgorithm);
            return PrepareDocument(new CmsProcessableByteArray(data), configuration);
        }

        /// <summary>
        /// Finishes preparing the signature.
        /// </summary>
        protected byte[] FinalizePreparing()
        {
            IDigest digest = null;
            byte[] hash = null;
            // With several signers, only the hash of the last one is kept.
            foreach (SignerInformation signer in DummyCms.GetSignerInfos().GetSigners())
            {
                var attrs = signer.GetEncodedSignedAttributes();

                // compute expected digest
                digest = DigestUtilities.GetDigest(signer.DigestAlgOid);

                // Signs the DER-encoded signed attributes, not the content, as CMS requires once
                // signed attributes are present.
                digest.BlockUpdate(attrs, 0, attrs.Length);
                hash = DigestUtilities.DoFinal(digest);
            }

            Prepared = true;
            HashToSign = hash;
            return hash;
        }

        /// <summary>
        /// Prepare Signature.
        /// </summary>
        /// <param name="data">Hash that has to be signed.</param>
        /// <param name="configuration">Configuration properties.</param>
        /// <returns>Preparation result as object.</returns>
        public static CmsPreparationResult PrepareSignature(byte[] data, Pkcs7Configuration configuration)
        {
            var signer = new Pkcs7ExternalSigner();
            // Unlike the byte[] overload, this path does not set SignatureAlgorithm, so the
            // preparation result carries HashAlgorithm for finalization.
            var hash = signer.PrepareDocument(new CmsProcessableByteArray(data), configuration);

            var preparationResult = new CmsPreparationResult {Hash = hash, PreparedCms = signer.GetPreparedCms(), SigningCertificate = configuration.SigningCertificate, HashAlgorithm = configuration.HashAlgorithm};
            return preparationResult;

        }

        /// <summary>
        /// Finalizes a Signature with the addition that missing fields of the preparation result can be filled in and/or can be used for verification purposes.
        /// </summary>
        /// <param name="preparationResult">Preparation result.</param>
        /// <param name="signature">Signature bytes.</param>
        /// <param name="rootCertificates">Root certificates that can be added to the CMS.</param>
        /// <param name="timestampConfiguration">Time stamp configuration that can be added to the CMS.</param>
        /// <param name="signatureId">Returns the assigned ID of the signature.</param>
        public static byte[] FinalizeSignature(CmsPreparationResult preparationResult, byte[] signature,
            List<X509Certificate2> rootCertificates, SignatureTimestampConfiguration timestampConfiguration,
            out string signatureId)
        {
            // The signature ID is the SHA-256 hex of the raw signature bytes supplied by the
            // caller, taken before any ECDSA re-encoding.
            signatureId = Pkcs7Verifier.ComputeSha256Hex(signature);
            // Rebuilds signer state from the preparation result so finalization can run in another
            // process or instance than preparation.
            var signer = new Pkcs7ExternalSigner
            {
                DummyCms = new CmsSignedData(preparationResult.PreparedCms),
                Configuration =
                    new Pkcs7Configuration()
                    {
                        RootCertificateChain = rootCertificates,
                        SigningCertificate = preparationResult.SigningCertificate
                    },
                SignatureAlgorithm = IPkcs7Signer.MapSignatureAlgorithms(preparationResult.HashAlgorithm),
                Prepared = true,
                HashToSign = preparationResult.Hash,
                IsEcdsaSig = preparationResult.SigningCertificate?.PublicKey.Oid.Value == "1.2.840.10045.2.1"
            };

            var signedCms = signer.FinalizeDocument(signature, timestampConfiguration);
            return signedCms;
        }

        /// <summary>
        /// Prepare Signature Addition.
        /// </summary>
        /// <param name="cmsObject">Existing object that the signature should be added to.</param>
        /// <param name="configuration">Configuration properties.</param>
        /// <returns>Preparation result as object.</returns>
        public static CmsPreparationResult PrepareAddSignatureToExistingCmsObject(byte[] cmsObject,
            Pkcs7Configuration configuration)
        {
            if (cmsObject == null)
            {
                throw new ArgumentNullException("cmsObject");
            }

            var originalCms = new CmsSignedData(cmsObject);
            // The new signature covers the existing container's signed content, so it signs the
            // same data as the signers already there.
            var originalSignedContent = IPkcs7Signer.GetSignedContentBytes(originalCms);
            var preparationResult = PrepareSignature(originalSignedContent, configuration);
            return preparationResult;
        }

        /// <summary>
        /// Finalize the addition of a signature to an existing CMS object.
        /// </summary>
        /// <param name="preparationResult">Preparation result.</param>
        /// <param name="originalCms">CMS object that should be used for the addition.</param>
        /// <param name="signature">Signature bytes.</param>
        /// <param name="rootCertificates">Root certificates.</param>
        /// <param name="timestampConfiguration">Time stamping configuration.</param>
        /// <param name="signatureId">Out variable - resulting signature ID.</param>
        public static byte[] FinalizeAddSignatureToExistingCmsObject(CmsPreparationResult preparationResult,
            byte[] originalCms,
            byte[] signature, List<X509Certificate2> rootCertificates,
            SignatureTimestampConfiguration timestampConfiguration,
            out string signatureId)
        {
            var addedSignatureSignedCms = FinalizeSignature(preparationResult, signature,
                rootCertificates, timestampConfiguration,
                out signatureId);

            // The new signature is finalized as its own CMS first and then merged into the
            // existing container.
            var mergedCms = mergeTwoCmsObjects(originalCms, addedSignatureSignedCms);
            return mergedCms;
        }

        public byte[] GetPreparedCms()
        {
            return DummyCms.GetEncoded();
        }

        #region Private Methods

        private static byte[] mergeTwoCmsObjects(byte[] s1, byte[] s2)
        {
            var originalSignature = new CmsSignedData(s1);
            var addedSignatureSignature = new CmsSignedData(s2);

            var mergedSignerInfos = new List<SignerInformation>();
            var mergedCerts =
                new List<X509Certificate>();
            // Signers of the added CMS come first and the original signers follow; certificates of
            // both are gathered, which may include duplicates.
            addToCmsStructure(addedSignatureSignature);
            addToCmsStructure(originalSignature);

            var mergedSigners = new SignerInformationStore(mergedSignerInfos);
            // Content and CRLs come from the original container; only signers and certificates are
            // replaced.
            var mergedCmsSignatures =
                CmsSignedData.ReplaceCertificatesAndCrls(
                    CmsSignedData.ReplaceSigners(originalSignature, mergedSigners),
                    CollectionUtilities.CreateStore(mergedCerts), originalSignature.GetCrls(), null);
            var mergedBytes = mergedCmsSignatures.GetEncoded();
            return mergedBytes;

            void addToCmsStructure(CmsSignedData cms)
            {
                mergedSignerInfos.AddRange(cms.GetSignerInfos().GetSigners());
                getAllCertificatesFromCms(cms, mergedCerts);
            }
        }

        /// <summary>
        /// BouncyCastle keeps the SignerInformation constructor internal, so the signer info is read
        /// back from a copy of the CMS that holds only this signer.
        /// </summary>
        private static SignerInformation ToSignerInformation(SignerInfo signerInfo, CmsSignedData cms)
        {
            var signedData = SignedData.GetInstance(cms.ContentInfo.Content);
            var singleSigner = new SignedData(signedData.DigestAlgorithms, signedData.EncapContentInfo,
                signedData.Certificates, signedData.CRLs, new DerSet(signerInfo));
            foreach (SignerInformation signer in new CmsSignedData(cms.SignedContent,
                new ContentInfo(CmsObjectIdentifiers.SignedData, singleSigner)).GetSignerInfos().GetSigners())
            {
                return signer;
            }
            return null;
        }

        private static void getAllCertificatesFromCms(CmsSignedData cms, List<X509Certificate> certs)
        {
            foreach (var c in cms.GetCertificates().EnumerateMatches(null))
            {
                certs.Add(c);
            }
        }
        #endregion
    }
}
