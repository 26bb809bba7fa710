/*
 * DataProvider reads and writes one dataProvider element with three attributes: the provider (an
 * AuthenticationMethod.Providers value stored by its enum name), an optional provider identifier
 * and an executed flag. AppendToDocument and FromXElement use the same attribute names, so a
 * written element parses back into the same values. ReceiverInformation writes a list of these
 * inside its dataProviders element.
 */
using quatevio.Plugin.GenericSigning.Types.Common;
using System;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods;

namespace quateza.WorkstepController.Types.SignAnywhere
{
    public class DataProvider : ConfigElement
    {
        public const string XmlRoot = "dataProvider";
        
        public AuthenticationMethod.Providers Provider { get; set;  }

        public string ProviderIdentifier { get; set; }

        /// <summary>
        /// One constant is shared by writer and reader, so the executed attribute name cannot drift
        /// between them.
        /// </summary>
        private const string XmlAttrExecuted = "executed";
        /// <summary>
        /// Parsed with false as the default, so an element without the attribute reads as not
        /// executed.
        /// </summary>
        public bool Executed { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // The explanatory comments go before the element and only when the output definition
            // asks for them; they do not change the data.
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Specifying that information within receiverInformation can be provided by an AuthenticationMethod.");
                writer.WriteComment("Attribute 'provider': the provider which should be used for authentication.");
                writer.WriteComment("Attribute 'providerIdentifier' (optional): the id of the provider.");
                writer.WriteComment("Attribute 'executed': shows if this provider was executed to fill the receiverInformation.");
            }

            writer.WriteStartElement(XmlRoot);
            
            // Mandatory attribute ... no attribute checks.
            writer.WriteAttributeString("provider", Enum.GetName(typeof(AuthenticationMethod.Providers), Provider));

            // Optional attribute ... no attribute checks.
            if (!string.IsNullOrWhiteSpace(ProviderIdentifier))
            {
                // A blank or whitespace-only identifier is left out here and so reads back as
                // null.
                writer.WriteAttributeString("providerIdentifier", ProviderIdentifier);
            }

            // Optional attribute
            XmlUtils.WriteAttribute(writer, XmlAttrExecuted, Executed);

            writer.WriteEndElement();
        }

        public static DataProvider FromXElement(XElement root)
        {
            if (root is null)
            {
                return null;
            }

            // Enum.Parse matches the provider attribute against the enum member names and throws
            // when nothing matches, so a bad provider value fails the whole parse instead of
            // taking a default.
            var result = new DataProvider()
            {
                Provider = (AuthenticationMethod.Providers)Enum.Parse(typeof(AuthenticationMethod.Providers), XmlUtils.GetAttributeValue(root, "provider")),
                ProviderIdentifier = XmlUtils.GetAttributeValue(root, "providerIdentifier", null),
                Executed = XmlUtils.GetAttributeBoolValue(root, XmlAttrExecuted, false)
            };
            return result;
        }
    }
}
