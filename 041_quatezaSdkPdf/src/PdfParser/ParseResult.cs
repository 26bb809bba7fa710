namespace quateza.Sdk.Pdf.PdfParser
{
    using System;
    using quateza.Sdk.Utilities.Types;

    public partial class ParseResult
    {
        /// <summary>
        /// Stays null until a non-empty value is assigned through Id.
        /// </summary>
        private string id;

        /// <summary>
        /// The string pattern found inside the document
        /// </summary>
        public String PatternFound { get; }

        /// <summary>
        /// The value found in the document inbetween the patterns denoted by the SigStringConfiguration.
        /// This value later gets parsed, if it's a SigString, containing the available sigProperties in it.
        /// </summary>
        public string Value { get; private set; }

        private void SetValueInternal(string value) => Value = value;

        /// <summary>
        /// The bounding box the pattern found in the document belongs to in digitizerspace.
        /// </summary>
        public RectangleD BoundingBox { get; set; }

        /// <summary>
        /// Convenience property for getting the lower left corner of <see cref="BoundingBox"/>.
        /// </summary>
        public PointD LowerLeft => new PointD(BoundingBox.X, BoundingBox.Y);

        /// <summary>
        /// Convenience property for getting the upper right corner of <see cref="BoundingBox"/>.
        /// </summary>
        public PointD UpperRight => new PointD(BoundingBox.X + BoundingBox.Width, BoundingBox.Y + BoundingBox.Height);

        /// <summary>
        /// The page number the pattern was found on in the basic pdf document (not with the signature inserted -> the original document)
        /// </summary>
        public int PageNumber { get; private set; }

        /// <summary>
        /// Page numbers are 1-based; zero or negative throws, leaving the previous PageNumber
        /// unchanged.
        /// </summary>
        private void SetPageNumber(int pageNumber)
        {
            if (pageNumber < 1)
                throw new ArgumentException("Page number can not be lesser 1");
            PageNumber = pageNumber;
        }

        /// <summary>
        /// A null or empty value is rejected and returns false, leaving the current Value in place.
        /// </summary>
        public bool SetValue(string newValue)
        {
            if (string.IsNullOrEmpty(newValue))
                return false;

            SetValueInternal(newValue);
            return true;
        }

        /// <summary>
        /// Denotes wether there exists a sig field with the given name in the original document.
        /// If `true`, the plugin operator is possibly trying to overwrite an existing signature.
        /// </summary>
        public bool SigFieldAlreadyExists { get; }

        public string Id
        {
            get => id;
            // Null or empty assignments are ignored, so once set, the id cannot be cleared back to
            // null or empty.
            set
            {
                if (!string.IsNullOrEmpty(value))
                    id = value;
            }
        }
    }
}
