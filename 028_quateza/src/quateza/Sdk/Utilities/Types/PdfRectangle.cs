using System;

namespace quateza.Sdk.Utilities.Types
{
    /// <summary>
    /// Represents a rectangle object within a pdf document in PDF coordinate system orientation.
    /// </summary>
    [Serializable]
    public struct PdfRectangle
    {
        private double _x1;
        private double _y1;
        private double _x2;
        private double _y2;

        /// <summary>
        /// Values are stored as given and nothing reorders them, so X1 lies left of X2 and Y1 below
        /// Y2 only if the caller passes them that way.
        /// </summary>
        public PdfRectangle(double x1, double y1, double x2, double y2)
            : this()
        {
            // The chained this() has already zeroed every field, which lets the setters be called
            // here.
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
        }

        /// <summary>
        /// Returns the x axis of the left lower point of the rectangle.
        /// </summary>
        public double X1
        {
            get { return _x1; }
            set { _x1 = value; }
        }

        /// <summary>
        /// Returns the y axis of the left lower point of the rectangle.
        /// </summary>
        public double Y1
        {
            get { return _y1; }
            set { _y1 = value; }
        }

        /// <summary>
        /// Returns the x axis of the right upper point of the rectangle.
        /// </summary>
        public double X2
        {
            get { return _x2; }
            set { _x2 = value; }
        }

        /// <summary>
        /// Returns the y axis of the right upper pointf of the rectangle.
        /// </summary>
        public double Y2
        {
            get { return _y2; }
            set { _y2 = value; }
        }
    }
}
