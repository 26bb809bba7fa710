/*
 * Signs and checks license objects with one of two schemes, each storing its result as hex text in
 * Signature. The symmetric scheme encrypts a SHA-1 hash of the license fields using Rijndael in
 * CBC mode, with a key derived from fixed bytes. The RSA scheme signs the same hash with a
 * certificate's private key and prefixes the certificate thumbprint. All four public methods run
 * Validate first and build the hash with GeneratePlainStringHash, so signing and verifying agree
 * only while that hash input stays the same.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using quateza.Sdk.Licensing.AssemblySignature;
using quateza.Sdk.Licensing.ProductLicense;
using quateza.Sdk.Licensing.ProductLicense.Exceptions;
using quateza.Sdk.Licensing.ProductLicense.Internal;
using quateza.Sdk.Utilities.Encoding;

// ReSharper disable once CheckNamespace
static class LicenseSigner
{
    /// <summary>
    /// EncryptLicense and VerifyEncryptedSignature derive the same 32-byte key from this password
    /// and salt. If either changes, existing encrypted signatures no longer decrypt.
    /// </summary>
    private static readonly byte[] PasswordBytes = Encoding.ASCII.GetBytes("m2LMKeyf3E");

    private static readonly byte[] SaltBytes = Encoding.ASCII.GetBytes("TAU-tauLu-Tardy,-PhP/Tau-Ew");

    /// <summary>
    /// Serves as the CBC initialization vector in both directions. It must match between encryption
    /// and decryption.
    /// </summary>
    private static readonly byte[] VBytes = Encoding.ASCII.GetBytes("@1B2c3D4e5F6g7H8");

    // used for validation when no validation certificate is given
    private static readonly X509Certificate2 QuatezaDebugCertificate = new X509Certificate2(Convert.FromBase64String("MIINRAIBAzCCDQ4GCSqGSIb3DQEHAaCCDQ8EggazMIIGrzCCA4AGCSqGSIb3DQEHAaCCA3EEggNtMIIDaTCCA2UGCyqGSIb3DQEMCgECoIIC9jCCAvIwHAYKKoZIhvcNAQwBAzAOBAgI/DBbLnSsSgICB9AEggLQ29eru27VvM8j5LHYXn8y9MlJzfb6iHAYG0AZIg0csjQJ5MUwPkH6jM0Z8RpsKX0eTvyqkInBzOR4lXaNWl2ucVXC0ZcbSLlaDu0pO4zNuf7C/uJbjLAentu8CmoP0Ldx1Zso4UUd9gfcUkFWC69+e0GBZbSBn0qh0yNPmMqPijRqblbU55C9LwRWQuIgMyXT4KDA22rdwqlaTn4/llk4NrtYda78zHEUGu+uLAlvUqB6X2JQF2kuNS0XIcB+huAwY6GP1BCe2YYV5m6YSg3cxKL1AQlSkoKPedqwZ6B+0UUrb8Cx0Na+BD4CLLHMpHsSWsb13wH+3znD3lw8K51O7H8Wema9Npua8wnmilxh85pmcxPx5WzBp3OjEDm4FpPBVIl7WvF5RnMIYFTEcCEyKJ22VpP9ciBufHmPPvZEI9DBKAtDtrcCL2j6vEJiBhp5P3xMID5gsM3tVXn/1806S9vI+WS3YBGZM+UjhGUkmmJTH6t0RjKN6dg6NJDKOoXgN+E5FWGdiQllQG1TUDdbq2f07Vu2cqY5wTCpl+9KmiGMaDGVvHbVchNrVfv0kWXzCcI/QgQ9aNn6IwBCnzM+FmeTj38l6WOswkbc0SzW4CMeOO1fpE/VjQInRpv4SWv67JUgq1x1whFaIfGW/OsE581yIoc0UoMetIYB2U9LowI0rgqvf6kY7Qg7xAOHMj2RiAMmfBLTIKGVQwHNvCwv8SVfEJQlMNkY9niJHCUhTQ7VTHO/c3JYori9wPEC3fqe++B9YIlrrdERAjeTJmbWiflKp2UWceXQV4ysw4ku0wOzAfMAcGBSsOAwIaBBRwtuT5w0aYEKfQDPgjcjgRH++1fQQU3Awm9TxWon7SSE3UJWIQ6S5Q1X8="), string.Empty, X509KeyStorageFlags.EphemeralKeySet);


    public static void EncryptLicense(AbstractLicense license)
    {
        // Only the two signing methods require this caller check. The verify methods skip it.
        if (!AssemblySignatureCheck.MethodCallerAssemblyHasCorporateStrongName())
            throw new ProductLicenseException("This assembly has not been called from a Crypto SDK assembly with corporate strong name!");


        if (license == null)
            throw new ProductLicenseException("You cannot sign a null license!");


        Validate(license);

        
        // The key comes from two PBKDF2 iterations and is 256 / 8 = 32 bytes long.
        var key = new Rfc2898DeriveBytes(PasswordBytes, SaltBytes, 2).GetBytes((256 / 8));

        var enc = new RijndaelManaged {Mode = CipherMode.CBC}.CreateEncryptor(key, VBytes);


        var encodedHash = GeneratePlainStringHash(license);


        using (var memoryStream = new System.IO.MemoryStream())
        using (var cryptoStream = new CryptoStream(memoryStream, enc, CryptoStreamMode.Write))
        {
            cryptoStream.Write(encodedHash, 0, encodedHash.Length);
            // Writes the final padded block before ToArray reads the buffer. A 20-byte SHA-1 hash
            // with the default PKCS7 padding becomes 32 bytes, which is 64 hex characters.
            cryptoStream.FlushFinalBlock();

            license.Signature = HexEncoding.ToHexString(memoryStream.ToArray());
        }
    }

    public static void SignLicense(AbstractLicense license, X509Certificate2 signingCertificate)
    {
        if (!AssemblySignatureCheck.MethodCallerAssemblyHasCorporateStrongName())
            throw new ProductLicenseException("This assembly has not been called from a Crypto SDK assembly with corporate strong name!");


        if (license == null)
            throw new ProductLicenseException("You cannot sign a null license!");

        if (signingCertificate == null || !signingCertificate.HasPrivateKey)
            throw new ProductLicenseException("You have to provide a private key certificate for signing!");


        Validate(license);


        var encodedHash = GeneratePlainStringHash(license);


        // The cast throws InvalidCastException if the certificate's private key is not an
        // RSACryptoServiceProvider.
        var signedHash = ((RSACryptoServiceProvider)signingCertificate.PrivateKey).SignHash(encodedHash, "SHA1");


        // Produces "thumbprint/hex", the form that VerifyRsaSignature splits on "/".
        license.Signature = signingCertificate.Thumbprint + "/" + HexEncoding.ToHexString(signedHash);
    }

    public static bool VerifyEncryptedSignature(AbstractLicense license)
    {
        if (license == null)
            throw new ProductLicenseException("You cannot sign a null license!");

        if (string.IsNullOrEmpty(license.Signature))
            throw new ProductLicenseException("Cannot validate a license without signature!");


        Validate(license);

        
        var key = new Rfc2898DeriveBytes(PasswordBytes, SaltBytes, 2).GetBytes((256 / 8));
        var enc = new RijndaelManaged {Mode = CipherMode.CBC}.CreateDecryptor(key, VBytes);


        var cipherText = HexEncoding.HexStringToBytes(license.Signature);

        byte[] decryptedBytes;

        using (var memoryStream = new System.IO.MemoryStream(cipherText))
        using (var cryptoStream = new CryptoStream(memoryStream, enc, CryptoStreamMode.Read))
        {
            // Plaintext is never longer than the ciphertext, so a buffer of that size is large
            // enough. The count returned by Read sets the real length, for example 20 bytes out of
            // 32.
            var tempBytes = new byte[cipherText.Length];
            decryptedBytes = new byte[cryptoStream.Read(tempBytes, 0, tempBytes.Length)];
            Array.Copy(tempBytes, 0, decryptedBytes, 0, decryptedBytes.Length);
        }

        var encodedHash = GeneratePlainStringHash(license);


        // Returns false on a length mismatch first, so the byte loop never indexes past either
        // array.
        if (encodedHash.Length != decryptedBytes.Length)
            return false;


        for (var i = 0; i < encodedHash.Length; i++)
        {
            if (encodedHash[i] != decryptedBytes[i])
                return false;
        }

        return true;
    }

    public static bool VerifyRsaSignature(AbstractLicense license, X509Certificate2 validationCertificate)
    {
        if (license == null)
            throw new ProductLicenseException("You cannot sign a null license!");

        if (string.IsNullOrEmpty(license.Signature))
            throw new ProductLicenseException("Cannot validate a license without signature!");


        Validate(license);


        // When no certificate is given, the check falls back to the embedded certificate.
        if (validationCertificate == null)
            validationCertificate = QuatezaDebugCertificate;


        // Empty entries are dropped, so "a//b" still gives two parts. Any extra non-empty "/"
        // segment makes the count differ from 2 and throws.
        var signatureParts = license.Signature.Split(new[] {"/"}, StringSplitOptions.RemoveEmptyEntries);

        if (signatureParts.Length != 2)
            throw new ProductLicenseException("The signature is in a bad format!");

        // The thumbprint match ignores case. A mismatch throws rather than returning false.
        if (!signatureParts[0].Equals(validationCertificate.Thumbprint, StringComparison.InvariantCultureIgnoreCase))
            throw new ProductLicenseException("Invalid certificate! Have you signed the license with the certificate [" + validationCertificate.Thumbprint + "]?");


        var encodedHash = GeneratePlainStringHash(license);

        return ((RSACryptoServiceProvider)validationCertificate.PublicKey.Key).VerifyHash(encodedHash, "SHA1", HexEncoding.HexStringToBytes(signatureParts[1]));
    }


    /// <summary>
    /// Joins the trimmed fields with no separators: challenge, expiration, issued-to, product
    /// count, demo flag ("True" or "False"), then name, version, features and max release date for
    /// each product. A null version or features counts as empty. The string is UTF-32 encoded and
    /// hashed with SHA-1. Reordering or adding fields invalidates every existing signature.
    /// </summary>
    private static byte[] GeneratePlainStringHash(AbstractLicense license)
    {
        var tmpStrB = new StringBuilder();

        tmpStrB.Append(license.Challenge.Trim());
        tmpStrB.Append(license.Expiration.Trim());
        tmpStrB.Append(license.IssuedTo.Trim());
        tmpStrB.Append(license.Products.Count.ToString());
        tmpStrB.Append(license.IsDemoLicense.ToString(System.Globalization.CultureInfo.InvariantCulture));

        foreach (var licensedTool in license.Products)
        {
            tmpStrB.Append(licensedTool.NameString.Trim());
            tmpStrB.Append((licensedTool.VersionString ?? string.Empty).Trim());
            tmpStrB.Append((licensedTool.Features ?? string.Empty).Trim());
            tmpStrB.Append(licensedTool.MaxReleaseDate.Trim());
        }

        var data = System.Text.Encoding.UTF32.GetBytes(tmpStrB.ToString());

        var hashGenerator = new quateza.Sdk.CryptoUtilities.Digests.Digest(quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Sha1);
        return hashGenerator.ComputeHash(data);
    }


    /// <summary>
    /// Throws ProductLicenseException at the first missing field. Version and Features are not
    /// checked here, and GeneratePlainStringHash tolerates them being null.
    /// </summary>
    private static void Validate(AbstractLicense license)
    {
        if (string.IsNullOrEmpty(license.Challenge))
            throw new ProductLicenseException("The challenge must not be empty!");


        if (string.IsNullOrEmpty(license.Expiration))
            throw new ProductLicenseException("The expiration date must not be empty!");


        if (!LicDateParser.IsValidFormat(license.Expiration))
            throw new ProductLicenseException("The expiration date [" + license.Expiration + "] is not in the correct format.");


        if (string.IsNullOrEmpty(license.IssuedTo))
            throw new ProductLicenseException("The issuedTo field must not be empty!");

        if ((license.Products == null) || (license.Products.Count <= 0))
            throw new ProductLicenseException("You have to specify at least one licensed tool!");

        foreach (var licensedTool in license.Products)
        {
            if (string.IsNullOrEmpty(licensedTool.NameString))
                throw new ProductLicenseException("You have to specify the name of the licensed tool!");


            if (string.IsNullOrEmpty(licensedTool.MaxReleaseDate))
                throw new ProductLicenseException("You have to specify the maximum release date for the licensed tool!");
        }
    }
}
