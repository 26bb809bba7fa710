/*
 * Base type for authentication methods that round-trip between objects and XML elements named
 * AuthenticationMethod, whose provider attribute selects the concrete type. Reading starts at the
 * public static FromXElement, which parses the provider name and hands the element to the matching
 * subtype's factory; each subtype fills its own fields and then calls the protected FromXElement
 * to read the shared ones. Writing goes through AppendToDocument, which opens the element and
 * calls AppendInnerElementsToDocument; subtypes that override AppendToDocument call that same
 * helper before adding their own children. OutputDefinition.IsManager switches between a short
 * form, carrying only identity and prepare validity, and a full form with url, parameters and
 * required prepare keys.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods
{
    public abstract class AuthenticationMethod : ConfigElement
    {
        internal const string XmlAttrProvider = "provider";
        protected const string XmlUrl = "url";
        protected const string XmlPrepareValidTo = "prepareValidTo";
        protected const string XmlNecessaryPrepareData = "necessaryPrepareData";
        protected const string XmlNecessaryRequestPrepareInformationData = "necessaryRequestPrepareInformationData";
        protected const string XmlNecessaryPrepareDataKey = "necessaryKey";

        public const string XmlRoot = "AuthenticationMethod";

        /// <summary>
        /// Each subtype decides whether a prepare step is needed; this drives IsPrepareValid and
        /// whether the full form writes necessaryPrepareData.
        /// </summary>
        public abstract bool NeedsToPrepare { get; }
        /// <summary>
        /// When true and NecessaryRequestPrepareInformationData has entries, the full form lists
        /// them under necessaryRequestPrepareInformationData.
        /// </summary>
        public abstract bool CanRequestPrepareAuthenticationInformation { get; }

        /// <summary>
        /// Free-form name/value pairs, written as param children of a parameters element in the
        /// full form only; reading uses Dictionary.Add, so a repeated name throws
        /// ArgumentException.
        /// </summary>
        public Dictionary<string, string> Parameters { get; set; } = new Dictionary<string, string>();
        protected AuthenticationMethod()
        {
            NecessaryPrepareData = new List<string>();
        }

        /// <summary>
        /// ProviderEnum has no setter, so this constructor is the only place it is set; an instance
        /// built only through the parameterless constructor keeps the enum default, Pin.
        /// </summary>
        protected AuthenticationMethod(Providers provider) : this()
        {
            ProviderEnum = provider;
        }

        public Providers ProviderEnum { get; }
        public string Url { get; set; }
        /// <summary>
        /// The enum member name is what goes into the provider attribute, and the reader parses it
        /// back, so renaming a member breaks existing XML.
        /// </summary>
        public string Provider => ProviderEnum.ToString();
        public DateTime? PrepareValidToUtc { get; set; }
        public string ProviderIdentifier { get; set; }
        public string ProviderName { get; set; }

        /// <summary>
        /// Methods without a prepare step are always valid. Otherwise the expiry must be set and
        /// strictly later than the current UTC time: with PrepareValidToUtc at 12:00:00, a call at
        /// 11:59:59 returns true, a call at 12:00:00 returns false, and a null value always returns
        /// false.
        /// </summary>
        public bool IsPrepareValid()
        {
            if (!NeedsToPrepare)
            {
                return true;
            }
            var currentTime = DateTime.UtcNow;
            return PrepareValidToUtc.HasValue && currentTime < PrepareValidToUtc.Value;
        }
        public virtual List<string> NecessaryPrepareData { get; }

        /// <summary>
        /// Returns a new empty list on each access, so the full form writes no request-prepare
        /// element unless a subtype overrides this.
        /// </summary>
        public virtual List<string> NecessaryRequestPrepareInformationData => new List<string>();
        public bool? IsEnabled { get; set; }

        /// <summary>
        /// Members up to Certificate take 0 to 6; QuatevioRemoteSignature is pinned to 8, so 7 has
        /// no name and the following members continue at 9, 10 and 11. Numeric provider strings
        /// also parse, so these values matter for the XML format.
        /// </summary>
        public enum Providers
        {
            Pin,
            Google,
            Facebook,
            WindowsLive,
            Sms,
            UserId,
            Certificate,
            QuatevioRemoteSignature = 8,
            GenericOAuthProvider,
            GenericSamlProvider,
            BankId
        }

        /// <summary>Appends the inner elements to document.</summary>
        /// <remarks>This method is used by derived classes to append common elements to the document.</remarks>
        /// <param name="writer">The writer.</param>
        /// <param name="outputDefinition">The kind of workstep the document should be written for.</param>
        public void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // An XmlWriter needs attributes before any child content, so this method must be
            // called right after WriteStartElement, and every attribute here comes before the
            // first element it writes.
            writer.WriteAttributeString(XmlAttrProvider, Provider);
            if (!string.IsNullOrWhiteSpace(ProviderIdentifier))
            {
                writer.WriteAttributeString("providerIdentifier", ProviderIdentifier);
            }

            // The manager form stops after prepareValidTo: enabled, ProviderName, parameters, url
            // and the necessary-data lists appear only in the full form.
            if (outputDefinition.IsManager)
            {
                if (PrepareValidToUtc.HasValue)
                {
                    if (outputDefinition.AddXmlComments)
                    {
                        writer.WriteComment("Validity date for the prepare method");
                    }
                    writer.WriteElement(XmlPrepareValidTo, PrepareValidToUtc.Value);
                }
                return;
            }

            if (IsEnabled.HasValue)
            {
                writer.WriteAttributeString("enabled", XmlConvert.ToString(IsEnabled.Value));
            }

            if (!string.IsNullOrWhiteSpace(ProviderName))
            {
                writer.WriteElement("ProviderName", ProviderName);
            }

            // Parameters has a public setter, so the null check covers a caller that assigned
            // null; an empty dictionary writes no parameters element at all.
            if (Parameters != null && Parameters.Count > 0)
            {
                writer.WriteStartElement("parameters");
                foreach (var param in Parameters)
                {
                    writer.WriteStartElement("param");
                    writer.WriteAttributeString("name", param.Key);
                    writer.WriteValue(param.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The URL that is used for redirecting the client if needed");
            }
            // The url element is written without any check on Url, unlike the optional items
            // above.
            writer.WriteElement(XmlUrl, Url);
            // Keys are listed only for methods that need preparation; each key becomes a
            // necessaryKey child.
            if (NeedsToPrepare &&
                NecessaryPrepareData != null &&
                NecessaryPrepareData.Count > 0)
            {
                writer.WriteStartElement(XmlNecessaryPrepareData);
                foreach (var necessaryPrepareDataEntry in NecessaryPrepareData)
                {
                    writer.WriteElement(XmlNecessaryPrepareDataKey, necessaryPrepareDataEntry);
                }
                writer.WriteEndElement();
            }

            // The request-prepare keys reuse the necessaryKey child name, under their own wrapper
            // element.
            if (CanRequestPrepareAuthenticationInformation &&
                NecessaryRequestPrepareInformationData != null &&
                NecessaryRequestPrepareInformationData.Count > 0)
            {
                writer.WriteStartElement(XmlNecessaryRequestPrepareInformationData);
                foreach (var necessaryPrepareDataEntry in NecessaryRequestPrepareInformationData)
                {
                    writer.WriteElement(XmlNecessaryPrepareDataKey, necessaryPrepareDataEntry);
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Default writer for subtypes with no fields of their own; subtypes with extra children
        /// override it and repeat the same opening comments and element.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Authentication method");
                writer.WriteComment("Attribute 'provider': Defines the provider for the authentication");
            }
            writer.WriteStartElement(XmlRoot);
            AppendInnerElementsToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Fills the shared fields on an instance that a subtype already created and returns that
        /// same instance, so callers cast it back with as. If either argument is null, nothing is
        /// read and the instance is returned as passed.
        /// </summary>
        protected static AuthenticationMethod FromXElement(XElement root, AuthenticationMethod authenticationMethod)
        {
            if (authenticationMethod != null && root != null)
            {
                authenticationMethod.ProviderIdentifier = root.GetAttributeValue("providerIdentifier", (string)null);

                // The enabled attribute is optional; when it is absent or blank, IsEnabled stays
                // null. XmlConvert.ToBoolean accepts true, false, 1 or 0 and throws
                // FormatException on anything else.
                var windowsLiveEnabledString = root.GetAttributeValue("enabled", (string)null);

                if (!string.IsNullOrWhiteSpace(windowsLiveEnabledString))
                {
                    authenticationMethod.IsEnabled = XmlConvert.ToBoolean(windowsLiveEnabledString);
                }

                // A missing url element yields an empty string rather than null.
                authenticationMethod.Url = root.GetValue(XmlUrl, string.Empty);
                // prepareValidTo is read only when present; otherwise PrepareValidToUtc stays null
                // and IsPrepareValid is false for methods that need preparation.
                if (root.Element(XmlPrepareValidTo) != null)
                {
                    authenticationMethod.PrepareValidToUtc = root.GetDateTimeValue(XmlPrepareValidTo);
                }
                authenticationMethod.ProviderName = root.GetValue("ProviderName", (string)null);

                var parameters = root.Element("parameters");
                // Without a parameters element the dictionary keeps whatever the instance started
                // with, which is empty for a new object.
                if (parameters == null)
                {
                    return authenticationMethod;
                }
                var paramElements = parameters.Elements("param");
                foreach (var paramElement in paramElements)
                {
                    authenticationMethod.Parameters.Add(paramElement.GetAttributeValue("name"), paramElement.Value);
                }
            }
            return authenticationMethod;
        }

        /// <summary>
        /// Dispatches on the provider attribute. A null element, an unparseable provider or a
        /// provider with no case here gives null, and AuthenticationMethodCollection drops such
        /// results.
        /// </summary>
        public static AuthenticationMethod FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }
            var providerString = root.GetAttributeValue(XmlAttrProvider);
            // TryParse ignores case and also accepts numbers, so "bankid" and "11" both select
            // BankId, while "7" parses to an unnamed value and ends in the default branch.
            if (!Enum.TryParse(providerString, true, out Providers provider))
            {
                return null;
            }

            switch (provider)
            {
                case Providers.Pin:
                    return AuthenticationMethodWithPin.FromXElement(root);
                case Providers.UserId:
                    return AuthenticationMethodWithUserId.FromXElement(root);
                case Providers.Facebook:
                    return AuthenticationMethodWithFacebook.FromXElement(root);
                case Providers.Google:
                    return AuthenticationMethodWithGoogle.FromXElement(root);
                case Providers.WindowsLive:
                    return AuthenticationMethodWithWindowsLive.FromXElement(root);
                case Providers.Sms:
                    return AuthenticationMethodWithSms.FromXElement(root);
                case Providers.Certificate:
                    return AuthenticationMethodWithCertificate.FromXElement(root);
                case Providers.QuatevioRemoteSignature:
                    return AuthenticationMethodWithQuatevioRemoteSignature.FromXElement(root);
                case Providers.GenericOAuthProvider:
                    return AuthenticationMethodWithGenericOAuthClient.FromXElement(root);
                case Providers.GenericSamlProvider:
                    return AuthenticationMethodWithGenericSamlClient.FromXElement(root);
                case Providers.BankId:
                    return AuthenticationMethodWithBankId.FromXElement(root);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Empty hook that subtypes may override; the base type keeps nothing that needs clearing.
        /// </summary>
        public virtual void InvalidateToken()
        {
        }
    }
}
