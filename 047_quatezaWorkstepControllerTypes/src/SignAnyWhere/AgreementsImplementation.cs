/*
 * Reads and writes an Agreements XML element that holds agreement texts and headings keyed by
 * language. The XElement constructor fills two language-keyed dictionaries from the "text" and
 * "heading" children. AppendToDocument writes them back out, all texts first and then all
 * headings, and adds XML comments when the output definition asks for them. The parameterless
 * constructor starts with empty dictionaries so the element can be built in code.
 */
using System.Collections.Concurrent;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere
{
    public class AgreementsImplementation : LazyConfigElement
    {
        public const string XmlRoot = "Agreements";
        private const string XmlText = "text";
        private const string XmlHeading = "heading";
        private const string XmlAttrLang = "language";

        /// <summary>
        /// Creates fresh dictionaries and replaces any earlier contents.
        /// </summary>
        private void Init()
        {
            Texts = new ConcurrentDictionary<string, string>();
            Headings = new ConcurrentDictionary<string, string>();
        }

        public AgreementsImplementation()
        {
            Init();
        }

        /// <summary>
        /// Maps a language attribute value to its agreement text, so each language appears at most
        /// once.
        /// </summary>
        public ConcurrentDictionary<string, string> Texts { get; set; }
        public ConcurrentDictionary<string, string> Headings { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Agreement about doing electronic business");
            }

            writer.WriteStartElement(XmlRoot);

            // A ConcurrentDictionary does not guarantee enumeration order, so the written elements
            // may not follow the order they were read in.
            foreach (var pair in Texts)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The agreement text in a given language");
                }

                writer.WriteStartElement(XmlText);
                writer.WriteAttributeString(XmlAttrLang, pair.Key);
                writer.WriteString(pair.Value);
                writer.WriteEndElement();
            }

            foreach (var pair in Headings)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The agreement heading in a given language");
                }

                writer.WriteStartElement(XmlHeading);
                writer.WriteAttributeString(XmlAttrLang, pair.Key);
                writer.WriteString(pair.Value);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Init runs only for a non-null root; with a null root, Texts and Headings stay unset
        /// until a caller assigns them.
        /// </summary>
        public AgreementsImplementation(XElement root) : base(root)
        {
            if (root != null)
            {
                Init();

                foreach (var text in root.Elements(XmlText))
                {
                    var lang = WorkstepConfigurationParser.GetAttributeValue(text, XmlAttrLang);
                    // The update delegate returns the existing value, so the first element wins
                    // for a duplicate language: of two "text" elements with language "en", the
                    // first one's content is kept.
                    Texts.AddOrUpdate(lang, text.Value, (key, existingVal) => { return existingVal; });
                }

                foreach (var text in root.Elements(XmlHeading))
                {
                    var lang = WorkstepConfigurationParser.GetAttributeValue(text, XmlAttrLang);
                    Headings.AddOrUpdate(lang, text.Value, (key, existingVal) => { return existingVal; });
                }
            }
        }
    }
}
