/*
 * Exposes PDF signing as static entry points that each forward their arguments unchanged to
 * SignatureFacade and return its result. Signing can happen in one call backed by a certificate
 * store, or in two steps: a PrepareSignature overload returns a preparation result, and a
 * FinalizeSignature overload, picked by the type of its configuration, returns the final bytes. A
 * separate call adds a document timestamp. The class holds no state, so the calls share nothing
 * between them.
 */
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Security.Cryptography;

namespace quateza.Sdk.Pdf.PdfSignature;

public static class SignatureHandler
{
    /// <summary>
    /// Single-call path that hands both the certificate-store crypto data and the store itself to
    /// SignatureFacade.CreateCmsSignature and returns its bytes as they come.
    /// </summary>
    public static byte[] SignWithCertificateFromCertStore(
        byte[] documentContent,
        string password,
        bool incrementalSave,
        DirectoryInfo temporaryDirectory,
        SignaturePreparationConfiguration signaturePreparationConfiguration,
        SignatureCryptographicDataCertificateStore cryptographicData,
        Sdk.Certificate.ICertificateStore certificateStore)
    {
        return SignatureFacade.CreateCmsSignature(
            documentContent,
            password,
            incrementalSave,
            temporaryDirectory,
            signaturePreparationConfiguration,
            cryptographicData,
            certificateStore);
    }

    /// <summary>
    /// The compiler picks this overload when cryptographicData is a
    /// SignatureCryptographicDataCertificate, and the result is a SignaturePreparationResultHash
    /// carrying a prepared CMS and its hash.
    /// </summary>
    public static SignaturePreparationResultHash PrepareSignature(
        byte[] documentContent,
        string password,
        bool incrementalSave,
        DirectoryInfo temporaryDirectory,
        SignaturePreparationConfiguration signaturePreparationConfiguration,
        SignatureCryptographicDataCertificate cryptographicData)
    {
        return SignatureFacade.PrepareHashSignature(
            documentContent,
            password,
            incrementalSave,
            temporaryDirectory,
            signaturePreparationConfiguration,
            cryptographicData);
    }

    /// <summary>
    /// Chosen for a SignatureCryptographicDataCms argument; the other parameters match the overload
    /// above, but the result is a SignaturePreparationResultDocumentHash.
    /// </summary>
    public static SignaturePreparationResultDocumentHash PrepareSignature(
        byte[] documentContent,
        string password,
        bool incrementalSave,
        DirectoryInfo temporaryDirectory,
        SignaturePreparationConfiguration signaturePreparationConfiguration,
        SignatureCryptographicDataCms cryptographicData)
    {
        return SignatureFacade.PrepareDocumentHashSignature(
            documentContent,
            password,
            incrementalSave,
            temporaryDirectory,
            signaturePreparationConfiguration,
            cryptographicData);
    }

    /// <summary>
    /// The configuration's static type decides the finalization route: this one goes to
    /// FinalizeHashSignature, the next to FinalizeCmsSignature.
    /// </summary>
    public static byte[] FinalizeSignature(SignatureFinalizationConfigurationHash signatureFinalizationConfigurationHash)
    {
        return SignatureFacade.FinalizeHashSignature(signatureFinalizationConfigurationHash);
    }

    public static byte[] FinalizeSignature(SignatureFinalizationConfigurationCms signatureFinalizationConfigurationCms)
    {
        return SignatureFacade.FinalizeCmsSignature(signatureFinalizationConfigurationCms);
    }

    /// <summary>
    /// Takes no preparation step, temporary directory or incremental flag; the digest algorithm and
    /// target field name go straight to SignatureFacade.CreateTimestamp.
    /// </summary>
    public static byte[] AddDocumentTimestamp(
        byte[] documentContent,
        string password,
        Sdk.Signing.Common.Timestamping.SignatureTimestampConfiguration timestampConfiguration,
        Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms hashAlgorithm,
        string signatureFieldName)
    {
        return SignatureFacade.CreateTimestamp(
            documentContent,
            password,
            timestampConfiguration,
            hashAlgorithm,
            signatureFieldName);
    }
}
