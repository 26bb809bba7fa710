/*
 * Turns a configured list of XML entries into ordered callback authentication options, one per
 * usable entry. SetupCallbackAuthenticationNodeName must be called first to name the entry
 * elements. GetOptionsFromXml then reads each entry's method and URL pattern, hands Basic entries
 * to the basic authentication parser and Plugin entries to the plugin settings parser, and numbers
 * the kept options consecutively. Entries that lack a method or pattern, or whose basic
 * credentials are missing, are logged as warnings and skipped, so they do not fail the whole list.
 */
#region

using System;
using System.Collections.Generic;
using System.Xml.Linq;
using quatevio.Common.Xml;
using quatevio.Common.Xml.Parsing;
using quatevio.Plugin.Internal;
using quatevio.Sdk.Log4Net;

#endregion

namespace quatevio.Common.Callback.Authentication.Xml {
	public class CallbackAuthenticationXmlParser : ICallbackAuthenticationXmlParser {
		#region Constants

		public const string XmlUrlPattern = "UrlPattern";
		public const string XmlAuthenticationMethod = "AuthenticationMethod";
		public const string XmlPluginName = "CallbackSenderPlugin";

		#endregion

		#region Fields

		/// <summary>
		/// Holds the name of the repeated entry element. It stays null until setup is called, and
		/// parsing refuses to run while it is null or blank.
		/// </summary>
		private string _setCallbackAuthenticationListName;
		private readonly IQuatevioLog _log;
		private readonly Lazy<IXmlUtilities> _xmlUtils;
		private readonly Lazy<IBasicAuthenticationXmlParser> _basicAuthParser;
		private readonly Lazy<IPluginSettingsXmlParser> _pluginSettingsParser;
		private readonly Lazy<IXElementParser> _xElementParser;

		#endregion

		#region Constructors

		public CallbackAuthenticationXmlParser(
			IQuatevioLog log,
			Lazy<IBasicAuthenticationXmlParser> basicAuthParser,
			Lazy<IPluginSettingsXmlParser> pluginSettingsParser,
			Lazy<IXmlUtilities> xmlUtils,
			Lazy<IXElementParser> xElementParser) {
			_setCallbackAuthenticationListName = null;
			_log = log;
			_basicAuthParser = basicAuthParser;
			_xmlUtils = xmlUtils;
			_pluginSettingsParser = pluginSettingsParser;
			_xElementParser = xElementParser;
		}

		#endregion

		#region ICallbackAuthenticationXmlParser Members

		public void SetupCallbackAuthenticationNodeName(string xmlName) {
			_setCallbackAuthenticationListName = xmlName;
		}

		public ICollection<ICallbackAuthenticationOption> GetOptionsFromXml(XElement root, int initialOrderIndex) {
			// This check runs before the null-root test, so even a null root throws when setup was
			// skipped.
			if (string.IsNullOrWhiteSpace(_setCallbackAuthenticationListName)) {
				throw new System.ArgumentNullException("First You Need to call SetupAuthenticationInformationListName before using parser");
			}

			var ret = new List<ICallbackAuthenticationOption>();
			// A null root yields an empty list instead of an error.
			if (root == null) {
				return ret;
			}

			var callbackAuthenticationOptionNodes = _xmlUtils.Value.GetNodes(root, _setCallbackAuthenticationListName);
			// The index advances only for added options, so kept options get consecutive indices.
			// For example, with initialOrderIndex 5 and three entries where the second is skipped,
			// the results get 5 and 6.
			int currentOrderIndex = initialOrderIndex;
			foreach (var callbackAuthenticationOption in callbackAuthenticationOptionNodes) {
				var authenticationMethodNode = _xmlUtils.Value.GetNode(callbackAuthenticationOption, XmlAuthenticationMethod);
				if (authenticationMethodNode == null) {
					_log.Warn(InternalLogMessages.CallbackAuthenticationDoesNotContainAuthenticationMethod(_setCallbackAuthenticationListName));
					continue;
				}

				var urlPatternNode = _xmlUtils.Value.GetNode(callbackAuthenticationOption, XmlUrlPattern);
				if (urlPatternNode == null) {
					_log.Warn(InternalLogMessages.CallbackAuthenticationDoesNotContainUrlPattern(_setCallbackAuthenticationListName));
					continue;
				}

				string urlPattern = _xElementParser.Value.GetStringOrDefault(urlPatternNode);
				// The enum default is the fallback for text that cannot be parsed, so unrecognized
				// method text ends up in the branch below.
				var method = _xElementParser.Value.GetEnum(authenticationMethodNode, default(CallbackAuthenticationType));
				if (method == default(CallbackAuthenticationType)) {
					_log.Warn(InternalLogMessages.CallbackAuthenticationWithPatternHasInvalidAuthenticationMethod(_setCallbackAuthenticationListName, urlPattern));
					// Instead of being dropped, the entry falls back to no authentication for its
					// URL pattern.
					method = CallbackAuthenticationType.None;
				}

				var asCallbackAuthOption = GetOptionFromXml(callbackAuthenticationOption, method, urlPattern);
				// GetOptionFromXml returns null when basic credentials are missing or when the
				// method matches no case of its switch.
				if (asCallbackAuthOption == null) {
					continue;
				}

				asCallbackAuthOption.OrderIndex = currentOrderIndex;
				ret.Add(asCallbackAuthOption);
                currentOrderIndex++;
            }

			return ret;
		}

		#endregion

        #region Private Methods

        /// <summary>
        /// Builds the concrete option type for the given method; a method not listed in the switch
        /// leaves the result null.
        /// </summary>
        private ICallbackAuthenticationOption GetOptionFromXml(XElement item, CallbackAuthenticationType enumAuthenticationMethod, string urlPattern) {
            ICallbackAuthenticationOption authenticationOption = null;
            switch (enumAuthenticationMethod) {
                case CallbackAuthenticationType.None:
                    authenticationOption = new CallbackAuthenticationOptionNone {
                        Type = CallbackAuthenticationType.None,
                        UrlPattern = urlPattern,
                    };
                    break;
                case CallbackAuthenticationType.Basic:
                    // The basic parser returns null when the entry has no NetworkCredentials
                    // element.
                    var basicAuthenticationOptionsToAdd = _basicAuthParser.Value.GetAuthenticationOptionsFromXml(item);
                    if (basicAuthenticationOptionsToAdd != null) {
                        authenticationOption = new CallbackAuthenticationOptionBasic {
                            UrlPattern = urlPattern,
                            Options = basicAuthenticationOptionsToAdd
                        };
                    } else {
                        _log.Warn(InternalLogMessages.CallbackAuthenticationWithPatternHasInvalidNetworkCredentials(_setCallbackAuthenticationListName, urlPattern));
                        authenticationOption = null;
                    }
                    break;
                case CallbackAuthenticationType.Plugin:
                    // Plugin entries always produce an option. The Enabled flag in the settings
                    // read here decides later, in the URL matcher, whether the option can be
                    // chosen.
                    var pluginItem = _xmlUtils.Value.GetNode(item, XmlPluginName, false);
                    var pluginSettingsOptions = _pluginSettingsParser.Value.GetSettingsFromXml(pluginItem);
                    authenticationOption = new CallbackAuthenticationOptionPlugin {
                        Settings = pluginSettingsOptions,
                        UrlPattern = urlPattern
                    };
                    break;
            }

            return authenticationOption;
        }

        #endregion
    }
}
