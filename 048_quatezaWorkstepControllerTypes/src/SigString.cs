/*
 * Describes one sigstring to look for: a start pattern, an end pattern, whether the matched
 * sigstring is cleared, and whether only whole words are matched. Each one is written as its own
 * element named by XmlRoot, with all four values as child elements and an optional XML comment
 * before each. FromXElement reads that shape back. It is internal, and
 * SigStringParsingConfiguration calls it for each entry it finds. Whole-word search is on by
 * default, both in the constructor and when the element is missing while reading.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class SigString : ConfigElement
    {
        /// <summary>
        /// Used as the element name for each single entry and as the name
        /// SigStringParsingConfiguration looks for among its children.
        /// </summary>
        public const string XmlRoot = "SigStringsForParsing";

        public SigString()
        {
            // On by default; FromXElement passes the same default for a missing
            // SearchEntireWordOnly element.
            SearchEntireWordOnly = true;
        }

        public string StartPattern { get; set; }

        public string EndPattern { get; set; }

        public bool ClearSigString { get; set; }

        public bool SearchEntireWordOnly { get; set; }

        /// <summary>
        /// Returns null only for a null element; otherwise it builds an instance from the child
        /// elements, with the default for whole-word search passed explicitly.
        /// </summary>
        internal static SigString FromXElement(XElement root)
        {
            if (root != null)
            {
                return new SigString()
                {
                    StartPattern = XmlUtils.GetValue(root, nameof(StartPattern), false),
                    EndPattern = XmlUtils.GetValue(root, nameof(EndPattern), false),
                    ClearSigString = XmlUtils.GetBoolValue(root, nameof(ClearSigString)),
                    SearchEntireWordOnly = XmlUtils.GetBoolValue(root.Element(nameof(SearchEntireWordOnly)), true)
                };
            }

            return null;
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                // According to this XML comment, whole-word search only matters when the start and
                // end patterns differ.
                writer.WriteComment("searchEntireWordOnly is optional and set to true by default (only applicable if the start and end pattern are not equal)");
            }

            writer.WriteStartElement(XmlRoot);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Start pattern of the sigstring");
            }

            XmlUtils.WriteElement(writer, nameof(StartPattern), StartPattern);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("End pattern of the sigstring");
            }

            XmlUtils.WriteElement(writer, nameof(EndPattern), EndPattern);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Definitely clear sigstrings after successful parsing");
            }

            XmlUtils.WriteElement(writer, nameof(ClearSigString), ClearSigString);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Enable search for separate words only");
            }

            XmlUtils.WriteElement(writer, nameof(SearchEntireWordOnly), SearchEntireWordOnly);

            writer.WriteEndElement();
        }
    }
}
