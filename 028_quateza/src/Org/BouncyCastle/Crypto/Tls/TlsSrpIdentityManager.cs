/*
 * Maps an SRP identity, given as raw bytes, to its login parameters.
 */
namespace Org.BouncyCastle.Crypto.Tls
{
    public interface TlsSrpIdentityManager
    {
        TlsSrpLoginParameters GetLoginParameters(byte[] identity);
    }
}
