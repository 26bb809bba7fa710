/*
 * Serializable double-precision point that converts to the SDK's PointD or to an integer
 * System.Drawing Point.
 */
using System.Runtime.Serialization;
using quateza.Sdk.Utilities.Types;

namespace quateza.DeviceService.DataTypes.Types
{
    [DataContract]
    public sealed class Point_v1
    {
        [DataMember]
        public double X;

        [DataMember]
        public double Y;

        public PointD ToPointD()
        {
            return new PointD(X, Y);
        }

        public System.Drawing.Point ToPoint()
        {
            // The int cast truncates toward zero, so 3.9 becomes 3 and -2.7 becomes -2.
            return new System.Drawing.Point((int)X, (int)Y);
        }
    }
}
