using System.Drawing;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfView
{
  #region [internal] {class} PdfPageItem
  /// <summary>
  /// One page of the <see cref="PdfViewControl"/>: where it sits in the scrollable area, how large
  /// it is shown and the page image the <see cref="PageRenderer"/> keeps for it.
  /// </summary>
  internal class PdfPageItem
  {
    #region [private] {fields} ...
    private readonly SignatureImage page;
    #endregion


    #region [public] PdfPageItem(SignatureImage page) : class constructor
    public PdfPageItem(SignatureImage page)
    {
      this.page = page;
    }
    #endregion
    #region [public] int PdfPageNumber { get }
    /// <summary>
    /// 1-based.
    /// </summary>
    public int PdfPageNumber
    {
      get { return page.GetPageNumber(); }
    }
    #endregion
    #region [public] Point Offset { get, set }
    /// <summary>
    /// Top-left corner of the page in the scrollable area, in pixels.
    /// </summary>
    public Point Offset { get; set; }
    #endregion
    #region [public] Size Size { get }
    public Size Size { get; private set; }
    #endregion


    #region [public] Size CalculateViewSizeForPdfRenderZoom(double zoom)
    public Size CalculateViewSizeForPdfRenderZoom(double zoom)
    {
      return page.GetPixelSize(zoom);
    }
    #endregion
    #region [public] void Resize(Size size)
    public void Resize(Size size)
    {
      Size = size;
    }
    #endregion
    #region [public] PointD GetPdfPageCoordinatesInPointsFromLowerLeftForLocation(Point pointInPixelsFromPageTopLeft)
    /// <summary>
    /// Pixels on the shown page to PDF points from its lower-left corner.
    /// </summary>
    public PointD GetPdfPageCoordinatesInPointsFromLowerLeftForLocation(Point pointInPixelsFromPageTopLeft)
    {
      SizeD pageSize = page.GetPageInformation().PageSizeInPoints;
      return new PointD(pointInPixelsFromPageTopLeft.X * pageSize.Width / Size.Width,
                        pageSize.Height - pointInPixelsFromPageTopLeft.Y * pageSize.Height / Size.Height);
    }
    #endregion
    #region [public] Point GetPixelCoordinatesFromTopLeftForPdfLocation(int pageNumber, PointD pointInPointsFromLowerLeft)
    /// <summary>
    /// PDF points from the lower-left corner to pixels on the shown page.
    /// </summary>
    public Point GetPixelCoordinatesFromTopLeftForPdfLocation(int pageNumber, PointD pointInPointsFromLowerLeft)
    {
      SizeD pageSize = page.GetPageInformation().PageSizeInPoints;
      return new Point((int) (pointInPointsFromLowerLeft.X * Size.Width / pageSize.Width),
                       (int) ((pageSize.Height - pointInPointsFromLowerLeft.Y) * Size.Height / pageSize.Height));
    }
    #endregion
    #region [public] void DrawPdfViewInGraphics(Graphics graphToDrawPdfIn, Point location)
    /// <summary>
    /// Draws the rendered page scaled to <see cref="Size"/>; a page not rendered yet is drawn white.
    /// </summary>
    public void DrawPdfViewInGraphics(Graphics graphToDrawPdfIn, Point location)
    {
      Rectangle pageRect = new Rectangle(location, Size);
      lock (page)
      {
        Bitmap image = page.GetImage();
        if (image != null)
        {
          graphToDrawPdfIn.DrawImage(image, pageRect);
          return;
        }
      }

      graphToDrawPdfIn.FillRectangle(Brushes.White, pageRect);
    }
    #endregion
  }
  #endregion
}
