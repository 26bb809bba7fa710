/*
 * Extends the shared position data of a parsed string with Required and ReadOnly flags and the
 * list of segments the markup was split into. Reading maps each element selected by the Segments
 * path to a ParsedFieldMarkupSegment. Writing puts the id attribute, the shared position elements,
 * the two flags and then each segment's own element inside one field-markup element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace quateza.WorkstepController.Types.ParsePdfStrings
{
    public class ParsedFieldMarkupString : ParsedString
    {
        #region Constants

        public const string XmlRoot = "fieldMarkup";
        /// <summary>
        /// Kept here instead of in FieldMarkupParsingResult.Xml. Both the constructor and
        /// AppendToDocument use it, so changing it changes reading and writing together.
        /// </summary>
        public const string XmlReadOnly = "readOnly";

        #endregion

        #region Fields

        public bool Required;
        public bool ReadOnly;

        private List<ParsedFieldMarkupSegment> m_Segments;

        #endregion

        #region Constructors

        public ParsedFieldMarkupString()
        {
            Segments = new List<ParsedFieldMarkupSegment>();
        }

        public ParsedFieldMarkupString(XElement root) : base(root)
        {
            Required = XmlUtils.GetBoolValue(root, FieldMarkupParsingResult.Xml.Required);
            ReadOnly = XmlUtils.GetBoolValue(root, XmlReadOnly);
            Segments = root.XPathSelectElements(FieldMarkupParsingResult.Xml.Segments)
                .Select(r => new ParsedFieldMarkupSegment(r)).ToList();
        }

        #endregion

        #region Properties

        public List<ParsedFieldMarkupSegment> Segments
        {
            get { return m_Segments; }
            set { m_Segments = value; }
        }

        #endregion

        #region Overrides

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(SigStringParsingResult.Xml.FieldMarkupElementName);
            // Must stay directly after WriteStartElement and before WriteCommonElements, because
            // the id is an attribute of this element.
            WriteRootNodeAttributes(writer, outputDefinition);
            WriteCommonElements(writer, outputDefinition);
            WriteElement(writer, outputDefinition.AddXmlComments, FieldMarkupParsingResult.Xml.Required, Required, FieldMarkupParsingResult.Xml.Required);
            WriteElement(writer, outputDefinition.AddXmlComments, XmlReadOnly, ReadOnly, FieldMarkupParsingResult.Comments.ReadOnly);

            if (Segments != null)
            {
                foreach (var segment in Segments)
                {
                    segment.AppendToDocument(writer, outputDefinition);
                }
            }
            writer.WriteEndElement();
        }

        #endregion
    }
}
