using System;
using System.Security.Cryptography;
using quateza.Sdk.Crypto.Utilities;

namespace Examples
{
    // quateza.Sdk.Crypto.Utilities: `CryptoUtilities [text] [subject]` encrypts the text as a Sec2
    // string and decrypts it again, and makes a PKCS#10 request with a new RSA key for the subject.
    public static class CryptoUtilities
    {
        public static int Run(string[] args)
        {
            string text = args.Length > 0 ? args[0] : "secret";
            string annotated = SymmetricStringEncryption.EncryptToAnnotatedString(text);
            Console.WriteLine(annotated + " -> " + SymmetricStringEncryption.DecryptFromAnnotatedString(annotated));
            string request = quateza.Sdk.Crypto.Utilities.Utilities.GeneratePkcs10Request(args.Length > 1 ? args[1] : "CN=example", out RSAParameters key);
            Console.WriteLine("-----BEGIN CERTIFICATE REQUEST-----\n" + request + "\n-----END CERTIFICATE REQUEST-----");
            Console.WriteLine("key: " + key.Modulus.Length * 8 + " bit RSA");
            return 0;
        }
    }
}
