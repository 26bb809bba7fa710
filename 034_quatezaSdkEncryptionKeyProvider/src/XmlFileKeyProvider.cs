/*
 * Finds base64 keys in an XML tree that subclasses supply through GetConfig, under
 * /all-keys/<name>/key elements that carry a version attribute. Identifiers take the form
 * "version:name". GetLatestVersion builds one from the last key under a name, and GetByIdentifier
 * and IsValid split it back to select a key by version. Every descriptor returned is marked
 * Aes256.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;

namespace quateza.Sdk.Encryption.KeyProvider
{
	public abstract class XmlFileKeyProvider : IKeyProvider
	{
		protected abstract XElement GetConfig();

		public KeyDescriptor GetLatestVersion(string name)
		{
			// Document order decides which key is latest: the last key element, not the highest
			// version number.
			var element = this.GetConfig().XPathSelectElement("/all-keys/" + name + "/key[last()]");

			if (element == null)
			{
				throw new ApplicationException("Key is not found for name " + name);
			}

			return new KeyDescriptor
			{
				Identifier = element.Attribute("version").Value + ":" + name,
				Algorithm = EncryptionAlgorithms.Aes256,
				Key = Convert.FromBase64String(element.Value)
			};
		}

		public KeyDescriptor GetByIdentifier(string identifier)
		{
			// For example, "3:payments" gives version "3" and name "payments"; without a second
			// part, split[1] throws IndexOutOfRangeException.
			var split = identifier.Split(new[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
			var version = split[0];
			var keyName = split[1];

			var element = this.GetConfig().XPathSelectElement("/all-keys/" + keyName + "/key[@version=\"" + version + "\"]");

			if (element == null)
			{
				throw new ApplicationException("Key is not found for identifier " + identifier);
			}

			return new KeyDescriptor
			{
				Identifier = element.Attribute("version").Value + ":" + keyName,
				Algorithm = EncryptionAlgorithms.Aes256,
				Key = Convert.FromBase64String(element.Value)
			};
		}

		public bool IsValid(string identifier)
		{
			var split = identifier.Split(new[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
			var version = split[0];
			var keyName = split[1];

			// One tree serves both queries so the two elements can be compared by reference.
			var xml = this.GetConfig();
			var element = xml.XPathSelectElement("/all-keys/" + keyName + "/key[@version=\"" + version + "\"]");

			// An unknown version throws here instead of returning false.
			if (element == null)
			{
				throw new ApplicationException("Key is not found for identifier " + identifier);
			}

			var latest = xml.XPathSelectElement("/all-keys/" + keyName + "/key[last()]");

			if (latest == null)
			{
				throw new ApplicationException("Key is not found for name " + keyName);
			}

			// True only when the identified element is itself the last key under its name.
			return element == latest;
		}
	}
}
