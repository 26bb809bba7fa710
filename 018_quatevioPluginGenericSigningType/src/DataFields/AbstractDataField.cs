/*
 * Base for data fields written as one XML element with key and type attributes followed by Item
 * children. Subclasses open the element themselves and call this AppendToXmlWriter after writing
 * their own attributes, because XmlWriter accepts attributes only before any child content.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;
using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields
{
    
    public abstract class AbstractDataField : XmlElement, IBaseDataField
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no named member.
        /// </summary>
        public enum DataFieldType
        {
            Text = 1,
            PhoneNumber,
            Number,
            List,
            Email,
            Password
        }

        private string _key;
        public string Key
        {
            get => _key;
            set
            {
                // A value that is not a valid XML name, such as one starting with a digit like
                // 1st, throws with an empty error code and leaves the old key in place.
                if (!XmlReader.IsName(value))
                {
                    throw new GenericSigningPluginException(string.Empty, "Invalid key '" + value + "' provided. Please use a key that is working as XML name and as element in a HTML DOM.");
                }
                _key = value;
            }
        }
        public DataFieldType Type { get; set; }
        public Dictionary<string, string> Items { get; set; } = new Dictionary<string, string>();

        protected AbstractDataField()
        {
        }

        protected AbstractDataField(XElement root)
        {
            if (root == null)
            {
                return;
            }

            Key = XmlUtils.GetAttributeValue(root, "key");
            Type = XmlUtils.EnumParse<DataFieldType>(XmlUtils.GetAttributeValue(root, "type"), true);
            foreach (XElement element in root.Elements("Item"))
            {
                string key = XmlUtils.GetAttributeValue(element, "key");
                // Dictionary.Add throws on a repeated Item key, so duplicate keys in the XML fail
                // the whole parse.
                Items.Add(key, element.Value);
            }
        }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteAttributeString("key", Key);
            // The name is lowercased, so PhoneNumber is written as phonenumber.
            writer.WriteAttributeString("type", Type.ToString().ToLower());
            foreach (KeyValuePair<string, string> kv in Items)
            {
                writer.WriteStartElement("Item");
                writer.WriteAttributeString("key", kv.Key);
                writer.WriteValue(kv.Value);
                writer.WriteEndElement();
            }
        }
    }
}
