/*
 * Signs a PKCS#7/CMS document in two phases, so that the private key can live outside this
 * process. PrepareDocument builds a placeholder CMS signed with throwaway key material, then
 * hashes its encoded signed attributes; the caller signs that hash elsewhere. FinalizeDocument
 * checks the returned signature against the stored hash and the certificate's public key. It then
 * writes the signature into each signer info, optionally timestamps it, and rebuilds the
 * certificate store. The instance fields carry the state between the two phases, so Prepare must
 * run before Finalize. The static PrepareSignature/FinalizeSignature pair moves that state through
 * a CmsPreparationResult so that two different instances can do the two halves. The
 * *ExistingCmsObject pair signs the content of an existing CMS and merges the new signers into it.
 */
namespace quateza.Sdk.Signing.Pkcs7
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    using Org.BouncyCastle.Asn1;
    using Org.BouncyCastle.Asn1.Cms;
    using Org.BouncyCastle.Asn1.X509;
    using Org.BouncyCastle.Cms;
    using Org.BouncyCastle.Crypto;
    using Org.BouncyCastle.Math;
    using Org.BouncyCastle.Security;
    using Org.BouncyCastle.X509;
    using Org.BouncyCastle.X509.Store;

    using quateza.Sdk.CryptoUtilities.AsymmetricSigners;
    using quateza.Sdk.CryptoUtilities.Digests;
    using quateza.Sdk.Signing.Common;
    using quateza.Sdk.Signing.Common.Timestamping;
    using X509Certificate2 = System.Security.Cryptography.X509Certificates.X509Certificate2;

    public class Pkcs7ExternalSigner : IPkcs7Signer
    {
        /// <summary>
        /// Placeholder CMS built during preparation. FinalizeDocument reuses its signers'
        /// attributes and algorithms, its signed content and its CRLs, and replaces only the
        /// signature value.
        /// </summary>
        protected CmsSignedData DummyCms;

        /// <summary>
        /// Digest of the placeholder signer's encoded signed attributes; the external signature
        /// must verify against exactly these bytes.
        /// </summary>
        protected byte[] HashToSign;

        /// <summary>
        /// Set only in the EC branch of PrepareDocument; it selects ECDSA verification and the DER
        /// re-encoding of R and S in FinalizeDocument.
        /// </summary>
        protected bool IsEcdsaSig;

        /// <summary>
        /// Set by FinalizePreparing, or directly by FinalizeSignature; FinalizeDocument refuses to
        /// run while it is false.
        /// </summary>
        protected bool Prepared;

        protected Pkcs7Configuration Configuration;

        /// <summary>
        /// Finalizes without a timestamp by passing a null timestamp configuration.
        /// </summary>
        public byte[] FinalizeDocument(byte[] signature)
        {
            return FinalizeDocument(signature, null);
        }

        public byte[] FinalizeDocument(byte[] signature, SignatureTimestampConfiguration timestampConfiguration)
        {
            if (!Prepared || DummyCms == null)
            {
                throw new InvalidOperationException("Cannot finalize the document which wasn't prepared!");
            }

            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }

            // SignatureAlgorithm is set by PrepareDocument(byte[], ...) or by FinalizeSignature;
            // its OID is mapped back to the digest that the RSA check uses.
            var digestAlgorithm = Digest.MapOidToDigestAlgorithm(SignatureAlgorithm);
            bool isValid;
            // The signature is verified before it is embedded, so a signature that does not match
            // HashToSign raises InvalidSignatureException and no CMS is returned.
            if (IsEcdsaSig)
            {
                var ecsig = new EcdsaSignatureValues(signature);
                var verifier = new EcdsaSigner(Configuration.SigningCertificate);
                isValid = verifier.VerifyHash(HashToSign, ecsig);
            }
            else
            {
                var verifier = new RsaSigner(Configuration.SigningCertificate);
                isValid = verifier.VerifyDataByHash(HashToSign, signature, digestAlgorithm);
            }

            if (!isValid)
            {
                throw new InvalidSignatureException("The provided signature was invalid!");
            }

            // CMS stores an ECDSA signature as a DER SEQUENCE of two INTEGERs. BigInteger(1, ...)
            // reads each component as unsigned, so a component whose first byte is 0x80 stays
            // positive and gets a leading zero byte in DER instead of turning negative.
            if (IsEcdsaSig)
            {
                var sig = new EcdsaSignatureValues(signature);
                signature = new DerSequence(
                    new DerInteger(new BigInteger(1, sig.ComponentR)),
                    new DerInteger(new BigInteger(1, sig.ComponentS))).GetDerEncoded();
            }

            // Converted to a BouncyCastle certificate so its TBS structure can supply the issuer
            // and serial number that identify the signer.
            var signingCertificate = DotNetUtilities.FromX509Certificate(Configuration.SigningCertificate);

            var infosToChange = new List<SignerInformation>();
            // Each placeholder signer is rebuilt with the same digest algorithm, signed
            // attributes, signature algorithm and unsigned attributes, and only the signature
            // octets are swapped. Because the signed attributes are unchanged, the bytes hashed
            // into HashToSign stay the ones the external signature covers.
            foreach (SignerInformation signerInfo in DummyCms.GetSignerInfos().GetSigners())
            {
                var signerInfoTemplateCms = signerInfo.ToSignerInfo();
                var octetString = new DerOctetString(signature);
                TbsCertificateStructure tbsCertificateStructure =
                    TbsCertificateStructure.GetInstance(Asn1Object.FromByteArray(signingCertificate.GetTbsCertificate()));
                var preparedSignerInfo = new SignerInformation(
                    new SignerInfo(
                        new SignerIdentifier(
                            new IssuerAndSerialNumber(tbsCertificateStructure.Issuer, tbsCertificateStructure.SerialNumber.Value)),
                        signerInfoTemplateCms.DigestAlgorithm,
                        signerInfoTemplateCms.AuthenticatedAttributes,
                        signerInfoTemplateCms.DigestEncryptionAlgorithm,
                        octetString,
                        signerInfoTemplateCms.UnauthenticatedAttributes),
                    signerInfo.ContentType,
                    DummyCms.SignedContent,
                    null);
                // The timestamp is applied per signer only after the real signature value is in
                // place in the signer info handed over.
                if (timestampConfiguration != null)
                {
                    preparedSignerInfo = TimestampSingleSignerInformation(preparedSignerInfo, timestampConfiguration);
                }

                infosToChange.Add(preparedSignerInfo);
            }

            var newStore = new SignerInformationStore(infosToChange);
            var replaced = CmsSignedData.ReplaceSigners(DummyCms, newStore);
            // Starts the certificate list with the signing certificate, then appends every
            // certificate already present in the CMS whose signers were just replaced.
            var missingCertificates = new List<X509Certificate>() { signingCertificate };

            AddOldCertificatesToList(replaced, missingCertificates);
            // Drops every certificate whose issuer DN equals the cached string, compared ignoring
            // case in the current culture.
            missingCertificates.RemoveAll(
                p => StringResourceCache.GetCachedString(-1440416259).Equals(
                    p.IssuerDN.ToString(),
                    StringComparison.CurrentCultureIgnoreCase));

            var certificatesStore = AddCertificateListToCertificateStore(
                Configuration.RootCertificateChain,
                missingCertificates);
            // The CRLs come from the placeholder, which is where CRL data included at preparation
            // ends up.
            var finalWithStores = CmsSignedData.ReplaceCertificatesAndCrls(
                replaced,
                certificatesStore,
                DummyCms.GetCrls(),
                null);

            return EncodeSignedCms(finalWithStores);
        }

        /// <summary>
        /// Stores the configuration for FinalizeDocument. OCSP responses and CRL data reach the
        /// signed attributes only for Adobe signatures, so only then are they covered by the hash.
        /// </summary>
        protected byte[] PrepareDocument(CmsProcessable data, Pkcs7Configuration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            Configuration = configuration;

            List<byte[]> ocspData = null;
            if (configuration.AdobeSignature)
            {
                ocspData = configuration.OcspResponses;
            }

            var dataAttributes = GetSignedAttributes(
                ocspData,
                configuration.AdobeSignature ? configuration.CrlData : null,
                configuration.LocalTime,
                configuration.SigningCertificate);

            // The public key OID picks the placeholder key: rsaEncryption uses the fixed material
            // from SigningKeyMaterial.aeo() and aep(), and id-ecPublicKey generates a fresh EC key
            // pair. Either way, the placeholder signature value is discarded in FinalizeDocument.
            var alg = configuration.SigningCertificate.PublicKey.Oid.Value;
            if (alg.Equals("1.2.840.113549.1.1.1"))
            {
                DummyCms = Sign(
                    SigningKeyMaterial.aeo(),
                    SigningKeyMaterial.aep(),
                    data,
                    dataAttributes,
                    Configuration);
            }
            else if (alg.Equals("1.2.840.10045.2.1"))
            {
                IsEcdsaSig = true;
                var x509 = DotNetUtilities.FromX509Certificate(Configuration.SigningCertificate);
                var keyPairGenerator = GeneratorUtilities.GetKeyPairGenerator("EC");
                keyPairGenerator.Init(new KeyGenerationParameters(new SecureRandom(), 239));
                DummyCms =
                    Sign(x509, keyPairGenerator.GenerateKeyPair(), data, dataAttributes, Configuration);
            }

            // Returns the hash that the external signer must sign.
            return FinalizePreparing();
        }

        /// <summary>
        /// Sets SignatureAlgorithm from the configured hash algorithm before preparing, which
        /// FinalizeDocument needs in order to choose the digest for RSA verification.
        /// </summary>
        public byte[] PrepareDocument(byte[] data, Pkcs7Configuration configuration)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            SignatureAlgorithm = MapSignatureAlgorithms(configuration.HashAlgorithm);
            return PrepareDocument(new CmsProcessableByteArray(data), configuration);
        }

        /// <summary>
        /// Hashes the DER-encoded signed attributes with each signer's own digest algorithm. If
        /// there is more than one signer, only the last hash is kept; with none, null is stored and
        /// returned. It also marks the instance as prepared.
        /// </summary>
        protected byte[] FinalizePreparing()
        {
            byte[] hashToSign = null;
            foreach (SignerInformation signerInformation in DummyCms.GetSignerInfos().GetSigners())
            {
                var signedAttributes = signerInformation.GetEncodedSignedAttributes();
                var digest = DigestUtilities.GetDigest(signerInformation.DigestAlgOid);
                digest.BlockUpdate(signedAttributes, 0, signedAttributes.Length);
                hashToSign = DigestUtilities.DoFinal(digest);
            }

            Prepared = true;
            HashToSign = hashToSign;
            return hashToSign;
        }

        /// <summary>
        /// Runs preparation on a throwaway instance and packs everything FinalizeSignature needs
        /// into the result: the hash, the encoded placeholder CMS, the certificate and the hash
        /// algorithm.
        /// </summary>
        public static CmsPreparationResult PrepareSignature(byte[] data, Pkcs7Configuration configuration)
        {
            var signer = new Pkcs7ExternalSigner();
            var hash = signer.PrepareDocument(
                new CmsProcessableByteArray(data),
                configuration);

            return new CmsPreparationResult
                       {
                           Hash = hash,
                           PreparedCms = signer.GetPreparedCms(),
                           SigningCertificate = configuration.SigningCertificate,
                           HashAlgorithm = configuration.HashAlgorithm,
                       };
        }

        public static byte[] FinalizeSignature(CmsPreparationResult preparationResult, byte[] signature,
            List<X509Certificate2> rootCertificates, SignatureTimestampConfiguration timestampConfiguration, out string signatureId)
        {
            // The signature id is computed from the signature bytes as received, before any ECDSA
            // re-encoding.
            signatureId = Pkcs7Verifier.ComputeSignatureHash(signature);

            byte[] result;
            var signer = new Pkcs7ExternalSigner();
            {
                signer.DummyCms = new CmsSignedData(preparationResult.PreparedCms);
                signer.Prepared = true;
                signer.HashToSign = preparationResult.Hash;
                // Only the roots and the signing certificate are needed here, because OCSP, CRL
                // and time data already sit in the signed attributes of the prepared CMS.
                signer.Configuration = new Pkcs7Configuration
                                           {
                                               RootCertificateChain = rootCertificates,
                                               SigningCertificate = preparationResult.SigningCertificate
                                           };

                signer.SignatureAlgorithm = MapSignatureAlgorithms(preparationResult.HashAlgorithm);

                result = signer.FinalizeDocument(signature, timestampConfiguration);
            }

            return result;
        }

        public static CmsPreparationResult PrepareAddSignatureToExistingCmsObject(
            byte[] cmsObject, Pkcs7Configuration configuration)
        {
            if (cmsObject == null)
            {
                throw new ArgumentNullException(nameof(cmsObject));
            }

            // The content of the existing CMS is signed again as a new, separate CMS;
            // FinalizeAddSignatureToExistingCmsObject later merges the two.
            var containedContent = GetSignedContentBytes(new CmsSignedData(cmsObject));

            var result = PrepareSignature(containedContent, configuration);
            return result;
        }

        public byte[] GetPreparedCms()
        {
            return DummyCms.GetEncoded();
        }

        public static byte[] FinalizeAddSignatureToExistingCmsObject(CmsPreparationResult preparationResult,
            byte[] originalCms, byte[] signature, List<X509Certificate2> rootCertificates,
            SignatureTimestampConfiguration timestampConfiguration, out string signatureId)
        {
            var newCmsRaw = FinalizeSignature(preparationResult, signature, rootCertificates, timestampConfiguration,
                out signatureId);
            return MergeCmsSignedData(originalCms, newCmsRaw);
        }

        /// <summary>
        /// Collects the new CMS's signers first and then the original ones, and combines the
        /// certificates of both. The original CMS supplies the content and the CRLs of the result.
        /// </summary>
        private static byte[] MergeCmsSignedData(
            byte[] originalCms, byte[] newCms)
        {
            var originalCmsObject = new CmsSignedData(originalCms);
            var newCmsObject = new CmsSignedData(newCms);

            var signersAndCertificates = new SignerAndCertificateSet
                                             {
                                                 Signers = new ArrayList(),
                                                 Certificates = new ArrayList()
                                             };

            ExtractSignersAndCertificatesFromCmsObject(newCmsObject, ref signersAndCertificates);
            ExtractSignersAndCertificatesFromCmsObject(originalCmsObject, ref signersAndCertificates);

            var combinedSigners = new SignerInformationStore(signersAndCertificates.Signers);
            var combined = CmsSignedData.ReplaceSigners(originalCmsObject, combinedSigners);

            var certificateStore = X509StoreFactory.Create(
                "Certificate/Collection",
                new X509CollectionStoreParameters(signersAndCertificates.Certificates));

            var combinedWithCerts = CmsSignedData.ReplaceCertificatesAndCrls(
                combined,
                certificateStore,
                originalCmsObject.GetCrls(),
                null);
            return combinedWithCerts.GetEncoded();
        }

        private static void AddOldCertificatesToList(CmsSignedData cmsData, IList certificates)
        {
            // A null selector matches every certificate in the store.
            foreach (var certificateFromStore in cmsData.GetCertificates("Collection").GetMatches(null))
            {
                certificates.Add(certificateFromStore);
            }
        }

        private static void ExtractSignersAndCertificatesFromCmsObject(CmsSignedData cmsObject,
            ref SignerAndCertificateSet signersAndCertificates)
        {
            signersAndCertificates.Signers.AddRange(cmsObject.GetSignerInfos().GetSigners());
            AddOldCertificatesToList(cmsObject, signersAndCertificates.Certificates);
        }

        /// <summary>
        /// Groups the signer and certificate lists that MergeCmsSignedData builds up from both CMS
        /// objects.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct SignerAndCertificateSet
        {
            public ArrayList Signers;

            public ArrayList Certificates;
        }
    }
}
