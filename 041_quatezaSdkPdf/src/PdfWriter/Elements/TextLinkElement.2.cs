using System;
using pdftron.Common;
using pdftron.PDF;
using pdftron.PDF.Annots;
using quateza.Sdk.Utilities.Types;
using Action = pdftron.PDF.Action;

namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
    /// <summary>
    /// A text block with a URI link annotation over its calculated area.
    /// </summary>
    public class TextLinkElement : TextBlockElement
    {
        #region Properties
        /// <summary>
        /// URI of target
        /// </summary>
        public Uri Uri { get; set; }
        #endregion

        #region CTOR
        /// <summary>
        /// Create Textlink element
        /// </summary>
        /// <param name="fontCache"></param>
        /// <param name="text">link representation</param>
        /// <param name="uri">Link target</param>
        /// <param name="maxLineWidth">max lenght of text</param>
        /// <param name="defaultTextHeight">text height</param>
        /// <param name="x">x position</param>
        /// <param name="y">y position</param>
        public TextLinkElement(FontCache fontCache,
            string text, Uri uri, double maxLineWidth, double defaultTextHeight, double x, double y)
            : base(fontCache, text, new SizeD(maxLineWidth, defaultTextHeight), new PointD(x, y), 0)
        {
            // Uri must be set before drawing, since AddLinkAction calls ToString on it.
            Uri = uri;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The link rectangle extends from Position down by the calculated height and right by the
        /// calculated width. It therefore needs CalculatedSize from an earlier size calculation.
        /// </summary>
        private void AddLinkAction(PDFDoc doc, Page page)
        {
            var sdfDoc = doc.GetSDFDoc();
            using (var url = Action.CreateURI(sdfDoc, Uri.ToString()))
            {
                PointD point = Position;
                using (var dr = new Rect(point.X, point.Y - CalculatedSize.Height, point.X + CalculatedSize.Width, point.Y))
                using (Link link = Link.Create(sdfDoc, dr, url))
                {
                    // The link has a black underline border of width 1.
                    link.SetBorderStyle(new Annot.BorderStyle(Annot.BorderStyle.Style.e_underline, 1.0));

                    using (var col = new ColorPt(0, 0, 0))
                    {
                        link.SetColor(col);
                        // A new annotation is appended on every call, so each draw call adds
                        // another link.
                        page.AnnotPushBack(link);
                    }
                }
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Add this element to a page.
        /// This function creates <see cref="Element"/>s, sets <see cref="AbstractBaseElement.CalculatedSize"/> and calls <see cref="AbstractBaseElement.WriteCalculatedElements"/>.
        /// </summary>
        /// <param name="doc">The <see cref="PDFDoc"/>containg the <paramref name="page"/></param>
        /// <param name="page">The <see cref="Page"/> the elements should be drawn to</param>
        /// <param name="elementWriter"><see cref="ElementWriter"/> to be used to write the elements to the <paramref name="page"/></param>
        /// <param name="elementBuilder"><see cref="ElementBuilder"/> to be used to create the elements</param>
        /// <returns>The size of the element</returns>
        public override RectangleD DrawToPage(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            var rect = base.DrawToPage(doc, page, elementWriter, elementBuilder);

            // The link is added after drawing, once CalculatedSize reflects the laid-out text.
            AddLinkAction(doc, page);

            return rect;
        }

        /// <summary>
        /// Draws the previously calculated <see cref="Element"/>s to the page.
        /// </summary>
        /// <param name="doc">The <see cref="PDFDoc"/>containg the <paramref name="page"/></param>
        /// <param name="page">The <see cref="Page"/> the elements should be drawn to</param>
        /// <param name="elementWriter"><see cref="ElementWriter"/> to be used to write the elements to the <paramref name="page"/></param>
        /// <param name="elementBuilder"><see cref="ElementBuilder"/> to be used to create the elements</param>
        public override void WriteCalculatedElements(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            base.WriteCalculatedElements(doc, page, elementWriter, elementBuilder);

            AddLinkAction(doc, page);
        }
        #endregion
    }
}
