namespace TalriNix.Cert
{
    using System;
    using System.IO;
    using Org.BouncyCastle.Asn1.X509;
    using Org.BouncyCastle.Crypto;
    using Org.BouncyCastle.Crypto.Generators;
    using Org.BouncyCastle.Crypto.Operators;
    using Org.BouncyCastle.Math;
    using Org.BouncyCastle.Pkcs;
    using Org.BouncyCastle.Security;
    using Org.BouncyCastle.X509;

    class CryptoUtil
    {
        // Self-signed certificate with a new RSA key, returned as PFX bytes with an empty password
        public static byte[] BuildCert(string subjectDn, DateTime notBefore, DateTime notAfter, string[] dnsSans)
        {
            var random = new SecureRandom();
            var keyGenerator = new RsaKeyPairGenerator();
            keyGenerator.Init(new KeyGenerationParameters(random, 2048));
            AsymmetricCipherKeyPair keyPair = keyGenerator.GenerateKeyPair();

            var subject = new X509Name(subjectDn);
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ProbablePrime(120, random));
            generator.SetIssuerDN(subject);
            generator.SetSubjectDN(subject);
            generator.SetNotBefore(notBefore.ToUniversalTime());
            generator.SetNotAfter(notAfter.ToUniversalTime());
            generator.SetPublicKey(keyPair.Public);
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.KeyEncipherment));
            generator.AddExtension(X509Extensions.ExtendedKeyUsage, false, new ExtendedKeyUsage(KeyPurposeID.id_kp_serverAuth));

            var names = new GeneralName[dnsSans.Length];
            for (int i = 0; i < dnsSans.Length; i++)
            {
                names[i] = new GeneralName(GeneralName.DnsName, dnsSans[i]);
            }
            generator.AddExtension(X509Extensions.SubjectAlternativeName, false, new GeneralNames(names));

            X509Certificate cert = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keyPair.Private, random));

            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry(subjectDn, new AsymmetricKeyEntry(keyPair.Private), new[] { new X509CertificateEntry(cert) });
            using (var stream = new MemoryStream())
            {
                store.Save(stream, "".ToCharArray(), random);
                return stream.ToArray();
            }
        }
    }
}
