using System.Text;
using quateza.Sdk.CryptoUtilities.Digests;
using quateza.Sdk.Licensing.ProductLicense.Exceptions;
using quateza.Sdk.Utilities.Encoding;

namespace quateza.Sdk.Licensing.ProductLicense.Internal
{
    /// <summary>
    /// Provides methods for licences challenges
    /// </summary>
    public static class LicChallenge
    {
        /// <summary>
        /// Calculates the SHA1 for a given string
        /// </summary>
        /// <param name="binding">The string to compute the hash value from</param>
        /// <returns>the SHA1 hash of the given string</returns>
        private static byte[] CalculateHash(string binding)
        {
            // The challenge is a SHA1 digest of the UTF-8 bytes of the binding, so the same
            // binding always yields the same challenge.
            Digest digest = new Digest(Digest.DigestAlgorithms.Sha1);
            return digest.ComputeHash(Encoding.UTF8.GetBytes(binding));
        }

        /// <summary>
        /// Calculates a hex-encoded SHA1 hash of the content of the given string
        /// </summary>
        public static string CreateChallenge(string binding)
        {
            if (string.IsNullOrEmpty(binding))
            {
                throw new ProductLicenseException(ProductLicenseException.ErrorCode.General, "'binding' must not be empty");
            }
            // Returns 40 hex characters, the 20 digest bytes, which is the length IsValidChallenge
            // accepts.
            return HexEncoding.ToHexString(CalculateHash(binding));
        }

        /// <summary>
        /// Check if the given binding matches to the challenge
        /// </summary>
        /// <param name="challenge">A hex-encoded SHA1 that represents a challenge</param>
        /// <param name="binding">The string the challenge should be checked against</param>
        /// <returns><c>true</c> if the binding matches the challenge, otherwise <c>false</c></returns>
        public static bool CheckChallengeBinding(string challenge, string binding)
        {
            if (string.IsNullOrEmpty(challenge))
            {
                throw new ProductLicenseException(ProductLicenseException.ErrorCode.General, "'challenge' must not be empty");
            }
            if (string.IsNullOrEmpty(binding))
            {
                throw new ProductLicenseException(ProductLicenseException.ErrorCode.General, "'binding' must not be empty");
            }
            byte[] challengeBytes;
            // A malformed challenge throws instead of returning false, so callers can tell a
            // corrupt license from a mismatched binding.
            if (!IsValidChallenge(challenge))
            {
                throw new ProductLicenseException(ProductLicenseException.ErrorCode.General, "'challenge' is not a valid challenge: " + challenge);
            }
            byte[] hashValue = CalculateHash(binding);
            challengeBytes = HexEncoding.HexStringToBytes(challenge);

            // Both arrays hold 20 bytes once the challenge is valid, so this branch is only a
            // guard.
            if (hashValue.Length != challengeBytes.Length)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < hashValue.Length; i++)
                {
                    // Stops at the first differing byte.
                    if (hashValue[i] != challengeBytes[i])
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Check if the given string is a valid challenge
        /// </summary>
        /// <param name="challenge">The string to chack for being a valid challenge</param>
        /// <returns>Return <c>true</c> if the argument is a valid challenge otherwise false</returns>
        public static bool IsValidChallenge(string challenge)
        {
            byte[] challengeBytes;
            try
            {
                // Any decoding failure, including null input, counts as an invalid challenge
                // rather than an exception.
                challengeBytes = HexEncoding.HexStringToBytes(challenge);
            }
            catch
            {
                return false;
            }
            // Only 20 decoded bytes, the SHA1 digest size, count as valid.
            return challengeBytes.Length == 20;
        }
    }
}
