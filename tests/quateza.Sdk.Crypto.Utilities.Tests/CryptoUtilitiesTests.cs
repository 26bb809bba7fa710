using System;
using System.Security.Cryptography;
using System.Linq;
using Org.BouncyCastle.bouncyCastleWrapper;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Xunit;

namespace quateza.Sdk.Crypto.Utilities.Tests
{
    public class CryptoUtilitiesTests
    {
        [Fact]
        public void Sec2StringsDecryptToTheirPlainText()
        {
            var cipher = SymmetricStringEncryption.EncryptSec2Password("secret");
            Assert.NotEqual("secret", cipher);
            Assert.Equal("secret", SymmetricStringEncryption.DecryptSec2Password(cipher));
            Assert.Equal("secret", SymmetricStringEncryption.DecryptFromAnnotatedString(SymmetricStringEncryption.EncryptToAnnotatedString("secret")));
        }

        [Theory]
        [InlineData("Plain:x", "x")]
        [InlineData("plain:x", "x")]
        [InlineData("x", "x")]
        [InlineData(null, "")]
        public void UnencryptedAnnotatedStringsPassThrough(string annotated, string expected)
        {
            Assert.Equal(expected, SymmetricStringEncryption.DecryptFromAnnotatedString(annotated));
        }

        [Fact]
        public void Sec2TextThatIsNoCipherIsRefused()
        {
            Assert.ThrowsAny<CryptographicException>(() => SymmetricStringEncryption.DecryptSec2Password("bm8gY2lwaGVy"));
        }

        [Fact]
        public void Pkcs10RequestIsSignedByTheReturnedKey()
        {
            var request = new Pkcs10CertificationRequest(Convert.FromBase64String(Utilities.GeneratePkcs10Request("CN=x, O=y", out RSAParameters key)));
            Assert.True(request.Verify());
            Assert.Equal("CN=x,O=y", request.GetCertificationRequestInfo().Subject.ToString());
            var keyPair = Utilities.GetRsaKeyPair(key);
            Assert.Equal(((RsaKeyParameters)request.GetPublicKey()).Modulus, ((RsaKeyParameters)keyPair.Public).Modulus);
            Assert.True(keyPair.Private.IsPrivate);
        }
    
        [Fact]
        public void EcKeyOfANamedCurveIsConverted()
        {
            var generator = new Org.BouncyCastle.Crypto.Generators.ECKeyPairGenerator();
            generator.Init(new ECKeyGenerationParameters(Org.BouncyCastle.Asn1.Sec.SecObjectIdentifiers.SecP256r1, new Org.BouncyCastle.Security.SecureRandom()));
            var keyPair = generator.GenerateKeyPair();
            var q = ((ECPublicKeyParameters)keyPair.Public).Q;
            var d = ((ECPrivateKeyParameters)keyPair.Private).D;
            var converted = Utilities.GetECDsaKeyPair(new ECParameters { Curve = ECCurve.NamedCurves.nistP256, D = d.ToByteArrayUnsigned(), Q = new ECPoint { X = q.AffineXCoord.GetEncoded(), Y = q.AffineYCoord.GetEncoded() } });
            Assert.Equal(q, ((ECPublicKeyParameters)converted.Public).Q);
            Assert.Equal(d, ((ECPrivateKeyParameters)converted.Private).D);
        }

        [Fact]
        public void CmsSignedDataIsMadeOverAGivenHash()
        {
            var keyPair = NewKeyPair();
            var certificate = SignerTests.SelfSigned(keyPair, "SHA256WITHRSA");

            var data = System.Text.Encoding.ASCII.GetBytes("document");
            var cms = new CMSSignedHashGenerator { RemoveSigningTime = true };
            cms.AddSigner(keyPair.Private, certificate, CmsSignedGenerator.DigestSha256);
            var signed = cms.Generate(new CmsProcessableHash(SHA256.Create().ComputeHash(data)), false);

            var verified = new CmsSignedData(new CmsProcessableByteArray(data), signed.GetEncoded());
            var signer = verified.GetSignerInfos().GetSigners().Single();
            Assert.True(signer.Verify(certificate));
            Assert.Null(signer.SignedAttributes[Org.BouncyCastle.Asn1.Cms.CmsAttributes.SigningTime]);
            Assert.Throws<CmsException>(() => new CmsSignedData(new CmsProcessableByteArray(new byte[] { 1 }), signed.GetEncoded()).GetSignerInfos().GetSigners().Single().Verify(certificate));
        }

        [Fact]
        public void DigestHashSizeIsTheHashLengthInBytes()
        {
            var digest = new Digests.Digest(Digests.Digest.DigestAlgorithms.Sha256);
            Assert.Equal(32, digest.ComputeHash(new byte[] { 1 }).Length);
            Assert.Equal(32, digest.GetHashSize());
        }

        private static Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair NewKeyPair()
        {
            using (var rsa = new RSACryptoServiceProvider(1024))
                return Utilities.GetRsaKeyPair(rsa.ExportParameters(true));
        }
    }
}
