/*
 * Decides whether a given SRP-6 group is acceptable, returning true to accept it.
 */
using Org.BouncyCastle.Crypto.Parameters;

namespace Org.BouncyCastle.Crypto.Tls
{
    public interface TlsSrpGroupVerifier
    {
        bool Accept(Srp6GroupParameters group);
    }
}
