using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf
{
    #region PdfPageInformation

    /// <summary>
    /// Holds page and crop box sizes as stored, plus the rotation in degrees. Setters are internal,
    /// and the getters below swap the sides for quarter turns.
    /// </summary>
    public sealed class PdfPageInformation
    {
        public int PageRotationInDegrees { get; private set; }

        internal void SetPageRotationInDegrees(int rotationInDegrees) { PageRotationInDegrees = rotationInDegrees;}
        public SizeD PageSizeInPoints { get; private set; }

        internal void SetPageSizeInPoints(SizeD size) { PageSizeInPoints = size;}
        public SizeD CropBoxSizeInPoints { get; private set; }

        internal void SetCropBoxSizeInPoints(SizeD size) { CropBoxSizeInPoints = size;}
        /// <summary>
        /// The Crop Box size jn points, taking the rotation value into account.
        /// That means, the width is swapped with the height for
        /// page rotations of 90° or 270°
        /// </summary>
        public SizeD GetCropBoxSizeInPointsWithoutRotation()
        {
            return GetSizeWithoutRotation(CropBoxSizeInPoints, PageRotationInDegrees);
        }

        /// <summary>
        /// The Page size jn points, taking the rotation value into account.
        /// That means, the width is swapped with the height for
        /// page rotations of 90° or 270°
        /// </summary>
        public SizeD GetPageSizeInPointsWithoutRotation()
        {
            return GetSizeWithoutRotation(PageSizeInPoints, PageRotationInDegrees);
        }

        private static SizeD GetSizeWithoutRotation(SizeD pageSize, int rotationInDegrees)
        {
            // Integer division makes 90 and 270 odd quarter turns, so 612x792 at 270° returns
            // 792x612. Rotations of 0 and 180 keep the size.
            if (((rotationInDegrees / 90) % 2) == 1) //for Page roation by 90° or 270° we flip width and height
            {
                return new SizeD(pageSize.Height, pageSize.Width);
            }
            return pageSize;
        }
    }

    #endregion
}
