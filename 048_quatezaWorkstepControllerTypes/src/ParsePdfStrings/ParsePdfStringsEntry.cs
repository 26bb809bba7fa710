/*
 * Holds one search definition for pulling strings out of a PDF: a start pattern, an end pattern,
 * two flags, and the format the matches should be reported in. The XElement constructor fills
 * every property from the SigStringForParsing.Xml names. AppendToDocument writes the same five
 * values back under SigStringForParsing.Xml.ElementName, so a value read in can be written out
 * again by the same names. The parameterless constructor leaves both patterns null, both flags
 * false and the format at SigString.
 */
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Comment;
namespace quateza.WorkstepController.Types.ParsePdfStrings
{
    public class ParsePdfStringsEntry : ConfigElementRoot
    {
        #region Enums
        /// <summary>
        /// Written out by name through ToString, so SigString or FieldMarkup appears in the XML
        /// rather than 0 or 1. Renaming a member changes both the text written and the text the
        /// constructor must parse.
        /// </summary>
        public enum ParameterFormatEnum
        {
            SigString = 0,
            FieldMarkup = 1
        }
        #endregion

        #region Constants

        public const string XmlRoot = "StringForParsing";

        #endregion

        #region Fields

        private string m_StartPattern;
        private string m_EndPattern;
        private bool m_ClearString;
        private bool m_SearchEntireWord;
        private ParameterFormatEnum m_ParameterFormat;

        #endregion

        #region Constructors

        public ParsePdfStringsEntry()
        {
        }

        public ParsePdfStringsEntry(XElement root) : base(root)
        {
            StartPattern   = XmlUtils.GetValue(root, SigStringForParsing.Xml.StartPattern, string.Empty);
            EndPattern     = XmlUtils.GetValue(root, SigStringForParsing.Xml.EndPattern, string.Empty);
            ClearString    = XmlUtils.GetBoolValue(root, SigStringForParsing.Xml.ClearString);
            SearchEntireWord = XmlUtils.GetBoolValue(root, SigStringForParsing.Xml.SearchEntireWord);
            // The text is read with string.Empty as the default and then handed to
            // XmlUtils.EnumParse, which must turn a name such as FieldMarkup into the matching
            // enum member.
            ParameterFormat = XmlUtils.EnumParse<ParameterFormatEnum>(XmlUtils.GetValue(root, SigStringForParsing.Xml.ParameterFormat, string.Empty), true);
        }

        #endregion

        #region Properties
  
        public string StartPattern
        {
            get { return m_StartPattern; }
            set { m_StartPattern = value; }
        }

        public string EndPattern
        {
            get { return m_EndPattern; }
            set { m_EndPattern = value; }
        }

        public bool ClearString
        {
            get { return m_ClearString; }
            set { m_ClearString = value; }
        }

        public bool SearchEntireWord
        {
            get { return m_SearchEntireWord; }
            set { m_SearchEntireWord = value; }
        }
  
        public ParameterFormatEnum ParameterFormat
        {
            get { return m_ParameterFormat; }
            set { m_ParameterFormat = value; }
        }
        #endregion

        #region Methods
        #endregion

        #region Overrides

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(SigStringForParsing.Xml.ElementName);
            WriteElement(writer, outputDefinition.AddXmlComments, SigStringForParsing.Xml.StartPattern, StartPattern, SigStringForParsing.Comments.StartPattern);
            WriteElement(writer, outputDefinition.AddXmlComments, SigStringForParsing.Xml.EndPattern, EndPattern, SigStringForParsing.Comments.EndPattern);
            WriteElement(writer, outputDefinition.AddXmlComments, SigStringForParsing.Xml.ClearString, ClearString, SigStringForParsing.Comments.ClearString);
            WriteElement(writer, outputDefinition.AddXmlComments, SigStringForParsing.Xml.SearchEntireWord, SearchEntireWord, SigStringForParsing.Comments.SearchEntireWord);
            // ParameterFormat is turned into its member name here, matching the name-based parse
            // in the constructor.
            WriteElement(writer, outputDefinition.AddXmlComments, SigStringForParsing.Xml.ParameterFormat, ParameterFormat.ToString(), SigStringForParsing.Comments.ParameterFormat);
            writer.WriteEndElement();
        }

       
        #endregion

    }
}
