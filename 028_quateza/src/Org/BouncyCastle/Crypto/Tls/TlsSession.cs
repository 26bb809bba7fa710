/*
 * Handle on a TLS session: its ID, resumability, exportable parameters and a way to invalidate it.
 */
namespace Org.BouncyCastle.Crypto.Tls
{
    public interface TlsSession
    {
        SessionParameters ExportSessionParameters();

        byte[] SessionID { get; }

        void Invalidate();

        bool IsResumable { get; }
    }
}
