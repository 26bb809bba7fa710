using System;
using System.Security.Cryptography;
using System.Text;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Licensing.ProductLicense.Internal;
using quateza.Sdk.Utilities.Encoding;

namespace quateza.Sdk.Licensing.ChallengeResponse
{
    /// <summary>
    /// Short-form licences. A challenge names the product (two hex digits) followed by the SHA-1
    /// of the machine and user it was made on. The response is "expiration:signature": the
    /// expiration is a date (YYYY-MM-DD) or "unlimited", the signature is the licensor's RSA
    /// signature (PKCS#1, SHA-256, hex) over "CHALLENGE:expiration", checked against the public
    /// keys of the licence profiles. A response that no profile key confirms is refused.
    /// </summary>
    public static class ChallengeResponseLicense
    {
        private const string Unlimited = "unlimited";

        /// <summary>
        /// The machine binding that licences are bound to.
        /// </summary>
        public static string GetMachineName()
        {
            return Environment.MachineName;
        }

        public static string CreateChallenge(byte productCode)
        {
            return CreateChallenge(productCode, GetMachineName(), Environment.UserName);
        }

        public static string CreateChallenge(byte productCode, string machineName, string userName)
        {
            var digest = new Digest(Digest.DigestAlgorithms.Sha1);
            return productCode.ToString("X2") + HexEncoding.ToHexString(digest.ComputeHash(Encoding.UTF8.GetBytes(machineName + "\n" + userName)));
        }

        /// <summary>
        /// Checks the response to the challenge for the product and returns the expiration date
        /// (DateTime.MaxValue for a time-unlimited licence). Whether that date has passed is up to
        /// the caller. Throws when the response does not belong to the challenge.
        /// </summary>
        public static DateTime Check(string challenge, string response, byte productCode)
        {
            if (string.IsNullOrEmpty(challenge))
            {
                throw new ArgumentNullException("challenge");
            }

            if (string.IsNullOrEmpty(response))
            {
                throw new ArgumentNullException("response");
            }

            challenge = challenge.Trim().ToUpperInvariant();
            if (challenge.Length != 42 || !challenge.StartsWith(productCode.ToString("X2")) || !HexEncoding.InHexFormat(challenge))
            {
                throw new ApplicationException("The challenge '" + challenge + "' was not created for product " + productCode + ".");
            }

            var separator = response.LastIndexOf(':');
            if (separator <= 0)
            {
                throw new ApplicationException("The response is not in the format expiration:signature.");
            }

            var expiration = response.Substring(0, separator).Trim().ToLowerInvariant();
            DateTime expirationDate;
            if (expiration == Unlimited)
            {
                expirationDate = DateTime.MaxValue;
            }
            else if (!LicDateParser.IsDate(expiration, out expirationDate))
            {
                throw new ApplicationException("The expiration '" + expiration + "' of the response is neither a date (YYYY-MM-DD) nor unlimited.");
            }

            var signature = response.Substring(separator + 1).Trim();
            if (signature.Length == 0 || signature.Length % 2 != 0 || !HexEncoding.InHexFormat(signature))
            {
                throw new ApplicationException("The signature of the response is not hex encoded.");
            }

            if (!IsSignedByLicensor(Encoding.UTF8.GetBytes(challenge + ":" + expiration), HexEncoding.HexStringToBytes(signature)))
            {
                throw new ApplicationException("The response does not belong to the challenge '" + challenge + "'.");
            }

            return expirationDate;
        }

        public static bool ExpirationDateIsTimeUnlimited(DateTime expirationDate)
        {
            return expirationDate == DateTime.MaxValue;
        }

        private static bool IsSignedByLicensor(byte[] signedData, byte[] signature)
        {
            var lockObject = new object();
            foreach (LicenseBase profile in new LicenseBase[] { new PrimaryLicenseProfile(null, 0, lockObject), new SecondaryLicenseProfile(null, 0, lockObject) })
            {
                // The profiles hold the modulus (with a leading zero byte) and the exponent.
                var modulus = HexEncoding.HexStringToBytes(profile.GetChallengeHash());
                if (modulus.Length > 1 && modulus[0] == 0)
                {
                    var trimmed = new byte[modulus.Length - 1];
                    Array.Copy(modulus, 1, trimmed, 0, trimmed.Length);
                    modulus = trimmed;
                }

                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.ImportParameters(new RSAParameters { Modulus = modulus, Exponent = HexEncoding.HexStringToBytes(profile.GetResponseHash()) });
                    if (rsa.VerifyData(signedData, CryptoConfig.MapNameToOID("SHA256"), signature))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
