using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Settings are read and written as attributes on a single element, not as child elements.
    /// </summary>
    public class LinkParsingConfiguration : ConfigElementRoot
    {
        #region Constructors

        public LinkParsingConfiguration()
        {
        }

        public LinkParsingConfiguration(XElement root)
            : base(root)
        {
            if (root != null)
            {
                // The defaults here must match the property initializers: only parseHyperlinks
                // defaults to true. A missing attribute gives these values.
                ParsePdfGoToLinks = XmlUtils.GetAttributeBoolValue(root, "parsePdfGoToLinks", false);
                ParseHyperlinks = XmlUtils.GetAttributeBoolValue(root, "parseHyperlinks", true);
                ExtractHyperlinksFromText = XmlUtils.GetAttributeBoolValue(root, "extractHyperlinksFromText", false);
            }
        }

        #endregion

        #region License Information

        /// <summary>
        /// Declared as a mutable static field, unlike the const roots of the other types; a changed
        /// value changes the element name that AppendToDocument writes.
        /// </summary>
        public static string XmlRoot = "LinkParsingConfiguration";

        #endregion

        #region Properties

        /// <summary>
        ///     Indicates if this workstep should create workbench links for pdf internal goto links.  If true the pdf rendered
        ///     image will show that pdf pages are linked with each other.
        /// </summary>
        public bool ParsePdfGoToLinks { get; set; }

        /// <summary>
        ///     Indicates if this workstep should create workbench links for pdf external hyperlinks.  If true the pdf rendered
        ///     image will show that pdf pages are linked with external sites.
        /// </summary>
        public bool ParseHyperlinks { get; set; } = true;

        /// <summary>
        ///     Indicates if this workstep should analyze the extracted text of the document for links which
        ///     are formatted as standard text, but not inside the pdf's metadata.
        /// </summary>
        /// <remarks>
        ///     This setting must be enabled for documents containing links written as plain text within the document.
        /// </remarks>
        public bool ExtractHyperlinksFromText { get; set; }

        #endregion

        #region Factory Method

        /// <summary>
        /// A null element yields null, so callers can tell an absent section apart from one with
        /// only default values.
        /// </summary>
        internal static LinkParsingConfiguration FromXElement(XElement element)
        {
            if (element != null)
            {
                return new LinkParsingConfiguration(element);
            }
            return null;
        }

        #endregion

        #region Public Methods

        #region Configuration

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments) writer.WriteComment("Describes the configuration for parsing documents to extract/create links and hotspots");
            writer.WriteStartElement(XmlRoot);
            // All three attributes are always written, so the output states each flag even when it
            // holds its default.
            XmlUtils.WriteAttribute(writer, "parsePdfGoToLinks", ParsePdfGoToLinks);
            XmlUtils.WriteAttribute(writer, "parseHyperlinks", ParseHyperlinks);
            XmlUtils.WriteAttribute(writer, "extractHyperlinksFromText", ExtractHyperlinksFromText);
            writer.WriteEndElement();
        }

        #endregion

        #endregion
    }
}
