using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Utilities.Encoders;
using quateza.Sdk.Crypto.Utilities.AsymmetricSigners;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Crypto.Utilities.SymmetricSigners;
using Xunit;
using Algorithm = quateza.Sdk.Crypto.Utilities.AsymmetricSigners.SignatureAlgorithmIdentifier.SignatureAlgorithm;

namespace quateza.Sdk.Crypto.Utilities.Tests
{
    public class SignerTests
    {
        private static readonly byte[] Data = Encoding.ASCII.GetBytes("document"), Tampered = Encoding.ASCII.GetBytes("Document");

        [Fact] // 032-01: an RSA signature over the data, or over its hash, verifies; over other data it does not
        public void RsaSignerSignsAndVerifies()
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            var signer = new RsaSigner(NewCertificate(generator.GenerateKeyPair(), "SHA256WITHRSA"));
            byte[] hash = SHA256.Create().ComputeHash(Data), signature = signer.SignData(Data, Algorithm.RsaWithSha256);

            Assert.Equal(signature, signer.SignDataByHash(hash, Algorithm.RsaWithSha256));
            Assert.Equal(1024, signer.GetSignatureSize());
            Assert.True(signer.VerifyData(Data, signature, Algorithm.RsaWithSha256));
            Assert.True(signer.VerifyDataByHash(hash, signature, Algorithm.RsaWithSha256));
            Assert.False(signer.VerifyData(Tampered, signature, Algorithm.RsaWithSha256));
            Assert.False(signer.VerifyDataByHash(SHA256.Create().ComputeHash(Tampered), signature, Algorithm.RsaWithSha256));
        }

        [Fact] // 032-01: a signature whose DigestInfo has no NULL parameter verifies over its hash only, up to the last byte
        public void RsaSignerChecksWholeHashWithoutNullParameter()
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            AsymmetricCipherKeyPair keyPair = generator.GenerateKeyPair();
            var signer = new RsaSigner(NewCertificate(keyPair, "SHA256WITHRSA"));
            var encoding = new Org.BouncyCastle.Crypto.Encodings.Pkcs1Encoding(new Org.BouncyCastle.Crypto.Engines.RsaBlindedEngine());
            encoding.Init(true, keyPair.Private);
            byte[] hash = SHA256.Create().ComputeHash(Data), other = (byte[])hash.Clone();
            other[other.Length - 1] ^= 1;
            byte[] digestInfo = new Org.BouncyCastle.Asn1.X509.DigestInfo(new AlgorithmIdentifier(Org.BouncyCastle.Asn1.Nist.NistObjectIdentifiers.IdSha256), hash).GetDerEncoded();
            byte[] signature = encoding.ProcessBlock(digestInfo, 0, digestInfo.Length);

