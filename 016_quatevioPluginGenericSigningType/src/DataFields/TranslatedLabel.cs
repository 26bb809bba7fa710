namespace quatevio.Plugin.GenericSigning.Types.v1.Types.DataFields
{
    using quatevio.Plugin.GenericSigning.Types.Common;
    using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Labels of Data Fields in multiple languages
    /// </summary>
    public class TranslatedLabel : XmlElement
    {
        /// <summary>
        /// Labels with as key the languageCode and as value the translated label:
        /// e.g.: key: de-at, value: Benutzername und key: en-us, value: Username
        /// </summary>
        public Dictionary<string, string> Labels = new();

        /// <summary>
        /// Constructor
        /// </summary>
        public TranslatedLabel()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="labels">labels</param>
        public TranslatedLabel(Dictionary<string, string> labels)
        {
            // A null dictionary keeps the empty default. Any other dictionary is taken by
            // reference, not copied, so later changes to it show up here.
            if (labels != null)
            {
                Labels = labels;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">XML Element</param>
        public TranslatedLabel(XElement root)
        {
            if (root == null)
            {
                return;
            }

            // Each child's element name is taken as the language code and its text as the label.
            // For example, an en-us element with text Username gives the entry en-us → Username.
            foreach (var field in root.Elements())
            {
                // A repeated language element makes Add throw, so that document cannot be read.
                Labels.Add(field.Name.LocalName, field.Value);
            }
        }

        /// <summary>
        /// Get Label for specified language
        /// </summary>
        /// <param name="languageCode">languageCode</param>
        /// <returns>label as string, null if language does not exist</returns>
        public string GetLabelForLanguage(string languageCode)
        {
            // A null languageCode makes ContainsKey throw instead of returning null.
            if (!Labels.ContainsKey(languageCode))
            {
                return null;
            }

            return Labels[languageCode];
        }

        /// <summary>
        /// Set Label for specified language
        /// </summary>
        /// <param name="languageCode">e.g. en-us, de-de, ...</param>
        /// <param name="label">label</param>
        public void SetLabelForLanguage(string languageCode, string label)
        {
            // An existing label for the language is replaced.
            Labels[languageCode] = label;
        }

        /// <inheritdoc />
        public override void AppendToXmlWriter(XmlWriter writer)
        {
            AppendToXmlWriter(writer, "TranslatedLabel");
        }

        /// <summary>
        /// Append to XML Writer. Allows to create custom element names e.g.: Subtitle in Sign Request
        /// </summary>
        /// <param name="writer">writer</param>
        /// <param name="elementName">elementName</param>
        public void AppendToXmlWriter(XmlWriter writer, string elementName)
        {
            // A null or empty name falls back to the default element name used by the
            // parameterless overload.
            if (string.IsNullOrEmpty(elementName))
            {
                elementName = "TranslatedLabel";
            }

            writer.WriteStartElement(elementName);

            // Labels is a public field and can be set to null, so an empty element is written in
            // that case.
            if (Labels != null)
            {
                foreach (KeyValuePair<string, string> label in Labels)
                {
                    // Each language code becomes an element name, so it must be a valid XML name
                    // or the writer throws.
                    writer.WriteElementString(label.Key, label.Value);
                }
            }

            writer.WriteEndElement();
        }
    }
}
