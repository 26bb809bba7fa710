using System;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace quateza.Sdk.Encryption.KeyProvider.Tests
{
    public class KeyProviderTests
    {
        private static readonly byte[] Key1 = Enumerable.Repeat((byte)1, 32).ToArray();
        private static readonly byte[] Key2 = Enumerable.Repeat((byte)2, 32).ToArray();

        private class Provider : XmlFileKeyProvider
        {
            protected override XElement GetConfig()
            {
                return XDocument.Parse("<all-keys><k><key version=\"1\">" + Convert.ToBase64String(Key1) + "</key><key version=\"2\">"
                    + Convert.ToBase64String(Key2) + "</key></k></all-keys>").Root;
            }
        }

        [Fact]
        public void LastKeyIsLatestAndIdentifiersFindTheirVersion()
        {
            var provider = new Provider();
            KeyDescriptor latest = provider.GetLatestVersion("k");
            Assert.Equal("2:k", latest.Identifier);
            Assert.Equal(Key2, latest.Key);
            Assert.Equal(Key1, provider.GetByIdentifier("1:k").Key);
            Assert.True(provider.IsValid("2:k"));
            Assert.False(provider.IsValid("1:k"));
        }

        [Fact]
        public void EncryptPrefixesARandomIvAndDecryptReturnsTheData()
        {
            KeyDescriptor key = new Provider().GetLatestVersion("k");
            byte[] data = { 1, 2, 3 };
            byte[] first = key.Encrypt(data);
            Assert.Equal(32, first.Length);
            Assert.NotEqual(first, key.Encrypt(data));
            Assert.Equal(data, new KeyDescriptor { Key = Key2 }.Decrypt(first));
        }

        [Fact]
        public void UnknownKeysAndBadIdentifiersThrow()
        {
            var provider = new Provider();
            Assert.Throws<ApplicationException>(() => provider.GetLatestVersion("x"));
            Assert.Throws<ApplicationException>(() => provider.GetByIdentifier("9:k"));
            Assert.Throws<ApplicationException>(() => provider.IsValid("9:k"));
            Assert.Throws<IndexOutOfRangeException>(() => provider.GetByIdentifier("k"));
        }

        [Theory]
        [InlineData(-1, 0, typeof(ArgumentNullException))]
        [InlineData(0, 0, typeof(ArgumentException))]
        [InlineData(32, 1, typeof(NotImplementedException))]
        public void MissingKeyOrUnknownAlgorithmThrows(int keyLength, int algorithm, Type expected)
        {
            var key = new KeyDescriptor { Key = keyLength < 0 ? null : new byte[keyLength], Algorithm = (EncryptionAlgorithms)algorithm };
            Assert.Throws(expected, () => key.Encrypt(new byte[1]));
            Assert.Throws(expected, () => key.Decrypt(new byte[32]));
        }
    }
}
