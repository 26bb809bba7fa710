/*
 * Holds per-configuration JWT validation settings: an optional JWKS URI, an optional nonce flag,
 * extra issuers, token validation parameters and named fields. AppendToDocument writes them into
 * one JwtValidation element, and FromXElement reads the same layout back, turning absent parts
 * into empty lists or null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;
using quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods;

namespace quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods
{
    public class JwtValidation : ConfigElement
    {
        public const string XmlRoot = "JwtValidation";

        /// <summary>
        /// Issuers, TokenValidationParameters and Fields start as non-null instances, so a new
        /// object can be written without setting them first.
        /// </summary>
        public List<string> Issuers { get; set; } = new List<string>();

        public TokenValidationParameters TokenValidationParameters { get; set; } = new TokenValidationParameters();

        public string JwksUri { get; set; }

        /// <summary>
        /// A list of pairs rather than a dictionary, so duplicate ids and their document order
        /// survive a read and write cycle.
        /// </summary>
        public List<KeyValuePair<string, string>> Fields { get; set; } = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Nullable so that "not specified" is distinct from false: the element is written only
        /// when a value is set and read only when the element is present.
        /// </summary>
        public bool? EnforceNonceValidation { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);

            if (outputDefinition.AddXmlComments)
                writer.WriteComment("If specified, overwrites the JwksUri from _global.xml");
            XmlUtils.WriteElement(writer, "JwksUri", JwksUri);
            if (EnforceNonceValidation != null)
            {
                if (outputDefinition.AddXmlComments)
                    writer.WriteComment("If specified, overwrites the EnforceNonceValidation from _global.xml");
                XmlUtils.WriteElement(writer, "EnforceNonceValidation", EnforceNonceValidation.Value);
            }
            //Issuers
            if (outputDefinition.AddXmlComments)
                writer.WriteComment("If specified, extends the Issuers from _global.xml");
            // The Issuers wrapper is written even when the list is empty; the reader accepts both
            // an empty wrapper and a missing one.
            writer.WriteStartElement("Issuers");
            foreach (string issuer in Issuers)
                XmlUtils.WriteElement(writer, "Issuer", issuer);
            writer.WriteEndElement();

            //TokenValidationParameters
            TokenValidationParameters.AppendToDocument(writer, outputDefinition);

            //Fields
            if (Fields != null)
                foreach (KeyValuePair<string, string> pair in Fields)
                {
                    // The explanatory comment is repeated before every field element rather than
                    // written once.
                    if (outputDefinition.AddXmlComments)
                        writer.WriteComment(
                            "Each field specified here can be referenced in Checks or Overwrites. The value of this node specifies the location within the JWT claim principle.");
                    writer.WriteStartElement("field");
                    writer.WriteAttributeString("id", pair.Key);
                    writer.WriteString(pair.Value);
                    writer.WriteEndElement();
                }

            writer.WriteEndElement();
        }

        public static JwtValidation FromXElement(XElement root)
        {
            // A null root gives a default instance with empty lists rather than null.
            if (root == null)
                return new JwtValidation();

            // When there is no field child, the Fields projection is skipped and the coalescing
            // below supplies an empty list.
            var fieldsNode   = WorkstepConfigurationParser.HasNode(root, "field") ? WorkstepConfigurationParser.GetNodes(root, "field") : null;
            var retvalIssuer = new List<string>();
            var node = root.Element("Issuers");
            if (node != null)
            {
                // Only Issuer elements inside the Issuers wrapper are collected; Issuer elements
                // directly under root are ignored.
                retvalIssuer.AddRange(node.Elements("Issuer").Select(issuerNode => issuerNode.Value));
            }

            return new JwtValidation
            {
                Fields = fieldsNode?.Select(fieldNode =>
                             new KeyValuePair<string, string>(WorkstepConfigurationParser.GetAttributeValue(fieldNode, "id"), fieldNode.Value)).ToList()
                         ?? new List<KeyValuePair<string, string>>(),
                JwksUri = XmlUtils.GetValue(root, nameof(JwksUri)),
                EnforceNonceValidation = XmlUtils.HasNode(root, nameof(EnforceNonceValidation))
                    ? (bool?)XmlUtils.GetBoolValue(root.Element(nameof(EnforceNonceValidation)))
                    : null,
                TokenValidationParameters =
                    TokenValidationParameters.FromXElement(root.Element(TokenValidationParameters.XmlRoot)),
                Issuers = retvalIssuer
            };
        }
    }
}
