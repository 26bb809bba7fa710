namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using quatevio.Utility;
    
    /// <summary>
    /// Configuration for the SignGenericSigningPluginSignatureConfiguration operation
    /// </summary>
    public class SignGenericSigningPluginSignatureConfiguration : ConfigElement
    {
        /// <summary>
        /// The xml root node
        /// </summary>
        public const string XmlRoot = "SignGenericSigningPluginSignatureConfiguration";

        /// <summary>
        /// The XML dataFieldValues node
        /// </summary>
        public const string XmlDataFieldValues = "DataFieldValues";

        /// <summary>
        /// Gets or sets the timestamp (transaction id) of the PrepareGenericSigningPluginSignatureConfiguration that
        /// was returned while preparing the signing process.
        /// </summary>
        /// <value>Unique Identification Code</value>
        public string TransactionId { get; set; }

        /// <summary>
        /// Gets or sets the signature configuration to adjust the signature content
        /// </summary>
        /// <value>An instance of the signature class</value>
        public Signature Signature { get; set; }
        
        /// <summary>
        /// Gets or sets the key value pairs to fill  dynamic DataFields during the signing process
        /// </summary>
        /// <value>A dictionary of field names and values"</value>
        public Dictionary<string, string> DataFieldValues  { get; set; }

        /// <summary>
        /// Parses an <see cref="SignGenericSigningPluginSignatureConfiguration"/> from an <see cref="XElement"/> that
        /// is usually read from an configuration XML file.
        /// </summary>
        /// <param name="root">The root configuration node that must have an local name
        /// equals to "<see cref="XmlRoot"/>"</param>
        /// <returns></returns>
        public static SignGenericSigningPluginSignatureConfiguration FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            if (!root.Name.LocalName.Equals(XmlRoot))
            {
                return null;
            }

            // This stays null when DataFieldValues is missing or has no children, which matches
            // the writer leaving it out when the dictionary is empty.
            Dictionary<string, string> dataFieldValues = null;
            var dataFieldValuesElement = root.Element(XmlDataFieldValues);
            if (dataFieldValuesElement != null 
                && dataFieldValuesElement.HasElements)
            {
                // Each child's local name becomes the key and its text the value. Duplicate child
                // names make ToDictionary throw.
                dataFieldValues = dataFieldValuesElement.Elements().ToDictionary(p => p.Name.LocalName, p=> p.Value);
            }

            // The signature is optional; only the first child named after Signature.XmlRoot is
            // used.
            Signature signatureInstance = null;
            var signatureElement = root.Element(Signature.XmlRoot);
            if (signatureElement != null)
            {
                signatureInstance = new Signature(signatureElement);
            }

            var instance = new SignGenericSigningPluginSignatureConfiguration()
            {
                TransactionId = XmlUtils.GetValue(root, nameof(TransactionId), false),
                DataFieldValues = dataFieldValues,
                Signature = signatureInstance
            };
            return instance;
        }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The transaction id of a previously started transaction.");
            }
            // TransactionId is always written, even when it is null.
            XmlUtils.WriteElement(writer, nameof(TransactionId), TransactionId);
                        
            // Null and empty dictionaries both write nothing, which reads back as null.
            if (DataFieldValues?.Count > 0)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Field values that may be used to prefill signature fields within the configured documents.");
                }

                writer.WriteStartElement(XmlDataFieldValues);
                foreach (var dataFieldValue in DataFieldValues)
                {
                    // Keys become element names, so they must be valid XML names.
                    writer.WriteElementString(dataFieldValue.Key, dataFieldValue.Value);
                }
                writer.WriteEndElement();
            }

            // A null Signature writes nothing and parses back as null.
            if (Signature != null)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("See Signature for more details about the signature configuration.");
                }
                this.Signature.AppendToDocument(writer, outputDefinition);
            }
            
            writer.WriteEndElement();
        }
    }
}
