/*
 * Caches the rendered bitmap of one PDF page along with the scale it was rendered at, the page
 * number and the page information. It also reports the pixel size a given scale would need. The
 * TRACE define keeps the Trace calls in this file compiled in.
 */
#define TRACE
using System;
using System.Diagnostics;
using System.Drawing;
using quateza.Sdk.Pdf;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Types;

/// <summary>
/// Kapselt eine gerenderte Version einer PDF Seite
/// </summary>
internal sealed class SignatureImage
{
  private Bitmap ActualBitmap;
  private double ScaleRatio;
  private PdfPageInformation PageInfo;
  private int PageNumber;

  /// <param name="pageNumber">1-Basiert</param>
  public SignatureImage(int pageNumber, PdfPageInformation PageInfo)
  {
    this.SetPageNumber(pageNumber);
    this.SetPageInformation(PageInfo);
  }

  public PdfPageInformation GetPageInformation()
  {
    return this.PageInfo;
  }

  private void SetPageInformation(PdfPageInformation value)
  {
    this.PageInfo = value;
  }

  public int GetPageNumber()
  {
    return this.PageNumber;
  }

  /// <summary>
  /// 1 based!
  /// </summary>
  /// <param name="value"></param>
  private void SetPageNumber(int value)
  {
    this.PageNumber = value;
  }

  public bool HasImage()
  {
    return this.ActualBitmap != null;
  }

  public bool MatchesScale(double scaleRatio)
  {
    if (!this.HasImage())
      return false;
    // Scales differing by less than 0.5 count as a match. A request for 1.2 reuses a bitmap
    // rendered at 1.0, but 1.5 does not.
    return Math.Abs(scaleRatio - this.ScaleRatio) < 0.5;
  }

  public void SetImage(double scaleRatio, Bitmap bmp)
  {
    Trace.WriteLine(string.Format("(renderer.{0}.Bitmap = created)", this.GetPageNumber(), scaleRatio));
    // The previous bitmap is replaced without being disposed; ClearImage is the only method here
    // that disposes one.
    this.ActualBitmap = bmp;
    this.ScaleRatio = scaleRatio;
  }

  public void ClearImage()
  {
    Trace.WriteLine(string.Format("(renderer.{0}.Bitmap = null)", this.GetPageNumber()));
    if (this.ActualBitmap == null)
      return;
    this.ActualBitmap.Dispose();
    this.ActualBitmap = null;
  }

  public Bitmap GetImage()
  {
    return this.ActualBitmap;
  }

  public Size GetPixelSize(double scaleRatio)
  {
    // The conversion factor is 96 times the scale, so a scale of 1.5 passes 144.
    double factor = 96.0 * scaleRatio;
    SizeD sizeD = MetricConversion.PointsToPixels(this.GetPageInformation().PageSizeInPoints, factor);
    // Each dimension is truncated to an integer and never drops below 1 pixel.
    return new Size((int) Math.Max(1.0, sizeD.Width), (int) Math.Max(1.0, sizeD.Height));
  }
}
