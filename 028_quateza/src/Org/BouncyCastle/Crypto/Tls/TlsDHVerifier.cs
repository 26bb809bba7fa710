/*
 * Lets a caller accept or reject Diffie-Hellman group parameters by returning true or false.
 */
using Org.BouncyCastle.Crypto.Parameters;

namespace Org.BouncyCastle.Crypto.Tls
{
    public interface TlsDHVerifier
    {
        bool Accept(DHParameters dhParameters);
    }
}
