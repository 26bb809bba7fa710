/*
 * Draws a pushpin graphic, read from an embedded SDK resource, into a box of the element's size.
 * Each graphic element from the resource is transformed and written onto the page. As with the
 * other elements, the calculated size equals the configured size.
 */
using pdftron.Filters;
using pdftron.PDF;
using quateza.Sdk.Resource;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
    public class PaperclipImageElement : AbstractBaseElement
    {
        public override RectangleD DrawToPage(PDFDoc doc, Page page, ElementWriter elementWriter,
            ElementBuilder elementBuilder)
        {
            elementWriter.Begin(page);

            using (var reader = new ElementReader())
            {
                using (var filter = new FlateEncode(null))
                {
                    // The resource bytes are wrapped in an indirect stream with a Flate filter,
                    // and the reader walks the elements of that stream. The filter is disposed
                    // once the stream has been created.
                    reader.Begin(
                        doc.CreateIndirectStream(PdfUtilities.ReadStreamToBytes(SdkResources.Get("Pushpin_20x20.pdf")), filter));
                }

                Element element;
                // Next() returns null when the stream runs out of elements, which ends the loop.
                while ((element = reader.Next()) != null)
                {
                    using (var bbox = new Rect())
                    {
                        element.GetBBox(bbox);

                        var gstate = element.GetGState();
                        // Each element is scaled so that its bounding box fills Size, then moved
                        // so that its top edge sits at Position.Y. For example, a 20x20 box drawn
                        // at 10x10 gets a scale of 0.5.
                        gstate.SetTransform(Size.Width / bbox.Width(), 0, 0, Size.Height / bbox.Height(), Position.X,
                            Position.Y - Size.Height);

                        elementWriter.WritePlacedElement(element);
                    }
                }
            }

            // End closes the page writer only after every element from the resource has been
            // written.
            elementWriter.End();
            return new RectangleD(Position.X, Position.Y, Size.Width, Size.Height);
        }

        public override void WriteCalculatedElements(PDFDoc doc, Page page, ElementWriter elementWriter,
            ElementBuilder elementBuilder)
        {
            DrawToPage(doc, page, elementWriter, elementBuilder);
        }

        public override RectangleD CalculateElementSize(PDFDoc doc, Page page, ElementWriter elementWriter,
            ElementBuilder elementBuilder)
        {
            CalculatedSize = new SizeD(Size.Width, Size.Height);
            return new RectangleD(Position.X, Position.Y, Size.Width, Size.Height);
        }
    }
}
