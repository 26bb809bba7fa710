/*
 * Stamps an image or a text watermark onto every page of the one PDF document passed to the
 * constructor. Both public methods build a stamper from a PdfWatermarkConfiguration through
 * PrepareStamper, which sets scale, alignment, opacity, layer and visibility. They then stamp
 * pages 1 through the document's page count. The text path also sets color, font and rotation, and
 * it must do so before stamping, because the stamper applies the settings it holds when the stamp
 * call runs. Using blocks dispose the stamper, page set, image and font once stamping ends; the
 * document itself is left to the caller.
 */
using quateza.Sdk.ImageProcessing.Utilities;

namespace quateza.Sdk.Pdf.PdfWatermark
{
    public class PdfWatermarker
    {
        #region Fields

        /// <summary>
        /// The caller supplies this document, and this class never disposes it.
        /// </summary>
        private readonly pdftron.PDF.PDFDoc m_pdfDoc;

        #endregion

        #region Constructors

        public PdfWatermarker ( pdftron.PDF.PDFDoc pdfDoc )
        {
            m_pdfDoc = pdfDoc;
        }

        #endregion

        #region Methods

        public void AddImageWatermarkToPdf ( PdfWatermarkConfiguration configuration,
                                             System.Drawing.Bitmap watermarkImage )
        {
            // The configuration is not checked here, so a null configuration throws a
            // NullReferenceException inside PrepareStamper instead.
            if ( watermarkImage == null )
            {
                throw new System.ArgumentNullException( Crypto.StringCryptography.Decrypt( "yRxs+7lwC7l3M3TvbHlDmA==" ) );
            }

            // The image is created in m_pdfDoc from the bitmap's bytes, and all three resources
            // are disposed in reverse order after StampImage returns.
            using ( pdftron.PDF.Stamper stamper = PrepareStamper( configuration ) )
            using ( pdftron.PDF.PageSet pageSet = new pdftron.PDF.PageSet( 1, m_pdfDoc.GetPageCount() ) )
            using ( pdftron.PDF.Image image = pdftron.PDF.Image.Create( m_pdfDoc, watermarkImage.ToByteArray() ) )
            {
                stamper.StampImage( m_pdfDoc, image, pageSet );
            }
        }

        public void AddTextWatermarkToPdf ( PdfWatermarkConfiguration configuration,
                                            string watermarkText,
                                            string fontName,
                                            float textRotation,
                                            System.Drawing.Color textColor,
                                            bool isBold = false,
                                            bool isItalic = false,
                                            bool isFontEmbedding = true )
        {
            // Only null is rejected here; an empty string passes this check.
            if ( watermarkText == null )
            {
                throw new System.ArgumentNullException( Crypto.StringCryptography.Decrypt( "QMjwqmYepOkJAnLEiwepnQ==" ) );
            }

            using ( pdftron.PDF.Stamper stamper = PrepareStamper ( configuration ) )
            using ( pdftron.PDF.PageSet pageSet = new pdftron.PDF.PageSet(1, m_pdfDoc.GetPageCount()) )
            {
                // The System.Drawing color is converted to 0-1 components through PrepareColor,
                // and it must be set before StampText runs.
                stamper.SetFontColor( PrepareColor( textColor ) );

                // The font name and the style flags are passed to PdfNetUtils.GetFont, and the
                // font is disposed right after the stamp call.
                using ( pdftron.PDF.Font stamperFont = PdfNetUtils.GetFont( m_pdfDoc, fontName, isBold, isItalic, isFontEmbedding, false, false ) )
                {
                    stamper.SetFont( stamperFont );
                    // The caller's angle is negated, so a textRotation of 45 reaches the stamper
                    // as -45.
                    stamper.SetRotation( -textRotation );
                    stamper.StampText( m_pdfDoc, watermarkText, pageSet );
                }
            }
        }

