/*
 * Serializable rectangle built from a Point_v1 location and a Size_v1, convertible to the SDK's
 * double-based RectangleD or to an integer System.Drawing Rectangle, which the image descriptors
 * use as crop areas.
 */
using System.Runtime.Serialization;
using quateza.Sdk.Utilities.Types;

namespace quateza.DeviceService.DataTypes.Types
{
    [DataContract]
    public sealed class Rectangle_v1
    {
        private Point_v1 locationFromUpperLeft;
        private Size_v1 size;

        [DataMember]
        public Point_v1 LocationFromUpperLeft
        {
            get
            {
                return this.locationFromUpperLeft;
            }
            set
            {
                this.locationFromUpperLeft = value;
            }
        }

        [DataMember]
        public Size_v1 Size
        {
            get
            {
                return this.size;
            }
            set
            {
                this.size = value;
            }
        }

        public RectangleD ToRectangleD()
        {
            // Both the location and the size must be set before converting; a null one throws
            // NullReferenceException.
            return new RectangleD
            (
                this.LocationFromUpperLeft.X,
                this.LocationFromUpperLeft.Y,
                this.Size.Width,
                this.Size.Height
            );
        }

        public System.Drawing.Rectangle ToRectangle()
        {
            // Each value is truncated on its own, so location (1.6, 2.2) with size (10.9, 5.5)
            // gives (1, 2, 10, 5), and the far edge can end up to a pixel short of where rounding
            // would put it.
            return new System.Drawing.Rectangle
            (
                (int)this.LocationFromUpperLeft.X,
                (int)this.LocationFromUpperLeft.Y,
                (int)this.Size.Width,
                (int)this.Size.Height
            );
        }
    }
}
