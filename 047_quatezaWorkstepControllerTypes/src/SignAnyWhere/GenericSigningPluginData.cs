/*
 * GenericSigningPluginData holds one generic signing plugin's data for a receiver: the plugin ID
 * attribute, an optional translated friendly name, and sender data fields stored as child elements
 * whose names are the keys. AppendToDocument writes the genericSigningPluginData element and
 * FromXElement reads it back. ReceiverInformation keeps a list of these and finds sender data
 * fields by PluginId.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields;

namespace quateza.WorkstepController.Types.SignAnywhere
{
    public class GenericSigningPluginData : ConfigElement
    {
        public const string XmlRoot = "genericSigningPluginData";
        public const string XmlSenderDataFields = "senderDataFields";

        public const string XmlAttrName = "name";
        public const string XmlAttrPluginId = "pluginId";

        public string PluginId { get; set; }

        public const string XmlSignatureFriendlyName = "SignatureFriendlyName";
        public TranslatedLabel SignatureFriendlyName { get; set; }

        /// <summary>
        /// Starts out empty so FromXElement can Add without a null check. Keys become element names
        /// when written, so each key must be a valid XML name to survive a round trip.
        /// </summary>
        public Dictionary<string, string> SenderDataFields { get; set; } = new Dictionary<string, string>();

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment($"Information about the generic signing plugin data for plugin ID '{PluginId}");
            }

            writer.WriteStartElement(XmlRoot);
            writer.WriteAttributeString(XmlAttrPluginId, PluginId);

            // When no friendly name is set, nothing is written, and on reading a missing element
            // leaves the property null.
            SignatureFriendlyName?.AppendToXmlWriter(writer, XmlSignatureFriendlyName);

            // A null or empty dictionary leaves out the senderDataFields wrapper entirely; reading
            // that back gives an empty dictionary, so null becomes empty after a round trip.
            if (SenderDataFields != null && SenderDataFields.Count > 0)
            {
                writer.WriteStartElement(XmlSenderDataFields);
                foreach (var field in SenderDataFields)
                {
                    WorkstepConfigurationParser.WriteElement(writer, field.Key, field.Value);
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        public static GenericSigningPluginData FromXElement(XElement root)
        {
            if (root is null)
            {
                return null;
            }

            var result = new GenericSigningPluginData()
            {
                PluginId = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrPluginId),
            };

            // The element is optional; only when it is present is a TranslatedLabel built from it.
            var SignatureFriendlyNameElement = root.Element(XmlSignatureFriendlyName);
            if (SignatureFriendlyNameElement != null)
            {
                result.SignatureFriendlyName = new TranslatedLabel(SignatureFriendlyNameElement);
            }            

            var senderDataFieldsElement = root.Element(XmlSenderDataFields);
            if (senderDataFieldsElement != null)
            {
                foreach (var dataFieldElements in senderDataFieldsElement.Elements())
                {
                    // The key is the child's local name and the value is its text. Dictionary.Add
                    // throws on a repeated name, e.g. two Street children under senderDataFields.
                    result.SenderDataFields.Add(dataFieldElements.Name.LocalName, dataFieldElements.Value);
                }
            }


            return result;
        }
    }
}
