/*
 * Draws a filled rectangle in the element's Color and uses it as a line. Measuring returns the
 * configured size unchanged, and writing the calculated element just draws it.
 */
using pdftron.PDF;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
    public class LineElement : AbstractBaseElement
    {
        public override RectangleD DrawToPage(PDFDoc doc, Page page, ElementWriter elementWriter,
            ElementBuilder elementBuilder)
        {
            elementWriter.Begin(page);
            // Unlike the image elements, the rectangle is built directly from Position.X and
            // Position.Y, without subtracting the height.
            var curveElement = elementBuilder.CreateRect(Position.X, Position.Y, Size.Width, Size.Height);
            curveElement.SetPathFill(true);
            // The fill colour space is set to device RGB before the fill colour, so the three
            // colour components are read as RGB.
            using (var color = ColorSpace.CreateDeviceRGB())
            {
                curveElement.GetGState().SetFillColorSpace(color);
            }

            using (var colorPt = PdfUtilities.ToColorPt(Color))
            {
                curveElement.GetGState().SetFillColor(colorPt);
            }

            // The element is written at its own coordinates, through WriteElement rather than the
            // WritePlacedElement call the image elements use.
            elementWriter.WriteElement(curveElement);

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
