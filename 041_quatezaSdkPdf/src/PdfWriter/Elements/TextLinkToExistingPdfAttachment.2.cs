using System;
using pdftron.PDF;
using quateza.Sdk.Pdf.PdfAttachment;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
	/// <summary>
	/// This <see cref="TextLinkToExistingPdfAttachment"/> represents a text both linked to an existing attachment in the PDF with an additional paperclip to be clicked on
	/// </summary>
	public class TextLinkToExistingPdfAttachment : TextBlockElement
	{
		/// <summary>
		/// Eg: 0000000070e387ac_EvfPackage2_EvfTimestamp
		/// </summary>
		private readonly string _attachmentReference;

		/// <summary>
		/// Creates a new <see cref="TextLinkToExistingPdfAttachment"/>
		/// </summary>
		/// <param name="fontCache">The chache of a <see cref="PdfWriter"/> the font has to be fetchable from</param>
		/// <param name="text">The text of the elements to be displayed</param>
		/// <param name="attachmentAttachmentReference">The reference of the attachment in the pdfdoc as it is listed in
		/// <see cref="AttachmentWriter.GetFileAttachmentReferences"/>.</param>
		/// <param name="maxLineWidth">The maximum width for a text line</param>
		/// <param name="x">The x coordinate of the upper left corner of this element</param>
		/// <param name="y">The y coordinate of the upper left corner of this element</param>
		/// <param name="leading">The distance between lines</param>
		public TextLinkToExistingPdfAttachment(FontCache fontCache, string text, string attachmentAttachmentReference, double maxLineWidth, double x, double y, int leading = 0) :
			base(fontCache, text, new SizeD(maxLineWidth, 0), new PointD(x, y), leading)
		{
			_attachmentReference = attachmentAttachmentReference;
			// Reserves a square of side FontSize at the end of each line for the paperclip. For
			// example, maxLineWidth 200 with FontSize 10 leaves 190 for text.
			MaxLineWidth -= FontSize;
		}

		/// <inheritdoc cref="BaseElement.DrawToPage"/>
		public override RectangleD DrawToPage(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
		{
			RectangleD r = base.DrawToPage(doc, page, elementWriter, elementBuilder);

			// Centres the square vertically on the drawn text block. A block at Y 100 with height
			// 30 and FontSize 10 puts the square's top at 110.
			double tmpMidpointAlignmentFixY = r.Y + (r.Height - FontSize) / 2;

			var topLeft = new PointD(r.X + r.Width - FontSize, tmpMidpointAlignmentFixY);
			var bottomRight = new PointD(topLeft.X + FontSize, tmpMidpointAlignmentFixY + FontSize);

			// The paperclip is sized FontSize by FontSize and placed at the square's left x and
			// its bottom y (topLeft.Y + FontSize).
			new PaperclipImageElement(FontSize, FontSize, topLeft.X, bottomRight.Y).DrawToPage(doc, page, elementWriter, elementBuilder);
			// No data is embedded here. The link points at an attachment already in the document,
			// so the reference is expected to match one listed by
			// AttachmentWriter.GetFileAttachmentReferences.
			AttachmentWriter.AddLinkToAttachment(doc, page.GetIndex(), topLeft, bottomRight, _attachmentReference);
			return r;
		}

		/// <inheritdoc cref="BaseElement.CalculateElementSize"/>
		public override RectangleD CalculateElementSize(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
		{
			RectangleD rect = base.CalculateElementSize(doc, page, elementWriter, elementBuilder);
			// Width grows by FontSize for the square, and height is at least FontSize so the
			// square fits beside a shorter text block.
			return new RectangleD(rect.X, rect.Y, rect.Width + FontSize, Math.Max(rect.Height, FontSize));
		}

		/// <inheritdoc cref="BaseElement.WriteCalculatedElements"/>
		public override void WriteCalculatedElements(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
		{
			var rect = DrawToPage(doc, page, elementWriter, elementBuilder);
			// The size is taken from the actual draw and replaces any earlier calculated size.
			CalculatedSize = new SizeD(rect.Width, rect.Height);
		}
	}
}
