namespace quatevio.Plugin.GenericSigning.Types.Common
{
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Reads and writes the plugin's free key/value pairs as
    /// &lt;AdditionalPluginInformation&gt;&lt;Item key="k"&gt;v&lt;/Item&gt;&lt;/AdditionalPluginInformation&gt;.
    /// </summary>
    public static class AdditionalPluginInformationHelper
    {
        private const string XmlAdditionalPluginInformation = "AdditionalPluginInformation";

        /// <summary>
        /// Returns null when root has no AdditionalPluginInformation child.
        /// </summary>
        public static Dictionary<string, string> CreateAdditionalPluginInformation(XElement root)
        {
            XElement node = root?.Element(XmlAdditionalPluginInformation);
            if (node == null)
            {
                return null;
            }

            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (XElement item in node.Elements("Item"))
            {
                result[XmlUtils.GetAttributeValue(item, "key")] = item.Value;
            }

            return result;
        }

        /// <summary>
        /// Writes nothing for a null or empty dictionary, which reads back as no information.
        /// </summary>
        public static void AppendToXmlWriter(Dictionary<string, string> additionalPluginInformation, XmlWriter writer)
        {
            if (additionalPluginInformation == null || additionalPluginInformation.Count == 0)
            {
                return;
            }

            writer.WriteStartElement(XmlAdditionalPluginInformation);
            foreach (KeyValuePair<string, string> item in additionalPluginInformation)
            {
                writer.WriteStartElement("Item");
                writer.WriteAttributeString("key", item.Key);
                writer.WriteValue(item.Value ?? "");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
