/*
 * Base for a parsed string hit that records where it was found: an id, a page number, the matched
 * pattern and a rectangle given by X, Y, Width and Height. Derived types call the XElement
 * constructor to read these values. When writing, they call WriteRootNodeAttributes right after
 * opening their own element, then WriteCommonElements, before adding their own content.
 */
using System.Xml;
using System.Xml.Linq;
using FieldMarkupParseResultStrings = quateza.WorkstepController.Types.ParsePdfStrings.FieldMarkupParsingResult.Xml;

namespace quateza.WorkstepController.Types.ParsePdfStrings
{
    public abstract class ParsedString : ConfigElementRoot
    {

        #region Constructors

        protected ParsedString()
        {
        }

        /// <summary>
        /// Each value is read by name through the FieldMarkupParsingResult.Xml strings, aliased
        /// here. Null is passed as the default for the page number and the four coordinates, and
        /// string.Empty for the pattern.
        /// </summary>
        protected ParsedString(XElement root) : base(root)
		{
            Id =		 root.GetAttributeValue(Generic.XmlAttributeId);
            PageNumber = root.GetIntValue(FieldMarkupParseResultStrings.PageNumber, null);
            Pattern   =  root.GetValue(FieldMarkupParseResultStrings.Pattern, string.Empty);
            X =          root.GetDoubleValue(FieldMarkupParseResultStrings.X, null);
            Y =          root.GetDoubleValue(FieldMarkupParseResultStrings.Y, null);
            Width =      root.GetDoubleValue(FieldMarkupParseResultStrings.Width, null);
            Height =     root.GetDoubleValue(FieldMarkupParseResultStrings.Height, null);
		}

        #endregion

        #region Fields

        private string m_Id;

        private int m_PageNumber;
        private string m_Pattern;
        private double m_X;
        private double m_Y;
        private double m_Width;
        private double m_Height;
        #endregion

        #region Properties

        public string Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        public int PageNumber
		{
			get { return m_PageNumber; }
			set { m_PageNumber = value; }
		}

		#region Parsed string position on the page
		public string Pattern
		{
			get { return m_Pattern; }
			set { m_Pattern = value; }
		}

		public double X
		{
			get { return m_X; }
			set { m_X = value; }
		}

		public double Y
		{
			get { return m_Y; }
			set { m_Y = value; }
		}

		public double Width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}

		public double Height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}

		#endregion

        #endregion

        #region Methods

        /// <summary>
        /// An XmlWriter accepts attributes only before any child content of the current element, so
        /// this must be called directly after WriteStartElement. If it is called later, the writer
        /// throws an InvalidOperationException.
        /// </summary>
        protected void WriteRootNodeAttributes(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteAttributeString(Generic.XmlAttributeId, Id);
        }

        /// <summary>
        /// Writes the pattern, the page number and the four coordinates in that order; the
        /// constructor looks them up by name rather than by position.
        /// </summary>
        protected void WriteCommonElements(XmlWriter writer, OutputDefinition outputDefinition)
        {
            WriteElement(writer, outputDefinition.AddXmlComments, FieldMarkupParseResultStrings.Pattern, Pattern, FieldMarkupParsingResult.Comments.Pattern);
            WriteElement(writer, outputDefinition.AddXmlComments, FieldMarkupParseResultStrings.PageNumber, PageNumber, FieldMarkupParsingResult.Comments.PageNumber);
            WriteElement(writer, outputDefinition.AddXmlComments, FieldMarkupParseResultStrings.X, X, FieldMarkupParsingResult.Comments.X);
            WriteElement(writer, outputDefinition.AddXmlComments, FieldMarkupParseResultStrings.Y, Y, FieldMarkupParsingResult.Comments.Y);
            WriteElement(writer, outputDefinition.AddXmlComments, FieldMarkupParseResultStrings.Width, Width, FieldMarkupParsingResult.Comments.Width);
            WriteElement(writer, outputDefinition.AddXmlComments, FieldMarkupParseResultStrings.Height, Height, FieldMarkupParsingResult.Comments.Height);
        }

        #endregion

    }
}
