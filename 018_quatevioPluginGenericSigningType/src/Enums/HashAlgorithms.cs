/*
 * Identifies three hash algorithms by fixed numbers starting at one, so zero names no algorithm.
 */
namespace quatevio.Plugin.GenericSigning.Types.v3.Types.Enums
{
    public enum HashAlgorithms
    {
        Sha1 = 1,
        Sha256 = 2,
        Sha512 = 3,
    }
}