        /// <summary>
        /// Scales the stamp relative to the page, using the same factor for width and height; the
        /// default 0.7 gives a stamp 70% of the page size. It then applies placement and display
        /// options.
        /// </summary>
        private static pdftron.PDF.Stamper PrepareStamper ( PdfWatermarkConfiguration configuration )
        {
            pdftron.PDF.Stamper stamper = new pdftron.PDF.Stamper( pdftron.PDF.Stamper.SizeType.e_relative_scale,
                configuration.SizeRelativeToPageSize,
                configuration.SizeRelativeToPageSize );

            // Absolute anchors the stamp to the lower-left corner and offsets it by XInPoints and
            // YInPoints; the false argument keeps these as plain distances rather than
            // percentages.
            if ( configuration.Positioning == PdfWatermarkPosition.Absolute )
            {
                stamper.SetAlignment( pdftron.PDF.Stamper.HorizontalAlignment.e_horizontal_left,
                    pdftron.PDF.Stamper.VerticalAlignment.e_vertical_bottom );
                stamper.SetPosition( configuration.XInPoints, configuration.YInPoints, false );
            }
            else
            {
                // The switch never receives Absolute, and Center and any value not listed fall
                // through to the default center/center alignment.
                switch ( configuration.Positioning )
                {
                    case PdfWatermarkPosition.CenterLeft:
                    {
                        stamper.SetAlignment( pdftron.PDF.Stamper.HorizontalAlignment.e_horizontal_left,
                            pdftron.PDF.Stamper.VerticalAlignment.e_vertical_center );
                        break;
                    }
                    case PdfWatermarkPosition.CenterRight:
                    {
                        stamper.SetAlignment( pdftron.PDF.Stamper.HorizontalAlignment.e_horizontal_right,
                            pdftron.PDF.Stamper.VerticalAlignment.e_vertical_center );
                        break;
                    }
                    case PdfWatermarkPosition.LowerLeft:
                    {
                        stamper.SetAlignment( pdftron.PDF.Stamper.HorizontalAlignment.e_horizontal_left,
                            pdftron.PDF.Stamper.VerticalAlignment.e_vertical_bottom );
                        break;
                    }
                    case PdfWatermarkPosition.LowerCenter:
                    {
                        stamper.SetAlignment( pdftron.PDF.Stamper.HorizontalAlignment.e_horizontal_center,
                            pdftron.PDF.Stamper.VerticalAlignment.e_vertical_bottom );
                        break;
                    }
                    case PdfWatermarkPosition.LowerRight:
                    {
                        stamper.SetAlignment( pdftron.PDF.Stamper.HorizontalAlignment.e_horizontal_right,
                            pdftron.PDF.Stamper.VerticalAlignment.e_vertical_bottom );
                        break;
                    }
                    case PdfWatermarkPosition.UpperLeft:
                    {
                        stamper.SetAlignment( pdftron.PDF.Stamper.HorizontalAlignment.e_horizontal_left,
                            pdftron.PDF.Stamper.VerticalAlignment.e_vertical_top );
                        break;
                    }
                    case PdfWatermarkPosition.UpperCenter:
                    {
                        stamper.SetAlignment( pdftron.PDF.Stamper.HorizontalAlignment.e_horizontal_center,
                            pdftron.PDF.Stamper.VerticalAlignment.e_vertical_top );
                        break;
                    }
                    case PdfWatermarkPosition.UpperRight:
                    {
                        stamper.SetAlignment( pdftron.PDF.Stamper.HorizontalAlignment.e_horizontal_right,
                            pdftron.PDF.Stamper.VerticalAlignment.e_vertical_top );
                        break;
                    }
                    default:
                    {
                        stamper.SetAlignment( pdftron.PDF.Stamper.HorizontalAlignment.e_horizontal_center,
                            pdftron.PDF.Stamper.VerticalAlignment.e_vertical_center );
                        break;
                    }
                }
            }

            // These options apply to both image and text stamps, and IsBackground places the stamp
            // behind the page content.
            stamper.SetOpacity( configuration.Opacity );
            stamper.SetAsBackground( configuration.IsBackground );
            stamper.ShowsOnPrint( configuration.IsVisibleOnPrint );
            stamper.ShowsOnScreen( configuration.IsVisibleOnScreen );
            return stamper;
        }

        /// <summary>
        /// Divides each 0-255 channel by 255 to reach the 0-1 range, so R 255, G 128, B 0 becomes
        /// 1.0, about 0.502 and 0.0; alpha is converted the same way.
        /// </summary>
        private pdftron.PDF.ColorPt PrepareColor ( System.Drawing.Color color )
        {
            return new pdftron.PDF.ColorPt( color.R / 255f,
                color.G / 255f,
                color.B / 255f,
                color.A / 255f );
        }

        #endregion
    }
}
