/*
 * Constant holder for the user mapping type code used for a UPN domain hint.
 */
namespace Org.BouncyCastle.Crypto.Tls
{
    public abstract class UserMappingType
    {
        public const byte upn_domain_hint = 64;
    }
}
