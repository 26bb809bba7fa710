/*
 * Maps language codes to label text and stores them in XML as child elements named by the code.
 * For example, the entries en to Name and de to Vorname are written as a TranslatedLabel element
 * with children en and de holding those texts, and parsing that element rebuilds the same two
 * entries.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;
using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields
{
    public class TranslatedLabel : XmlElement
    {
        public Dictionary<string, string> Labels = new Dictionary<string, string>();

        /// <summary>
        /// Returns null for an unknown code; a null code makes the dictionary throw.
        /// </summary>
        public string GetLabelForLanguage(string languageCode)
        {
            if (!Labels.ContainsKey(languageCode))
            {
                return null;
            }

            return Labels[languageCode];
        }

        public void SetLabelForLanguage(string languageCode, string label)
        {
            // An existing label for the language is replaced.
            Labels[languageCode] = label;
        }

        public TranslatedLabel()
        {
        }

        /// <summary>
        /// Keeps the given dictionary itself, so later changes made through either reference are
        /// seen by both; null keeps the empty default.
        /// </summary>
        public TranslatedLabel(Dictionary<string, string> labels)
        {
            if (labels != null)
            {
                Labels = labels;
            }
        }

        public TranslatedLabel(XElement root)
        {
            if (root == null)
            {
                return;
            }

            foreach (XElement element in root.Elements())
            {
                // Add throws when two children share a name.
                Labels.Add(element.Name.LocalName, element.Value);
            }
        }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            AppendToXmlWriter(writer, "TranslatedLabel");
        }


        public void AppendToXmlWriter(XmlWriter writer, string elementName)
        {
            if (string.IsNullOrEmpty(elementName))
            {
                elementName = "TranslatedLabel";
            }
            writer.WriteStartElement(elementName);
            // Labels is a public field and can be set to null, in which case an empty element is
            // written.
            if (Labels != null)
            {
                foreach (KeyValuePair <string, string> label in Labels)
                {
                    writer.WriteElementString(label.Key, label.Value);
                }
            }

            writer.WriteEndElement();
        }
    }
}
