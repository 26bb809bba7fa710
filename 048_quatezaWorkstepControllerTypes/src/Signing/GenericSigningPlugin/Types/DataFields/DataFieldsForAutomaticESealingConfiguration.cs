/*
 * Wraps a list of configuration data fields under a DataFieldsForAutomaticESealingConfiguration
 * element. Reading builds one field per ConfigurationDataField child, and writing emits each
 * non-null field back in list order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.DataFields
{
    public class DataFieldsForAutomaticESealingConfiguration : quatevio.Plugin.GenericSigning.Types.Common.XmlElement
    {
        public DataFieldsForAutomaticESealingConfiguration() { }

        public DataFieldsForAutomaticESealingConfiguration(XElement root)
        {
            if (root == null)
            {
                return;
            }

            // Only ConfigurationDataField children are read; any other children are ignored and
            // are not written back.
            foreach (var field in root.Elements("ConfigurationDataField"))
            {
                ConfigurationDataFields.Add(new ConfigurationDataField(field));
            }
        }

        public List<ConfigurationDataField> ConfigurationDataFields { get; set; } = new List<ConfigurationDataField>();

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("DataFieldsForAutomaticESealingConfiguration");

            // Null entries are skipped, so a list like [a, null, b] writes two fields.
            foreach (var field in ConfigurationDataFields.Where(x => x != null))
            {
                field.AppendToXmlWriter(writer);
            }

            writer.WriteEndElement();
        }
    }
}
