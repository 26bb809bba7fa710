/*
 * Credentials that can also decrypt an encrypted premaster secret, besides presenting a
 * certificate.
 */
namespace Org.BouncyCastle.Crypto.Tls
{
    public interface TlsEncryptionCredentials : TlsCredentials
    {
        byte[] DecryptPreMasterSecret(byte[] encryptedPreMasterSecret);
    }
}
