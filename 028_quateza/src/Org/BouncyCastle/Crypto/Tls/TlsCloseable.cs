/*
 * Contract for objects that expose a single Close operation.
 */
namespace Org.BouncyCastle.Crypto.Tls
{
    public interface TlsCloseable
    {
        void Close();
    }
}
