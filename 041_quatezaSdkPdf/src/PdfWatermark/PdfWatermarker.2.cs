/*
 * Stamps a watermark, either a bitmap or a line of text, onto every page of a wrapped PDFTron
 * document. Both public methods first obtain a Stamper from GetConfiguredStamper, which applies
 * the shared settings from the configuration: size relative to the page, placement, opacity,
 * layering and print/screen visibility. Then each method adds its own content and stamps pages 1
 * through the current page count. Every native object created along the way is disposed before the
 * method returns, including when stamping throws.
 */
using System;
using System.Drawing;
using pdftron.PDF;
using Image = pdftron.PDF.Image;

namespace quateza.Sdk.Pdf.PdfWatermark
{
    public class PdfWatermarker
    {
        /// <summary>
        /// The document both public methods stamp. This class never disposes it, so its lifetime
        /// stays with whoever passed it in.
        /// </summary>
        private readonly PDFDoc _pdfDoc;

        public PdfWatermarker(PDFDoc pdfDoc)
        {
            _pdfDoc = pdfDoc;
        }

        /// <summary>
        /// A null bitmap is rejected before any native object is created. A null configuration
        /// surfaces as a NullReferenceException inside GetConfiguredStamper.
        /// </summary>
        public void AddImageWatermarkToPdf(PdfWatermarkConfiguration configuration, Bitmap watermarkImage)
        {
            if (watermarkImage == null) throw new ArgumentNullException(nameof(watermarkImage));

            // These are declared outside the try so the finally block can dispose whichever of
            // them were created before a failure. The null-conditional calls skip the rest.
            Stamper stamper = null;
            Image img = null;
            PageSet pageSet = null;
            try
            {
                stamper = GetConfiguredStamper(configuration);

                // The bitmap is converted into an image object owned by the document's low-level
                // SDF layer, which is the form StampImage accepts.
                img = Image.Create(_pdfDoc.GetSDFDoc(), watermarkImage);

                // The page range is read at call time, so pages added to the document later are
                // not watermarked by this call.
                pageSet = new PageSet(1, _pdfDoc.GetPageCount());

                stamper.StampImage(_pdfDoc, img, pageSet);
            }
            finally
            {
                stamper?.Dispose();
                pageSet?.Dispose();
                img?.Dispose();
            }
        }


        /// <summary>
        /// Shares the stamper setup with the image variant, then layers on font colour, font and
        /// rotation before stamping the text on every page.
        /// </summary>
        public void AddTextWatermarkToPdf(PdfWatermarkConfiguration configuration, string watermarkText,
            string fontName, float textRotation, Color textColor, bool isBold, bool isItalic, bool isFontEmbedding)
        {
            if (watermarkText == null) throw new ArgumentNullException(nameof(watermarkText));

            using (var stamper = GetConfiguredStamper(configuration))
            using (var pageSet = new PageSet(1, _pdfDoc.GetPageCount()))
            {
                // Color is converted to PDF's 0–1 channel range before it is set; see ConvertColor
                // for the arithmetic.
                stamper.SetFontColor(ConvertColor(textColor));

                // The two trailing false flags are passed through unchanged to
                // PdfUtilities.CreateFont.
                using (var font = PdfUtilities.CreateFont(_pdfDoc, fontName, isBold, isItalic, isFontEmbedding, false, false))
                {
                    stamper.SetFont(font);

                    // The angle is negated before it is applied, so a textRotation of 30 reaches
                    // the stamper as -30.
                    stamper.SetRotation(-textRotation);

                    stamper.StampText(_pdfDoc, watermarkText, pageSet);
                }
            }
        }

        /// <summary>
        /// Builds a stamper from the configuration only; the content and the pages are supplied
        /// later by the caller. The caller owns the returned object and must dispose it.
        /// </summary>
        private static Stamper GetConfiguredStamper(PdfWatermarkConfiguration configuration)
        {
            // Width and height use the same relative factor, so 0.5 sizes the stamp relative to
            // half the page in both directions.
            var watermarkStamper = new Stamper(Stamper.SizeType.e_relative_scale,
                configuration.SizeRelativeToPageSize, configuration.SizeRelativeToPageSize);

            if (configuration.Positioning == PdfWatermarkPosition.Absolute)
            {
                // For absolute placement the anchor is pinned to the bottom-left corner, so
                // XInPoints and YInPoints act as offsets from that corner.
                watermarkStamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_left,
                    Stamper.VerticalAlignment.e_vertical_bottom);

                watermarkStamper.SetPosition(configuration.XInPoints, configuration.YInPoints, false);
            }
            else
            {
                // Absolute never reaches this switch because it was handled above. Each remaining
                // case only chooses one horizontal and one vertical alignment.
                switch (configuration.Positioning)
                {
                    case PdfWatermarkPosition.Center:
                        watermarkStamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_center,
                            Stamper.VerticalAlignment.e_vertical_center);
                        break;
                    case PdfWatermarkPosition.CenterLeft:
                        watermarkStamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_left,
                            Stamper.VerticalAlignment.e_vertical_center);
                        break;
                    case PdfWatermarkPosition.CenterRight:
                        watermarkStamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_right,
                            Stamper.VerticalAlignment.e_vertical_center);
                        break;


                    case PdfWatermarkPosition.LowerLeft:
                        watermarkStamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_left,
                            Stamper.VerticalAlignment.e_vertical_bottom);
                        break;
                    case PdfWatermarkPosition.LowerCenter:
                        watermarkStamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_center,
                            Stamper.VerticalAlignment.e_vertical_bottom);
                        break;
                    case PdfWatermarkPosition.LowerRight:
                        watermarkStamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_right,
                            Stamper.VerticalAlignment.e_vertical_bottom);
                        break;


                    case PdfWatermarkPosition.UpperLeft:
                        watermarkStamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_left,
                            Stamper.VerticalAlignment.e_vertical_top);
                        break;
                    case PdfWatermarkPosition.UpperCenter:
                        watermarkStamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_center,
                            Stamper.VerticalAlignment.e_vertical_top);
                        break;
                    case PdfWatermarkPosition.UpperRight:
                        watermarkStamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_right,
                            Stamper.VerticalAlignment.e_vertical_top);
                        break;
                    // Any position not listed, including values added to the enum later, falls
                    // back to centring the stamp.
                    default:

                        watermarkStamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_center,
                            Stamper.VerticalAlignment.e_vertical_center);
                        break;
                }
            }

            // These settings apply to both image and text stamps, because both public methods go
            // through this method.
            watermarkStamper.SetOpacity(configuration.Opacity);
            watermarkStamper.SetAsBackground(configuration.IsBackground);

            watermarkStamper.ShowsOnPrint(configuration.IsVisibleOnPrint);
            watermarkStamper.ShowsOnScreen(configuration.IsVisibleOnScreen);

            return watermarkStamper;
        }

        /// <summary>
        /// Divides each byte channel by 255, so R=255 becomes 1.0 and R=128 becomes about 0.502.
        /// Alpha is passed through the same way as a fourth component.
        /// </summary>
        private ColorPt ConvertColor(Color colorFrom)
        {
            return new ColorPt(colorFrom.R / 255f, colorFrom.G / 255f, colorFrom.B / 255f, colorFrom.A / 255f);
        }
    }
}
