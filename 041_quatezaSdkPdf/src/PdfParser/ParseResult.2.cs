using System;
using quateza.Sdk.Pdf.PdfParser.Internal;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfParser
{
    /// <summary>
    /// A supporting-class for the 'PdfParser'
    /// 
    /// Describes a single Parse-Result
    /// </summary>
    public partial class ParseResult
    {
        private String _id;

        //value of the 'pattern'
        private readonly string _patternFound;
        public string PatternFound
        {
            get { return _patternFound; }
        }

        //content within the 'pattern'
        private string _enclosedValue;
        public string Value
        {
            get { return _enclosedValue; }
        }

        private void SetEnclosedValue(string value)
        {
            _enclosedValue = value;
        }

        private RectangleD _area;
        /// <summary>
        /// The bbox that was found for the pattern (or the old bbox if a pattern was already marked up)
        /// </summary>
        public RectangleD BoundingBox
        {
            get { return _area; }
            set { _area = value; }
        }

        /// <summary>
        /// Porvides the lower left-hand point in the bounding-box
        /// </summary>
        public PointD LowerLeft
        {
            get { return new PointD(BoundingBox.X, BoundingBox.Y); }
        }

        /// <summary>
        /// Porvides the upper right-hand point in the bounding-box
        /// </summary>
        public PointD UpperRight
        {
            // Origin plus size: X 10, Y 20, width 40, height 12 gives (50,32).
            get { return new PointD(BoundingBox.X + BoundingBox.Width, BoundingBox.Y + BoundingBox.Height); }
        }

        private int _pageNumber;
        /// <summary>
        /// The Page-Number where the result can be retirbutex to
        /// </summary>
        public int PageNumber
        {
            get { return _pageNumber; }
        }

        /// <summary>
        /// 'Page index' -- corresponds to the value returned in the 'PdfParser'
        /// </summary>
        private void SetPageNumber(int pageNumber)
        {
            // Page numbers are 1-based; zero and negatives throw.
            if (pageNumber < 1)
            {
                throw new ArgumentException("The PageNumber must be greater than 1");
            }
            
            _pageNumber = pageNumber;
        }

        /// <summary>
        /// Null or empty input is ignored and returns false, keeping the old value.
        /// </summary>
        public bool SetValue(string newValue)
        {
            if (string.IsNullOrEmpty(newValue))
            {
                return false;
            }

            SetEnclosedValue(newValue);
            return true;
        }

        private readonly bool _sigFieldAlreadyExists;
        /// <summary>
        /// present to determine whether a signature-field is already contained within this matched mark-up string
        /// </summary>
        public bool SigFieldAlreadyExists
        {
            get { return _sigFieldAlreadyExists; }
        }

        public string Id
        {
            get { return _id; }
            // Null or empty is ignored, so once set the Id cannot be cleared.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _id = value;
                }
            }
        }
    }
}
