/*
 * Converts the plugin's configuration field definitions to and from a
 * DataFieldsForPluginConfiguration element. The constructor turns each direct
 * ConfigurationDataField child into a field object. AppendToXmlWriter writes each non-null field
 * back under the same wrapper name.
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
    /// Specific Data Fields for the Plugin Configuration provided by <see cref="IGenericSigningPlugin.GetDataFieldsForPluginConfigurationAsync"/>
    /// </summary>
    public class DataFieldsForPluginConfiguration : XmlElement
    {
        /// <summary>
        /// Starts as an empty list, so the parser and callers can add to it without a null check.
        /// </summary>
        public List<ConfigurationDataField> ConfigurationDataFields { get; set; } = new();

        /// <summary>
        /// Constructor
        /// </summary>
        public DataFieldsForPluginConfiguration()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">XML Element</param>
        public DataFieldsForPluginConfiguration(XElement root)
        {
            if (root == null)
            {
                return;
            }

            // Children with other names are ignored. For example, two ConfigurationDataField
            // children and one unrelated child give a list of two.
            foreach (var field in root.Elements("ConfigurationDataField"))
            {
                ConfigurationDataFields.Add(new ConfigurationDataField(field));
            }
        }

        /// <inheritdoc />
        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("DataFieldsForPluginConfiguration");

            foreach (var dataField in ConfigurationDataFields)
            {
                // Null entries are skipped instead of written.
                dataField?.AppendToXmlWriter(writer);
            }

            writer.WriteEndElement();
        }
    }
}
