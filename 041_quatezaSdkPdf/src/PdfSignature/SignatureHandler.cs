/*
 * Signs PDF documents by forwarding every call unchanged to the PdfSignature class and returning
 * its result. Three paths are offered: one-step signing with a certificate store, a two-step
 * prepare-then-finalize flow in hash and CMS variants, and adding a document timestamp. The class
 * holds no state, so anything that must go from PrepareSignature to FinalizeSignature travels
 * through the caller.
 */
using System.IO;
using quateza.Sdk.Certificate;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Signing.Common;
using quateza.Sdk.Signing.Common.Timestamping;

namespace quateza.Sdk.Pdf.PdfSignature {
    public static class SignatureHandler {
        /// <summary>
        /// One-step path: the signed document bytes come back from a single call, with the
        /// certificate looked up through the given store.
        /// </summary>
        public static byte[] SignWithCertificateFromCertStore(byte[] documentContent, string password,
            bool incrementalSave, DirectoryInfo temporaryDirectory,
            SignaturePreparationConfiguration signaturePreparationConfiguration,
            SignatureCryptographicDataCertificateStore cryptographicData, ICertificateStore certificateStore) {
            var bytes = PdfSignature.SignWithCertificateFromCertStore(documentContent, password, incrementalSave,
                temporaryDirectory, signaturePreparationConfiguration, cryptographicData,certificateStore);
            return bytes;
        }

        /// <summary>
        /// The overload is chosen by the type of cryptographic data: certificate data here yields a
        /// SignaturePreparationResultHash.
        /// </summary>
        public static SignaturePreparationResultHash PrepareSignature(byte[] documentContent, string password,
            bool incrementalSave, DirectoryInfo temporaryDirectory,
            SignaturePreparationConfiguration signaturePreparationConfiguration,
            SignatureCryptographicDataCertificate cryptographicData) {
            var result =  PdfSignature.PrepareSignature(documentContent, password, incrementalSave, temporaryDirectory,
                signaturePreparationConfiguration, cryptographicData);
            return result;
        }

        /// <summary>
        /// CMS data selects this overload, which returns a SignaturePreparationResultDocumentHash
        /// instead.
        /// </summary>
        public static SignaturePreparationResultDocumentHash PrepareSignature(byte[] documentContent, string password,
            bool incrementalSave, DirectoryInfo temporaryDirectory,
            SignaturePreparationConfiguration signaturePreparationConfiguration,
            SignatureCryptographicDataCms cryptographicData) {
            var result =  PdfSignature.PrepareSignature(documentContent, password, incrementalSave, temporaryDirectory,
                signaturePreparationConfiguration, cryptographicData);
            return result;
        }

        /// <summary>
        /// Second step of the two-step flow, taking only the finalization configuration and
        /// returning the finished document bytes.
        /// </summary>
        public static byte[] FinalizeSignature(SignatureFinalizationConfigurationHash signatureFinalizationConfigurationHash) {
            var result = PdfSignature.FinalizeSignature(signatureFinalizationConfigurationHash);
            return result;
        }

        public static byte[] FinalizeSignature(SignatureFinalizationConfigurationCms signatureFinalizationConfigurationCms) {
            var result = PdfSignature.FinalizeSignature(signatureFinalizationConfigurationCms);
            return result;
        }

        /// <summary>
        /// Unlike the signing paths, this call takes no incremental-save flag or temporary
        /// directory. The hash algorithm, field name and locked-document flag are passed through
        /// unchanged.
        /// </summary>
        public static byte[] AddDocumentTimestamp(byte[] documentContent, string password, 
            SignatureTimestampConfiguration timestampConfiguration, Digest.DigestAlgorithms hashAlgorithm,
            string signatureFieldName, bool allowSigningOfLockedDocuments) {
            var result = PdfSignature.AddDocumentTimestamp(documentContent, password, timestampConfiguration,
                hashAlgorithm, signatureFieldName, allowSigningOfLockedDocuments);
            return result;
        }
    }
}
