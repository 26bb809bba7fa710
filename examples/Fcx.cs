using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using quateza.Sdk.Fcx;
using quateza.Sdk.Fcx.Exceptions;

namespace Examples
{
    // quateza.Sdk.Fcx on the smart-card stand-in (stubs/Interop.fcx, PKCS#11 on SoftHSM2): `Fcx [pin] [text]` lists
    // the readers and the certificates of their cards, signs the SHA-256 hash of the text with the first
    // certificate that can sign and checks the signature with the certificate's public key.
    public static class Fcx
    {
        public static int Run(string[] args)
        {
            var fcx = QuatevioFcxServiceWrapper.Instance;
            var hash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(args.Length > 1 ? args[1] : "hello"));
            foreach (var reader in fcx.GetCardReaders())
            {
                Console.WriteLine("reader " + reader + ", ATR " + fcx.GetSmartCardAtrHex(reader));
                try
                {
                    foreach (var certificate in fcx.GetCertificates(reader))
                    {
                        Console.WriteLine("  certificate " + certificate.Subject + " " + certificate.Thumbprint + " digests " + string.Join(",", certificate.SupportedSigningHashAlgorithms));
                        var signature = fcx.SignPkcs1(reader, certificate.Subject, certificate.Thumbprint, hash, DigestAlgorithmValues.SHA256, args.Length > 0 ? args[0] : "1234");
                        var rsa = (RSACryptoServiceProvider)new X509Certificate2(Encoding.ASCII.GetBytes(certificate.PemRepresentation)).PublicKey.Key;
                        Console.WriteLine("  signature " + Convert.ToBase64String(signature) + "\n  verified: " + rsa.VerifyHash(hash, CryptoConfig.MapNameToOID("SHA256"), signature));
                        return 0;
                    }
                }
                catch (QuatevioFcxGeneralException ex)
                {
                    Console.WriteLine("  " + ex.GetType().Name + ": " + ex.Message);
                }
            }
            return 1;
        }
    }
}
