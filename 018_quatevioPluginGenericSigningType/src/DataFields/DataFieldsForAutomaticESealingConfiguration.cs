/*
 * Wraps a list of ConfigurationDataField entries in a DataFieldsForAutomaticESealingConfiguration
 * element, reading each ConfigurationDataField child in document order and writing the entries
 * back in list order. A null root leaves the list empty, and an empty list still writes the
 * wrapper element.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;
using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields
{
    
    public class DataFieldsForAutomaticESealingConfiguration : XmlElement
    {
        public List<ConfigurationDataField> ConfigurationDataFields { get; set; } = new List<ConfigurationDataField>();

        public DataFieldsForAutomaticESealingConfiguration()
        {
        }

        public DataFieldsForAutomaticESealingConfiguration(XElement root)
        {
            if (root == null)
            {
                return;
            }

            // Children with any other name are ignored.
            foreach (XElement dataFieldElem in root.Elements("ConfigurationDataField"))
            {
                ConfigurationDataFields.Add(new ConfigurationDataField(dataFieldElem));
            }

        }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("DataFieldsForAutomaticESealingConfiguration");
            foreach (ConfigurationDataField dataField in ConfigurationDataFields)
            {
                // Null entries added to the list are skipped rather than written as empty
                // elements.
                dataField?.AppendToXmlWriter(writer);
            }

            writer.WriteEndElement();
        }
    }
}
