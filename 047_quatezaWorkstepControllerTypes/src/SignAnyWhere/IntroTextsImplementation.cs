/*
 * Reads and writes an IntroTexts XML element that holds one intro text per language. The XElement
 * constructor loads the "text" children into a language-keyed dictionary, and AppendToDocument
 * writes each entry back inside the root as a "text" element with a language attribute.
 */
using System.Collections.Concurrent;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere
{
    public class IntroTextsImplementation : LazyConfigElement
    {
        public const string XmlRoot = "IntroTexts";
        private const string XmlText = "text";
        private const string XmlAttrLang = "language";

        private void Init()
        {
            Texts = new ConcurrentDictionary<string, string>();
        }

        public IntroTextsImplementation()
        {
            Init();
        }

        public ConcurrentDictionary<string, string> Texts { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                // The comment written is only the element name.
                writer.WriteComment(XmlRoot);
            }

            writer.WriteStartElement(XmlRoot);

            foreach (var pair in Texts)
            {
                writer.WriteStartElement(XmlText);
                writer.WriteAttributeString(XmlAttrLang, pair.Key);
                writer.WriteString(pair.Value);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// With a null root, Init is skipped, so Texts stays unset until a caller assigns it.
        /// </summary>
        public IntroTextsImplementation(XElement root) : base(root)
        {
            if (root != null)
            {
                Init();

                foreach (var text in root.Elements(XmlText))
                {
                    // The delegate's second argument is the existing value, so a repeated language
                    // keeps its first text and later duplicates are dropped.
                    Texts.AddOrUpdate(WorkstepConfigurationParser.GetAttributeValue(text, XmlAttrLang), text.Value, (s, s1) => { return s1; });
                }
            }
        }
    }
}
