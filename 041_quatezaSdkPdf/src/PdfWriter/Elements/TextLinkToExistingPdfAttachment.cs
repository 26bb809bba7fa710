using pdftron.PDF;
using System;
using quateza.Sdk.Utilities.Types;

using nl = quateza.Sdk.Pdf.PdfAttachment.AttachmentWriter;

namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
    /// <summary>
    /// Define a text with a link to an pdf attachment on it.
    /// </summary>
    public class TextLinkToExistingPdfAttachment : TextBlockElement
    {
        #region Fields (1)

        /// <summary>
        /// Names an attachment already present in the document. This element only links to it and
        /// embeds no data.
        /// </summary>
        private readonly string attachmentReference;

        #endregion Fields

        #region Constructors (1)

        #region li
        /// <summary>
        /// Creates a new instance of <see cref="TextLinkToExistingPdfAttachment"/>.
        /// </summary>
        /// <param name="fontCache">Cache to the dictionary already loaded fonts.</param>
        /// <param name="attachmentAttachmentReference">Pdf file annotation name.</param>
        public TextLinkToExistingPdfAttachment(FontCache fontCache, string text, string attachmentAttachmentReference, double maxLineWidth, double x, double y, int leading = 0)
            : base(fontCache, text, new SizeD(maxLineWidth, 0), new PointD(x, y), leading)
        {
            this.attachmentReference = attachmentAttachmentReference;
            // Reserves one FontSize of width at the line end for the paperclip icon. For example,
            // 300 becomes 290 when FontSize is 10.
            this.MaxLineWidth -= FontSize;
        }
        #endregion
        #endregion Constructors

        #region Methods (4)

        // Public Methods (4)

        #region DrawToPage
        public override RectangleD DrawToPage(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            var txtBounds = base.DrawToPage(doc, page, elementWriter, elementBuilder);
            // The icon is a FontSize square, vertically centred in the text bounds and
            // right-aligned inside them. For example, Y = 100, Height = 30 and FontSize = 10 give
            // an icon from Y 110 to 120.
            var midPointY = txtBounds.Y + (txtBounds.Height - FontSize) / 2;
            var imgLeftTop = new PointD(txtBounds.X + txtBounds.Width - FontSize, midPointY);
            var imgRightBottom = new PointD(imgLeftTop.X + FontSize, midPointY + FontSize);

            //Add a paperclip image inside the pdf
            PaperclipImageElement paperClipIcon = new PaperclipImageElement(width: FontSize, height: FontSize, x: imgLeftTop.X, y: imgRightBottom.Y);
            // The icon is drawn first, and then a link covering exactly the same square is added.
            // Both use imgLeftTop and imgRightBottom, so changing one placement without the other
            // moves the clickable area away from the icon.
            paperClipIcon.DrawToPage(doc, page, elementWriter, elementBuilder);

            //add a link from the image to the linked pdf attachment
            nl.AddLinkToAttachment(doc, page.GetIndex(), imgLeftTop, imgRightBottom, attachmentReference);


            return txtBounds;
        }
        #endregion

        #region CalculateElementSize
        /// <summary>
        /// Calculate the needed size to draw this element and returns the calculated <see cref="RectangleD"/>.
        /// </summary>
        /// <param name="doc">Instance of <see cref="PDFDoc"/> pdf document.</param>
        /// <param name="page">Instance of <see cref="Page"/> pdf page.</param>
        /// <param name="elementWriter">Instance of <see cref="ElementWriter"/> pdf element writer.</param>
        /// <param name="elementBuilder">Instance of <see cref="ElementBuilder"/> pdf element builder.</param>
        /// <returns>Returns the calculated <see cref="RectangleD"/>. <see cref="CalculatedSize"/> is set as well.</returns>
        public override RectangleD CalculateElementSize(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            var txtBounds = base.CalculateElementSize(doc, page, elementWriter, elementBuilder);
            // Widens the bounds by the icon width and keeps the height at least FontSize. For
            // example, 120 x 8 with FontSize 10 becomes 130 x 10.
            return new RectangleD(txtBounds.X, txtBounds.Y, txtBounds.Width + FontSize,
               Math.Max(txtBounds.Height, FontSize));
        }
        #endregion
        #region WriteCalculatedElements
        /// <summary>
        /// Writes pdf elements to pdf page of already calculated parameters from <see cref="CalculateElementSize"/>.
        /// </summary>
        /// <param name="doc">Instance of <see cref="PDFDoc"/> pdf document.</param>
        /// <param name="page">Instance of <see cref="Page"/> pdf page.</param>
        /// <param name="elementWriter">Instance of <see cref="ElementWriter"/> pdf element writer.</param>
        /// <param name="elementBuilder">Instance of <see cref="ElementBuilder"/> pdf element builder.</param>
        public override void WriteCalculatedElements(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            // Goes through DrawToPage so the paperclip and the link are written too, then stores
            // the drawn bounds as CalculatedSize.
            var txtBounds = DrawToPage(doc, page, elementWriter, elementBuilder);
            CalculatedSize = new SizeD(txtBounds.Width, txtBounds.Height);
        }
        #endregion
        #endregion Methods
    }
}
