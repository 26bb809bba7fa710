using System.Text;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Licensing.ProductLicense.Exceptions;
using quateza.Sdk.Utilities.Encoding;

namespace quateza.Sdk.Licensing.ProductLicense.Internal
{
    /// <summary>
    /// Challenge to tie a license file to a specific environment.
    /// </summary>
    public static class LicChallenge
    {
        private static byte[] GetSHA1(string input)
        {
            var sha1 = new Digest(Digest.DigestAlgorithms.Sha1);
            // UTF-8 fixes the byte form of the binding, so the same text yields the same digest
            // wherever it is checked.
            return sha1.ComputeHash(Encoding.UTF8.GetBytes(input));
        }

        /// <summary>
        /// Create a challenge so the license can be identified with this environment
        /// </summary>
        /// <param name="binding">some string encoded data, that should be used for identification</param>
        public static string CreateChallenge(string binding)
        {
            // An empty binding would still hash, giving the same challenge for every environment
            // that supplies no data, so it is refused.
            if (string.IsNullOrEmpty(binding)) throw new ProductLicenseException("No identification was provided for the challenge.");
            return HexEncoding.ToHexString(GetSHA1(binding));
        }

        /// <summary>
        /// Check if the challenge is tied to the provided identification
        /// </summary>
        /// <param name="challenge">the challenge created with the CreateChallenge method</param>
        /// <param name="binding">some string encoded data, that was used for identification for the challenge</param>
        /// <returns>If the license identification can be seen in the challenge</returns>
        public static bool CheckChallengeBinding(string challenge, string binding)
        {
            if (string.IsNullOrEmpty(challenge)) throw new ProductLicenseException("No challenge was provided.");
            if (string.IsNullOrEmpty(binding))  throw new ProductLicenseException("No identification was provided for the challenge.");
            // The format check runs before decoding below, so a malformed challenge surfaces as a
            // ProductLicenseException rather than whatever HexStringToBytes throws.
            if (!IsValidChallenge(challenge)) throw new ProductLicenseException("The provided challenge: " + challenge + " was in the wrong format");
            var shaLicenseIdBinding = GetSHA1(binding);
            var shaFromChallenge    = HexEncoding.HexStringToBytes(challenge);
            // IsValidChallenge has already held the challenge to 20 bytes, matching the SHA-1
            // length, so this guard and the loop compare equal-length arrays.
            if (shaLicenseIdBinding.Length != shaFromChallenge.Length) return false;
            for (var i = 0; i < shaLicenseIdBinding.Length; i++)
            {
                if (shaLicenseIdBinding[i] != shaFromChallenge[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if the challenge is valid
        /// </summary>
        /// <param name="challenge">the challenge that was created with the 'CreateChallenge' method</param>
        /// <returns>if the challenge is valid</returns>
        public static bool IsValidChallenge(string challenge)
        {
            byte[] guidData;
            try
            {
                guidData = HexEncoding.HexStringToBytes(challenge);
            }
            catch
            {
                // Any decoding failure counts as an invalid format instead of propagating.
                return false;
            };
            // SHA-1 digests are always 20 bytes, so only a challenge whose hex decodes to exactly
            // 20 bytes could have come from CreateChallenge.
            return guidData.Length == 20;
        }
    }
}
