/*
 * Supplies an optional PSK identity hint and looks up the pre-shared key for an identity.
 */
namespace Org.BouncyCastle.Crypto.Tls
{
    /// <summary>RFC 4279</summary>
    public interface TlsPskIdentityManager
    {
        byte[] GetHint();

        byte[] GetPsk(byte[] identity);
    }
}
