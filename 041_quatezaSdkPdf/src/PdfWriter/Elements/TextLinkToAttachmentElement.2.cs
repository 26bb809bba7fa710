using System;
using pdftron.PDF;
using quateza.Sdk.Pdf.PdfAttachment;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
	/// <summary>
	/// This <see cref="TextLinkToAttachmentElement"/> represents a text both linked to an attachment in the PDF with an additional paperclip to be clicked on
	/// </summary>
	public class TextLinkToAttachmentElement : TextBlockElement
	{
		private readonly string _attachmentReference;
		private readonly string _attachmentDescription;
		private readonly byte[] _attachmentData;

		/// <summary>
		/// Creates a new <see cref="TextLinkToAttachmentElement"/>
		/// </summary>
		/// <param name="fontCache">The chache of a <see cref="PdfWriter"/> the font has to be fetchable from</param>
		/// <param name="text">The text of the elements to be displayed</param>
		/// <param name="description">The description of the attachment</param>
		/// <param name="reference">The name of the attachment</param>
		/// <param name="data">The data to be embedded in the attachment</param>
		/// <param name="maxLineWidth">The maximum width for a text line</param>
		/// <param name="x">The x coordinate of the upper left corner of this element</param>
		/// <param name="y">The y coordinate of the upper left corner of this element</param>
		/// <param name="leading">The distance between lines</param>
		public TextLinkToAttachmentElement(FontCache fontCache, string text, string description, string reference, byte[] data, double maxLineWidth, double x, double y, int leading = 0) :
			base(fontCache, text, new SizeD(maxLineWidth, 0), new PointD(x, y), leading)
		{
			_attachmentReference = reference;
			_attachmentDescription = description;
			_attachmentData = data;
			// Reserves a square of side FontSize at the end of each line for the attachment's
			// visual element. For example, maxLineWidth 200 with FontSize 10 leaves 190 for text.
			MaxLineWidth -= FontSize;
		}

		/// <inheritdoc cref="BaseElement.DrawToPage"/>
		public override RectangleD DrawToPage(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
		{
			var r = base.DrawToPage(doc, page, elementWriter, elementBuilder);

			// Centres the square vertically on the drawn text block. A block at Y 100 with height
			// 30 and FontSize 10 puts the square's top at 110.
			double tmpMidpointAlignmentFixY = r.Y + (r.Height - FontSize) / 2;

			// The square takes the rightmost FontSize units of the rectangle returned by the base
			// drawing.
			var topLeft = new PointD(r.X + r.Width - FontSize, tmpMidpointAlignmentFixY);
			var bottomRight = new PointD(topLeft.X + FontSize, tmpMidpointAlignmentFixY + FontSize);

			// Embeds the data and places its visual element over that square, stamped with the UTC
			// time of drawing.
			AttachmentWriter.AddAttachmentWithVisualElement(doc, page.GetIndex(), null, ResourceStrings.GetString(-469346524), topLeft, bottomRight, _attachmentReference, _attachmentDescription, _attachmentData, true, DateTime.UtcNow);

			return r;
		}

		/// <inheritdoc cref="BaseElement.CalculateElementSize"/>
		public override RectangleD CalculateElementSize(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
		{
			var rect = base.CalculateElementSize(doc, page, elementWriter, elementBuilder);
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
