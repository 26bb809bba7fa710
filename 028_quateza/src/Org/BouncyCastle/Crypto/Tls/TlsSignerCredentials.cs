/*
 * Credentials that sign a supplied hash and report the signature and hash algorithm they use.
 */
namespace Org.BouncyCastle.Crypto.Tls
{
    public interface TlsSignerCredentials : TlsCredentials
    {
        byte[] GenerateCertificateSignature(byte[] hash);

        SignatureAndHashAlgorithm SignatureAndHashAlgorithm{get; }
    }
}
