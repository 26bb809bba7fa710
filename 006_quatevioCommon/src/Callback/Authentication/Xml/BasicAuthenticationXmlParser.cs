/*
 * Reads basic network credentials from an XML configuration element into a
 * BasicAuthenticationOptions object. It returns null when no NetworkCredentials element exists and
 * leaves the password out when its element is absent. It decrypts the password only when the
 * element carries the encryption attribute with the expected marker value.
 */
#region

using System;
using System.Xml.Linq;
using quatevio.Common.Xml;
using quatevio.Common.Xml.Parsing;
using quatevio.Plugin.Internal;
using quatevio.Sdk.Log4Net;

#endregion

namespace quatevio.Common.Callback.Authentication.Xml {
	public class BasicAuthenticationXmlParser : IBasicAuthenticationXmlParser {
		#region Constants

		public const string XmlNetworkCredential = "NetworkCredentials";
		public const string XmlDomain = "Domain";
		public const string XmlUserName = "Username";
		public const string XmlPassword = "Password";
		/// <summary>
		/// This attribute on the password element names the encoding scheme; only the
		/// Sec2Encryption value triggers decryption.
		/// </summary>
		public const string XmlAttributeEncryption = "enc";
		public const string Sec2Encryption = "sec2";

		#endregion

		#region Fields

		private readonly IQuatevioLog _log;
		/// <summary>
		/// Dependencies are held as Lazy, so each one is resolved only when the parse method first
		/// uses it.
		/// </summary>
		private readonly Lazy<IStringDecryptor> _decryptor;
		private readonly Lazy<IXmlUtilities> _xmlUtils;
		private readonly Lazy<IXElementParser> _xElementParser;
		private readonly Lazy<IXAttributeParser> _attributeParser;

		#endregion

		#region Constructors

		public BasicAuthenticationXmlParser(
			IQuatevioLog log,
			Lazy<IStringDecryptor> decryptor,
			Lazy<IXmlUtilities> xmlUtils,
			Lazy<IXElementParser> xElementParser,
			Lazy<IXAttributeParser> attributeParser) {
			_log = log;
			_decryptor = decryptor;
			_xmlUtils = xmlUtils;
			_xElementParser = xElementParser;
			_attributeParser = attributeParser;
		}

		#endregion

		#region IBasicAuthenticationXmlParser Members

		public BasicAuthenticationOptions GetAuthenticationOptionsFromXml(XElement root) {
			var networkCredentials = _xmlUtils.Value.GetNode(root, XmlNetworkCredential);
			// The callback authentication parser treats this null as an entry without usable basic
			// credentials, and logs and drops it.
			if (networkCredentials == null) {
				return null;
			}

			var username = _xElementParser.Value.GetStringOrDefault(_xmlUtils.Value.GetNode(networkCredentials, XmlUserName, false));
			var domain = _xElementParser.Value.GetStringOrDefault(_xmlUtils.Value.GetNode(networkCredentials, XmlDomain));
			var passwordCredential = _xmlUtils.Value.GetNode(networkCredentials, XmlPassword);
			if (passwordCredential == null) {
				// Without a password element, the options carry only the user name and domain, and
				// Password keeps its default.
				return new BasicAuthenticationOptions {
					UserName = username,
					Domain = domain,
				};
			}

			var passwordAttribute = _xmlUtils.Value.GetAttribute(passwordCredential, XmlAttributeEncryption);
			string password = _xElementParser.Value.GetStringOrDefault(passwordCredential);
			// All three conditions must hold: the value is not blank, the attribute is present,
			// and its value exactly equals Sec2Encryption. Otherwise the text is used as written.
			if (!string.IsNullOrWhiteSpace(password) && passwordAttribute != null &&
			    _attributeParser.Value.GetValueOrDefault(passwordAttribute) == Sec2Encryption) {
				try {
					password = _decryptor.Value.Decrypt(password);
				} catch (Exception e) {
					_log.Error(InternalLogMessages.ProblemOnDecodingNetworkCredentialPassword, e);
				}
			}

			return new BasicAuthenticationOptions {
				UserName = username,
				Domain = domain,
				Password = password,
			};
		}

		#endregion
	}
}
