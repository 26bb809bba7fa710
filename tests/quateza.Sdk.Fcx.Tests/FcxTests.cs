using System;
using System.Linq;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using quateza.Sdk.Fcx;
using quateza.Sdk.Fcx.Exceptions;
using Xunit;

namespace quateza.Sdk.Fcx.Tests
{
    // The wrapper drives the FCX stand-in (stubs/Interop.fcx), which works on SoftHSM2 tokens.
    public class FcxTests : IClassFixture<SoftHsmCards>
    {
        private readonly SoftHsmCards _cards;
        private readonly QuatevioFcxServiceWrapper _fcx = QuatevioFcxServiceWrapper.Instance;

        public FcxTests(SoftHsmCards cards)
        {
            _cards = cards;
            _fcx.CustomPinHandling = null;
        }

        private static byte[] Hash(string digest)
        {
            return HashAlgorithm.Create(digest.Replace("-", "")).ComputeHash(new byte[] { 1, 2, 3 });
        }

        private static bool Verifies(AsymmetricCipherKeyPair key, string digest, byte[] signature)
        {
            var k = (RsaKeyParameters)key.Public;
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(new RSAParameters { Modulus = k.Modulus.ToByteArrayUnsigned(), Exponent = k.Exponent.ToByteArrayUnsigned() });
                return rsa.VerifyHash(Hash(digest), CryptoConfig.MapNameToOID(digest.Replace("-", "")), signature);
            }
        }

        private byte[] Sign(string name, string thumbprint = null, string digest = "SHA-256", string pin = SoftHsmCards.Pin, string reader = null)
        {
            return _fcx.SignPkcs1(reader ?? _cards.Card, name, thumbprint, Hash(digest), digest, pin);
        }

        [Fact] // 036-01
        public void ReadersAreTheCardsAndTheEmptySlot()
        {
            Assert.Equal(new[] { _cards.Card, _cards.Lock, _cards.Empty }.OrderBy(r => r), _fcx.GetCardReadersAsync().Result.OrderBy(r => r));
        }

        [Fact] // 036-02
        public void CardCertificatesCarryReaderDigestsAndUniqueness()
        {
            var certificates = _fcx.GetCertificatesAsync(_cards.Card, "Fcx").Result.OrderBy(c => c.Subject).ToList();
            Assert.Equal(new[] { "Signer", "Twin", "Twin" }, certificates.Select(c => c.Subject));
            Assert.Equal(new bool?[] { true, false, false }, certificates.Select(c => c.SubjectIsUnique));
            Assert.All(certificates, c => Assert.Equal(new[] { "sha1", "sha-256", "sha-512" }, c.SupportedSigningHashAlgorithms));
            Assert.All(certificates, c => Assert.True(c.FromHardwareDevice && c.IsPasswordProtected && c.CardReaderName == _cards.Card));
        }

        [Theory]
        [InlineData(true, true, "Signer,Twin,Twin")]
        [InlineData(false, true, "Expired,Signer,Twin,Twin")]
        [InlineData(true, false, "Encrypt only,Signer,Twin,Twin")]
        [InlineData(false, false, "Encrypt only,Expired,Signer,Twin,Twin")]
        public void CertificatesAreFilteredByValidityAndSigning(bool onlyValid, bool onlyCanSign, string names)
        {
            Assert.Equal(names, string.Join(",", _fcx.GetCertificates(_cards.Card, "Fcx", onlyValid, onlyCanSign).Select(c => c.Subject).OrderBy(n => n)));
        }

        [Theory] // 036-03
        [InlineData("SHA1")]
        [InlineData("SHA-256")]
        [InlineData("sha-512")]
        public void HashIsSignedWithTheCardKey(string digest)
        {
            Assert.True(Verifies(_cards.Key1, digest, _fcx.SignPkcs1Async(_cards.Card, "Signer", null, Hash(digest), digest, SoftHsmCards.Pin).Result));
        }

        [Fact]
        public void ASharedNameIsSignedByThumbprint()
        {
            var thumbprint = new System.Security.Cryptography.X509Certificates.X509Certificate2(_cards.Twin2.GetEncoded()).Thumbprint.ToLowerInvariant();
            Assert.True(Verifies(_cards.Key2, "SHA-256", Sign("Twin", thumbprint)));
        }

