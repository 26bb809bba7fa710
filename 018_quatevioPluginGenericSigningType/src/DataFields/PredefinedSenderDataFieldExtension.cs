/*
 * Writes one PredefinedSenderDataField value as an empty element whose type attribute holds the
 * enum name in lower case, using the invariant culture so the output does not vary by locale.
 */
using System;
using System.Xml;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields
{
    static class PredefinedSenderDataFieldExtension
    {
        public static void AppendToXmlWriter(this PredefinedSenderDataField predefinedSenderDataField, XmlWriter writer)
        {
            writer.WriteStartElement("PredefinedSenderDataField");
            writer.WriteAttributeString("type", predefinedSenderDataField.ToString().ToLowerInvariant());
            writer.WriteEndElement();
        }
    }
}
