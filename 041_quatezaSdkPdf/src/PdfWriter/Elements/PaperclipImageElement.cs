/*
 * Draws an embedded paperclip graphic onto a PDF page at this element's size and position.
 * DrawToPage loads the asset into a PDF content stream, reads its graphic elements one by one and
 * writes each back scaled and moved into place, all between one Begin and End on the writer.
 * WriteCalculatedElements only delegates to DrawToPage, while CalculateElementSize records
 * CalculatedSize without drawing anything.
 */
using pdftron.Filters;
using pdftron.PDF;
using System.IO;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
    public class PaperclipImageElement : AbstractBaseElement
    {
        public PaperclipImageElement(double width, double height, double x, double y)
            : base(new SizeD(width, height), new PointD(x, y))
        {
        }

        public override RectangleD DrawToPage(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            elementWriter.Begin(page);

            using (var reader = new ElementReader())
            {
                using (Stream fileStream = SdkResources.Get(Resource.Assets.paperclip))
                using (var flateEncode = new FlateEncode(null))
                {
                    // The asset bytes become a Flate-encoded indirect stream in the document,
                    // which the reader then parses as page content.
                    reader.Begin(doc.CreateIndirectStream(PdfNetUtils.ReadFully(fileStream), flateEncode));
                }

                Element element;
                element = reader.Next();

                while (element != null)
                {
                    using (Rect bbox = new Rect())
                    {
                        element.GetBBox(bbox);

                        double scaleX, scaleY;

                        // Each element's own bounding box is stretched to the full target size,
                        // e.g. a 20x40 box with a 10x10 size gives scaleX 0.5 and scaleY 0.25.
                        scaleX = this.Size.Width / bbox.Width();
                        scaleY = this.Size.Height / bbox.Height();

                        GState elementGState = element.GetGState();
                        // The offset subtracts the height, so Position.Y acts as the top edge in
                        // PDF's bottom-up coordinates.
                        elementGState.SetTransform(
                            scaleX, 0,
                            0, scaleY,
                            this.Position.X, this.Position.Y - this.Size.Height);

                        elementWriter.WritePlacedElement(element);
                    }

                    element = reader.Next();
                }
            }

            elementWriter.End();

            return new RectangleD(this.Position.X, this.Position.Y, this.Size.Width, this.Size.Height);
        }

        public override void WriteCalculatedElements(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            this.DrawToPage(doc, page, elementWriter, elementBuilder);
        }

        public override RectangleD CalculateElementSize(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            // A null Size falls back to zero width and height for CalculatedSize.
            SizeD sizeToSet = this.Size != null
                ? this.Size
                : new SizeD(0, 0);

            CalculatedSize = new SizeD(sizeToSet.Width, sizeToSet.Height);

            return new RectangleD(this.Position.X, this.Position.Y, this.Size.Width, this.Size.Height);
        }
    }
}
