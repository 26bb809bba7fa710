/*
 * Holds two lists read from and written to a DataFieldsForSender element: full SenderDataField
 * entries, and PredefinedSenderDataField values taken from the type attribute of each
 * PredefinedSenderDataField child. Writing emits all sender fields first and then all predefined
 * entries, so each list keeps its own order but any interleaving of the two in the source XML is
 * not kept.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;
using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields
{
    
    public class DataFieldsForSender : XmlElement
    {
        public List<SenderDataField> SenderDataFields { get; set; } = new List<SenderDataField>();
        public List<PredefinedSenderDataField> PredefinedSenderDataFields { get; set; } = new List<PredefinedSenderDataField>();

        public DataFieldsForSender()
        {
        }

        public DataFieldsForSender(XElement root)
        {
            if (root == null)
            {
                return;
            }

            foreach (XElement dataFieldElem in root.Elements("SenderDataField"))
            {
                SenderDataFields.Add(new SenderDataField(dataFieldElem));
            }

            foreach (XElement predefinedSenderDataFieldElem in root.Elements("PredefinedSenderDataField"))
            {
                // The extension method writes this value back as its lowercased name, so reading
                // it back depends on EnumParse matching that lowercased text.
                PredefinedSenderDataFields.Add(
                    XmlUtils.EnumParse<PredefinedSenderDataField>(
                        XmlUtils.GetAttributeValue(predefinedSenderDataFieldElem, "type"), true));
            }
        }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("DataFieldsForSender");
            foreach (SenderDataField tmp in SenderDataFields)
            {
                tmp?.AppendToXmlWriter(writer);
            }
            foreach (PredefinedSenderDataField tmp in PredefinedSenderDataFields)
            {
                tmp.AppendToXmlWriter(writer);
            }
            writer.WriteEndElement(); // DataFieldsForSender
        }
    }
}
