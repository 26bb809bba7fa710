/*
 * Describes a resource URI used for authentication, together with its access token parameter name
 * and a list of labelled fields. AuthenticationField maps one field element, and ResourceUri
 * writes its uri child followed by its fields. Reading accepts both the current layout with a uri
 * child and an older layout that keeps the URI as the element text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods
{
    public class AuthenticationField : ConfigElement
    {
        public const string XmlRoot = "field";

        public string Id { get; set; }
        public string DisplayName { get; set; }
        public string Value { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);
            writer.WriteAttributeString("id", Id);
            writer.WriteAttributeString("displayName", DisplayName);
            writer.WriteString(Value);
            writer.WriteEndElement();
        }

        public static AuthenticationField FromXElement(XElement root)
        {
            if (root == null)
                return null;
            // displayName falls back to an empty string when missing, while id uses the parser's
            // default.
            return new AuthenticationField
            {
                Id = WorkstepConfigurationParser.GetAttributeValue(root, "id"),
                DisplayName = WorkstepConfigurationParser.GetAttributeValue(root, "displayName", string.Empty),
                Value = root.Value
            };
        }
    }

    public class ResourceUri : ConfigElement
    {
        public const string XmlRoot = "resourceUri";

        public string Uri { get; set; }
        public List<AuthenticationField> Fields { get; set; }
        public string AccessToken { get; set; }

        public ResourceUri()
        {
            Fields = new List<AuthenticationField>();
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);
            writer.WriteStartElement("uri");
            // Writing always uses the layout with a uri child, so input in the older layout is
            // written back in the current one.
            writer.WriteAttributeString("accessTokenParamName", AccessToken);
            writer.WriteString(Uri);
            writer.WriteEndElement();

            if (Fields != null)
                foreach (var field in Fields)
                    field.AppendToDocument(writer, outputDefinition);

            writer.WriteEndElement();
        }

        public static ResourceUri FromXElement(XElement root)
        {
            if (root == null)
                return null;
            // Without a uri child, the element text is the URI and accessTokenParamName is read
            // from resourceUri itself; Fields stays the empty list created by the constructor.
            if (!WorkstepConfigurationParser.HasNode(root, "uri"))
                //this is the old format with only the resourceUri as node content
                return new ResourceUri
                {
                    Uri = root.Value,
                    AccessToken = WorkstepConfigurationParser.GetAttributeValue(root, "accessTokenParamName", "oauth_token")
                };

            var uriNode   = WorkstepConfigurationParser.GetNode(root, "uri");
            var fieldNode = WorkstepConfigurationParser.HasNode(root, "field") ? WorkstepConfigurationParser.GetNodes(root, "field") : null;

            // In both layouts a missing accessTokenParamName becomes oauth_token, and when there
            // are no field children Fields is an empty list instead of null.
            return new ResourceUri
            {
                Uri = uriNode.Value,
                AccessToken = WorkstepConfigurationParser.GetAttributeValue(uriNode, "accessTokenParamName", "oauth_token"),
                Fields =
                    (fieldNode != null ? fieldNode.Select(AuthenticationField.FromXElement).ToList() : null) ?? new List<AuthenticationField>()
            };
        }
    }
}
