/*
 * Stamps an image or a text watermark onto every page of the PDFNet document given at
 * construction. Both public methods build a Stamper through PrepareStamper, which turns the
 * configuration into the Stamper's alignment or absolute position, relative scale, opacity,
 * background and print/screen visibility. They then stamp the page range from 1 to the page count.
 * The text path also sets colour, rotation and a font from FindPdfFont. That method checks the
 * font name against the installed system fonts and, when embedding, tries to reuse a matching
 * embedded TrueType font already in the document.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using pdftron;
using pdftron.PDF;
using pdftron.SDF;
using pdftron.Common;
using quateza.Sdk.CommonUtilities.Geometry;
using quateza.Sdk.PdfNetUtilities.Exceptions;


namespace quateza.Sdk.PdfNetUtilities.PdfWatermark
{
    public class PdfWatermarker
    {

        /// <summary>
        /// The document is stored without checks, so a null document is only noticed when a
        /// stamping method first uses it.
        /// </summary>
        public PdfWatermarker(PDFDoc pdfDoc)
        {
            _pdfDoc = pdfDoc;
        }

        public void AddImageWatermarkToPdf(PdfWatermarkConfiguration configuration, Bitmap watermarkImage)
        {
            // The check runs before the Stamper is built, so a missing image creates nothing.
            if (watermarkImage == null)
            {
                throw new PdfWatermarkerTextOrImageMissingException("watermarkImage");
            }

            using (Stamper stamper = PrepareStamper(configuration))
            {
                pdftron.PDF.Image pdfImg = pdftron.PDF.Image.Create(_pdfDoc, watermarkImage);
                // The range runs from the first page to the page count, so a 3-page document is
                // stamped on pages 1 to 3.
                PageSet lastPageSet = new PageSet(1, _pdfDoc.GetPageCount());
                stamper.StampImage(_pdfDoc, pdfImg, lastPageSet);
            }
        }

        public void AddTextWatermarkToPdf(PdfWatermarkConfiguration configuration, string watermarkText, string fontName,
            float textRotation, Color textColor, bool isBold, bool isItalic, bool isFontEmbedding)
        {
            // Only null is rejected; an empty string goes on to the Stamper.
            if (watermarkText == null)
            {
                throw new PdfWatermarkerTextOrImageMissingException("watermarkText");
            }

            using (Stamper stamper = PrepareStamper(configuration))
            {
                PageSet lastPageSet = new PageSet(1, _pdfDoc.GetPageCount());

                // Specify properties of the stamp text like color, rotation, font, etc.
                stamper.SetFontColor(ConvertToPdfNetColor(textColor));
                stamper.SetFont(FindPdfFont(fontName, isBold, isItalic, isFontEmbedding));
                // The sign is flipped, so a caller's 30 reaches the Stamper as -30 and turns the
                // opposite way to the Stamper's own convention.
                stamper.SetRotation(-textRotation); 

                // Stamp text onto all pages
                stamper.StampText(_pdfDoc, watermarkText, lastPageSet);
            }
        }


        #region private methods

        private static Stamper PrepareStamper(PdfWatermarkConfiguration configuration)
        {
            // The same factor is used for width and height, so 0.25 sizes the stamp to a quarter
            // of the page in both directions while keeping its aspect.
            Stamper stamper = new Stamper(Stamper.SizeType.e_relative_scale, configuration.SizeRelativeToPageSize, configuration.SizeRelativeToPageSize);

            // Absolute mode anchors the stamp's lower-left corner at the given point, with the
            // offsets not measured from the crop box.
            if (configuration.Positioning == PdfWatermarkPosition.Absolute)
            {
                stamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_left, Stamper.VerticalAlignment.e_vertical_bottom);

                const bool lStampRelativeToCropBox = false;
                stamper.SetPosition(configuration.XInPoints, configuration.YInPoints, lStampRelativeToCropBox);
            }
            else
            {
                // Absolute was handled above, so the switch never sees it.
                switch (configuration.Positioning)
                {
                    case PdfWatermarkPosition.Center:
                        stamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_center, Stamper.VerticalAlignment.e_vertical_center); break;
                    case PdfWatermarkPosition.CenterLeft:
                        stamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_left, Stamper.VerticalAlignment.e_vertical_center); break;
                    case PdfWatermarkPosition.CenterRight:
                        stamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_right, Stamper.VerticalAlignment.e_vertical_center); break;

                    case PdfWatermarkPosition.LowerLeft:
                        stamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_left, Stamper.VerticalAlignment.e_vertical_bottom); break;
                    case PdfWatermarkPosition.LowerCenter:
                        stamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_center, Stamper.VerticalAlignment.e_vertical_bottom); break;
                    case PdfWatermarkPosition.LowerRight:
                        stamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_right, Stamper.VerticalAlignment.e_vertical_bottom); break;
                    case PdfWatermarkPosition.UpperLeft:
                        stamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_left, Stamper.VerticalAlignment.e_vertical_top); break;
                    case PdfWatermarkPosition.UpperCenter:
                        stamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_center, Stamper.VerticalAlignment.e_vertical_top); break;
                    case PdfWatermarkPosition.UpperRight:
                        stamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_right, Stamper.VerticalAlignment.e_vertical_top); break;
                    // Any unlisted position falls back to centring, the same as Center.
                    default:
                        stamper.SetAlignment(Stamper.HorizontalAlignment.e_horizontal_center, Stamper.VerticalAlignment.e_vertical_center); break;
                }
            }

            // Specify the watermark behavior by setting opacity, etc.
            stamper.SetOpacity(configuration.Opacity);

            stamper.SetAsBackground(configuration.IsBackground);

            // Print and screen visibility are set independently, so a watermark can appear only in
            // print or only on screen.
            stamper.ShowsOnPrint(configuration.IsVisibleOnPrint);
            stamper.ShowsOnScreen(configuration.IsVisibleOnScreen);

            return stamper;
        }

        private ColorPt ConvertToPdfNetColor(Color color)
        {
            // Each 0 to 255 channel is divided by 255 to give 0 to 1. For example, R = 255 becomes
            // 1.0 and G = 128 becomes about 0.502. Alpha is passed as the fourth component.
            ColorPt pdfNetColorPoint = new ColorPt(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
            return pdfNetColorPoint;
        }

        private pdftron.PDF.Font FindPdfFont(string fontName, bool isBold, bool isItalic, bool isFontEmbedding)
        {
            FontStyle fontStyle = FontStyle.Regular;
            if (isBold)
            {
                // Bold and italic together combine both flags; otherwise only the one requested is
                // set.
                fontStyle = isItalic ? FontStyle.Bold | FontStyle.Italic : FontStyle.Bold;
            }
            else if (isItalic)
            {
                fontStyle = FontStyle.Italic;
            }

            // System.Drawing substitutes a fallback family for an unknown name, so its Name
            // differs from the request and the exception is thrown. The case-sensitive comparison
            // also rejects "arial" when the installed family is "Arial".
            System.Drawing.Font font = new System.Drawing.Font(fontName, 12, fontStyle);
            if (font.Name != fontName)
            {
                throw new PdfWatermarkerInvalidFontNameException(fontName);
            }

            pdftron.PDF.Font pdfFont;
            if (isFontEmbedding)
            {
                // If we need to embed a font, check whether there is already a matching one in this document;
                // otherwise use the newly created embedded font
                pdfFont = pdftron.PDF.Font.CreateTrueTypeFont(_pdfDoc, font, embed: true, subset: false);

                // remove the following code if no reuse of existing fonts should be performed
                try
                {
                    SDFDoc sdfDoc = _pdfDoc.GetSDFDoc();
                    // Objects are numbered from 1 to XRefSize minus 1; object 0 is skipped.
                    int xrefSize = sdfDoc.XRefSize();

                    for (int objNum = 1; objNum < xrefSize; ++objNum)
                    {
                        Obj obj = sdfDoc.GetObj(objNum);
                        // Null, free and non-dictionary objects cannot be font dictionaries, so
                        // they are skipped.
                        if ((obj != null) && (!obj.IsFree()) && (obj.IsDict()))
                        {
                            DictIterator dictIt = obj.Find("Subtype");
                            // HasNext is true only when the Subtype key was found, and only
                            // TrueType subtypes are compared.
                            if (dictIt.HasNext() && (dictIt.Value().GetName() == "TrueType"))
                            {
                                pdftron.PDF.Font actualFont = new pdftron.PDF.Font(obj);
                                // An existing font counts as the same when it is embedded and its
                                // embedded buffer size and embedded name both equal those of the
                                // new font.
                                if (actualFont.IsEmbedded() &&
                                    (actualFont.GetEmbeddedFontBufSize() == pdfFont.GetEmbeddedFontBufSize()) &&
                                    (actualFont.GetEmbeddedFontName() == pdfFont.GetEmbeddedFontName()))
                                {
                                    return actualFont;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Without embedding, the font is created referencing the system font, and no reuse
                // scan is done.
                pdfFont = pdftron.PDF.Font.CreateTrueTypeFont(_pdfDoc, font, embed: false, subset: false);
            }
            return pdfFont;
        }
        #endregion private methods


        /// <summary>
        /// This is the document that every stamping call and font lookup reads and writes.
        /// </summary>
        private readonly PDFDoc _pdfDoc;
    }
}
