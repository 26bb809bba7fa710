/*
 * Offers static entry points for signing PDFs and adding document timestamps.
 * SignWithCertificateFromCertStore looks up the signing certificate in a store and then takes one
 * of two paths. For an elliptic-curve key it prepares a hash, signs it with EcdsaSigner and
 * finalizes. Otherwise it prepares CMS data, builds a detached SignedCms with the .NET CmsSigner,
 * optionally adds revocation attributes and finalizes the encoded CMS. The PrepareSignature and
 * FinalizeSignature overloads expose the two halves separately, so a caller can produce the
 * signature value between them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Certificate;
using quateza.Sdk.Crypto.Utilities.AsymmetricSigners;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Pdf.PdfSignature.Pades;
using quateza.Sdk.Signing.Certificates;
using quateza.Sdk.Signing.Common.Timestamping;
using quateza.Sdk.Signing.Pkcs7;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;

namespace quateza.Sdk.Pdf.PdfSignature
{
    internal static class PdfSignature
    {
        // The reserved property names of a signature field (SignatureField.DefaultProperties).
        internal const string ExpectedName = "ExpectedName";
        internal const string ExpectedCreationTimestamp = "ExpectedCreationTimestamp";
        internal const string ExpectedReason = "ExpectedReason";
        internal const string ExpectedContactInfo = "ExpectedContactInfo";
        internal const string ExpectedLocation = "ExpectedLocation";
        internal const string ExpectedTsaDomain = "ExpectedTsaDomain";
        internal const string ExpectedTsaUser = "ExpectedTsaUser";
        internal const string ExpectedCertificate = "ExpectedCertificate";
        internal const string ExpectedAlgorithm = "ExpectedAlgorithm";
        internal const string ExpectedCompatibilityMode = "ExpectedCompatibilityMode";

        /// <summary>
        /// Runs once, before the first use of any member of this class, so PDFNet licensing is set
        /// up before any preparation, finalization or timestamping call.
        /// </summary>
        static PdfSignature()
        {
            ThirdPartyLicenses.InitPdfNet();
        }

        public static byte[] SignWithCertificateFromCertStore(byte[] pdfBytes, string configurationSetVisualSignatureXml, bool ignoreSha1AndForceSha256WhenCreatingVisualSignaturePdf, DirectoryInfo pdftronTempDirectoryPath, SignaturePreparationConfiguration signaturePreparationConfiguration, SignatureCryptographicDataCertificateStore certificateStoreData, ICertificateStore certificateStore)
        {
            // Copies the hash algorithm, chain and revocation data from the store descriptor.
            // SigningCertificate is filled in by the lookup below.
            var signatureCryptographicDataCertificate = new SignatureCryptographicDataCertificate
            {
                HashAlgorithm = certificateStoreData.HashAlgorithm,
                CertificateChain = certificateStoreData.CertificateChain,
                CertificateChainOcspResponses = certificateStoreData.CertificateChainOcspResponses,
                CertificateChainCrls = certificateStoreData.CertificateChainCrls
            };

            // Any exception from the lookup, including the ArgumentOutOfRangeException for an
            // unhandled descriptor type, is rethrown as SigningCertificateNotFoundInStoreException
            // with the original as its inner exception.
            try
            {
                // Get signing certificate from certificate store
                switch (certificateStoreData.Type)
                {
                    case SignatureCryptographicDataCertificateStore.CertificateDescriptorTypes.Subject:
                        signatureCryptographicDataCertificate.SigningCertificate = certificateStore.FindNewestCertificateBySubject(certificateStoreData.Identifier, false, true);
                        break;
                    case SignatureCryptographicDataCertificateStore.CertificateDescriptorTypes.Sha1Thumbprint:
                        signatureCryptographicDataCertificate.SigningCertificate = certificateStore.FindNewestCertificateByThumbprint(certificateStoreData.Identifier, true);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception ex)
            {
                throw new SigningCertificateNotFoundInStoreException(certificateStoreData.Identifier, certificateStoreData.Type, ex);
            }

            // A lookup that returns null instead of throwing is reported with the same exception
            // type, but without an inner exception.
            if (signatureCryptographicDataCertificate.SigningCertificate == null)
            {
                throw new SigningCertificateNotFoundInStoreException(certificateStoreData.Identifier, certificateStoreData.Type);
            }

            // The value compared here is the elliptic-curve public key OID. Only such keys take
            // the hash-and-ECDSA path; all others fall through to the CMS path below.
            if (signatureCryptographicDataCertificate.SigningCertificate?.PublicKey?.Oid?.Value != null &&
                    signatureCryptographicDataCertificate.SigningCertificate.PublicKey.Oid.Value.Equals("1.2.840.10045.2.1"))
            {

                // Runs preparation in hash mode with a new data object carrying the same values
                // and the found certificate.
                var resultHash = PrepareSignature(pdfBytes, configurationSetVisualSignatureXml, ignoreSha1AndForceSha256WhenCreatingVisualSignaturePdf,
                    pdftronTempDirectoryPath, signaturePreparationConfiguration, new SignatureCryptographicDataCertificate
                    {
                        CertificateChain = certificateStoreData.CertificateChain,
                        CertificateChainCrls = certificateStoreData.CertificateChainCrls,
                        CertificateChainOcspResponses = certificateStoreData.CertificateChainOcspResponses,
                        HashAlgorithm = certificateStoreData.HashAlgorithm,
                        SigningCertificate = signatureCryptographicDataCertificate.SigningCertificate
                    });
                // EcdsaSigner signs the prepared Hash directly. The signature travels with the
                // preparation result into the hash overload of FinalizeSignature.
                var finalizationConfig = new SignatureFinalizationConfigurationHash(resultHash)
                {
                    Signature = new EcdsaSigner(signatureCryptographicDataCertificate.SigningCertificate).SignDataByHash(resultHash.Hash)
                };
                return FinalizeSignature(finalizationConfig);
            }

            // Generate CMS-Signature
            var preparation = new SignaturePreparation(pdfBytes, configurationSetVisualSignatureXml, ignoreSha1AndForceSha256WhenCreatingVisualSignaturePdf, pdftronTempDirectoryPath);
            // False selects CMS mode. The as cast yields null if a different result type comes
            // back, and the check below turns that into an exception.
            var cmsPreparationResult = preparation.PrepareSignature(signaturePreparationConfiguration, signatureCryptographicDataCertificate, false) as SignaturePreparationResultCms;
            if (cmsPreparationResult == null)
            {
                throw new ApplicationException("Invalid object");
            }

            // Passing true makes the signature detached, so the prepared Data is signed but not
            // embedded in the encoded CMS.
            var signedCms = new SignedCms(new ContentInfo(cmsPreparationResult.Data), true);

            // EndCertOnly puts only the signing certificate in from chain building. The supplied
            // chain certificates are added explicitly just below.
            var cmsSigner = new CmsSigner
            {
                DigestAlgorithm = new Oid(Digest.MapDigestAlgorithmToOid(certificateStoreData.HashAlgorithm)),
                Certificate = signatureCryptographicDataCertificate.SigningCertificate,
                IncludeOption = X509IncludeOption.EndCertOnly
            };
            if (signatureCryptographicDataCertificate.CertificateChain != null)
            {
                cmsSigner.Certificates.AddRange(signatureCryptographicDataCertificate.CertificateChain.ToArray());
            }
            // Adds signed attributes when a PAdES part 4 signature is requested, or when at least
            // one OCSP response or CRL is supplied. Null and empty lists both count as absent. For
            // example, with the flag false, an empty OCSP list and null CRLs, no attributes are
            // added.
            if (signaturePreparationConfiguration.PadesPart4CompliantSignature ||
                ((signatureCryptographicDataCertificate.CertificateChainOcspResponses != null && signatureCryptographicDataCertificate.CertificateChainOcspResponses.Count > 0) ||
                 (signatureCryptographicDataCertificate.CertificateChainCrls != null && signatureCryptographicDataCertificate.CertificateChainCrls.Count > 0)))
            {
                var attributeTable = IPkcs7Signer.GetSignedAttributeTable(signatureCryptographicDataCertificate.CertificateChainOcspResponses, signatureCryptographicDataCertificate.CertificateChainCrls, null, signatureCryptographicDataCertificate.SigningCertificate);

                // Normally PdfNet does not support PAdES-LTV (4) (adding of own attributes), therefore we add these information again manually
                foreach (var attr in attributeTable.ToAsn1EncodableVector())
                {
                    // Only the first value of each attribute, AttrValues[0], is copied, keyed by
                    // the attribute's type OID.
                    var asn1EncodableAttribute = (Org.BouncyCastle.Asn1.Cms.Attribute)attr;
                    cmsSigner.SignedAttributes.Add(new AsnEncodedData(asn1EncodableAttribute.AttrType.Id, asn1EncodableAttribute.AttrValues[0].GetEncoded()));
                }
            }

            // Passing false for the silent argument allows the platform to prompt, for example for
            // key access, while signing.
            signedCms.ComputeSignature(cmsSigner, false);

            // finalize the signature
            var signatureFinalizationConfigurationCms = new SignatureFinalizationConfigurationCms(cmsPreparationResult)
            {
                Cms = signedCms.Encode()
            };
            var finalization = new SignatureFinalization();
            return finalization.FinalizeSignature(signatureFinalizationConfigurationCms);
        }

        /// <summary>
        /// Runs hash-mode preparation. If the result is not a SignaturePreparationResultHash, it
        /// throws ApplicationException instead of returning null.
        /// </summary>
        public static SignaturePreparationResultHash PrepareSignature(byte[] pdfBytes, string configurationSetVisualSignatureXml, bool ignoreSha1AndForceSha256WhenCreatingVisualSignaturePdf, DirectoryInfo pdftronTempDirectoryPath, SignaturePreparationConfiguration signaturePreparationConfiguration, SignatureCryptographicDataCertificate signatureCryptographicDataCertificate)
        {
            var preparation = new SignaturePreparation(pdfBytes, configurationSetVisualSignatureXml, ignoreSha1AndForceSha256WhenCreatingVisualSignaturePdf, pdftronTempDirectoryPath);
            var result = preparation.PrepareSignature(signaturePreparationConfiguration, signatureCryptographicDataCertificate, true) as SignaturePreparationResultHash;

            if (result == null)
            {
                throw new ApplicationException("Invalid object");
            }
            return result;
        }

        /// <summary>
        /// The overload for externally supplied CMS data returns a document-hash result and
        /// likewise throws when preparation yields null.
        /// </summary>
        public static SignaturePreparationResultDocumentHash PrepareSignature(byte[] pdfBytes, string configurationSetVisualSignatureXml, bool ignoreSha1AndForceSha256WhenCreatingVisualSignaturePdf, DirectoryInfo pdftronTempDirectoryPath, SignaturePreparationConfiguration signaturePreparationConfiguration, SignatureCryptographicDataCms signatureCryptographicDataCms)
        {
            var preparation = new SignaturePreparation(pdfBytes, configurationSetVisualSignatureXml, ignoreSha1AndForceSha256WhenCreatingVisualSignaturePdf, pdftronTempDirectoryPath);
            var result = preparation.PrepareSignature(signaturePreparationConfiguration, signatureCryptographicDataCms);

            if (result == null)
            {
                throw new ApplicationException("Invalid object");
            }
            return result;
        }

        /// <summary>
        /// Creates a new SignatureFinalization for each call and returns the signed PDF bytes it
        /// produces.
        /// </summary>
        public static byte[] FinalizeSignature(SignatureFinalizationConfigurationHash signatureFinalizationHashConfiguration)
        {
            var finalization = new SignatureFinalization();
            var pdfBytes = finalization.FinalizeSignature(signatureFinalizationHashConfiguration);
            return pdfBytes;
        }

        public static byte[] FinalizeSignature(SignatureFinalizationConfigurationCms signatureFinalizationCmsConfiguration)
        {
            var finalization = new SignatureFinalization();
            var pdfBytes = finalization.FinalizeSignature(signatureFinalizationCmsConfiguration);
            return pdfBytes;
        }

        /// <summary>
        /// Creates a DocumentTimestamp over the given bytes. It passes on the configuration, digest
        /// algorithm, TSA URL and BouncyCastle choice, and returns the resulting PDF bytes.
        /// </summary>
        public static byte[] AddDocumentTimestamp(byte[] pdfBytes, string pdftronTempDirectoryPath, SignatureTimestampConfiguration timestampConfiguration, Digest.DigestAlgorithms digestAlgorithm, string tsaUrl, bool useBouncyCastle)
        {
            var documentTimestamp = new DocumentTimestamp(pdfBytes, pdftronTempDirectoryPath, true);
            var signedBytes = documentTimestamp.AddDocumentTimestamp(timestampConfiguration, digestAlgorithm, tsaUrl, useBouncyCastle);
            return signedBytes;
        }

    }
}
