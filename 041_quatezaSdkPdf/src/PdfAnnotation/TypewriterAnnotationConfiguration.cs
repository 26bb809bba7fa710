namespace quateza.Sdk.Pdf.PdfAnnotation
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Drawing;
  using System.IO;
  using System.Text;
  using pdftron.PDF;
  using quateza.Sdk.Pdf.Exceptions;
  using quateza.Sdk.Pdf.PdfWriter.Elements;
  using quateza.Sdk.Utilities.Enumerations;
  using quateza.Sdk.Utilities.Types;
  using PdfPage = pdftron.PDF.Page;

  /// <summary>
  /// Class which contains all configuration data to add an Typewriter annotation into a pdf
  /// </summary>
  public class TypewriterAnnotationConfiguration : AnnotationConfiguration
  {
    #region Ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="TypewriterAnnotationConfiguration"/> class.
    /// </summary>
    /// <param name="pageNumber">The number of the page where the annotation should be added.</param>
    /// <param name="positionInLowerLeft">The position of the annotation inside the wanted page. The value is the position of the bottom left corner of the text.</param>
    /// <param name="size">The maximum available space for that annotation in pdf points. Should be null if the text height should be auto sized (but width cannot be).</param>
    /// <param name="text">The text which should be shown inside the annotation.</param>
    /// <param name="textAlign">The text alignment of the annotation.</param>
    /// <param name="fontSettings">The font settings for that annotation.</param>
    /// <param name="name">The name of the typewriter annotation. If null or empty a new guid will be generated as name.</param>
    public TypewriterAnnotationConfiguration(
      int pageNumber,
      PointD positionInLowerLeft,
      SizeD? size,
      string text,
      HorizontalAlignment textAlign,
      TypewriterAnnotationFont fontSettings,
      string name)
    {
      this.PageNumber = pageNumber;
      this.PositionInLowerLeft = positionInLowerLeft;
      this.Size = size;
      this.Text = text;
      this.TextAlign = textAlign;
      this.TypewriterAnnotationFontSettings = fontSettings;
      this.Name = name;
    }

    #endregion Ctor

    #region Properties

    /// <summary>
    /// Gets or sets the position in lower left.
    /// </summary>
    /// <value>
    /// The position in lower left.
    /// </value>
    public PointD PositionInLowerLeft { get; set; }

    /// <summary>
    /// Gets or sets the size of the annot.
    /// </summary>
    /// <value>
    /// The size of the annot.
    /// </value>
    public SizeD? Size { get; set; }

    /// <summary>
    /// Gets or sets the text.
    /// </summary>
    /// <value>
    /// The text.
    /// </value>
    public string Text { get; set; }

    /// <summary>
    /// Gets or sets the text align.
    /// </summary>
    /// <value>
    /// The text align.
    /// </value>
    public HorizontalAlignment TextAlign { get; set; }

    /// <summary>
    /// Gets or sets the typewriter annotation font settings.
    /// </summary>
    /// <value>
    /// The typewriter annotation font settings.
    /// </value>
    public TypewriterAnnotationFont TypewriterAnnotationFontSettings { get; set; }

    /// <summary>
    /// Gets or sets the name of the typewriter annotation.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name { get; set; }

    #endregion Properties

    #region Internal

    /// <summary>
    /// Adds the annotation to PDF.
    /// </summary>
    /// <param name="pdfDocument">The PDF document.</param>
    internal override void AddAnnotationToPdf(PDFDoc pdfDocument)
    {
      PdfPage selectedPageFromPdf = pdfDocument.GetPage(this.PageNumber);
      if (selectedPageFromPdf == null)
      {
        throw new PdfPageDoesNotExistException(this.PageNumber);
      }

      if (this.TypewriterAnnotationFontSettings == null)
      {
        throw new TypewriterAnnotationMissingFontsettingsException();
      }

      // Without a Size, the text may use the width from X to the right page edge. For example,
      // page width 612 at X 100 gives 512.
      double annotationWidth = this.Size?.Width ?? selectedPageFromPdf.GetPageWidth() - this.PositionInLowerLeft.X;

      Rect freeRR;

      // Without a Size this rectangle has zero width and height at the lower-left point. It is
      // replaced below by the measured size.
      using (Rect freeR = new Rect(
          this.PositionInLowerLeft.X,
          this.PositionInLowerLeft.Y,
          this.PositionInLowerLeft.X + (this.Size?.Width ?? 0),
          this.PositionInLowerLeft.Y + (this.Size?.Height ?? 0)))
      {
        freeRR = PdfNetUtils.GetRotationRect(selectedPageFromPdf, freeR);

        using (var elementWriter = new ElementWriter())
        {
          using (var elementBuilder = new ElementBuilder())
          {
            RectangleD finalAnnotationSize = this.PrintFreeTextIntoPage(pdfDocument, elementWriter, elementBuilder, selectedPageFromPdf, freeR, annotationWidth);

            // A given Size always wins; the measured size is used only when Size is absent.
            if (!this.Size.HasValue)
            {
              using (Rect freeRrn = new Rect(freeR.x1, freeR.y1, freeR.x1 + finalAnnotationSize.Width, freeR.y1 + finalAnnotationSize.Height))
              {
                freeRR = PdfNetUtils.GetRotationRect(selectedPageFromPdf, freeRrn);
              }
            }

            // The pending elements are flushed and the text is closed before End returns the form
            // object that becomes the appearance.
            elementWriter.Flush();
            elementWriter.WriteElement(elementBuilder.CreateTextEnd());

            var frmObj = elementWriter.End();

            // This fixes the decimal separator to '.' whatever the current culture is, so a
            // FontSize of 10.5 is written as "10.5".
            var nfi = new System.Globalization.NumberFormatInfo() { NumberDecimalDigits = 1, NumberDecimalSeparator = "." };

            // DS and DA are built side by side. Both get the font name, size, style letters and
            // RGB hex. Only DS gets the alignment, and the rich-text body goes to RC. Red 255,
            // green 0, blue 128 is written as "FF0080". Alpha is left out here and goes to opacity
            // instead.
            StringBuilder fontStyleSetting = new StringBuilder("//Helv 10 Tf 0 g 0 0 l 0 0 l");
            StringBuilder defaultAppearance = new StringBuilder("/Helv 10.0 Tf (0.0 0.0 l1.0 )Tj");

            fontStyleSetting.Append(this.TypewriterAnnotationFontSettings.FontName);
            defaultAppearance.Append(this.TypewriterAnnotationFontSettings.FontName);

            fontStyleSetting.Append(" ");
            defaultAppearance.Append(" ");

            fontStyleSetting.Append(this.TypewriterAnnotationFontSettings.FontSize.ToString(nfi));
            defaultAppearance.Append(this.TypewriterAnnotationFontSettings.FontSize.ToString(nfi));

            fontStyleSetting.Append(" Tf ");
            defaultAppearance.Append(" Tf ");

            fontStyleSetting.Append(this.TypewriterAnnotationFontSettings.FontStyleBold ? "B" : "n");
            defaultAppearance.Append(this.TypewriterAnnotationFontSettings.FontStyleBold ? "B" : "n");

            fontStyleSetting.Append("i");
            defaultAppearance.Append("i");

            fontStyleSetting.Append(this.TypewriterAnnotationFontSettings.FontStyleItalic ? "I" : "n");
            defaultAppearance.Append(this.TypewriterAnnotationFontSettings.FontStyleItalic ? "I" : "n");

            fontStyleSetting.Append("  ");
            fontStyleSetting.Append(this.TextAlign);

            fontStyleSetting.Append(" 1 rg");
            fontStyleSetting.Append(this.TypewriterAnnotationFontSettings.TextColor.R.ToString("X2") + this.TypewriterAnnotationFontSettings.TextColor.G.ToString("X2") + this.TypewriterAnnotationFontSettings.TextColor.B.ToString("X2"));

            defaultAppearance.Append(" 1 rg");
            defaultAppearance.Append(this.TypewriterAnnotationFontSettings.TextColor.R.ToString("X2") + this.TypewriterAnnotationFontSettings.TextColor.G.ToString("X2") + this.TypewriterAnnotationFontSettings.TextColor.B.ToString("X2"));

            defaultAppearance.Append(" -1 Tj ");

            StringBuilder richContents = new StringBuilder();
            richContents.Append("<?xml version=\"1.0\"?><body xfa:APIVersion=\"Acrobat:18.8.0\" xfa:spec=\"2.0.1\" xmlns:xfa=\"http://www.xfa.org/schema/xfa-data/1.0/\"><p style=\"text-align:").Append(this.TextAlign.ToString().ToLowerInvariant()).Append(";\"><span>");
            richContents.Append(this.Text);
            richContents.Append("</span></p></body>");

            var fontStyleSettingText = fontStyleSetting.ToString();

            using (var newFreeText = pdftron.PDF.Annots.FreeText.Create(pdfDocument, freeRR))
            {
              var trobj = newFreeText.GetSDFObj();
              trobj.PutName("e_dk", "Widget");
              trobj.PutString("DS", fontStyleSettingText);
              trobj.PutString("DA", defaultAppearance.ToString());
              // A null or empty Name falls back to a new GUID.
              trobj.PutString(Resources.PDF_ANNOTATION_FIELD_NM, string.IsNullOrEmpty(this.Name) ? Guid.NewGuid().ToString() : this.Name);
              trobj.PutString("RC", richContents.ToString());

              // A null Text is stored as empty contents.
              newFreeText.SetContents(this.Text ?? string.Empty);

              newFreeText.SetBorderStyle(new Annot.BorderStyle(Annot.BorderStyle.Style.e_solid, 0));

              using (ColorPt fontColor = PdfNetUtils.ToColorPt(this.TypewriterAnnotationFontSettings.TextColor))
              {
                newFreeText.SetTextColor(fontColor, 3);
              }

              // Alpha 0 to 255 maps to opacity 0 to 1; for example, alpha 128 gives about 0.502.
              newFreeText.SetOpacity((double)this.TypewriterAnnotationFontSettings.TextColor.A / 255);

              // The rectangle is read back from the annotation so that the appearance's Rect
              // matches it.
              var t = newFreeText.GetRect();

              frmObj.PutName("Type", "XObject");
              frmObj.PutName("Subtype", "Form");
              frmObj.PutName("e_st", "N");
              frmObj.PutNumber("e_cs", 1.0);
              frmObj.PutName("e_dk", "Helv");
              frmObj.PutRect("Rect", t.x1, t.y1, t.x2, t.y2);
              frmObj.PutRect("BBox", t.x1, t.y1, t.x2, t.y2);
              newFreeText.SetAppearance(frmObj);
              newFreeText.SetFlag(Annot.Flag.e_read_only, true);

              PdfNetUtils.AddCreationAndModifiedDate(trobj, this.CreationDateInUtc);

              selectedPageFromPdf.AnnotPushBack(newFreeText);
            }
          }
        }
      }

      // freeRR can be reassigned inside the using block, so it is disposed by hand here instead of
      // in a using.
      freeRR.Dispose();
    }

    #endregion Internal

    /// <summary>
    /// Begins the element writer, and the caller must flush and End it. Returns the drawn size,
    /// with the width capped at annotationWidth.
    /// </summary>
    private RectangleD PrintFreeTextIntoPage(PDFDoc pdfDocument, ElementWriter elementWriter, ElementBuilder elementBuilder, PdfPage page, Rect freeR, double annotationWidth)
    {
      elementWriter.Begin(pdfDocument);
      elementBuilder.Reset();

      using (var updatedfont = PdfNetUtils.GetFont(pdfDocument, this.TypewriterAnnotationFontSettings.FontName, this.TypewriterAnnotationFontSettings.FontStyleBold, this.TypewriterAnnotationFontSettings.FontStyleItalic, true, true, false))
      {
        // Font metrics are per 1000 units, so this is the line height per point of font size. For
        // example, ascent 718 and descent -207 give 0.925.
        double aac = (Math.Abs(updatedfont.GetAscent()) + Math.Abs(updatedfont.GetDescent())) / 1000;

        TextBlockElement textBlock = new TextBlockElement(updatedfont, this.Text, annotationWidth);
        textBlock.Color = this.TypewriterAnnotationFontSettings.TextColor;
        textBlock.Bold = this.TypewriterAnnotationFontSettings.FontStyleBold;
        textBlock.Italic = this.TypewriterAnnotationFontSettings.FontStyleItalic;
        // The text starts 2 points in from the left edge, at the top of the box.
        textBlock.Position = new PointD(freeR.x1 + 2, freeR.y2);
        // The size is truncated for drawing, so 10.7 draws at 10, while DS and DA still carry
        // 10.7.
        textBlock.FontSize = (int)this.TypewriterAnnotationFontSettings.FontSize;
        textBlock.WordWrap = true;
        // Leading is the rounded line height minus the font size, never below 1. Size 12 with
        // 0.925 gives 11 - 12 = -1, which becomes 1; size 12 with 1.2 gives 2.
        textBlock.Leading = Math.Max(1, (int)Math.Round(this.TypewriterAnnotationFontSettings.FontSize * aac) - (int)this.TypewriterAnnotationFontSettings.FontSize);
        textBlock.Alignment = this.TextAlign;
        textBlock.PdfACompliantColorSpace = this.PdfACompliant;

        if (!this.Size.HasValue)
        {
          RectangleD textBlockSize = textBlock.CalculateElementSize(pdfDocument, page, elementWriter, elementBuilder);
          // With no Size, y2 equals y1, so the top is moved up by the measured height and the text
          // grows upward from the lower-left point.
          textBlock.Position = new PointD(freeR.x1 + 2, freeR.y1 + textBlockSize.Height);
        }

        var annotRectSizes = textBlock.DrawToAppearance(
          pdfDocument,
          page,
          elementWriter,
          elementBuilder);

        // Adds 4 points for the 2-point left offset and the same on the right, capped at the
        // available width. For example, 150 wide with 512 available gives 154.
        annotRectSizes.Width = Math.Min(annotationWidth, annotRectSizes.Width + 4);

        return annotRectSizes;
      }
    }
  }
}
