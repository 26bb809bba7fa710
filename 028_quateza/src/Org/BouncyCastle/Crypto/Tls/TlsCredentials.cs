/*
 * Credentials offered to a TLS peer, reduced to the certificate they present.
 */
namespace Org.BouncyCastle.Crypto.Tls
{
    public interface TlsCredentials
    {
        Certificate Certificate { get; }
    }
}
