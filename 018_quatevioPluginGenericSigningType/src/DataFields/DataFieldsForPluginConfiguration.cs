/*
 * Same shape as the e-sealing configuration list but under a DataFieldsForPluginConfiguration
 * element: each ConfigurationDataField child becomes one list entry in document order, and writing
 * emits them in list order inside the wrapper.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;
using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields
{
    
    public class DataFieldsForPluginConfiguration : XmlElement
    {
        public List<ConfigurationDataField> ConfigurationDataFields { get; set; } = new List<ConfigurationDataField>();

        public DataFieldsForPluginConfiguration()
        {
        }

        public DataFieldsForPluginConfiguration(XElement root)
        {
            if (root == null)
            {
                return;
            }

             // Only direct children named ConfigurationDataField are read; a null root has already
             // returned with an empty list.
             foreach (XElement dataFieldElem in root.Elements("ConfigurationDataField"))
                {
                    ConfigurationDataFields.Add(new ConfigurationDataField(dataFieldElem));
                }
            
        }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("DataFieldsForPluginConfiguration");
            foreach (ConfigurationDataField dataField in ConfigurationDataFields)
            {
                // Null list entries are skipped; an empty list still yields an empty wrapper
                // element.
                dataField?.AppendToXmlWriter(writer);
            }

            writer.WriteEndElement();
        }
    }
}
