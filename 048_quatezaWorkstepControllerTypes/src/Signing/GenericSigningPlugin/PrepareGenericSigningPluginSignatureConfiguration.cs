namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using quatevio.Utility;
    
    /// <summary>
    /// Contains as configuration for the preparation step of the PreBuilt Quatevio Generic Signing Plugin
    /// </summary>
    public class PrepareGenericSigningPluginSignatureConfiguration : ConfigElement
    {
        /// <summary>
        /// The XML root element name
        /// </summary>
        public const string XmlRoot = "PrepareGenericSigningPluginSignatureConfiguration";

        /// <summary>
        /// The data field values XML name
        /// </summary>
        public const string XmlDataFieldValues = "DataFieldValues";

        /// <summary>
        /// Gets or sets the signatures within this transaction. At least one signature is necessary to execute correctly.
        /// More than one signature leads to an error. 
        /// </summary>
        /// <value>An array of Signature data class objects</value>
        public Signature[] Signatures { get; set; }

        /// <summary>
        /// Gets or sets the id of the plugin
        /// </summary>
        public string PluginId { get; set; }

        /// <summary>
        /// Gets or sets the key value pairs to fill  static DataFields during the signing process
        /// </summary>
        /// <value>A dictionary of field names and values"</value>
        public Dictionary<string, string> DataFieldValues { get; set; }

        /// <summary>
        /// Gets or sets the id of the transaction
        /// </summary>
        /// <value>Identification</value>
        public string TransactionId { get; set; }

        /// <summary>
        /// Parses an <see cref="PrepareGenericSigningPluginSignatureConfiguration"/> from an <see cref="XElement"/> that
        /// is usually read from an configuration XML file.
        /// </summary>
        /// <param name="root">The root configuration node that must have an local name
        /// equals to "<see cref="XmlRoot"/>"</param>
        /// <returns></returns>
        public static PrepareGenericSigningPluginSignatureConfiguration FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            if (!root.Name.LocalName.Equals(XmlRoot))
            {
                return null;
            }

            var instance = new PrepareGenericSigningPluginSignatureConfiguration();
            // Only direct children named after Signature.XmlRoot are picked up; signatures nested
            // deeper are ignored.
            var signaturesXElements = root.Elements(Signature.XmlRoot);

            instance.PluginId = XmlUtils.GetValue(root, nameof(PluginId), null);
            instance.TransactionId = XmlUtils.GetValue(root, nameof(TransactionId), null);
            // With no signature elements this gives an empty array, not null.
            instance.Signatures = signaturesXElements.Select(p => new Signature(p)).ToArray();

            var dataFieldValuesElement = root.Element(XmlDataFieldValues);
            // An empty or missing DataFieldValues element leaves the dictionary null, not empty.
            if (dataFieldValuesElement != null
                && dataFieldValuesElement.HasElements)
            {
                // Each child element name becomes a key, for example <City>Oslo</City> gives
                // "City" => "Oslo". ToDictionary throws if two children share a local name.
                instance.DataFieldValues = dataFieldValuesElement.Elements().ToDictionary(p => p.Name.LocalName, p => p.Value);
            }

            return instance;
        }

        /// <summary>
        /// Appends the XML structure to an existing XML writer.
        /// </summary>
        /// <param name="writer">The target writer that must be used to append
        /// new XML nodes and text.</param>
        /// <param name="outputDefinition"></param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // configuration
            writer.WriteStartElement(XmlRoot);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The plugin id provided by Workstep.");
            }

            // PluginId and TransactionId are always written, even when null, so a null value comes
            // back from a parse as whatever XmlUtils.GetValue returns for an empty element.
            writer.WriteElementString(nameof(PluginId), PluginId);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The transaction id of a previously started transaction.");
            }

            writer.WriteElementString(nameof(TransactionId), TransactionId);

            // signatures
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("One or more Signature objects");
            }

            // A null Signatures array writes no signature elements, which reads back as an empty
            // array.
            if (Signatures != null)
            {
                foreach (var signature in Signatures)
                {
                    signature.AppendToDocument(writer, outputDefinition);
                }
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Field values that may be used to prefill signature fields within the configured documents.");
            }

            // data field values
            if (DataFieldValues?.Count > 0)
            {
                writer.WriteStartElement(XmlDataFieldValues);
                foreach (var dataFieldValue in DataFieldValues)
                {
                    // Keys are written as element names, so every key must be a valid XML name or
                    // the writer throws.
                    writer.WriteElementString(dataFieldValue.Key, dataFieldValue.Value);
                }
                writer.WriteEndElement();
            }

            // end config
            writer.WriteEndElement();
        }
    }
}
