/*
 * Draws a filled rectangle in the element's Color onto a PDF page, with Position as its lower-left
 * corner and Size as its extent. Measuring returns the stored size and position without using the
 * page, and WriteCalculatedElements draws directly.
 */
using pdftron.PDF;

namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
    public partial class LineElement : AbstractBaseElement
    {
        /// <summary>
        /// Chooses between the RGB color space from PdfNetUtils and the plain device RGB space for
        /// the fill.
        /// </summary>
        public bool PdfACompliantColorSpace { get; set; }

        public override Utilities.Types.RectangleD DrawToPage ( pdftron.PDF.PDFDoc doc,
                                                                pdftron.PDF.Page page,
                                                                pdftron.PDF.ElementWriter elementWriter,
                                                                pdftron.PDF.ElementBuilder elementBuilder )
        {
            elementWriter.Begin( page );

            // Unlike ImageElement, Y is not shifted by the height here, so a position of (50, 700)
            // with size 200 by 1 fills y 700 to 701.
            pdftron.PDF.Element element = elementBuilder.CreateRect( Position.X, Position.Y, Size.Width, Size.Height );
            element.SetPathFill( true );

            pdftron.PDF.GState element_gstate = element.GetGState();

            // The fill color space is set before the fill color, so the color's components are
            // read as RGB.
            using ( ColorSpace colorSpace = PdfACompliantColorSpace ? PdfNetUtils.GetRgbColorSpace( doc ) : ColorSpace.CreateDeviceRGB() )
            {
                element_gstate.SetFillColorSpace( colorSpace );
            }

            using ( pdftron.PDF.ColorPt col = PdfNetUtils.ToColorPt( Color ) )
            {
                element_gstate.SetFillColor( col );
            }
            
            // Begin and End bracket this single element, so each call writes one rectangle to the
            // page.
            elementWriter.WriteElement( element );
            elementWriter.End();

            return new Utilities.Types.RectangleD( Position.X, Position.Y, Size.Width, Size.Height );
        }

        public override void WriteCalculatedElements ( pdftron.PDF.PDFDoc doc,
                                                       pdftron.PDF.Page page,
                                                       pdftron.PDF.ElementWriter elementWriter,
                                                       pdftron.PDF.ElementBuilder elementBuilder )
        {
            DrawToPage(doc, page, elementWriter, elementBuilder);
        }

        public override Utilities.Types.RectangleD CalculateElementSize ( pdftron.PDF.PDFDoc doc,
                                                                          pdftron.PDF.Page page,
                                                                          pdftron.PDF.ElementWriter elementWriter,
                                                                          pdftron.PDF.ElementBuilder elementBuilder )
        {
            CalculatedSize = new Utilities.Types.SizeD(Size.Width, Size.Height);
            return new Utilities.Types.RectangleD(Position.X, Position.Y, Size.Width, Size.Height);
        }
    }
}
