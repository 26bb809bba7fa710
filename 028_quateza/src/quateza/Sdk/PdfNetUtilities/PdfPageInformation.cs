using System;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.PdfNetUtilities
{
  /// <summary>
  /// Provides information about a page in a PDF document.
  /// </summary>
  /// <remarks>
  /// Please refer to PDF Reference, Sixth Edition, Version 1.7, chapter 3.6.1, Tabel 3.24 when reading this documentation.
  /// </remarks>
  public sealed class PdfPageInformation
  {
    #region fields
    /// <summary>
    /// The number of degrees by which the page is to be rotated clockwise when displayed or
    /// printed. The value shall be a multiple of 90. Default value: 0.
    /// </summary>
    private int _pageRotation;
    /// <summary>
    /// PageSize in points
    /// </summary>
    private SizeD _pageSize;
    /// <summary>
    /// The crop box as defined in the pdf standard (PDF Reference, Sixth Edition, Version 1.7, chapter 3.6.1, Tabel 3.27, row 6).
    /// </summary>
    private SizeD _cropBox;

    #endregion

    #region properties

    /// <summary>
    /// The number of degrees by which the page is to be rotated clockwise when displayed or
    /// printed. The value shall be a multiple of 90. Default value: 0.
    /// </summary>
    public int PageRotationInDegrees
    {
      get { return _pageRotation; }
    }
    /// <summary>
    /// PageSize in points. Please note, that the pageSize (and likewise the CropBoxSize) may be influced by the rotation
    /// set in the pdf itself. To get the page size irrelevant of the rotation, you'll need to rotate the dimensions
    /// with -rotation in degrees.
    /// </summary>
    /// <example>
    /// //(imagine rotation is set at 90 degrees (landscape))
    /// rotationIrrelevantPageSize = this.PageSizeInPoints;
    /// rotationIrrelevantPageSize.Rotate(-1 * PageRotationInDegrees);
    /// return rotationIrrelevantPageSize; //these values will be now in portrait.
    /// </example>
    public SizeD PageSizeInPoints
    {
      get { return _pageSize; }
    }

    /// <summary>
    /// The crop box as defined in the pdf standard (PDF Reference, Sixth Edition, Version 1.7, chapter 3.6.1, Tabel 3.27, row 6).
    /// Please note, that the cropBox in pdf files must not necessarily aligned in a same way as the rotation.
    /// roation in that case, even though pdf standard did not define it, is equal to a clockwise rotation,
    /// in points.
    /// </summary>
    public SizeD CropBoxSizeInPoints
    {
      get { return _cropBox; }
    }

    /// <summary>
    ///   Returns the page size as the pdf would have it without any rotation.
    /// </summary>
    public SizeD GetPageSizeInPointsWithoutRotation()
    {
      // Swapping width and height is its own inverse, so passing the rotation itself gives the
      // same result as rotating by its negative.
      return RotateSize(PageSizeInPoints, PageRotationInDegrees);
    }

    /// <summary>
    ///   Returns the crop box size as the pdf would have it without any rotation.
    /// </summary>
    public SizeD GetCropBoxSizeInPointsWithoutRotation()
    {
      return RotateSize(CropBoxSizeInPoints, PageRotationInDegrees);
    }

    /// <summary>
    ///   Returns a rotated size.
    /// </summary>
    /// <param name="size">The size to rotate.</param>
    /// <param name="rotationInDegrees">Must be a multiple of 90, e.g. 90 or 270.</param>
    private static SizeD RotateSize(SizeD size, int rotationInDegrees)
    {
      // Integer division truncates toward zero, so 270 gives 3, 180 gives 2 and -90 gives -1.
      int rotations = rotationInDegrees / 90;
      // In C# the remainder keeps the dividend's sign, so -1 % 2 is -1; testing against zero
      // rather than 1 lets negative quarter turns swap as well.
      if (rotations % 2 != 0)
      {
        // An odd number of quarter turns exchanges width and height, e.g. 595 x 842 at 90 degrees
        // becomes 842 x 595.
        return new SizeD(size.Height, size.Width);
      }

      // Even quarter turns (0, 180, 360) leave the dimensions unchanged.
      return size;
    }

    #endregion properties
    #region internally settable

    /// <summary>
    /// Do not call this method at runtime.
    /// </summary>
    internal void setPageRotation(int pageRotation)
    {
      // Stored as given; RotateSize only looks at whether rotation / 90 is odd.
      _pageRotation = pageRotation;
    }


    /// <summary>
    /// Do not call this method at runtime.
    /// </summary>
    internal void setPageSizeInPoints(SizeD pageSize)
    {
      _pageSize = pageSize;
    }

    /// <summary>
    /// Do not call this method at runtime.
    /// </summary>
    internal void SetCropBoxSizeInPoints(SizeD cropBox)
    {
      _cropBox = cropBox;
    }

    #endregion internally settable
  }
}
