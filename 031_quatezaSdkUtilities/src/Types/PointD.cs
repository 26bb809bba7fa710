using System;

namespace quateza.Sdk.Utilities.Types
{
    /// <summary>
    /// Represents a point with double precision coordinates.
    /// </summary>
    [Serializable]
    public struct PointD
    {
        public static readonly PointD Empty = new PointD();

        private double _x;
        private double _y;

        public PointD(double x, double y)
            : this()
        {
            X = x;
            Y = y;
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
    }
}
