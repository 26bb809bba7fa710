/*
 * Converts the signer's data fields and the plugin's additional information to and from a
 * DataFieldsForSigner element. Each SignerDataField child is parsed by SignerDataField, which
 * reads editable (true when missing), label and default value on top of key, type and items.
 * AdditionalPluginInformationHelper handles the dictionary in both directions. On writing, the
 * fields are emitted first and the helper's output follows inside the same wrapper.
 */
namespace quatevio.Plugin.GenericSigning.Types.v1.Types
{
    using quatevio.Plugin.GenericSigning.Types.Common;
    using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;
    using quatevio.Plugin.GenericSigning.Types.v1.Types.DataFields;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Specific Data Fields for the Signer provided by the <see cref="IGenericSigningPlugin.PrepareAsync"/>
    /// </summary>
    public class DataFieldsForSigner : XmlElement
    {
        /// <summary>
        /// Signer Data Fields
        /// </summary>
        public List<SignerDataField> SignerDataFields { get; set; } = new();

        /// <summary>
        /// Additional Plugin Information
        /// </summary>
        public Dictionary<string, string> AdditionalPluginInformation { get; set; } = new();

        /// <summary>
        /// Constructor
        /// </summary>
        public DataFieldsForSigner()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">XML Element</param>
        public DataFieldsForSigner(XElement root)
        {
            // A null root keeps both collections at their empty initial values.
            if (root == null)
            {
                return;
            }

            foreach (var field in root.Elements("SignerDataField"))
            {
                SignerDataFields.Add(new SignerDataField(field));
            }

            // The helper receives the whole root, not a child element, so it locates its own data
            // inside it.
            Dictionary<string, string> additionalPluginInformation = AdditionalPluginInformationHelper.CreateAdditionalPluginInformation(root);

            // The property is replaced only by a non-null result, so AdditionalPluginInformation
            // keeps its empty dictionary and never becomes null from parsing.
            if (additionalPluginInformation != null)
            {
                AdditionalPluginInformation = additionalPluginInformation;
            }
        }

        /// <inheritdoc />
        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("DataFieldsForSigner");

            foreach (var dataField in SignerDataFields)
            {
                // Null entries are skipped and produce no element.
                dataField?.AppendToXmlWriter(writer);
            }

            // Written after all signer fields, inside the DataFieldsForSigner element that is
            // still open.
            AdditionalPluginInformationHelper.AppendToXmlWriter(AdditionalPluginInformation, writer);

            writer.WriteEndElement();
        }
    }
}
