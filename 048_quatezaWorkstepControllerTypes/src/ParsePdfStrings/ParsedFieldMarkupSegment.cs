/*
 * Represents one named segment of a parsed field markup, with an ordered list of name/value
 * parameters. It reads and writes the same shape: a segment element carrying a name attribute, and
 * one parameter child per pair whose name attribute is the key and whose text is the value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace quateza.WorkstepController.Types.ParsePdfStrings
{
    public class ParsedFieldMarkupSegment : ConfigElementRoot
    {
        public const string XmlRoot = "segment";
        #region Fields

        private string m_Name;
        /// <summary>
        /// A list of pairs rather than a dictionary, so parameter order is kept and two parameters
        /// with the same name can both survive a round trip.
        /// </summary>
        private List<KeyValuePair<string, string>> m_Parameters;

        #endregion

        #region Constructors

        public ParsedFieldMarkupSegment()
        {
            Parameters = new List<KeyValuePair<string, string>>();
        }

        public ParsedFieldMarkupSegment(XElement root) : base(root)
        {
            Name = root.GetAttributeValue(FieldMarkupParsingResult.Xml.Name, string.Empty); 
            // Each matched element becomes one pair. XElement.Value joins all text inside the
            // element, so a parameter with nested children yields their concatenated text.
            Parameters = root.XPathSelectElements(FieldMarkupParsingResult.Xml.Parameter)
                .Select(
                    r =>
                        new
                            KeyValuePair<string, string>(r.GetAttributeValue(FieldMarkupParsingResult.Xml.Name),
                                r.Value)).ToList();
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public List<KeyValuePair<string, string>> Parameters
        {
            get { return m_Parameters; }
            set { m_Parameters = value; }
        }

        #endregion

        #region Methods

        #endregion

        #region Overrides

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(FieldMarkupParsingResult.Xml.Segment);
            writer.WriteAttributeString(FieldMarkupParsingResult.Xml.Name, Name);
            // A null Parameters list writes the segment with only its name attribute.
            if (Parameters != null)
            {
                foreach (var p in Parameters)
                {
                    writer.WriteStartElement(FieldMarkupParsingResult.Xml.Parameter);

                    writer.WriteAttributeString(FieldMarkupParsingResult.Xml.Name, p.Key);
                    writer.WriteString(p.Value);

                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        #endregion
    }
}
