/*
 * Holds the configuration fields for automatic e-sealing and converts them to and from a
 * DataFieldsForAutomaticESealingConfiguration element. Parsing creates one ConfigurationDataField
 * for each matching child, in document order, and each field reads its own key, type, items and
 * label. Writing wraps the fields in the same element name that the parser expects.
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
    /// Specific Data Fields for the Configuration of an Automatic ESealing provided by <see cref="IGenericSigningPlugin.GetDataFieldsForAutomaticESealingConfigurationAsync"/>
    /// </summary>
    public class DataFieldsForAutomaticESealingConfiguration : XmlElement
    {
        /// <summary>
        /// Automatic ESealing Configuration Data Fields
        /// </summary>
        public List<ConfigurationDataField> ConfigurationDataFields { get; set; } = new();

        /// <summary>
        /// Constructor
        /// </summary>
        public DataFieldsForAutomaticESealingConfiguration()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">XML Element</param>
        public DataFieldsForAutomaticESealingConfiguration(XElement root)
        {
            // A null root leaves the list empty instead of throwing.
            if (root == null)
            {
                return;
            }

            // Only direct children with exactly this name are read, and other children are
            // ignored. A document with no such children gives an empty list.
            foreach (var field in root.Elements("ConfigurationDataField"))
            {
                ConfigurationDataFields.Add(new ConfigurationDataField(field));
            }
        }

        /// <inheritdoc />
        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("DataFieldsForAutomaticESealingConfiguration");

            foreach (var dataField in ConfigurationDataFields)
            {
                // Null entries added by callers are skipped, so they produce no element.
                dataField?.AppendToXmlWriter(writer);
            }

            // The wrapper element is written even when the list is empty.
            writer.WriteEndElement();
        }
    }
}
