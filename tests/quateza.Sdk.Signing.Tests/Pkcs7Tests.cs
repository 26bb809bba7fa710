using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Collections;
using quateza.Sdk.Common.Exceptions;
using quateza.Sdk.Signing.Common.Verification;
using quateza.Sdk.Signing.Pkcs7;
using Xunit;

namespace quateza.Sdk.Signing.Tests
{
    public class Pkcs7Tests
    {
        private static readonly byte[] Data = Encoding.UTF8.GetBytes("document to sign");
        private static TestPki Pki => TestPki.Instance;

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SignsAttachedAndDetachedData(bool detached)
        {
            byte[] cms = Pkcs7Signer.SigndData(Data, Pki.Config(Pki.Signer, detached));

            var result = detached ? Pkcs7Verifier.VerifyDetachedData(cms, Data) : Pkcs7Verifier.VerifyAttachedData(cms);
            var signature = Assert.Single(result);
            Assert.Equal(SignatureIntegrity.Valid, signature.Integrity);
            Assert.Equal(Pki.Signer.Thumbprint, signature.SigningCertificateInformation.ValidatedCertificate.Thumbprint);
            Assert.Contains(Pki.Ca, signature.SigningCertificateInformation.RootCertificateChain);
            Assert.Equal(Data, result.OriginalData);
            Assert.True(Pkcs7Verifier.IsSignedWithPkcs7(cms));
        }

        [Fact]
        public void ExternalSignaturesArePreparedFinalizedAndAddedInParallel()
        {
            var first = Pkcs7ExternalSigner.PrepareSignature(Data, Pki.Config(Pki.Signer));
            byte[] cms = Pkcs7ExternalSigner.FinalizeSignature(first, TestPki.SignHash(Pki.Signer, first.Hash), null, null, out string firstId);
            var second = Pkcs7ExternalSigner.PrepareAddSignatureToExistingCmsObject(cms, Pki.Config(Pki.SecondSigner));
            byte[] both = Pkcs7ExternalSigner.FinalizeAddSignatureToExistingCmsObject(second, cms,
                TestPki.SignHash(Pki.SecondSigner, second.Hash), null, null, out string secondId);

            var result = Pkcs7Verifier.VerifyAttachedData(both);
            Assert.Equal(new[] { secondId, firstId }, result.Select(r => r.Id));
            Assert.All(result, r => Assert.Equal(SignatureIntegrity.Valid, r.Integrity));
            Assert.Equal(Data, result.OriginalData);
            Assert.Equal(Pkcs7Verifier.CadesLevels.CAdES_BASELINE_B, Pkcs7Verifier.GetCadesLevelOfLastSignature(cms));

            // A signer without signed attributes, which CMS allows, has no level.
            var signer = DotNetUtilities.FromX509Certificate(Pki.Signer);
            var generator = new CmsSignedDataGenerator();
            generator.AddSignerInfoGenerator(new SignerInfoGeneratorBuilder().SetDirectSignature(true)
                .Build(new Asn1SignatureFactory("SHA256WithRSA", DotNetUtilities.GetRsaKeyPair(Pki.Signer.GetRSAPrivateKey()).Private), signer));
            generator.AddCertificates(CollectionUtilities.CreateStore(new[] { signer }));
            byte[] plain = generator.Generate(new CmsProcessableByteArray(Data), true).GetEncoded();
            Assert.Equal(Pkcs7Verifier.CadesLevels.None, Pkcs7Verifier.GetCadesLevelOfLastSignature(plain));
        }

        [Fact]
        public void AdobeSignatureSignsTheDocumentHash()
        {
            var config = Pki.Config(Pki.Signer, true);
            config.AdobeSignature = true;
            var preparing = new AdobePkcs7ExternalSigner();
            byte[] hash = preparing.PrepareDocumentUseHash(SHA256.Create().ComputeHash(Data), config);

            var finalizing = new AdobePkcs7ExternalSigner(preparing.GetPreparedCms(), config.HashAlgorithm, hash, Pki.Signer, config.RootCertificateChain);
            byte[] cms = finalizing.FinalizeDocument(TestPki.SignHash(Pki.Signer, hash));

            Assert.Equal(SignatureIntegrity.Valid, Assert.Single(Pkcs7Verifier.VerifyDetachedData(cms, Data)).Integrity);
        }

        [Fact]
        public void TamperedDataAndForeignSignaturesAreRejected()
        {
            byte[] cms = Pkcs7Signer.SigndData(Data, Pki.Config(Pki.Signer, true));
            Assert.Equal(SignatureIntegrity.Invalid, Pkcs7Verifier.VerifyDetachedData(cms, Encoding.UTF8.GetBytes("changed")).Single().Integrity);
            Assert.False(Pkcs7Verifier.IsSignedWithPkcs7(Data));

            var prepared = Pkcs7ExternalSigner.PrepareSignature(Data, Pki.Config(Pki.Signer));
            Assert.Throws<InvalidSignatureException>(() =>
                Pkcs7ExternalSigner.FinalizeSignature(prepared, TestPki.SignHash(Pki.SecondSigner, prepared.Hash), null, null, out _));
        }
    }
}
