using System;

namespace quateza.Sdk.Utilities.Types
{
    /// <summary>
    /// Represents a rectangle with double precision location and size.
    /// </summary>
    [Serializable]
    public struct RectangleD
    {
        private double _x;
        private double _y;
        private double _width;
        private double _height;

        public RectangleD(double x, double y, double width, double height)
            : this()
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public RectangleD(PointD location, SizeD size)
            : this(location.X, location.Y, size.Width, size.Height)
        {
        }

        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public PointD Location
        {
            get { return new PointD(X, Y); }
        }

        public SizeD Size
        {
            get { return new SizeD(Width, Height); }
        }

        public double Left
        {
            get { return X; }
        }

        public double Top
        {
            get { return Y; }
        }

        public double Right
        {
            get { return X + Width; }
        }

        public double Bottom
        {
            get { return Y + Height; }
        }

        /// <summary>
        /// True when rect lies wholly inside this rectangle, edges included.
        /// </summary>
        public bool Contains(RectangleD rect)
        {
            return X <= rect.X && rect.Right <= Right && Y <= rect.Y && rect.Bottom <= Bottom;
        }
    }
}
