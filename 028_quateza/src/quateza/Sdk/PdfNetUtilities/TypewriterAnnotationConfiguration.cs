using System;
using System.Linq;
using System.Text;
using pdftron.Common;
using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Types;
using Exception = System.Exception;
using SystemException = System.SystemException;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace quateza.Sdk.PdfNetUtilities
{
  public class TypewriterAnnotationConfiguration : AnnotationConfiguration
  {

    /// <summary>
    /// Position
    /// </summary>
    private Utilities.Types.PdfRectangle _position;

    public Utilities.Types.PdfRectangle Position
    {
      get { return _position; }
      set { _position = value; }
    }

    /// <summary>
    /// Text
    /// </summary>
    private string _text;

    public string Text
    {
      get { return _text; }
      set { _text = value; }
    }

    /// <summary>
    /// TextAlign
    /// </summary>
    private System.Windows.Forms.HorizontalAlignment _textAlign;

    public System.Windows.Forms.HorizontalAlignment TextAlign
    {
      get { return _textAlign; }
      set { _textAlign = value; }
    }

    /// <summary>
    /// FontSettings
    /// </summary>
    private TypewriterAnnotationFont _fontSettings;

    public TypewriterAnnotationFont TypewriterAnnotationFontSettings
    {
      get { return _fontSettings; }
      set { _fontSettings = value; }
    }

    /// <summary>
    /// Gets an existing pdf font by searching the pdf document or, if not found, creates a new pdf font pdf font
    /// </summary>
    /// <param name="pdfDocument">pdf document the pdf font object will be created in</param>
    /// <param name="fontSize">size of the pdf font</param>
    /// <param name="styleBold">if True, creates a styleBold pdf font</param>
    /// <param name="styleItalic">if True, creates a italic pdf font</param>
    /// <returns>the existing or created pdf Font</returns>
    private Font getPdfFont(PDFDoc pdfDocument,
      float fontSize, bool styleBold, bool styleItalic)
    {
      var oustyle = System.Drawing.FontStyle.Regular;
      
      // Both flags combine into Bold | Italic; neither leaves Regular.
      if (styleBold)
        oustyle = styleItalic ? System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic : System.Drawing.FontStyle.Bold;
      else if (styleItalic)
        oustyle = System.Drawing.FontStyle.Italic;

      var drawingFont =
          new System.Drawing.Font(TypewriterAnnotationFontSettings.FontName, fontSize, oustyle);
      // System.Drawing.Font falls back to another family when the requested name is not installed,
      // so a differing Name means the font is unavailable and the call fails rather than embedding
      // a substitute.
      if (drawingFont.Name != TypewriterAnnotationFontSettings.FontName)
        throw new quateza.Sdk.PdfNetUtilities.Exceptions.TypewriterAnnotationInvalidFontNameException(TypewriterAnnotationFontSettings.FontName);


      // The new embedded font is created first so its buffer size can be compared with fonts
      // already in the document, and it is the result whenever no match is found.
      pdftron.PDF.Font hOut = pdftron.PDF.Font.CreateTrueTypeFont(pdfDocument
        , drawingFont
        , true, false);

      try
      {
        SDFDoc sdfDoc = pdfDocument.GetSDFDoc();
        int xrefEnd = sdfDoc.XRefSize();
        // Object 0 in a PDF cross-reference table heads the free list and is never a real object,
        // so the scan starts at 1.
        for (int i = 1; i < xrefEnd; ++i)
        {
          Obj obj = sdfDoc.GetObj(i);
          if (obj != null && !obj.IsFree() &&
              obj.IsDict())
          {
            DictIterator itr = obj.Find("Type");
            if (itr.HasNext() && itr.Value().GetName() == "Font")
            {
              pdftron.PDF.Font fout = new pdftron.PDF.Font(obj);
              // A match requires only an embedded font whose buffer has the same byte length as
              // the new one; names are not compared.
              if (fout.IsEmbedded() &&
                  fout.GetEmbeddedFontBufSize() ==
                  hOut.GetEmbeddedFontBufSize())
              {
                return fout;
              }
            }
          }
        }
        return hOut;
      }
      catch (Exception)
      {
        // Any failure while scanning falls back to the newly created font instead of aborting the
        // annotation.
        return hOut;
      }
    }

    public override void AddAnnotationToPdf(PDFDoc pdfDocument)
    {
      // The page must exist and the font settings must be set before any content is built.
      Page p = pdfDocument.GetPage(PageNumber);
      if (p == null)
        throw new Exceptions.PdfPageDoesNotExistException(PageNumber);

      if (TypewriterAnnotationFontSettings == null)
        throw new Exceptions.TypewriterAnnotationMissingFontsettingsException();
    
      double x1 = this._position.X1;
      double y1 = this._position.Y1;
      double x2 = this._position.X2;
      double y2 = this._position.Y2;
      Rect rect = new Rect(x1, y1, x2, y2);
      rect.Normalize();

      // Width is taken from the normalized rectangle before it is converted into PDF space, and it
      // bounds every wrapped line.
      double rectWidth = rect.x2 - rect.x1;

      rect = Utilities.PdfRectangle.
        convertDotNetImageHierarchyIntoPdfRectSpaceHierarchy(p, rect);

      // create type writer annotation
      FreeText freeTextAnnotation =
        FreeText.Create(pdfDocument, rect);

      ElementWriter elementWriter = new pdftron.PDF.ElementWriter();
      elementWriter.Begin(pdfDocument);

      ElementBuilder elementBuilder = new ElementBuilder();
      elementBuilder.Reset();

      pdftron.PDF.Font pdfFont =
        this.getPdfFont(pdfDocument,
        (float)this.TypewriterAnnotationFontSettings.FontSize,
        this.TypewriterAnnotationFontSettings.FontStyleBold,
        this.TypewriterAnnotationFontSettings.FontStyleItalic);

      Element elementTextBegin = elementBuilder.CreateTextBegin(pdfFont, (double)TypewriterAnnotationFontSettings.FontSize);
      // Colour bytes 0 to 255 are scaled to 0 to 1, for example 128 becomes about 0.502.
      ColorPt textColor = new pdftron.PDF.ColorPt(this.TypewriterAnnotationFontSettings.TextColor.R / 255.0,
        this.TypewriterAnnotationFontSettings.TextColor.G / 255.0,
        this.TypewriterAnnotationFontSettings.TextColor.B / 255.0,
        this.TypewriterAnnotationFontSettings.TextColor.A / 255.0);
      // Ascent is in thousandths of the font size; for example ascent 905 at size 12 gives 10.86,
      // which moves the first baseline below the top edge so the first line stays inside the
      // rectangle.
      double drawAdjustmentY = Math.Abs(pdfFont.GetAscent()) / 1000.0 * this.TypewriterAnnotationFontSettings.FontSize;
      Matrix2D textMatrix = new Matrix2D(1.0, 0, 0, 1.0, 1.0, 1.0);
      // Each rotation anchors the text at the rectangle corner that appears top-left when the page
      // is viewed; any other rotation value throws.
      switch (p.GetRotation())
      {
        case Page.Rotate.e_270:
          textMatrix.Translate(rect.x2 - drawAdjustmentY, rect.y2);
          break;
        case Page.Rotate.e_180:
          textMatrix.Translate(rect.x2, rect.y1 + drawAdjustmentY);
          break;
        case Page.Rotate.e_90:
          textMatrix.Translate(rect.x1 + drawAdjustmentY, rect.y1);
          break;
        case Page.Rotate.e_0:
          textMatrix.Translate(rect.x1, rect.y2 - drawAdjustmentY);
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
      Utilities.PdfRectangle.convertDotNetImageOperatorIntoPdfSpaceOperator(p,
                                                               ref textMatrix);
      elementTextBegin.SetTextMatrix(textMatrix);

      GState gStateTextBegin = elementTextBegin.GetGState();
      // Line spacing is one unit more than the font size, for example 13 for size 12.
      var leading = (float)TypewriterAnnotationFontSettings.FontSize + 1;
      gStateTextBegin.SetLeading(leading);
      gStateTextBegin.SetFillColorSpace(pdftron.PDF.ColorSpace.CreateDeviceRGB());
      gStateTextBegin.SetFillColor(textColor);

      elementWriter.WriteElement(elementTextBegin);

      int newElementsCount = 0;
      if (string.IsNullOrEmpty(this.Text) == false)
      {
        // hard linebreaks = \n \r which are all converted to \n by the typewriter annotation editor
        string[] hardLines = this.Text.Split(new char[] { '\n' });
        for (int j = 0; j < hardLines.Length; j++)
        {
          if (j > 0)
          {
            elementWriter.WriteElement(elementBuilder.CreateTextNewLine());
            newElementsCount++;
          }

          string hardLine = hardLines[j];
          // soft lines: have to define our own linebreaks instead of using the wordwrap field
          string[] hardLineWords = hardLine.Split(new char[] { ' ' });
          string softLine = string.Empty;
          for (int i = 0; i < hardLineWords.Length; ++i)
          {
            string hardLineWord = hardLineWords[i];
            string tryAddWordToSoftline = softLine;
            if ((i > 0) && (softLine.Length > 0))
              tryAddWordToSoftline += " ";
            tryAddWordToSoftline += hardLineWord;

            // add word to the text run
            Element elementTextWordRun = elementBuilder.CreateTextRun(tryAddWordToSoftline);

            // the new text sequence is too long to insert into the pdf -> split it so the last words are 
            // inserted in a new line
            bool isLastWordInSoftline = (i == (hardLineWords.Length - 1));
            // Run width is measured with the current font and size, so wrapping matches the drawn
            // text.
            if (elementTextWordRun.GetTextLength() >= rectWidth)
            {
              if (tryAddWordToSoftline == hardLineWord)
              {
                // if we have a word which is too long by itself we need to split it
                tryAddWordToSoftline = string.Empty;
                for (int wordCharIndex = 0; wordCharIndex < hardLineWord.Length; wordCharIndex++)
                {
                  tryAddWordToSoftline += hardLineWord[wordCharIndex];
                  Element elementTextHardWordSplitRun = elementBuilder.CreateTextRun(tryAddWordToSoftline);
                  if (elementTextHardWordSplitRun.GetTextLength() >= rectWidth)
                  {
                    // at least first char of the word has to be added!
                    if (wordCharIndex == 0)
                      wordCharIndex++;

                    // split words into pieces
                    softLine = hardLineWord.Substring(0, wordCharIndex);
                    // The rest of the split word replaces the current entry, and the retry below
                    // continues with it on the next line.
                    hardLineWords[i] = hardLineWord.Substring(wordCharIndex, hardLineWord.Length - wordCharIndex);

                    break;
                  }
                }
              }

              // draw the incomplete line containing all words possible
              this.drawWordLine(p, elementBuilder, elementWriter, softLine,
                rectWidth, newElementsCount, leading);

              // and prepare a new line which shall contain more words
              softLine = string.Empty;

              // complete a new line and draw the last wordlist line if it was the last
              // one we need to draw
              elementWriter.WriteElement(elementBuilder.CreateTextNewLine());
              // Each line break is counted because drawWordLine shifts later runs down by this
              // count times the leading.
              newElementsCount++;

              // Stepping back retries the same word on the fresh line; an empty word, from
              // consecutive spaces, is not retried, which keeps the loop from repeating forever.
              if (string.IsNullOrEmpty(hardLineWord) == false)
                i--;
            }
            else
            {
              // since the line is short enough just take the new softline as the one was
              // to be added next
              if (isLastWordInSoftline)
              {
                // if its the last word draw the new line elements
                this.drawWordLine(p, elementBuilder, elementWriter, tryAddWordToSoftline,
                  rectWidth, newElementsCount, leading);

                // reset temporary softline since nothing more is to draw
                softLine = string.Empty;
              }
              else
                // take the longer result and retry to add new words
                softLine = tryAddWordToSoftline;
            }
          }
        }
      }

      // the text written into the begin text element is always overwritten since there is 
      // no possibility to handle it any other way...
      elementWriter.Flush();
      // The decimal separator is fixed to "." so the stored size reads the same under every
      // culture.
      System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
      nfi.NumberDecimalDigits = 1;
      nfi.NumberDecimalSeparator = ".";
      StringBuilder defaultAppearanceString = new StringBuilder();

      StringBuilder annotationCustomData = new StringBuilder();
      annotationCustomData.Append(this.TypewriterAnnotationFontSettings.FontName);
      defaultAppearanceString.Append(this.TypewriterAnnotationFontSettings.FontName);

      annotationCustomData.Append(":");
      defaultAppearanceString.Append(":");

      annotationCustomData.Append(this.TypewriterAnnotationFontSettings.FontSize.ToString(nfi));
      defaultAppearanceString.Append(this.TypewriterAnnotationFontSettings.FontSize.ToString(nfi));

      annotationCustomData.Append(";");
      defaultAppearanceString.Append(";");

      annotationCustomData.Append(this.TypewriterAnnotationFontSettings.FontStyleBold
                                    ? "bold"
                                    : "false");
      defaultAppearanceString.Append(this.TypewriterAnnotationFontSettings.FontStyleBold
                                    ? "bold"
                                    : "false");

      annotationCustomData.Append(";");
      defaultAppearanceString.Append(";");

      annotationCustomData.Append(this.TypewriterAnnotationFontSettings.FontStyleItalic
                                    ? "italic"
                                    : "false");
      defaultAppearanceString.Append(this.TypewriterAnnotationFontSettings.FontStyleItalic
                                    ? "italic"
                                    : "false");

      annotationCustomData.Append(";");
      annotationCustomData.Append(this.TextAlign.ToString());

      // Only RGB is stored as six hex digits, for example FF0000 for red; alpha is dropped.
      annotationCustomData.Append(";" + this.TypewriterAnnotationFontSettings.TextColor.R.ToString("X2") +
                              this.TypewriterAnnotationFontSettings.TextColor.G.ToString("X2") +
                              this.TypewriterAnnotationFontSettings.TextColor.B.ToString("X2"));
      defaultAppearanceString.Append(";" + this.TypewriterAnnotationFontSettings.TextColor.R.ToString("X2") +
                              this.TypewriterAnnotationFontSettings.TextColor.G.ToString("X2") +
                              this.TypewriterAnnotationFontSettings.TextColor.B.ToString("X2"));

      // this is the tag where we lateron can determine the text which was written inside the typewriter annotation
      defaultAppearanceString.Append(";?").Append(Text).Append(";");

      // With font Arial, size 12, bold, not italic, Left and red, this reads
      // "Arial:12;bold;false;Left;FF0000".
      string extend_data = annotationCustomData.ToString();


      // support typewriter related information on the freetext typewriter annotation
      Obj annotObj = freeTextAnnotation.GetSDFObj();
      // The subtype is replaced after FreeText.Create so readers of this data recognise the note
      // as a typewriter annotation.
      annotObj.PutName("Subtype", "Typewriter");
      annotObj.PutString("XSJ", extend_data);
      annotObj.PutString(PdfAnnotation.s_kstrAnnotionModdedSpecificTypewriterData, defaultAppearanceString.ToString());
      // A fresh id is stored on every call, so adding the same configuration twice yields two
      // distinct notes.
      annotObj.PutString(PdfAnnotation.s_kstrAnnotionModdedSpecificTypewriterGUID, Guid.NewGuid().ToString());
      annotObj.Erase(pdfAnnotationResourcesKey);

      // End the text element.
      elementWriter.WriteElement(elementBuilder.CreateTextEnd());

      // Set the contents of the annotation.
      freeTextAnnotation.SetContents(this.Text);
      freeTextAnnotation.SetBorderStyle(new Annot.BorderStyle(Annot.BorderStyle.Style.e_solid, 0.0));

      // write everything to the pdf
      Obj annAppearanceObj = elementWriter.End();
      var boundings = freeTextAnnotation.GetRect();
      // These entries make the written stream a form XObject so it can serve as the annotation's
      // appearance.
      annAppearanceObj.PutName("Type", "XObject");
      annAppearanceObj.PutNumber("FormType", 1.0);
      annAppearanceObj.PutName("Subtype", "Form");
      // put bounding box for the appearance
      annAppearanceObj.PutRect("BBox", boundings.x1, boundings.y1, boundings.x2, boundings.y2);
      // must call PDFTRON method to set the AP from the appearance stream.
      freeTextAnnotation.SetAppearance(annAppearanceObj);

      // The note is flagged read-only before it is added to the page.
      freeTextAnnotation.SetFlag(Annot.Flag.e_read_only, true);
      p.AnnotPushBack(freeTextAnnotation);
    }

    /// <summary>
    /// Draws a single text line without linebreaks containing many words... 
    /// just uses the textrun defintion with x/y translate and align parameters... 
    /// </summary>
    /// <param name="drawWordLine">Text to print to the pdf (the text row/line must contain no hard linebreaks)</param>
    /// <param name="p">the page to draw the text line into</param>
    /// <param name="elementBuilder">window to the pdf</param>
    /// <param name="elementWriter">window to the pdf</param>
    /// <param name="totalRectWidth"></param>
    /// <param name="newElementsCount">amount of newly drawn pdf text lines</param>
    /// <param name="leading">current leading (=linebreak) distance between pdf text lines</param>
    private void drawWordLine(Page p,
      ElementBuilder elementBuilder, ElementWriter elementWriter,
      string drawWordLine, double totalRectWidth,
      int newElementsCount, float leading)
    {
      Element elementTextWordRun = elementBuilder.CreateTextRun(drawWordLine);
      Matrix2D altMatrix = elementTextWordRun.GetTextMatrix();
      // we need to restore the original matrix since the pdf line is translated afterwards!
      Matrix2D origMatrix = new Matrix2D(altMatrix.m_a,
        altMatrix.m_b,
        altMatrix.m_c,
        altMatrix.m_d,
        altMatrix.m_h,
        altMatrix.m_v);

      // Offsets are in text-space units: with width 200 and text length 120, Right shifts by 80
      // and Center by 40; Left keeps 0.
      double dXBack = 0;
      switch (this.TextAlign)
      {
        case System.Windows.Forms.HorizontalAlignment.Right:
          dXBack = totalRectWidth - elementTextWordRun.GetTextLength();
          break;
        case System.Windows.Forms.HorizontalAlignment.Center:
          dXBack = (totalRectWidth - elementTextWordRun.GetTextLength()) / 2;
          break;
        case System.Windows.Forms.HorizontalAlignment.Left:
          break;
      }

      // The line offset is newElementsCount * leading, for example 26 for the third line at size
      // 12.
      consolidateOffsets(p, dXBack, newElementsCount * leading, ref altMatrix);
      elementTextWordRun.SetTextMatrix(altMatrix);
      elementWriter.WriteElement(elementTextWordRun);

      // restore initial matrix before writing the pdf row element
      elementTextWordRun.SetTextMatrix(origMatrix);
    }

    /// <summary>
    /// consolidates the exact typewriter manual textwriter offset 
    /// corresponding to the current pdf page rotation
    /// </summary>
    /// <param name="p"></param>
    /// <param name="dXBack">manual X-offset</param>
    /// <param name="dYBack">manual Y-offset</param>
    /// <param name="altMatrix">Textmatrix translated to draw correctly in
    /// the context of the current page rotation</param>
    private void consolidateOffsets(Page p, double dXBack,
      double dYBack, ref Matrix2D altMatrix)
    {
      // The horizontal alignment offset and the downward line offset are mapped onto page axes for
      // the rotation; at 0 the y offset is negated because PDF y grows upward, and any other
      // rotation value throws.
      switch (p.GetRotation())
      {
        case Page.Rotate.e_270:
          altMatrix.Translate(-dYBack, -dXBack);
          break;
        case Page.Rotate.e_180:
          altMatrix.Translate(-dXBack, dYBack);
          break;
        case Page.Rotate.e_90:
          altMatrix.Translate(dYBack, dXBack);
          break;
        case Page.Rotate.e_0:
          altMatrix.Translate(dXBack, -dYBack);
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

  }
}
