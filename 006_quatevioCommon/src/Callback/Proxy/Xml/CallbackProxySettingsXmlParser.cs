/*
 * Builds callback proxy settings from an XML element. The enabled flag is read first, and a
 * disabled configuration returns at once with no proxy. Otherwise optional credentials, the
 * required address and the bypass-on-local flag are read into a WebProxy. Unlike the basic
 * authentication parser, a missing required value, a failed password decryption or an unparsable
 * address each logs an error and throws, so a bad enabled configuration stops parsing.
 */
#region

using System;
using System.Net;
using System.Xml.Linq;
using quatevio.Common.Xml;
using quatevio.Common.Xml.Parsing;
using quatevio.Plugin.Internal;
using quatevio.Sdk.Log4Net;

#endregion

namespace quatevio.Common.Callback.Proxy.Xml {
	public class CallbackProxySettingsXmlParser : ICallbackProxySettingsXmlParser {
		#region Constants

		public const string XmlIsProxyEnabled = "enabled";
		public const string XmlProxyUrl = "address";
		public const string XmlBypassProxyOnLocal = "bypassProxyOnLocal";

		public const string XmlNetworkCredentials = "networkCredentials";
		public const string XmlDomain = "domain";
		public const string XmlUsername = "username";
		public const string XmlPassword = "password";
		public const string XmlAttributeEncryption = "enc";
		public const string Sec2Encryption = "sec2";

		#endregion

		#region Fields

		private readonly IQuatevioLog _log;
		private readonly Lazy<IXmlUtilities> _xmlUtils;
		private readonly Lazy<IXElementParser> _xElementParser;
		private readonly Lazy<IXAttributeParser> _xAttributeParser;
		private readonly Lazy<IStringDecryptor> _stringDecryptor;

		#endregion

		#region Constructors

		public CallbackProxySettingsXmlParser(IQuatevioLog log, Lazy<IXmlUtilities> xmlUtils, Lazy<IXElementParser> xElementParser, Lazy<IXAttributeParser> xAttributeParser,
			Lazy<IStringDecryptor> stringDecryptor) {
			_log = log;
			_xmlUtils = xmlUtils;
			_xElementParser = xElementParser;
			_xAttributeParser = xAttributeParser;
			_stringDecryptor = stringDecryptor;
		}

		#endregion

		#region ICallbackProxySettingsXmlParser Members

		public CallbackProxySettings GetCallbackProxySettingsFromXml(XElement root) {
			//check enabled and return if not
			var isEnabledNode = _xmlUtils.Value.GetNode(root, XmlIsProxyEnabled, false);
			bool enabled = _xElementParser.Value.GetBool(isEnabledNode);
			// Settings start with only the enabled flag; Proxy is assigned only after every check
			// below has passed.
			var settings = new CallbackProxySettings(enabled);
			NetworkCredential networkCredentials = null;
			if (!enabled) {
				return settings;
			}

			//get network credentials
			var credentialNode = _xmlUtils.Value.GetNode(root, XmlNetworkCredentials);
			if (credentialNode != null) {
				var domainNode = _xmlUtils.Value.GetNode(credentialNode, XmlDomain, false);
				var usernameNode = _xmlUtils.Value.GetNode(credentialNode, XmlUsername, false);
				var passwordNode = _xmlUtils.Value.GetNode(credentialNode, XmlPassword, false);


				string domain = _xElementParser.Value.GetStringOrDefault(domainNode);
				string user = _xElementParser.Value.GetStringOrDefault(usernameNode);
				// Values depend on each other: a domain requires a username, and a username
				// requires a password. For example, domain "CORP" with a blank username throws
				// through CheckParameterHasSetAndLogIfNot.
				if (!string.IsNullOrEmpty(domain)) {
					CheckParameterHasSetAndLogIfNot(user, XmlUsername);
				}

				string password = _xElementParser.Value.GetStringOrDefault(passwordNode);
				if (!string.IsNullOrEmpty(user)) {
					CheckParameterHasSetAndLogIfNot(password, XmlPassword);
				}

				// This follows the same rule as basic authentication: only a non-blank password
				// whose enc attribute equals Sec2Encryption is decrypted.
				var attributes = _xmlUtils.Value.GetAttribute(passwordNode, XmlAttributeEncryption);
				if (!string.IsNullOrWhiteSpace(password) && attributes != null && _xAttributeParser.Value.GetValueOrDefault(attributes) == Sec2Encryption) {
					try {
						password = _stringDecryptor.Value.Decrypt(password);
					} catch (Exception e) {
						_log.Error(InternalLogMessages.FailedToDecryptNetworkCredentialForCallbackProxy, e);
						// Here a decryption failure stops parsing, whereas basic authentication
						// keeps the stored text.
						throw new ApplicationException("Failed to decode password.");
					}
				}

				//only network is enabled, when a remote username is set
				if (!string.IsNullOrEmpty(user)) {
					networkCredentials = new NetworkCredential {
						Domain = domain,
						UserName = user,
						Password = password
					};
				}
			}

			//get url
			var proxyAddress = _xmlUtils.Value.GetNode(root, XmlProxyUrl, false);
			string address = _xElementParser.Value.GetStringOrDefault(proxyAddress, false);
			// This throws for a missing or blank address, so GetUriFromString never receives null.
			CheckParameterHasSetAndLogIfNot(address, XmlProxyUrl);

			//get bypass
			var bypassOnLocalNode = _xmlUtils.Value.GetNode(root, XmlBypassProxyOnLocal, false);
			settings.Proxy = new WebProxy {
				Address = GetUriFromString(address),
				Credentials = networkCredentials,
				BypassProxyOnLocal = _xElementParser.Value.GetBool(bypassOnLocalNode, false)
			};

			return settings;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Wraps Uri parsing so that a relative or malformed address is logged and rethrown with a
		/// fixed message; the original exception goes only to the log.
		/// </summary>
		private Uri GetUriFromString(string address) {
			try {
				return new Uri(address);
			} catch (UriFormatException e) {
				_log.Error(InternalLogMessages.FailedToParseProxySettingsProxyAddressNotValid, e);
				throw new UriFormatException("Failed to parse proxy settings from xml.");
			}
		}

		/// <summary>
		/// Returns silently for any text with a non-whitespace character; for null, empty or
		/// whitespace-only values it logs and throws the same ApplicationException.
		/// </summary>
		private void CheckParameterHasSetAndLogIfNot(string dataFromXml, string nameOfParameter) {
			if (!string.IsNullOrWhiteSpace(dataFromXml)) {
				return;
			}

			var exceptionToThrow = new ApplicationException("Failed to parse credentials from callback proxy, there is no " + nameOfParameter + " set.");
			_log.Error(InternalLogMessages.FailedToParseProxySettings, exceptionToThrow);

			throw exceptionToThrow;
		}

		#endregion
	}
}
