/*
 * Holds the outcome of preparing a signature over only a CMS hash: the prepared CMS bytes, their
 * hash, the signer certificate, an optional chain and the digest algorithm. Certificates are
 * stored as their raw encoded bytes and rebuilt with ParseCertificate when read back, so the
 * object can pass through .NET serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Pdf.PdfSignature;

/// <summary>
/// Result describing the prepared signature for only the hash of the CMS
/// </summary>
[Serializable]
public class SignaturePreparationResultHash : SignatureSerializationData
{
    public SignaturePreparationResultHash(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        // Every key is read with GetValue, so data missing any of them throws instead of falling
        // back to a default.
        PreparedCms = (Byte[])info.GetValue("PreparedCms", typeof(byte[]));
        Hash = (Byte[])info.GetValue("Hash", typeof(byte[]));
        // Rebuilt with no password and EphemeralKeySet, which keeps any key material out of
        // persistent key storage.
        SigningCertificate =
            Sdk.Certificate.CertificateHelper.ParseCertificate(
                (Byte[])info.GetValue("SigningCertificate",
                    typeof(byte[])),
                null, X509KeyStorageFlags.EphemeralKeySet);
        var certChain = (List<Byte[]>)info.GetValue("CertificateChain", typeof(List<byte[]>));
        // A null entry is what gets written when CertificateChain was null, so the property stays
        // null rather than becoming an empty list; two stored arrays yield two certificates in the
        // same order.
        if (certChain != null)
        {
            CertificateChain = new List<X509Certificate2>();
            foreach (Byte[] cert in certChain)
                CertificateChain.Add(
                    Sdk.Certificate.CertificateHelper.ParseCertificate(cert,
                        null, X509KeyStorageFlags.EphemeralKeySet));
        }

        HashAlgorithm =
            (Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms)info.GetValue("HashAlgorithm",
                typeof(Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms));
    }

    /// <summary>
    /// The data which needs to sign
    /// </summary>
    public byte[] PreparedCms { get; set; }

    /// <summary>
    /// Hash of the <see cref="PreparedCms"/>
    /// </summary>
    public byte[] Hash { get; set; }

    /// <summary>
    /// The signers certificate
    /// </summary>
    public X509Certificate2 SigningCertificate { get; set; }

    /// <summary>
    /// The used Hash algorithm
    /// </summary>
    public Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms HashAlgorithm { get; set; }

    /// <summary>
    /// The certificate chain (if there is one)
    /// </summary>
    public List<X509Certificate2> CertificateChain { get; set; }

    protected override void AddObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("PreparedCms", PreparedCms);
        info.AddValue("Hash", Hash);
        // Only the encoded certificate is stored, and SigningCertificate must be set or this line
        // throws.
        info.AddValue("SigningCertificate", SigningCertificate.RawData);
        List<Byte[]> certChain = null;
        if (CertificateChain != null)
        {
            certChain = new List<byte[]>();
            foreach (X509Certificate2 cert in CertificateChain) certChain.Add(cert.RawData);
        }

        // Null is still written, so the constructor's GetValue finds the key and reads null.
        info.AddValue("CertificateChain", certChain);
        info.AddValue("HashAlgorithm", HashAlgorithm);
    }
}
