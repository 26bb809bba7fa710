/*
 * Builds a read-only FreeText annotation on one page of a pdftron PDFDoc from a page number,
 * lower-left position, optional size, text, alignment, font settings and name. ApplyToDocument
 * checks the page and font settings, then has CreateAppearance open an ElementWriter and draw the
 * wrapped text into it. It then closes that stream and attaches it as the annotation's Form
 * XObject appearance. When Size is null the annotation rectangle is shrunk to the measured text.
 * It also writes DA and DS strings, contents, colour, opacity, a name and date entries before
 * adding the annotation to the page.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Pdf.PdfWriter.Elements;
using quateza.Sdk.Utilities.Types;
using pdftron;
using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;

namespace quateza.Sdk.Pdf.PdfAnnotation
{
	public class TypewriterAnnotationConfiguration : AnnotationConfiguration
	{
		/// <summary>
		/// Lower-left corner before PdfUtilities.ToRotatedRect maps the rectangle onto the page's
		/// rotation.
		/// </summary>
		private PointD _positionInLowerLeft;
		/// <summary>
		/// Null means auto-size: the wrap width runs to the right page edge and the rectangle is
		/// then fitted to the drawn text.
		/// </summary>
		private SizeD? _size;
		private string _text;
		private HorizontalAlignment _textAlign;
		private TypewriterAnnotationFont _typewriterAnnotationFontSettings;
		private string _name;

		public TypewriterAnnotationConfiguration(int pageNumber, PointD positionInLowerLeft, SizeD? size, string text, HorizontalAlignment textAlign, TypewriterAnnotationFont fontSettings, string name)
		{
			PageNumber = pageNumber;
			PositionInLowerLeft = positionInLowerLeft;
			Size = size;
			Text = text;
			TextAlign = textAlign;
			TypewriterAnnotationFontSettings = fontSettings;
			Name = name;
		}

		public PointD PositionInLowerLeft
		{
			get
			{
				return _positionInLowerLeft;
			}

			set
			{
				_positionInLowerLeft = value;
			}
		}

		public SizeD? Size
		{
			get
			{
				return _size;
			}

			set
			{
				_size = value;
			}
		}

		public string Text
		{
			get
			{
				return _text;
			}

			set
			{
				_text = value;
			}
		}

		public HorizontalAlignment TextAlign
		{
			get
			{
				return _textAlign;
			}

			set
			{
				_textAlign = value;
			}
		}

		public TypewriterAnnotationFont TypewriterAnnotationFontSettings
		{
			get
			{
				return _typewriterAnnotationFontSettings;
			}

			set
			{
				_typewriterAnnotationFontSettings = value;
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}

			set
			{
				_name = value;
			}
		}

		internal override void ApplyToDocument(PDFDoc document)
		{
			// A missing page or missing font settings throws before any writer, builder or
			// annotation is created.
			var page = document.GetPage(PageNumber);

			if (page == null)
			{
				throw new PdfPageDoesNotExistException(PageNumber);
			}

			if (TypewriterAnnotationFontSettings == null)
			{
				throw new TypewriterAnnotationMissingFontsettingsException();
			}

			// Wrap width for the text block; with no Size on a 612-wide page and X = 100 it is
			// 512.
			var width = Size?.Width ?? page.GetPageWidth() - PositionInLowerLeft.X;
			var height = Size?.Height ?? 0;

			Rect freeTextRect;

			// Without Size this rectangle has zero width and height, so it only fixes the anchor
			// corner until the measured size replaces it below.
			using (var textAnnotationRectangle = new Rect(PositionInLowerLeft.X, PositionInLowerLeft.Y, PositionInLowerLeft.X + (Size?.Width ?? 0), PositionInLowerLeft.Y + height))
			{
				freeTextRect = PdfUtilities.ToRotatedRect(page, textAnnotationRectangle);

				using (var writer = new ElementWriter())
				using (var builder = new ElementBuilder())
				{
					// Opens the writer stream and draws the text into it; the stream is left open
					// for the Flush and End that follow.
					var freeTextAppearanceSize = CreateAppearance(document, writer, builder, page, textAnnotationRectangle, width);

					// The replacement rectangle keeps the same lower-left corner and takes the
					// drawn width and height.
					if (!Size.HasValue)
					{
						//set Text Rectangle to Text Size
						using (var textAnnotationTextSizeRect = new Rect(textAnnotationRectangle.x1, textAnnotationRectangle.y1, textAnnotationRectangle.x1 + freeTextAppearanceSize.Width, textAnnotationRectangle.y1 + freeTextAppearanceSize.Height))
						{
							freeTextRect = PdfUtilities.ToRotatedRect(page, textAnnotationTextSizeRect);
						}
					}

					writer.Flush();
					// Closes the text object before writer.End returns the finished content stream
					// as an SDF object.
					writer.WriteElement(builder.CreateTextEnd());

					var obj = writer.End();

					// FontSize is written with "." as decimal separator whatever the current
					// culture, so 10.5 becomes "10.5".
					var numberFormat = new NumberFormatInfo() { NumberDecimalDigits = 1, NumberDecimalSeparator = "." };
					// Format applied to each of the R, G and B bytes of the text colour below.
					var colorFormat = ResourceStrings.GetString(-469348228);
					var defaultAppearanceString = new StringBuilder("/F1 1 Tf 0 g");
					// With font "Helv", size 12, no bold or italic and Left alignment, this string
					// reaches "/Helv 12 Tf  Left " followed by the three formatted colour bytes.
					var appearanceString = new StringBuilder("/")
						.Append(TypewriterAnnotationFontSettings.FontName);

					defaultAppearanceString.Append(" ").Append(TypewriterAnnotationFontSettings.FontName);
					appearanceString.Append(" ");
					defaultAppearanceString.Append(" ");
					appearanceString.Append(TypewriterAnnotationFontSettings.FontSize.ToString(numberFormat));
					defaultAppearanceString.Append(TypewriterAnnotationFontSettings.FontSize.ToString(numberFormat));
					appearanceString.Append(" Tf");
					defaultAppearanceString.Append(" Tf");
					appearanceString.Append(TypewriterAnnotationFontSettings.FontStyleBold ? "Bold" : "");
					defaultAppearanceString.Append(TypewriterAnnotationFontSettings.FontStyleBold ? "Bold" : "");
					appearanceString.Append(" ");
					defaultAppearanceString.Append(" ");
					appearanceString.Append(TypewriterAnnotationFontSettings.FontStyleItalic ? "Italic" : "");
					defaultAppearanceString.Append(TypewriterAnnotationFontSettings.FontStyleItalic ? "Italic" : "");
					appearanceString.Append(" ");
					appearanceString.Append(TextAlign);
					appearanceString.Append(" ");
					appearanceString.Append(TypewriterAnnotationFontSettings.TextColor.R.ToString(colorFormat) + TypewriterAnnotationFontSettings.TextColor.G.ToString(colorFormat) + TypewriterAnnotationFontSettings.TextColor.B.ToString(colorFormat));
					defaultAppearanceString.Append(" " + TypewriterAnnotationFontSettings.TextColor.R.ToString(colorFormat) + TypewriterAnnotationFontSettings.TextColor.G.ToString(colorFormat) + TypewriterAnnotationFontSettings.TextColor.B.ToString(colorFormat));
					defaultAppearanceString.Append(" rg");
					// Alignment goes in lower-cased, e.g. "/Q left BMC", followed by the raw Text
					// and "EMC".
					defaultAppearanceString.Append(" /Q ").Append(TextAlign.ToString().ToLowerInvariant()).Append(" BMC");
					defaultAppearanceString.Append(" ").Append(Text);
					defaultAppearanceString.Append(" EMC");

					using (var freeText = FreeText.Create(document, freeTextRect))
					{
						var sdfObj = freeText.GetSDFObj();
						sdfObj.PutName("Subtype", "FreeText");
						sdfObj.PutString("DA", appearanceString.ToString());
						sdfObj.PutString("DS", defaultAppearanceString.ToString());
						// A null or empty Name gets a fresh GUID, so each unnamed annotation still
						// has its own NM value.
						sdfObj.PutString("NM", string.IsNullOrEmpty(Name) ? Guid.NewGuid().ToString() : Name);
						sdfObj.Erase("IT");

						freeText.SetContents(Text);
						freeText.SetBorderStyle(new Annot.BorderStyle(Annot.BorderStyle.Style.e_solid, 0));

						using (var textColorPdf = PdfUtilities.ToColorPt(TypewriterAnnotationFontSettings.TextColor))
						{
							// 3 is the number of colour components, matching an RGB colour.
							freeText.SetTextColor(textColorPdf, 3);
						}

						// Alpha becomes opacity: A = 128 gives about 0.502.
						freeText.SetOpacity(TypewriterAnnotationFontSettings.TextColor.A / 255d);

						// The appearance BBox is taken from the annotation's own rectangle, so the
						// drawn stream is mapped into that rectangle.
						var appearanceRect = freeText.GetRect();

						obj.PutName("Subtype", "Form");
						obj.PutNumber("FormType", 1.0);
						obj.PutName("Type", "XObject");
						obj.PutRect("BBox", appearanceRect.x1, appearanceRect.y1, appearanceRect.x2, appearanceRect.y2);
						freeText.SetAppearance(obj);

						freeText.SetFlag(Annot.Flag.e_read_only, true);

						// Date entries come from the base class's CreationDateInUtc.
						PdfUtilities.WriteDateProperties(sdfObj, CreationDateInUtc);

						page.AnnotPushBack(freeText);
					}
				}
			}

			// freeTextRect is declared outside the using blocks, so it is disposed here after the
			// annotation has been added.
			freeTextRect.Dispose();
		}

		/// <summary>
		/// Must run before writer.Flush and End: it begins the writer on doc, resets builder, draws
		/// the text and returns its size with width capped at the wrap width.
		/// </summary>
		private RectangleD CreateAppearance(PDFDoc doc, ElementWriter writer, ElementBuilder builder, Page page, Rect textAnnotationRectangle, double width)
		{

			writer.Begin(doc);
			builder.Reset();

			using (var font = PdfUtilities.CreateFont(doc, TypewriterAnnotationFontSettings.FontName, TypewriterAnnotationFontSettings.FontStyleBold, TypewriterAnnotationFontSettings.FontStyleItalic, true, true, false))
			{

				// Ascent plus descent in units per 1000 of font size; ascent 900 and descent -200
				// give 1.1.
				var fontHeight = (Math.Abs(font.GetAscent()) + Math.Abs(font.GetDescent()))/1000.00;
				var elementWidth = width;

				var textElement = new TextBlockElement(font, Text, elementWidth);
				textElement.Color = TypewriterAnnotationFontSettings.TextColor;
				textElement.Bold = TypewriterAnnotationFontSettings.FontStyleBold;
				textElement.Italic = TypewriterAnnotationFontSettings.FontStyleItalic;
				// Text starts 2 units in from the left edge at the rectangle's top; without Size
				// the top equals the bottom, so this is moved below.
				textElement.Position = new PointD(textAnnotationRectangle.x1 + 2, textAnnotationRectangle.y2);
				// The size is truncated for drawing: 10.7 draws at 10.
				textElement.FontSize = (int)TypewriterAnnotationFontSettings.FontSize;
				textElement.WordWrap = true;
				// Extra line gap beyond the font size, at least 1: size 20 with height 1.1 gives
				// round(22) - 20 = 2; size 10 gives 1.
				textElement.Leading = Math.Max(1,(int)Math.Round(TypewriterAnnotationFontSettings.FontSize*fontHeight) - (int)TypewriterAnnotationFontSettings.FontSize);
				textElement.Alignment = TextAlign;
				textElement.PdfACompliantColorSpace = IsPdfACompliant();

				if (!Size.HasValue)
				{
					// Measuring first lets the block start one text height above the anchor, so it
					// grows upward from the lower-left corner.
					RectangleD textMetrics = textElement.CalculateElementSize(doc, page, writer, builder);
					textElement.Position = new PointD(textAnnotationRectangle.x1 + 2, textAnnotationRectangle.y1 + textMetrics.Height);
				}

				RectangleD dimensions = textElement.DrawToAppearance(doc, page, writer, builder);

				// Adds 4 units of padding around the 2-unit inset, capped by the wrap width:
				// measured 100 with width 512 gives 104.
				dimensions.Width = Math.Min(width, dimensions.Width + 4);
				return dimensions;

			}
		}
	}
}
