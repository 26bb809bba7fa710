using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using quateza.Sdk.Encryption.KeyProvider;

namespace Examples
{
    // quateza.Sdk.Encryption.KeyProvider: keys from an XML document (two versions of key "k"), the latest one
    // encrypts `KeyProvider [text]` and the key found by its identifier decrypts it.
    public static class KeyProvider
    {
        private class Keys : XmlFileKeyProvider
        {
            private readonly XElement config;

            public Keys()
            {
                var rng = new RNGCryptoServiceProvider();
                byte[] key1 = new byte[32], key2 = new byte[32];
                rng.GetBytes(key1);
                rng.GetBytes(key2);
                config = XDocument.Parse("<all-keys><k><key version=\"1\">" + Convert.ToBase64String(key1) + "</key><key version=\"2\">"
                    + Convert.ToBase64String(key2) + "</key></k></all-keys>").Root;
            }

            protected override XElement GetConfig()
            {
                return config;
            }
        }

        public static int Run(string[] args)
        {
            IKeyProvider provider = new Keys();
            KeyDescriptor latest = provider.GetLatestVersion("k");
            byte[] encrypted = latest.Encrypt(Encoding.UTF8.GetBytes(args.Length > 0 ? args[0] : "hello"));
            Console.WriteLine(latest.Identifier + " valid: " + provider.IsValid(latest.Identifier) + ", 1:k valid: " + provider.IsValid("1:k"));
            Console.WriteLine("encrypted: " + Convert.ToBase64String(encrypted));
            Console.WriteLine("decrypted: " + Encoding.UTF8.GetString(provider.GetByIdentifier(latest.Identifier).Decrypt(encrypted)));
            return 0;
        }
    }
}
