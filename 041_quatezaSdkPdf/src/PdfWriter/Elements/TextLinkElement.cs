/*
 * Draws a text block through the base class and then lays a clickable URI link annotation over the
 * drawn area. Both drawing paths, DrawToPage and WriteCalculatedElements, call the base first and
 * only then add the link. The link rectangle is read from Position and CalculatedSize, so these
 * must hold the final layout when the base call returns.
 */
using pdftron.PDF;
using System;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
    /// <summary>
    /// Defines a text line with a link on it.
    /// </summary>
    public class TextLinkElement : TextBlockElement
    {
        #region Fields (1)

        private Uri uri;

        #endregion Fields

        #region Constructors (1)

        #region li
        /// <summary>
        /// Creates a new instance of <see cref="TextLinkElement"/>.
        /// </summary>
        /// <param name="fontCache">Cache to the dictionary already loaded fonts.</param>
        /// <param name="uri">Uri to link the text.</param>
        public TextLinkElement(FontCache fontCache, string text, Uri uri, double maxLineWidth, double defaultTextHeight, double x, double y)
            : base(fontCache, text, new SizeD(maxLineWidth, defaultTextHeight), new PointD(x, y), 0)
        {
            // The value is not checked here; a null Uri fails only later, when the link is built
            // from Uri.ToString().
            this.Uri = uri;
        }
        #endregion
        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Gets or sets a link to external page.
        /// </summary>
        public Uri Uri { get => uri; set => uri = value; }

        #endregion Properties


        #region Methods (3)

        // Private Methods (1)

        private void GenerateLinkAnnotAndSave(PDFDoc doc, Page page)
        {
            // With Position (50, 700) and size 200x12 the rectangle is (50, 688, 250, 700),
            // reaching down from Position.Y by the text height.
            using (var uriAction = pdftron.PDF.Action.CreateURI(doc.GetSDFDoc(), Uri.ToString()))
            using (var rect = new Rect(Position.X, Position.Y - CalculatedSize.Height, Position.X + CalculatedSize.Width, Position.Y))
            using (var link = pdftron.PDF.Annots.Link.Create(doc.GetSDFDoc(), rect, uriAction))
            {
                // The link is drawn with a 1-point underline border in black instead of a box.
                link.SetBorderStyle(new Annot.BorderStyle(Annot.BorderStyle.Style.e_underline, 1d));
                using (var colorPt = new ColorPt(0d, 0d, 0d))
                {
                    link.SetColor(colorPt);
                }
                page.AnnotPushBack(link);
            }
        }

        // Public Methods (2)

        #region DrawToPage
        public override RectangleD DrawToPage(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            var result = base.DrawToPage(doc, page, elementWriter, elementBuilder);
            // The link is added after the text, and the base bounds are returned unchanged.
            GenerateLinkAnnotAndSave(doc, page);
            return result;
        }

        #endregion
        #region WriteCalculatedElements
        public override void WriteCalculatedElements(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            base.WriteCalculatedElements(doc, page, elementWriter, elementBuilder);
            // Each path adds its own annotation, so calling both DrawToPage and this method on one
            // element yields two links.
            GenerateLinkAnnotAndSave(doc, page);
        }
        #endregion
        #endregion Methods
    }
}
