/*
 * Base for data fields: reads and writes a Key attribute, a Type attribute and a set of Item
 * children keyed by their own Key attribute. Writing emits only attributes and Item children into
 * an element the subclass has already opened. Subclasses therefore open the element, write their
 * own attributes, and then call this base.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.DataFields
{
    public abstract class AbstractDataField : quatevio.Plugin.GenericSigning.Types.Common.XmlElement, IBaseDataField
    {
        protected AbstractDataField() { }

        protected AbstractDataField(XElement root)
        {
            if (root == null)
            {
                return;
            }

            Key = XmlUtils.GetAttributeValue(root, "Key");
            Type = quateza.WorkstepController.Types.XmlUtils.EnumParse<DataFieldType>(XmlUtils.GetAttributeValue(root, "Type"), true);

            foreach (XElement element in root.Elements("Item"))
            {
                var key = XmlUtils.GetAttributeValue(element, "Key");
                // Dictionary.Add throws ArgumentException when two Item elements share the same
                // Key.
                Items.Add(key, element.Value);
            }
        }

        public string Key { get; set; }

        public DataFieldType Type { get; set; }

        public Dictionary<string, string> Items { get; set; } = new Dictionary<string, string>();

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteAttributeString("Key", Key);
            // The enum name is written lowercased; for example, PhoneNumber becomes phonenumber.
            writer.WriteAttributeString("Type", Type.ToString().ToLower());

            foreach (var item in Items)
            {
                writer.WriteStartElement("Item");
                writer.WriteAttributeString("Key", item.Key);
                writer.WriteValue(item.Value);
                writer.WriteEndElement();
            }
        }

        public enum DataFieldType
        {
            /// <summary>
            /// Numbering starts at 1, so the default value 0 of an unset Type matches no member and
            /// ToString writes "0".
            /// </summary>
            Text = 1,
            PhoneNumber,
            Number,
            List,
            Email,
            Password
        }
    }
}
