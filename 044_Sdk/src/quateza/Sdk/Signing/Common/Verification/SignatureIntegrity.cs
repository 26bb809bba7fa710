/*
 * Signature integrity states. Valid and Trusted are aliases of Ok, and Invalid of Broken, so they
 * compare equal.
 */
namespace quateza.Sdk.Signing.Common.Verification
{
    public enum SignatureIntegrity
    {
        Ok,
        Broken,
        UnsupportedFormat,
        Valid = Ok,
        Invalid = Broken,
        Trusted = Ok
    }
}
