/*
 * Serializable reference to an image in the resource store that renders to a bitmap of
 * SizeInPixels, taking either the whole cached image or a chosen area of it as the source.
 * Subclasses override RenderBitmap to draw more onto that result.
 */
using System.Drawing;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types
{
    [DataContract]
    [KnownType(typeof(DocViewClickableArea_v1))]
    [KnownType(typeof(ImageDescriptorWithText_v1))]
    public class ImageDescriptor_v1
    {
        [DataMember]
        public string CacheName { get; set; }

        [DataMember]
        public Rectangle_v1 AreaOnCachedImageInPixels { get; set; }

        [DataMember]
        public Size_v1 SizeInPixels { get; set; }

        public virtual Bitmap RenderBitmap(Color optionalBackgroundColor)
        {
            using (Bitmap cachedBitmap = ResourceStore.Instance.LoadBitmap(this.CacheName))
            {
                // Without an explicit area the whole cached image is the source, so a 640x480
                // cached image gives the area (0, 0, 640, 480).
                Rectangle areaOnCachedImage = new Rectangle(0, 0, cachedBitmap.Width, cachedBitmap.Height);
                if (this.AreaOnCachedImageInPixels != null)
                {
                    areaOnCachedImage = this.AreaOnCachedImageInPixels.ToRectangle();
                }

                // The target size and the source area are passed separately, so the chosen area is
                // drawn into a bitmap of SizeInPixels.
                return ImageHelper.RenderBitmap(this.SizeInPixels.ToDrawingSize(), optionalBackgroundColor, cachedBitmap, areaOnCachedImage, false);
            }
        }
    }
}
