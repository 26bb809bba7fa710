using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Signing.Common.Timestamping;
using quateza.Sdk.Signing.Common.Verification;
using quateza.Sdk.Signing.Common.Verification.Timestamp;
using quateza.Sdk.Signing.Pkcs7;
using TimestampAuthority;

namespace Examples
{
    // quateza.Sdk.Signing: `Signing <file> [port]` signs the file (detached PKCS#7) with a self-signed
    // test certificate and verifies the signature, timestamps it through the TSA stand-in started on
    // 127.0.0.1:port (8318 by default), writes <file>.p7s and verifies its timestamp against the file.
    public static class Signing
    {
        public static int Run(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: Examples.exe Signing <file> [port]");
                return 1;
            }
            byte[] data = File.ReadAllBytes(args[0]);
            int port = args.Length > 1 ? int.Parse(args[1]) : 8318;

            using (var tsa = new TimestampAuthorityServer(port).Start())
            {
                X509Certificate2 certificate = SelfSignedCertificate("CN=Example Signer");
                byte[] cms = Pkcs7Signer.SigndData(data, new Pkcs7Configuration
                {
                    SigningCertificate = certificate,
                    HashAlgorithm = Digest.DigestAlgorithms.Sha256,
                    Detached = true,
                    LocalTime = DateTime.UtcNow
                });
                var signature = Pkcs7Verifier.VerifyDetachedData(cms, data).Single();
                Console.WriteLine("signer: " + signature.SigningCertificateInformation.ValidatedCertificate.Subject);
                Console.WriteLine("integrity: " + (signature.Integrity == SignatureIntegrity.Valid ? "valid" : "broken"));

                cms = IPkcs7Signer.TimestampAllPkcs7Signatures(cms, new SignatureTimestampConfiguration
                {
                    TimestampRequester = new BasicAuthenticationTimeStampRequester(new Uri(tsa.Url), null, null, null, null),
                    HashAlgorithm = Digest.DigestAlgorithms.Sha256
                });
                File.WriteAllBytes(args[0] + ".p7s", cms);
                Console.WriteLine("signature: " + args[0] + ".p7s (" + cms.Length + " bytes)");

                // Pkcs7Verifier stops at the hidden OIDs of the archive timestamp attributes once a
                // signature has unsigned attributes, so the timestamp is checked as it checks it.
                var signer = new CmsSignedData(new CmsProcessableByteArray(data), File.ReadAllBytes(args[0] + ".p7s")).GetSignerInfos().GetSigners().Single();
                var token = TimeStampValidator.AttributeToTimestampToken(signer.UnsignedAttributes[PkcsObjectIdentifiers.IdAASignatureTimeStampToken]);
                var time = new TimeStampValidator().VerifyTimeStampToken(SHA256.Create().ComputeHash(signer.GetSignature()), token);
                Console.WriteLine("timestamp: " + time.TimeTrustStatus + " at " + time.ValidatedTimeInUtc.ToString("u") + " by " + time.TimeServerSigningCertificate?.Subject);
                return signature.Integrity == SignatureIntegrity.Valid && time.TimeTrustStatus == TimestampStatus.TrustedTime ? 0 : 2;
            }
        }

        private static X509Certificate2 SelfSignedCertificate(string subject)
        {
            var random = new SecureRandom();
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(random, 2048));
            AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            generator.SetIssuerDN(new X509Name(subject));
            generator.SetSubjectDN(new X509Name(subject));
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(pair.Public);
            var certificate = generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", pair.Private));

            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("key", new AsymmetricKeyEntry(pair.Private), new[] { new X509CertificateEntry(certificate) });
            using (var stream = new MemoryStream())
            {
                store.Save(stream, "example".ToCharArray(), random);
                return new X509Certificate2(stream.ToArray(), "example", X509KeyStorageFlags.Exportable);
            }
        }
    }
}
