/*
 * Describes a generic client by a provider identifier and a name-to-value parameter map, and
 * converts them to and from an XmlRoot element. The identifier is an attribute and the parameters
 * are EL_PARAMETER children under an EL_PARAMETERS element. FromXElement checks the root element's
 * name before reading anything.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Exceptions;
using quateza.WorkstepController.Types.Log;

namespace quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods.Parameters
{
    public partial class AuthenticationMethodWithGenericClientConfiguration : ConfigElement
    {
        public const string XmlRoot = "authenticationMethodWithGenericClientConfiguration";
        private string providerIdentifier;
        /// <summary>
        /// Initialized so FromXElement can add parsed parameters directly; the setter accepts null,
        /// which AppendToDocument tolerates.
        /// </summary>
        private Dictionary<string, string> parameters = new Dictionary<string, string>();

        public AuthenticationMethodWithGenericClientConfiguration()
        {
        }

        /// <summary>
        ///     The provider identifier of the generic client.
        /// </summary>
        public string ProviderIdentifier
        {
            get => providerIdentifier;
            set => providerIdentifier = value;
        }

        public Dictionary<string, string> Parameters
        {
            get => parameters;
            set => parameters = value;
        }


        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (writer != null)
            {
                // convert the parameters
                writer.WriteStartElement(XmlRoot);
                writer.WriteAttributeString(AT_PROVIDER_IDENTIFIER, ProviderIdentifier);

                // The parameters wrapper is left out when the map is null or empty, and
                // FromXElement then leaves the map empty.
                if (Parameters != null && Parameters.Count > 0)
                {
                    writer.WriteStartElement(EL_PARAMETERS);
                    foreach (var parameter in Parameters)
                    {
                        writer.WriteStartElement(EL_PARAMETER);
                        writer.WriteAttributeString(AT_NAME, parameter.Key);
                        writer.WriteValue(parameter.Value);
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        public static AuthenticationMethodWithGenericClientConfiguration FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            // Only the local name is compared, exactly and case-sensitively, so a root named
            // AuthenticationMethodWithGenericClientConfiguration with a capital A is rejected.
            if (!root.Name.LocalName.Equals(XmlRoot, StringComparison.InvariantCulture))
            {
                throw new WorkstepConfigurationException(
                    WscTypesExceptionLogMessage.InvalidConfigurationProvided(XmlRoot));
            }

            AuthenticationMethodWithGenericClientConfiguration result =
                new AuthenticationMethodWithGenericClientConfiguration
                {
                    ProviderIdentifier = XmlUtils.GetAttributeValue(root, AT_PROVIDER_IDENTIFIER)
                };

            // convert the parameters
            var parametersRoot = root.Element(EL_PARAMETERS);
            if (parametersRoot != null)
            {
                var parameters = parametersRoot.Elements(EL_PARAMETER);
                foreach (var parameter in parameters)
                {
                    // Dictionary.Add throws ArgumentException when two parameters share a name, so
                    // duplicate names make the whole element unreadable.
                    result.Parameters.Add(XmlUtils.GetAttributeValue(parameter, AT_NAME, null), parameter.Value);
                }
            }

            return result;
        }
    }
}
