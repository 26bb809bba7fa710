using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using Org.BouncyCastle.Crypto;
using quateza.Sdk.Licensing.ChallengeResponse;
using quateza.Sdk.Licensing.ProductLicense;
using quateza.Sdk.Licensing.ProductLicense.Exceptions;
using Xunit;

namespace quateza.Sdk.Licensing.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void ChallengesNameTheProductAndTheMachine()
        {
            var challenge = ChallengeResponseLicense.CreateChallenge(1, "machine", "user");
            Assert.Matches("^01[0-9A-F]{40}$", challenge);
            Assert.Equal(challenge, ChallengeResponseLicense.CreateChallenge(1, "machine", "user"));
            Assert.NotEqual(challenge, ChallengeResponseLicense.CreateChallenge(1, "other", "user"));
            Assert.StartsWith("00", ChallengeResponseLicense.CreateChallenge(0));
            Assert.True(ChallengeResponseLicense.ExpirationDateIsTimeUnlimited(DateTime.MaxValue));
        }

        [Theory]
        [InlineData(1, "garbage")]
        [InlineData(1, "unlimited:00112233")]
        [InlineData(1, "2099-12-31:" + "AB")]
        [InlineData(1, "someday:00112233")]
        [InlineData(1, "2099-12-31:xyz")]
        [InlineData(2, "unlimited:00112233")]
        public void WrongResponsesAreRefused(byte product, string response)
        {
            var challenge = ChallengeResponseLicense.CreateChallenge(1, "machine", "user");
            Assert.Throws<ApplicationException>(() => ChallengeResponseLicense.Check(challenge, response, product));
        }

        [Fact]
        public void ProductLicenceRoundTripsAndIsBoundToTheMachine()
        {
            var license = new License { IssuedTo = "Someone", Expiration = "2000-01-31", IsDemoLicense = false, Signature = "sig",
                Products = new List<Product> { new Product { NameString = "Viewer", VersionString = "2", Features = "f", MaxReleaseDate = "unlimited" } } };
            license.CreateChallenge("machine");
            var copy = License.FromXmlDocument(license.ToXmlDocument());
            Assert.Equal(license.Challenge, copy.Challenge);
            Assert.Equal("Viewer", copy.Products[0].NameString);
            Assert.True(copy.CheckChallenge("machine"));
            Assert.False(copy.CheckChallenge("other machine"));
            Assert.True(copy.IsExpired());
        }

        [Theory]
        [InlineData("viewer", "2.1", "2020-01-01", true)]
        [InlineData("Viewer", "3.0", "2020-01-01", false)]
        [InlineData("Viewer", "2.1", "2031-01-01", false)]
        [InlineData("Editor", "2.1", "2020-01-01", false)]
        public void ProductsMatchByNameVersionAndReleaseDate(string name, string version, string releaseDate, bool found)
        {
            var license = new License { Products = new List<Product> { new Product { NameString = " Viewer ", VersionString = "2", MaxReleaseDate = "2030-12-31" } } };
            Assert.Equal(found, license.FindProduct(name, version, releaseDate) != null);
        }

        [Theory]
        [InlineData("2020-13-01")]
        [InlineData("2020-01-01 12:00:00")]
        [InlineData("")]
        public void ReleaseDatesOtherThanADayAreRefused(string releaseDate)
        {
            Assert.Throws<ProductLicenseException>(() => new License().FindProduct("Viewer", "2", releaseDate));
        }

        [Fact] // 039-03: the embedded default certificate BROKEN_C2CERT is cut short (844 of its 1042 bytes), so LicenseSigner
               // can't load and signing as well as verifying stop there, before the strong-name gate
        public void LicenseSignerStopsAtItsBrokenEmbeddedCertificate()
        {
            var license = new EnterpriseLicense { Challenge = "c", Expiration = "2099-12-31", IssuedTo = "Someone", Signature = "00112233",
                Products = new List<Product> { new Product { NameString = "Viewer", MaxReleaseDate = "unlimited" } } };
            Assert.IsAssignableFrom<CryptographicException>(Assert.Throws<TypeInitializationException>(() => LicenseSigner.EncryptAndSign(license)).InnerException);
            Assert.Throws<TypeInitializationException>(() => LicenseSigner.VerifyEncryptedSignature(license));
            Assert.Equal("00112233", license.Signature);
        }

        [Fact] // 039-07
        public void DesCbcCodecRoundTripsWholeBlocksOnly()
        {
            byte[] plain = Encoding.ASCII.GetBytes("sixteen bytes!!!"), key = Encoding.ASCII.GetBytes("8bytekey"), iv = Encoding.ASCII.GetBytes("init vec");
            var codec = new BlockCipherCodec();
            var cipher = codec.Encrypt(plain, key, iv);
            using (var des = new DESCryptoServiceProvider { Mode = CipherMode.CBC, Padding = PaddingMode.None })
                Assert.Equal(des.CreateEncryptor(key, iv).TransformFinalBlock(plain, 0, plain.Length), cipher);
            Assert.False(cipher.SequenceEqual(plain));
            Assert.Equal(plain, codec.Decrypt(cipher, key, iv));
            Assert.Throws<DataLengthException>(() => codec.Encrypt(new byte[10], key, iv));
            Assert.Throws<DataLengthException>(() => codec.Decrypt(new byte[10], key, iv));
        }

        [Fact] // 039-09: CurrentUser lives in Mono's own registry store
        public void EnterpriseLicencesAreReadFromTheRegistry()
        {
            var license = new EnterpriseLicense { Challenge = "c", Expiration = "2099-12-31", IssuedTo = "Someone", Signature = "sig",
                Products = new List<Product> { new Product { NameString = "Viewer", MaxReleaseDate = "unlimited" } } };
            string name = "test-" + Guid.NewGuid();
            bool keyWasThere = Registry.CurrentUser.OpenSubKey(EnterpriseLicense.RegistryKeyPath) != null;
            try
            {
                EnterpriseLicense.WriteToRegistry(name, license, RegistryHive.CurrentUser);
                Assert.True(EnterpriseLicense.TryReadFromRegistry(name, out var read, RegistryHive.CurrentUser));
                Assert.Equal(new[] { "Someone", "2099-12-31", "sig", "Viewer" }, new[] { read.IssuedTo, read.Expiration, read.Signature, read.Products.Single().NameString });
                Assert.False(EnterpriseLicense.TryReadFromRegistry(name + "-missing", out read, RegistryHive.CurrentUser));
                Assert.Null(read);
            }
            finally
            {
                if (keyWasThere)
                    using (var key = Registry.CurrentUser.OpenSubKey(EnterpriseLicense.RegistryKeyPath, true))
                        key.DeleteValue(name, false);
                else
                    Registry.CurrentUser.DeleteSubKeyTree(EnterpriseLicense.RegistryKeyPath, false);
            }
        }
    }
}