        [Fact]
        public void CustomPinIsAskedOnceWhileCached()
        {
            var asked = 0;
            _fcx.SetPinValidityDuration(60000);
            _fcx.CustomPinHandling = (bool wrongBefore, out bool cancel) => { cancel = false; asked++; return SoftHsmCards.Pin; };
            Sign("Signer", pin: null);
            Sign("Signer", pin: null);
            Assert.Equal(1, asked);
            _fcx.InvalidateLastPin();
            Assert.True(Verifies(_cards.Key1, "SHA-256", Sign("Signer", pin: null)));
            Assert.Equal(2, asked);
        }

        [Fact]
        public void CancelAfterAWrongPinIsReported()
        {
            _fcx.CustomPinHandling = (bool wrongBefore, out bool cancel) => { cancel = wrongBefore; return "0000"; };
            Assert.True(Assert.Throws<QuatevioFcxSmartCardUserCanceledPinInputException>(() => Sign("Signer", pin: null)).PinWasEnteredIncorrectlyBefore);
            Assert.IsType<QuatevioFcxSmartCardTerminalSlotNoCardInsertedException>(Record.Exception(() => Sign("Signer", reader: _cards.Empty)));
            Sign("Signer");
        }

        [Theory]
        [InlineData("card", "SHA-256", "SHA-256", "9999", typeof(QuatevioFcxSmartCardWrongPinException))]
        [InlineData("empty", "SHA-256", "SHA-256", SoftHsmCards.Pin, typeof(QuatevioFcxSmartCardTerminalSlotNoCardInsertedException))]
        [InlineData("card", "MD5", "MD5", SoftHsmCards.Pin, typeof(QuatevioFcxNotSupportedByDeviceException))]
        [InlineData("card", "SHA-512", "SHA-256", SoftHsmCards.Pin, typeof(QuatevioFcxGeneralException))]
        public void SigningErrorsAreTold(string reader, string digest, string hashDigest, string pin, Type error)
        {
            Assert.IsType(error, Record.Exception(() => _fcx.SignPkcs1(reader == "empty" ? _cards.Empty : _cards.Card, "Signer", null, Hash(hashDigest), digest, pin)));
            Sign("Signer");
        }

        [Fact]
        public void ThreeWrongPinsLockTheCard()
        {
            Assert.Throws<QuatevioFcxSmartCardWrongPinException>(() => Sign("Signer", pin: "1", reader: _cards.Lock));
            Assert.Throws<QuatevioFcxSmartCardWrongPinException>(() => Sign("Signer", pin: "2", reader: _cards.Lock));
            Assert.Throws<QuatevioFcxSmartCardPinLockedException>(() => Sign("Signer", pin: "3", reader: _cards.Lock));
            Assert.Throws<QuatevioFcxSmartCardPinLockedException>(() => Sign("Signer", reader: _cards.Lock));
        }

        [Fact] // 036-04
        public void AtrMappingPicksTheLibraryOfTheCard()
        {
            var atr = _fcx.GetSmartCardAtrHex(_cards.Card);
            Assert.Matches("^([0-9A-F]{2})+$", atr);
            Assert.Equal("", _fcx.GetSmartCardAtrHex(_cards.Empty));
            Assert.Throws<ArgumentNullException>(() => _fcx.AddCustomAtrMapping("", "x.so"));
            _fcx.AddCustomAtrMapping(atr, "/nonexistent/libpkcs11.so");
            Assert.True(_fcx.HasCustomAtrMappingDefined(atr));
            Assert.Throws<QuatevioFcxGetCertificateException>(() => _fcx.GetCertificates(_cards.Card));
            Assert.Single(_fcx.GetCertificates(_cards.Lock));
            _fcx.RemoveCustomAtrMapping(atr);
            Assert.Equal(3, _fcx.GetCertificates(_cards.Card).Count);
            _fcx.AddCustomAtrMapping(atr, "/nonexistent/libpkcs11.so");
            _fcx.ClearAllCustomAtrMappings();
            Assert.False(_fcx.HasCustomAtrMappingDefined(atr));
        }
    }
}
