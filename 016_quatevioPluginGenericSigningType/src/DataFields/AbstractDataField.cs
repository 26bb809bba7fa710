namespace quatevio.Plugin.GenericSigning.Types.v1.Types.DataFields
{
    using quatevio.Plugin.GenericSigning.Types.Common;
    using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Abstract Data Field
    /// </summary>
    public abstract class AbstractDataField : XmlElement, IBaseDataField
    {
        /// <summary>
        /// Key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// DataFieldType <see cref="DataFieldType"/>
        /// </summary>
        public DataFieldType Type { get; set; }

        /// <summary>
        /// Options which a user can chose if the DataField Type is "list"
        /// </summary>
        public Dictionary<string, string> Items { get; set; } = new();

        /// <summary>
        /// Constructor
        /// </summary>
        protected AbstractDataField()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">XmlElement</param>
        protected AbstractDataField(XElement root)
        {
            // A null root leaves Key unset, Type at zero (which is no defined member) and Items
            // empty.
            if (root == null)
            {
                return;
            }

            Key = XmlUtils.GetAttributeValue(root, "key");
            // The type is parsed case-insensitively because the writer lowercases it. For example,
            // PhoneNumber is written as "phonenumber" and reads back correctly.
            Type = XmlUtils.EnumParse<DataFieldType>(XmlUtils.GetAttributeValue(root, "type"), true);

            foreach (var field in root.Elements("Item"))
            {
                string itemKey = XmlUtils.GetAttributeValue(field, "key");

                // Item keys must be unique. A repeated key attribute makes Dictionary.Add throw,
                // so reading the document fails.
                Items.Add(itemKey, field.Value);
            }
        }

        /// <inheritdoc />
        public override void AppendToXmlWriter(XmlWriter writer)
        {
            // Only attributes and Item children are written here. The caller must already have
            // opened the element and must close it.
            writer.WriteAttributeString("key", Key);
            // Lowercasing uses the current culture here, while predefined sender fields use
            // ToLowerInvariant.
            writer.WriteAttributeString("type", Type.ToString().ToLower());

            foreach (KeyValuePair<string, string> item in Items)
            {
                writer.WriteStartElement("Item");
                writer.WriteAttributeString("key", item.Key);
                writer.WriteValue(item.Value);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Type of a Data Field
        /// </summary>
        public enum DataFieldType
        {
            /// <summary>
            /// Text
            /// </summary>
            Text = 1,

            /// <summary>
            /// Phone Number
            /// </summary>
            PhoneNumber = 2,

            /// <summary>
            /// Number
            /// </summary>
            Number = 3,

            /// <summary>
            /// List of <see cref="Items"/> to choose from
            /// </summary>
            List = 4,

            /// <summary>
            /// Email
            /// </summary>
            Email = 5,

            /// <summary>
            /// Password
            /// </summary>
            Password = 6,
        }
    }

    /// <summary>
    /// Configuration Data Field
    /// </summary>
    public class ConfigurationDataField : AbstractDataField
    {
        /// <summary>
        /// Translated Labels
        /// </summary>
        public TranslatedLabel TranslatedLabel { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ConfigurationDataField()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">XML Element</param>
        public ConfigurationDataField(XElement root) : base(root)
        {
            // The base constructor returns early on a null root, but this line still dereferences
            // root, so a null element is not supported here.
            var labelNode = root.Element("TranslatedLabel");

            if (labelNode != null)
            {
                TranslatedLabel = new TranslatedLabel(labelNode);
            }
        }

        /// <inheritdoc />
        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("ConfigurationDataField");
            // Base attributes must be written before TranslatedLabel, because attributes cannot
            // follow a child element.
            base.AppendToXmlWriter(writer);
            TranslatedLabel?.AppendToXmlWriter(writer);
            writer.WriteEndElement();
        }
    }
}
