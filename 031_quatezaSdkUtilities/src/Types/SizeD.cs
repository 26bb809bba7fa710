using System;

namespace quateza.Sdk.Utilities.Types
{
    /// <summary>
    /// Represents a size with double precision width and height.
    /// </summary>
    [Serializable]
    public struct SizeD
    {
        private double _width;
        private double _height;

        public SizeD(double width, double height)
            : this()
        {
            Width = width;
            Height = height;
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

        public static bool operator ==(SizeD left, SizeD right)
        {
            return left.Width == right.Width && left.Height == right.Height;
        }

        public static bool operator !=(SizeD left, SizeD right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is SizeD && this == (SizeD)obj;
        }

        public override int GetHashCode()
        {
            return Width.GetHashCode() ^ Height.GetHashCode();
        }
    }
}
