using System;

namespace quateza.Sdk.Utilities.Types
{
    /// <summary>
    /// Represents the four corner points of a quadrilateral.
    /// </summary>
    [Serializable]
    public class QuadPointD
    {
        public PointD LowerLeft { get; set; }

        public PointD LowerRight { get; set; }

        public PointD UpperLeft { get; set; }

        public PointD UpperRight { get; set; }
    }
}
