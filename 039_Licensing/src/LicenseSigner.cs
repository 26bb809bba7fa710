/*
 * Produces and checks the Signature of an AbstractLicense in two forms. The symmetric form AES-CBC
 * encrypts a digest of the license fields with a key derived from built-in constants. The
 * certificate form stores a thumbprint, a separator from ResourceStringLoader, and a hex RSA
 * PKCS#1 signature over the same digest. Every path runs CheckRequirements and then
 * ConvertToBytesAndFetchDigest, so signing and verifying hash the same field sequence, and
 * changing either helper invalidates existing signatures. Signing requires AssemblySignatureCheck
 * to accept the calling assembly; verification has no such check.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using quateza.Sdk.AssemblySignature;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Utilities.Encoding;
using quateza.Sdk.Utilities.Extensions;
using quateza.Sdk.Licensing.ProductLicense;
using quateza.Sdk.Licensing.ProductLicense.Exceptions;
using quateza.Sdk.Licensing.ProductLicense.Internal;
using System.Globalization;

internal static class LicenseSigner
{
    /// <summary>
    /// The ASCII bytes of these fixed strings are used directly as PBKDF2 password, IV and salt.
    /// EncryptAndSign and VerifyEncryptedSignature must derive identical keys, so changing any of
    /// them breaks every existing encrypted signature.
    /// </summary>
    static readonly byte[] CRYPT_KEY = System.Text.Encoding.ASCII.GetBytes(
    "6dffd3ead04aa00f6df0856fe06c499ee25b2d5a7cf1148955f3e8c31d8ad1d5");

    /// <summary>
    /// Sixteen ASCII characters give the 16 bytes that AES needs for a CBC IV.
    /// </summary>
    static readonly byte[] CRYPT_IV = System.Text.Encoding.ASCII.GetBytes(
        "f9b36cdb866cf7d1");

    static readonly byte[] CRYPT_SALT = System.Text.Encoding.ASCII.GetBytes(
        "25f10d42d36f127a1a224ae3633762a18348100a");

    /// <summary>
    /// Used by VerifyCertificateSignature when the caller passes no certificate.
    /// </summary>
    static readonly X509Certificate2 BROKEN_C2CERT =
        new X509Certificate2(Convert.FromBase64String(
        "MIIEDjCCA3egAwIBAgIQF/rcDtEC/kGpXxGmuXFuZTAKBggqhkjOPQQD" +
        "AjB8MQswCQYDVQQGEwJBVDEQMA4GA1UEBxMHVmllbm5hMSEwHwYD" +
        "VQQKExhUQSBpbWFnZSBHcm91cCBHZXNtYkggJkNvMR8wHQYDVQQD" +
        "ExZBdXRob3JpdHkgUXVhbGlmaWVkIENBLTMwHhcNMTYwNTAzMTM1" +
        "MDMxWhcNMjEwMzIzMTM1MDMxWjBVMQswCQYDVQQGEwJBVDEPMA0G" +
        "A1UEChMGeHl6bW8xGzAZBgNVBAsTEkFDQ09VTlQtMTQ1ODE4NzIz" +
        "MRgwFgYDVQQLEw9UUlVTVENFTlRFUi1DMi0yMFkwEwYHKoZIzj0C" +
        "AQYIKoZIzj0DAQcDQgAEaY5U57Mz1Y7g7DstN/GGhRRr0HeGxPE1" +
        "2ajmOXFE7+jDIKf3nFxxREq/E4/T8S366Ld6DDK2hpyLS5wq+QBT" +
        "06OCAbUwggGxMAwGA1UdEwEB/wQCMAAwQQYDVR0RBDowOIEQc3ln" +
        "bi5uZXQgYXQgenkvbW8gY6QkMCIxIDAeBgNVBAMTF1p5bW8gQk8g" +
        "VHJ1c3RDZW50ZXIgMjCBjwYDVR0jBIGHMIGEgBQjfIyy/96ZcWNy" +
        "fhjVLR1i8m9c56F4pHYwdDELMAkGA1UEBhMCQVQxEDAOBgNVBAcT" +
        "B1ZpZW5uYTEhMB8GA1UEChMYVEEgaW1hZ2UgR3JvdXAgR2VzbWJI" +
        "ICZDbzEdMBsGA1UEAxMUQXV0aG9yaXR5IFF1YWxpZmllZCDigJMx" +
        "gY4GA1UdIASBhjCBgzABBgRVHSAAMDkGCCsGAQUFBwIBFi1odHRw" +
        "Oi8vd3d3Lnp5bW8uYXQvZG93bmxvYWQvdXNlcmRvY3MuaHRtADAo" +
        "BggrBgEFBQcCARYcaHR0cDovL3d3dy56eW1vLm5ldC91c2VyZG9j" +
        "czALBgkrBgEEAZ4DMDEKBCsGAQQBgaFsMA4wDAYKKwYBBAGBoWwE" +
        "AjAMBgorBgEEAYGhbAMwCgYIKoZIzj0EAwIDSAAwRQIgCqqr45Du" +
        "tfuk1AcbGkJOeG3F0VZXFi9k/NJznJAHlK8CIQCG1WJcmOyWI22P" +
        "3HRiiSeNaMLB8l9VG1KJlynGbTp95g=="));

    public static void EncryptAndSign(AbstractLicense abs)
    {
        if (!AssemblySignatureCheck.MethodCallerAssemblyHasCorporateStrongName())
        {
            throw new ProductLicenseException(ResourceStringLoader.GetString(1916041573));
        }

        if (abs == null)
        {
            throw new ProductLicenseException("License was null.");
        }

        CheckRequirements(abs);

        byte[] salt = CRYPT_SALT;
        int iterations = 2;
        // Rfc2898DeriveBytes is PBKDF2, here with 2 iterations; taking 32 bytes gives an AES-256
        // key.
        Rfc2898DeriveBytes keyGenerator =
            new Rfc2898DeriveBytes(CRYPT_KEY, salt, iterations);
        byte[] key = keyGenerator.GetBytes(32);

        // AesManaged pads with PKCS7 by default, so a 32-byte SHA-256 digest becomes 48 bytes of
        // ciphertext, stored as 96 hex characters.
        using (AesManaged cipher = new AesManaged { Mode = CipherMode.CBC })
        {
            ICryptoTransform cryptor = cipher.CreateEncryptor(key, CRYPT_IV);
            byte[] inBytes = ConvertToBytesAndFetchDigest(abs);
            using (MemoryStream msOut = new MemoryStream())
            {
                using (CryptoStream csOut = new CryptoStream(msOut, cryptor, CryptoStreamMode.Write))
                {
                    csOut.Write(inBytes, 0, inBytes.Length);
                    // FlushFinalBlock writes the padded last block before msOut is read; without
                    // it, the ciphertext would be cut short.
                    csOut.FlushFinalBlock();
                    abs.Signature = HexEncoding.ToHexString(msOut.ToArray());
                }
            }
        }
    }

    /// <summary>
    /// Stores the signature as thumbprint, separator and hex signature, the layout that
    /// VerifyCertificateSignature splits apart again.
    /// </summary>
    public static void SignWithCertificate(AbstractLicense abs, X509Certificate2 signerCertificate)
    {
        if (!AssemblySignatureCheck.MethodCallerAssemblyHasCorporateStrongName())
        {
            throw new ProductLicenseException(ResourceStringLoader.GetString(1916041573));
        }

        if (abs == null)
        {
            throw new ProductLicenseException("License was null.");
        }
        if (signerCertificate == null || !signerCertificate.HasPrivateKey)
        {
            throw new ProductLicenseException("Signer certificate was null or no private key was contained.");
        }

        CheckRequirements(abs);

        byte[] inBytes = ConvertToBytesAndFetchDigest(abs);

        byte[] signedHash = (signerCertificate.PrivateKey as RSA)?.SignHash(inBytes, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
        abs.Signature = signerCertificate.Thumbprint +
                       ResourceStringLoader.GetString(1916041664) +
                       HexEncoding.ToHexString(signedHash);
    }

    /// <summary>
    /// Decrypts the stored signature, then compares it byte by byte with a freshly computed digest.
    /// It returns false on any length or byte difference.
    /// </summary>
    public static bool VerifyEncryptedSignature(AbstractLicense abs)
    {
        if (abs == null)
        {
            throw new ProductLicenseException("License was null.");
        }

        if (string.IsNullOrEmpty(abs.Signature))
        {
            throw new ProductLicenseException("Signature was empty - no license node exists.");
        }

        CheckRequirements(abs);

        byte[] salt = CRYPT_SALT;
        int iterations = 2;
        Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(CRYPT_KEY, salt, iterations);
        byte[] bKey = key.GetBytes(32);

        using (AesManaged cipher = new AesManaged { Mode = CipherMode.CBC })
        {
            ICryptoTransform cryptor = cipher.CreateDecryptor(bKey, CRYPT_IV);
            byte[] inBytes = HexEncoding.HexStringToBytes(abs.Signature);
            byte[] resBytes;
            using (MemoryStream msOut = new MemoryStream(inBytes))
            {
                using (CryptoStream csOut = new CryptoStream(msOut, cryptor, CryptoStreamMode.Read))
                {
                    // A buffer the size of the ciphertext is enough, since CBC decryption never
                    // yields more bytes than it reads. The count returned by NetCompatibleRead
                    // sets the length of resBytes.
                    byte[] tempBytes = new byte[inBytes.Length];
                    resBytes = new byte[csOut.NetCompatibleRead(ref tempBytes, 0)];
                    Array.Copy(tempBytes, 0, resBytes, 0, resBytes.Length);
                }
            }
            byte[] digest = ConvertToBytesAndFetchDigest(abs);

            if (digest.Length != resBytes.Length)
            {
                return false;
            }

            for (int i = 0; i < digest.Length; i++)
            {
                if (digest[i] != resBytes[i])
                {
                    return false;
                }
            }
        }
        return true;
    }

    public static bool VerifyCertificateSignature(AbstractLicense abs, X509Certificate2 signerCertificate)
    {
        if (abs == null)
        {
            throw new ProductLicenseException("License was null.");
        }
        if (string.IsNullOrEmpty(abs.Signature))
        {
            throw new ProductLicenseException("Signature was empty - no license node exists.");
        }

        CheckRequirements(abs);

        // Falls back to the built-in certificate when none is given.
        if (signerCertificate == null)
        {
            signerCertificate = BROKEN_C2CERT;
        }

        // With RemoveEmptyEntries, a doubled, leading or trailing separator does not produce empty
        // parts. The result must contain exactly the thumbprint and the signature.
        string[] thumbprintAndSignature = abs.Signature.Split(new[] { ResourceStringLoader.GetString(1916041664) }, StringSplitOptions.RemoveEmptyEntries);
        if (thumbprintAndSignature.Length != 2)
        {
            throw new ProductLicenseException("Signature format exception.");
        }
        // The thumbprint is compared case-insensitively, so upper- and lowercase hex both match.
        if (!thumbprintAndSignature[0].Equals(signerCertificate.Thumbprint, StringComparison.InvariantCultureIgnoreCase))
        {
            throw new ProductLicenseException("Attempt to verify license with wrong certificate, expected '" + signerCertificate.Thumbprint + "'.");
        }

        byte[] digest = ConvertToBytesAndFetchDigest(abs);

        // Returns false rather than throwing when the certificate's public key is not RSA.
        return (signerCertificate.PublicKey.Key as RSA)?.VerifyHash(digest,
                                                             HexEncoding.HexStringToBytes(thumbprintAndSignature[1]),
                                                             HashAlgorithmName.SHA1,
                                                             RSASignaturePadding.Pkcs1) ?? false;
    }

    /// <summary>
    /// Joins trimmed fields without separators in this order: challenge, expiration, issued-to,
    /// product count, demo flag, then name, version, features and max release date for each
    /// product. With two products and no demo flag, the header ends in "2False". The string is
    /// hashed as UTF-32. A null version or feature list hashes as an empty value, and surrounding
    /// whitespace never affects the digest.
    /// </summary>
    static byte[] ConvertToBytesAndFetchDigest(AbstractLicense abs)
    {

        StringBuilder content = new StringBuilder();
        content.Append(abs.Challenge.Trim());
        content.Append(abs.Expiration.Trim());
        content.Append(abs.IssuedTo.Trim());
        content.Append(abs.Products.Count);
        content.Append(abs.IsDemoLicense.ToString(CultureInfo.InvariantCulture));

        foreach (var p in abs.Products)
        {
            content.Append(p.NameString.Trim());
            content.Append((p.VersionString ?? string.Empty).Trim());
            content.Append((p.Features ?? string.Empty).Trim());
            content.Append(p.MaxReleaseDate.Trim());
        }

        byte[] inBytes = System.Text.Encoding.UTF32.GetBytes(content.ToString());

        Digest digest = new Digest(Digest.DigestAlgorithms.Sha256);
        return digest.ComputeHash(inBytes);
    }

    /// <summary>
    /// Guarantees the non-null fields that ConvertToBytesAndFetchDigest trims without a null check.
    /// The expiration must also pass LicDateParser.IsValidFormat.
    /// </summary>
    static void CheckRequirements(AbstractLicense abs)
    {
        if (string.IsNullOrEmpty(abs.Challenge))
        {
            throw new ProductLicenseException("Challenge was empty.");
        }
        if (string.IsNullOrEmpty(abs.Expiration))
        {
            throw new ProductLicenseException("Expiration was empty.");
        }
        if (!LicDateParser.IsValidFormat(abs.Expiration))
        {
            throw new ProductLicenseException("Expiration was not in the correct format, detected '" + abs.Expiration + "'. Please use yyyy-MM-dd HH:mm:ss instead.");
        }
        if (string.IsNullOrEmpty(abs.IssuedTo))
        {
            throw new ProductLicenseException("Issued to field was empty.");
        }
        if (abs.Products == null || abs.Products.Count <= 0)
        {
            throw new ProductLicenseException("There were no products specified.");
        }

        // Only the name and release date are required for each product; a null version or feature
        // list is hashed as empty.
        foreach (var p in abs.Products)
        {
            if (string.IsNullOrEmpty(p.NameString))
            {
                throw new ProductLicenseException("One of the specified product's name was empty.");
            }
            if (string.IsNullOrEmpty(p.MaxReleaseDate))
            {
                throw new ProductLicenseException("One of the specified product's release date was empty.");
            }
        }
    }
}
