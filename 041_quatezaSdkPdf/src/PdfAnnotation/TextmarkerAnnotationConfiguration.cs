/*
 * Adds a read-only highlight annotation to one page of a PDF, built from a four-corner quad, a
 * packed ARGB colour integer and a page number. AddAnnotationToPdf checks the page first, then
 * gets a TextMarkup from GetTextMarkupHighlight, whose bounds come from GetAnnotationRectangle. It
 * then sets the colour, the read-only flag, the quad points, a fresh name, an empty popup and the
 * dates. Only then does it refresh the appearance and append the annotation to the page, with the
 * PDF/A check last.
 */
namespace quateza.Sdk.Pdf.PdfAnnotation
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Drawing;
  using System.IO;
  using pdftron.PDF;
  using quateza.Sdk.Pdf.Exceptions;
  using quateza.Sdk.Utilities.Types;
  using SDFOBJ = pdftron.SDF.Obj;
  using TextMarkup = pdftron.PDF.Annots.TextMarkup;

  /// <summary>
  /// The configuration class for adding text markers to a pdf.
  /// </summary>
  public class TextmarkerAnnotationConfiguration : AnnotationConfiguration
  {
    #region Ctor
    /// <summary>
    /// Initializes a new instance of the <see cref="TextmarkerAnnotationConfiguration"/> class.
    /// </summary>
    /// <param name="pageNumber">The page number.</param>
    /// <param name="colorOfAnnotation">The color of annotation.</param>
    /// <param name="positionOfMarkup">The position of markup.</param>
    public TextmarkerAnnotationConfiguration(int pageNumber, int colorOfAnnotation, QuadPointD positionOfMarkup)
    {
      this.PageNumber = pageNumber;
      this.ColorOfAnnotation = colorOfAnnotation;
      this.PositionOfMarkup = positionOfMarkup;
    }
    #endregion
    #region Properties
    /// <summary>
    /// Gets or sets the color of the annotation.
    /// </summary>
    /// <value>
    /// The color of the annotation.
    /// </value>
    public int ColorOfAnnotation { get; set; }

    /// <summary>
    /// Gets or sets the position of markup.
    /// </summary>
    /// <value>
    /// The position of markup.
    /// </value>
    public QuadPointD PositionOfMarkup { get; set; }
    #endregion
    #region Methods
    /// <summary>
    /// Gets the annotation rectangle.
    /// </summary>
    /// <returns>The annotation rectangle.</returns>
    /// <exception cref="TextmarkerAnnotationMissingPositionException">TextmarkerAnnotationMissingPositionException.</exception>
    public Rect GetAnnotationRectangle()
    {
      // A missing quad fails here, before any annotation object is created in the document.
      if (this.PositionOfMarkup == null)
      {
        throw new TextmarkerAnnotationMissingPositionException();
      }

      var rect = new Rect();
      // Each bound uses the two corners on that side. For example, LowerLeft (10,20), UpperLeft
      // (12,40), UpperRight (60,42) and LowerRight (58,18) give x1=10, y1=18, x2=60 and y2=42.
      rect.x1 = Math.Min(this.PositionOfMarkup.LowerLeft.X, this.PositionOfMarkup.UpperLeft.X);
      rect.y1 = Math.Min(this.PositionOfMarkup.LowerLeft.Y, this.PositionOfMarkup.LowerRight.Y);
      rect.x2 = Math.Max(this.PositionOfMarkup.UpperRight.X, this.PositionOfMarkup.LowerRight.X);
      rect.y2 = Math.Max(this.PositionOfMarkup.UpperLeft.Y, this.PositionOfMarkup.UpperRight.Y);

      return rect;
    }

    /// <summary>
    /// Adds the annotation to PDF.
    /// </summary>
    /// <param name="pdfDocument">The PDF document.</param>
    internal override void AddAnnotationToPdf(PDFDoc pdfDocument)
    {
      Page selectedPageFromPdf = pdfDocument.GetPage(this.PageNumber);
      if (selectedPageFromPdf == null)
      {
        throw new PdfPageDoesNotExistException(this.PageNumber);
      }

      TextMarkup newTextMarkup = this.GetTextMarkupHighlight(pdfDocument);

      // Color.FromArgb reads the integer as packed alpha, red, green and blue bytes, and the 3
      // passed to SetColor is the number of colour components.
      using (ColorPt textColor = PdfNetUtils.ToColorPt(System.Drawing.Color.FromArgb(this.ColorOfAnnotation)))
      {
        newTextMarkup.SetColor(textColor, 3);
      }

      newTextMarkup.SetFlag(pdftron.PDF.Annot.Flag.e_read_only, true);

      SDFOBJ textMarkupObject = newTextMarkup.GetSDFObj();
      // A new array is put under the quad points key and filled with eight numbers in the order
      // upper-left, upper-right, lower-left, lower-right, each as x then y.
      SDFOBJ quadpoints = textMarkupObject.PutArray(Resources.PDF_TEXTMARKER_FIELD_QUADPOINTS);
      quadpoints.PushBackNumber(this.PositionOfMarkup.UpperLeft.X);
      quadpoints.PushBackNumber(this.PositionOfMarkup.UpperLeft.Y);
      quadpoints.PushBackNumber(this.PositionOfMarkup.UpperRight.X);
      quadpoints.PushBackNumber(this.PositionOfMarkup.UpperRight.Y);
      quadpoints.PushBackNumber(this.PositionOfMarkup.LowerLeft.X);
      quadpoints.PushBackNumber(this.PositionOfMarkup.LowerLeft.Y);
      quadpoints.PushBackNumber(this.PositionOfMarkup.LowerRight.X);
      quadpoints.PushBackNumber(this.PositionOfMarkup.LowerRight.Y);
      // A new GUID is made on every call, so each added highlight gets its own name.
      textMarkupObject.PutString(Resources.PDF_ANNOTATION_FIELD_NM, Guid.NewGuid().ToString());

      using (pdftron.PDF.Rect rect = new Rect(0, 0, 0, 0))
      {
        // The popup is created with a zero-size rectangle and attached before the dates and
        // appearance are set.
        using (pdftron.PDF.Annots.Popup pdfTronPopup = pdftron.PDF.Annots.Popup.Create(pdfDocument, rect))
        {
          newTextMarkup.SetPopup(pdfTronPopup);
        }
      }

      PdfNetUtils.AddCreationAndModifiedDate(textMarkupObject, this.CreationDateInUtc);

      // The appearance is refreshed after the colour and quad points are written, so that it is
      // built from them before the annotation goes onto the page.
      newTextMarkup.RefreshAppearance();
      selectedPageFromPdf.AnnotPushBack(newTextMarkup);

      // This runs only once the annotation is on the page, and it passes a zero rectangle.
      this.CheckAndAddPdfACompliancy(pdfDocument, newTextMarkup, new Rect(0, 0, 0, 0));
    }
    #endregion Methods
    #region Private
    /// <summary>
    /// Creates a generic highlight annotation over the bounding rectangle and wraps its SDF object
    /// in a TextMarkup. The rectangle, annotation and object wrappers are disposed on return, but
    /// the TextMarkup built from that object is kept.
    /// </summary>
    private TextMarkup GetTextMarkupHighlight(PDFDoc doc)
    {
      using (pdftron.PDF.Rect annotationRect = this.GetAnnotationRectangle())
      {
        using (var pdfTronAnnotation = pdftron.PDF.Annot.Create(doc, pdftron.PDF.Annot.Type.e_Highlight, annotationRect))
        {
          using (SDFOBJ objectOfAnnotation = pdfTronAnnotation.GetSDFObj())
          {
            return new pdftron.PDF.Annots.TextMarkup(objectOfAnnotation);
          }
        }
      }
    }
    #endregion Private
  }
}
