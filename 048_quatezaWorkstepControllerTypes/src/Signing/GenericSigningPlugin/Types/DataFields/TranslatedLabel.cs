/*
 * Maps language codes to label text. Reading takes one child element per language, using the
 * element's local name as the code and its text as the label. Writing produces the same shape
 * under a wrapper element named Label, unless another name is given. A lookup returns null for an
 * unknown code.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.DataFields
{
    public class TranslatedLabel : quatevio.Plugin.GenericSigning.Types.Common.XmlElement
    {
        public Dictionary<string, string> Labels = new Dictionary<string, string>();

        public TranslatedLabel() { }

        public TranslatedLabel(Dictionary<string, string> labels)
        {
            if (labels != null)
            {
                // The caller's dictionary is kept by reference, so later changes to it show up
                // here. A null argument keeps the empty dictionary.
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
                // Dictionary.Add throws when two children share a local name, for example two en
                // elements.
                Labels.Add(element.Name.LocalName, element.Value);
            }
        }

        public string GetLabelForLanguage(string languageCode)
        {
            // A null languageCode makes ContainsKey throw ArgumentNullException.
            if (!Labels.ContainsKey(languageCode))
            {
                return null;
            }

            return Labels[languageCode];
        }

        /// <summary>
        /// An existing label for the language is replaced.
        /// </summary>
        public void SetLabelForLanguage(string languageCode, string label)
        {
            Labels[languageCode] = label;
        }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            AppendToXmlWriter(writer, "Label");
        }

        public void AppendToXmlWriter(XmlWriter writer, string elementName)
        {
            if (string.IsNullOrEmpty(elementName))
            {
                elementName = "Label";
            }

            writer.WriteStartElement(elementName);

            if (Labels != null)
            {
                foreach (var pair in Labels)
                {
                    // Each key becomes an element name, so {"en": "Name"} writes <en>Name</en>;
                    // keys must therefore be valid XML names.
                    writer.WriteElementString(pair.Key, pair.Value);
                }
            }

            writer.WriteEndElement();
        }
    }
}