            Assert.True(signer.VerifyDataByHash(hash, signature, Algorithm.RsaWithSha256));
            Assert.False(signer.VerifyDataByHash(other, signature, Algorithm.RsaWithSha256));
        }

        [Fact] // 032-02: an ECDSA signature verifies over the data and its hash, given as r and s or as r then s; over other data it does not
        public void EcdsaSignerVerifies()
        {
            var generator = new ECKeyPairGenerator();
            generator.Init(new ECKeyGenerationParameters(Org.BouncyCastle.Asn1.Sec.SecObjectIdentifiers.SecP256r1, new SecureRandom()));
            AsymmetricCipherKeyPair keyPair = generator.GenerateKeyPair();
            var signer = new EcdsaSigner(NewCertificate(keyPair, "SHA256WITHECDSA"));
            // Mono has no ECDSA private key of a certificate (GetECDsaPrivateKey is not implemented), so the signature is made here
            var ecdsa = new Org.BouncyCastle.Crypto.Signers.ECDsaSigner();
            ecdsa.Init(true, keyPair.Private);
            byte[] hash = SHA256.Create().ComputeHash(Data);
            byte[][] rs = ecdsa.GenerateSignature(hash).Select(v => Org.BouncyCastle.Utilities.BigIntegers.AsUnsignedByteArray(32, v)).ToArray();

            Assert.Equal(64, signer.GetSignatureSize());
            Assert.True(signer.VerifyData(Data, new EcdsaSignatureValues(rs[0], rs[1]), Algorithm.EcdsaWithSha256));
            Assert.True(signer.VerifyHash(hash, new EcdsaSignatureValues(rs[0].Concat(rs[1]).ToArray())));
            Assert.False(signer.VerifyData(Tampered, new EcdsaSignatureValues(rs[0], rs[1]), Algorithm.EcdsaWithSha256));
        }

        [Theory] // 032-03: a signature OID maps to its algorithm and back, the algorithm to its digest, key and digest OIDs to the signature OID
        [InlineData(SignatureAlgorithmIdentifier.RsaSha256, Algorithm.RsaWithSha256, Digest.Sha256, SignatureAlgorithmIdentifier.Rsa)]
        [InlineData(SignatureAlgorithmIdentifier.EcdsaSha384, Algorithm.EcdsaWithSha384, Digest.Sha384, SignatureAlgorithmIdentifier.Ecdsa)]
        [InlineData(SignatureAlgorithmIdentifier.DsaSha1, Algorithm.DsaWithSha1, Digest.Sha1, SignatureAlgorithmIdentifier.Dsa)]
        public void MapsSignatureAlgorithms(string oid, Algorithm algorithm, string digestOid, string keyOid)
        {
            Assert.Equal(algorithm, SignatureAlgorithmIdentifier.mapOidToSignatureAlgorithm(oid));
            Assert.Equal(oid, SignatureAlgorithmIdentifier.MapSignatureAlgorithmToOid(algorithm));
            Assert.Equal(digestOid, SignatureAlgorithmIdentifier.GetDigest(algorithm));
            Assert.Equal(oid, SignatureAlgorithmIdentifier.MapSignatureAndHashToOid(digestOid, keyOid));
        }

        [Fact] // 032-03: pairs and OIDs the map does not know are refused
        public void RefusesUnknownSignatureAlgorithms()
        {
            Assert.Throws<ArgumentException>(() => SignatureAlgorithmIdentifier.MapSignatureAndHashToOid(Digest.Md5, SignatureAlgorithmIdentifier.Ecdsa));
            Assert.Throws<ArgumentException>(() => SignatureAlgorithmIdentifier.mapOidToSignatureAlgorithm(Digest.Sha256));
            Assert.Throws<ArgumentException>(() => SignatureAlgorithmIdentifier.GetDigest(Algorithm.RsaWithSha1_160));
        }

        [Fact] // 032-06: Rijndael with a 128-bit key is AES (FIPS-197 C.1), padded with PKCS#7; the key decrypts it, a cut cipher is refused
        public void RijndaelSignerEncryptsAndDecrypts()
        {
            var signer = new RijndaelSigner(Hex.Decode("000102030405060708090a0b0c0d0e0f"));
            byte[] plain = Hex.Decode("00112233445566778899aabbccddeeff"), cipher = signer.Encrypt(plain);

            Assert.Equal(32, cipher.Length);
            Assert.Equal("69c4e0d86a7b0430d8cdb78070b4c55a", Hex.ToHexString(cipher, 0, 16));
            Assert.Equal(plain, signer.Decrypt(cipher));
            Assert.ThrowsAny<CryptoException>(() => signer.Decrypt(cipher.Take(20).ToArray()));
        }

        internal static Org.BouncyCastle.X509.X509Certificate SelfSigned(AsymmetricCipherKeyPair keyPair, string algorithm)
        {
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.One);
            generator.SetSubjectDN(new X509Name("CN=Signer"));
            generator.SetIssuerDN(new X509Name("CN=Signer"));
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddDays(1));
            generator.SetPublicKey(keyPair.Public);
            return generator.Generate(new Asn1SignatureFactory(algorithm, keyPair.Private));
        }

        private static X509Certificate2 NewCertificate(AsymmetricCipherKeyPair keyPair, string algorithm)
        {
            var certificate = SelfSigned(keyPair, algorithm);
            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("k", new AsymmetricKeyEntry(keyPair.Private), new[] { new X509CertificateEntry(certificate) });
            using (var pfx = new MemoryStream())
            {
                store.Save(pfx, "pw".ToCharArray(), new SecureRandom());
                return new X509Certificate2(pfx.ToArray(), "pw", X509KeyStorageFlags.Exportable);
            }
        }
    }
}
