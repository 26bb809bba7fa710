/*
 * Represents a signature string found in a PDF: the shared id and position data from ParsedString
 * plus an ordered list of name/value parameters. Reading turns each element selected by the
 * FieldMarkupParsingResult.Xml.Parameter path into a pair of its name attribute and its text.
 * Writing emits the id attribute, the shared elements and then one parameter element per pair, all
 * inside a sig-string element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace quateza.WorkstepController.Types.ParsePdfStrings
{
    public class ParsedSigString : ParsedString
    {
        #region Constants

        public const string XmlRoot = "sigString";

        #endregion

        #region Fields

        /// <summary>
        /// Pairs in a list keep input order and allow repeated names, which a dictionary would not.
        /// </summary>
        private List<KeyValuePair<string, string>> m_Parameters;

        #endregion

        #region Constructors

        public ParsedSigString()
        {
            Parameters = new List<KeyValuePair<string, string>>();
        }

        public ParsedSigString(XElement root) : base(root)
        {
            Parameters = root.XPathSelectElements(FieldMarkupParsingResult.Xml.Parameter)
                .Select(
                    r =>
                        new
                            KeyValuePair<string, string>(r.GetAttributeValue(FieldMarkupParsingResult.Xml.Name),
                                r.Value)).ToList();
        }

        #endregion

        #region Properties

        public List<KeyValuePair<string, string>> Parameters
        {
            get { return m_Parameters; }
            set { m_Parameters = value; }
        }

        #endregion

        #region Overrides

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(SigStringParsingResult.Xml.SigStringElementName);
            WriteRootNodeAttributes(writer, outputDefinition);
            WriteCommonElements(writer, outputDefinition);
            // With a null list, the element holds only the id and position data.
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
