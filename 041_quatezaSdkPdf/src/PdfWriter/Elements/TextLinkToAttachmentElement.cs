using pdftron.PDF;
using System;
using quateza.Sdk.Pdf.PdfAttachment;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
    /// <summary>
    /// Defines a text line with a link to an attachment on it.<br />
    /// The txt will have an attached attachment image at the end of the text.
    /// </summary>
    public class TextLinkToAttachmentElement : TextBlockElement
    {
        #region Fields (3)

        /// <summary>
        /// May be null, because the reference parameter is optional.
        /// </summary>
        private readonly string attachmentReference;

        private readonly string description;

        private readonly byte[] data;

        #endregion Fields

        #region Constructors (1)

        #region li
        /// <summary>
        /// Creates a new instance of <see cref="TextLinkToAttachmentElement"/>.
        /// </summary>
        /// <param name="fontCache">Cache to the dictionary already loaded fonts.</param>
        /// <param name="description">File's description.</param>
        /// <param name="data">Embedded file stream.</param>
        /// <param name="reference">Parameter is optional. Sets the reference on end-point of an internal 
        ///  named destination link embedded in pdf annotation, that references the object inside acroform''s to Additional Actions dictionary 
        ///  as described in Adobe documentation.</param>
        public TextLinkToAttachmentElement(FontCache fontCache, string text, string description, string reference, byte[] data, double maxLineWidth, double x, double y, int leading = 0)
            : base(fontCache, text, new SizeD(maxLineWidth, 0), new PointD(x, y), leading)
        {
            this.attachmentReference = reference;
            this.description = description;
            this.data = data;
            // Reserves one FontSize of width at the end of the line for the attachment icon. For
            // example, a maxLineWidth of 300 with a FontSize of 10 leaves 290 for the text.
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
            // Centres a FontSize square vertically within the text bounds. For example, Y = 100,
            // Height = 30 and FontSize = 10 give midPointY = 110, so the icon spans 110 to 120.
            var midPointY = txtBounds.Y + (txtBounds.Height - FontSize) / 2;
            // The icon sits in the last FontSize of the returned width, right-aligned inside the
            // text bounds.
            var imgLeftTop = new PointD(txtBounds.X + txtBounds.Width - FontSize, midPointY);
            var imgRightBottom = new PointD(imgLeftTop.X + FontSize, midPointY + FontSize);

            // Each call embeds the data again, encrypted, and stamps it with the current UTC time.
            // Drawing twice therefore adds two attachments.
            AttachmentWriter.AddAttachmentWithVisualElement(doc, page.GetIndex(), null,
                global::StringResolver.GetString(97599708)/*"---"*/, imgLeftTop, imgRightBottom, attachmentReference,
                description, data, true, DateTime.UtcNow);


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
            // Adds the icon width and makes the height at least FontSize so the icon fits beside a
            // single short line. For example, text of 120 x 8 with FontSize 10 becomes 130 x 10.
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
            // Calls this class's own DrawToPage instead of base.WriteCalculatedElements, so the
            // icon and the attachment are written as well. CalculatedSize is then replaced with
            // the drawn bounds.
            var txtBounds = DrawToPage(doc, page, elementWriter, elementBuilder);
            CalculatedSize = new SizeD(txtBounds.Width, txtBounds.Height);
        }
        #endregion
        #endregion Methods
    }
}
