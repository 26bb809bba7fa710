using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace quateza.Sdk.Fcx.Tests
{
    // Two SoftHSM2 tokens in a token folder of their own (SOFTHSM2_CONF), made before the FCX stand-in
    // loads the library: "Card" holds Signer, Expired, Encrypt only and two Twin certificates (keys for
    // Signer and both Twins), "Lock" a Signer for the PIN lock. The free SoftHSM slot is a reader without
    // a card.
    public class SoftHsmCards : IDisposable
    {
        public const string Pin = "1234";
        public readonly AsymmetricCipherKeyPair Key1, Key2;
        public readonly string Card, Lock, Empty;
        public readonly X509Certificate Twin2;
        private readonly Pkcs11InteropFactories _f = new Pkcs11InteropFactories();
        private readonly string _dir;

        public SoftHsmCards()
        {
            var dir = _dir = Path.Combine(Path.GetTempPath(), "fcx-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "tokens"));
            File.WriteAllText(Path.Combine(dir, "softhsm2.conf"), "directories.tokendir = " + Path.Combine(dir, "tokens") + "\nobjectstore.backend = file\n");
            Environment.SetEnvironmentVariable("SOFTHSM2_CONF", Path.Combine(dir, "softhsm2.conf"));
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            Key1 = generator.GenerateKeyPair();
            Key2 = generator.GenerateKeyPair();
            var now = DateTime.UtcNow;
            Twin2 = Cert(Key2, "Twin", now.AddDays(-1), now.AddDays(30), KeyUsage.DigitalSignature);
            var path = Environment.GetEnvironmentVariable("FCX_PKCS11_LIBRARY") ?? "/usr/lib/softhsm/libsofthsm2.so";
            using (var library = _f.Pkcs11LibraryFactory.LoadPkcs11Library(_f, path, AppType.MultiThreaded))
            {
                MakeCard(library, "Card",
                    (1, Key1, true, Cert(Key1, "Signer", now.AddDays(-1), now.AddDays(30), KeyUsage.DigitalSignature)),
                    (2, Key1, false, Cert(Key1, "Expired", now.AddDays(-30), now.AddDays(-1), KeyUsage.NonRepudiation)),
                    (3, Key1, false, Cert(Key1, "Encrypt only", now.AddDays(-1), now.AddDays(30), KeyUsage.KeyEncipherment)),
                    (4, Key2, true, Twin2),
                    (5, Key1, true, Cert(Key1, "Twin", now.AddDays(-1), now.AddDays(30), KeyUsage.DigitalSignature)));
                MakeCard(library, "Lock", (1, Key1, true, Cert(Key1, "Signer", now.AddDays(-1), now.AddDays(30), KeyUsage.DigitalSignature)));
            }
            // SoftHSM numbers the slots of initialized tokens anew when it is loaded again, as the stand-in will.
            using (var library = _f.Pkcs11LibraryFactory.LoadPkcs11Library(_f, path, AppType.MultiThreaded))
            {
                var readers = library.GetSlotList(SlotsType.WithTokenPresent).ToLookup(s => s.GetTokenInfo().Label.Trim(), s => s.GetSlotInfo().SlotDescription.Trim());
                Card = readers["Card"].Single();
                Lock = readers["Lock"].Single();
                Empty = readers[""].Single();
            }
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        public static X509Certificate Cert(AsymmetricCipherKeyPair key, string name, DateTime from, DateTime to, int usage)
        {
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            generator.SetIssuerDN(new X509Name("CN=" + name));
            generator.SetSubjectDN(new X509Name("CN=" + name));
            generator.SetNotBefore(from);
            generator.SetNotAfter(to);
            generator.SetPublicKey(key.Public);
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(usage));
            return generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", key.Private));
        }

        private void MakeCard(IPkcs11Library library, string label, params (byte id, AsymmetricCipherKeyPair key, bool withKey, X509Certificate cert)[] objects)
        {
            library.GetSlotList(SlotsType.WithTokenPresent).First(s => !s.GetTokenInfo().TokenFlags.TokenInitialized).InitToken("0000", label);
            var slot = library.GetSlotList(SlotsType.WithTokenPresent).Single(s => s.GetTokenInfo().Label.Trim() == label);
            using (var session = slot.OpenSession(SessionType.ReadWrite))
            {
                session.Login(CKU.CKU_SO, "0000");
                session.InitPin(Pin);
                session.Logout();
                session.Login(CKU.CKU_USER, Pin);
                foreach (var o in objects)
                {
                    session.CreateObject(Attributes((CKA.CKA_CLASS, CKO.CKO_CERTIFICATE), (CKA.CKA_CERTIFICATE_TYPE, CKC.CKC_X_509), (CKA.CKA_TOKEN, true),
                        (CKA.CKA_ID, new[] { o.id }), (CKA.CKA_SUBJECT, o.cert.SubjectDN.GetEncoded()), (CKA.CKA_VALUE, o.cert.GetEncoded())));
                    var k = (RsaPrivateCrtKeyParameters)o.key.Private;
                    if (o.withKey)
                        session.CreateObject(Attributes((CKA.CKA_CLASS, CKO.CKO_PRIVATE_KEY), (CKA.CKA_KEY_TYPE, CKK.CKK_RSA), (CKA.CKA_TOKEN, true),
                            (CKA.CKA_PRIVATE, true), (CKA.CKA_SIGN, true), (CKA.CKA_ID, new[] { o.id }), (CKA.CKA_MODULUS, k.Modulus.ToByteArrayUnsigned()),
                            (CKA.CKA_PUBLIC_EXPONENT, k.PublicExponent.ToByteArrayUnsigned()), (CKA.CKA_PRIVATE_EXPONENT, k.Exponent.ToByteArrayUnsigned()),
                            (CKA.CKA_PRIME_1, k.P.ToByteArrayUnsigned()), (CKA.CKA_PRIME_2, k.Q.ToByteArrayUnsigned()), (CKA.CKA_EXPONENT_1, k.DP.ToByteArrayUnsigned()),
                            (CKA.CKA_EXPONENT_2, k.DQ.ToByteArrayUnsigned()), (CKA.CKA_COEFFICIENT, k.QInv.ToByteArrayUnsigned())));
                }
            }
        }

        private List<IObjectAttribute> Attributes(params (CKA type, object value)[] attributes)
        {
            return attributes.Select(a => a.value is byte[] bytes ? _f.ObjectAttributeFactory.Create(a.type, bytes)
                : a.value is bool flag ? _f.ObjectAttributeFactory.Create(a.type, flag)
                : _f.ObjectAttributeFactory.Create(a.type, Convert.ToUInt64(a.value))).ToList();
        }
    }
}
