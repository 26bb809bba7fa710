/*
 * Holds a PDF page's rotation, page size and crop box, settable only inside the assembly, and
 * returns either size with width and height swapped when the rotation is an odd multiple of 90
 * degrees.
 */
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf
{
	public sealed class PdfPageInformation
	{
		private int _pageRotationInDegrees;
		private SizeD _pageSizeInPoints;
		private SizeD _cropBoxSizeInPoints;

		public int PageRotationInDegrees
		{
			get { return _pageRotationInDegrees; }
			internal set { _pageRotationInDegrees = value; }
		}
		public SizeD PageSizeInPoints
		{
			get { return _pageSizeInPoints; }
			internal set { _pageSizeInPoints = value; }
		}
		public SizeD CropBoxSizeInPoints
		{
			get { return _cropBoxSizeInPoints; }
			internal set { _cropBoxSizeInPoints = value; }
		}

		public SizeD GetCropBoxSizeInPointsWithoutRotation()
		{
			return GetSizeWithoutRotation(CropBoxSizeInPoints, PageRotationInDegrees);
		}

		public SizeD GetPageSizeInPointsWithoutRotation()
		{
			return GetSizeWithoutRotation(PageSizeInPoints, PageRotationInDegrees);
		}


		private static SizeD GetSizeWithoutRotation(SizeD size, int pageRotation)
		{
			// Integer division truncates: 90 or 270 give quotients 1 and 3, so the size is
			// swapped; 0 or 180 give 0 and 2, so it is returned unchanged.
			if ((pageRotation / 90) % 2 == 1)
			{
				return new SizeD(size.Height, size.Width);
			}
			else
			{
				return size;
			}
		}
	}
}
