namespace quatevio.Plugin.GenericSigning.Types.Common
{
    using System;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Reads values of direct child elements and attributes and writes them back. A missing value
    /// gives the default, or throws XmlException when no default is given; booleans are written
    /// as "true"/"false" and enum names are matched as the caller asks.
    /// </summary>
    public static class XmlUtils
    {
        public static string GetValue(XElement root, string nodeName, bool ignoreException = false)
        {
            XElement node = root.Element(nodeName);
            if (node == null && !ignoreException)
            {
                throw new XmlException($"Missing element '{nodeName}' in '{root.Name}'");
            }

            return node?.Value;
        }

        public static string GetValue(XElement root, string nodeName, string defaultValue)
        {
            return root.Element(nodeName)?.Value ?? defaultValue;
        }

        public static int GetIntValue(XElement root, string nodeName, int? defaultValue = null)
        {
            string value = GetValue(root, nodeName, defaultValue.HasValue);
            return value == null ? defaultValue.Value : XmlConvert.ToInt32(value.Trim());
        }

        public static bool GetBoolValue(XElement root, string nodeName, bool? defaultValue = null)
        {
            string value = GetValue(root, nodeName, defaultValue.HasValue);
            return value == null ? defaultValue.Value : ToBool(value);
        }

        public static bool GetBoolValue(XElement element)
        {
            return ToBool(element.Value);
        }

        public static bool HasNode(XElement root, string nodeName)
        {
            return root.Element(nodeName) != null;
        }

        public static string GetAttributeValue(XElement root, string attributeName)
        {
            XAttribute attribute = root.Attribute(attributeName);
            if (attribute == null)
            {
                throw new XmlException($"Missing attribute '{attributeName}' in '{root.Name}'");
            }

            return attribute.Value;
        }

        public static string GetAttributeValue(XElement root, string attributeName, string defaultValue)
        {
            return root.Attribute(attributeName)?.Value ?? defaultValue;
        }

        public static bool GetAttributeBoolValue(XElement root, string attributeName, bool? defaultValue = null)
        {
            string value = defaultValue.HasValue ? GetAttributeValue(root, attributeName, null) : GetAttributeValue(root, attributeName);
            return value == null ? defaultValue.Value : ToBool(value);
        }

        public static T EnumParse<T>(string value, bool ignoreCase) where T : struct
        {
            return (T)Enum.Parse(typeof(T), value, ignoreCase);
        }

        public static void WriteAttribute(XmlWriter writer, string attributeName, bool attributeValue)
        {
            writer.WriteAttributeString(attributeName, XmlConvert.ToString(attributeValue));
        }

        public static void WriteElement(XmlWriter writer, string tagName, string tagValue)
        {
            writer.WriteElementString(tagName, tagValue);
        }

        public static void WriteElement(XmlWriter writer, string tagName, int tagValue)
        {
            writer.WriteElementString(tagName, XmlConvert.ToString(tagValue));
        }

        public static void WriteElement(XmlWriter writer, string tagName, bool tagValue)
        {
            writer.WriteElementString(tagName, XmlConvert.ToString(tagValue));
        }

        private static bool ToBool(string value)
        {
            return XmlConvert.ToBoolean(value.Trim().ToLowerInvariant());
        }
    }
}
