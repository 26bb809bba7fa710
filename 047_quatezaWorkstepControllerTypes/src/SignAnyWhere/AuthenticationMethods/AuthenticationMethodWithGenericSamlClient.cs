/*
 * Holds a generic SAML authentication method as a list of id/value field pairs plus authentication
 * checks, written to XML and read back. AppendToDocument nests each pair as a field element with
 * an id attribute inside a fields element. FromXElement rebuilds the pairs from those elements and
 * then requires each check to name the id of one of them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;
using quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods;

namespace quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods
{
    public class AuthenticationMethodWithGenericSamlClient : AuthenticationMethod
    {
        public AuthenticationMethodWithGenericSamlClient() : base(AuthenticationMethod.Providers.GenericSamlProvider) { }

        /// <summary>
        /// Read from the inherited Parameters under "logoutUri"; an empty string when that key is
        /// missing.
        /// </summary>
        public string LogoutUri => Parameters.ContainsKey("logoutUri") ? Parameters["logoutUri"] : string.Empty;
        public List<KeyValuePair<string, string>> Fields { get; set; } = new List<KeyValuePair<string, string>>();
        public AuthenticationChecks AuthenticationChecks { get; set; } = new AuthenticationChecks();
        public override bool NeedsToPrepare => false;
        public override bool CanRequestPrepareAuthenticationInformation => false;

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Authentication method");
                writer.WriteComment("Attribute 'provider': Defines the provider for the authentication");
            }

            writer.WriteStartElement(XmlRoot);

            AppendInnerElementsToDocument(writer, outputDefinition);

            // The fields wrapper is always written and is empty when Fields is null or has no
            // pairs. Example: the pair (mail, x) becomes a field element with id "mail" and text
            // x.
            writer.WriteStartElement("fields");
            if (Fields != null)
            {
                foreach (var field in Fields)
                {
                    writer.WriteStartElement("field");
                    writer.WriteAttributeString("id", field.Key);
                    writer.WriteString(field.Value);
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();

            // A null AuthenticationChecks writes no element.
            AuthenticationChecks?.AppendToDocument(writer, outputDefinition);

            writer.WriteEndElement();
        }

        public static AuthenticationMethodWithGenericSamlClient FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            var obj = new AuthenticationMethodWithGenericSamlClient();
            // The base overload's result is cast back with as, and a result of another type skips
            // the block and yields null.
            var samlMethod = FromXElement(root, obj) as AuthenticationMethodWithGenericSamlClient;
            if (samlMethod != null)
            {
                // The list keeps the field order found in the XML, and a missing fields node
                // leaves it empty. Duplicate ids are not rejected here.
                samlMethod.Fields = new List<KeyValuePair<string, string>>();
                var fieldNodes = WorkstepConfigurationParser.HasNode(root, "fields") ? WorkstepConfigurationParser.GetNode(root, "fields")?.Elements("field").ToList() : null;
                if (fieldNodes != null)
                {
                    samlMethod.Fields.AddRange(
                        fieldNodes.Select(
                            fieldNode => fieldNode != null ? new KeyValuePair<string, string>(WorkstepConfigurationParser.GetAttributeValue(fieldNode, "id"), fieldNode.Value) : new KeyValuePair<string, string>(string.Empty, string.Empty)));
                }

                samlMethod.AuthenticationChecks = WorkstepConfigurationParser.HasNode(root, "Checks") ? AuthenticationChecks.FromXElement(WorkstepConfigurationParser.GetNode(root, "Checks")) : new AuthenticationChecks();
                if (samlMethod.AuthenticationChecks?.Checks != null && samlMethod.AuthenticationChecks.Checks.Any())
                {
                    // Ids are compared with string Equals, so matching is case-sensitive. Example:
                    // fields uid and mail with a check on Mail throws, reported with "SAML".
                    var invalidCheck = samlMethod.AuthenticationChecks.Checks.FirstOrDefault(check => !samlMethod.Fields.Any(field => field.Key.Equals(check.FieldId)));
                    if (invalidCheck != null)
                    {
                        throw WorkstepConfigurationParser.Exceptions.NoResourceUriForFieldIdCheck(invalidCheck.FieldId, samlMethod.ProviderIdentifier, "SAML");
                    }
                }
            }

            return samlMethod;
        }
    }
}
