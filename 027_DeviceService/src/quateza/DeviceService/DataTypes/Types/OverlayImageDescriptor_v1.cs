/*
 * Cuts an overlay image out of a bitmap in the resource store and returns it at the cropped area's
 * own size on a transparent background, optionally turning one color transparent. Unlike
 * ImageDescriptor_v1 it has no target size, so the output always matches the source area.
 */
using System.Drawing;
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Parameters;

namespace quateza.DeviceService.DataTypes.Types
{
    [DataContract]
    [KnownType(typeof(ImageCreationSource_v1))]
    public class OverlayImageDescriptor_v1
    {
        [DataMember]
        public string CacheName { get; set; }

        [DataMember]
        public Rectangle_v1 AreaOnCachedImageInPixels { get; set; }

        [DataMember]
        public string OptionalTransparentColor { get; set; }

        public Bitmap RenderOverlayBitmap()
        {
            using (Bitmap cachedBitmap = ResourceStore.Instance.LoadBitmap(this.CacheName))
            {
                // With no area given, the full cached image is used, as in ImageDescriptor_v1.
                Rectangle areaOnCachedImage = new Rectangle(0, 0, cachedBitmap.Width, cachedBitmap.Height);
                if (this.AreaOnCachedImageInPixels != null)
                {
                    areaOnCachedImage = this.AreaOnCachedImageInPixels.ToRectangle();
                }

                // Output size equals the source area, so an area of 100x40 at (10, 10) yields a
                // 100x40 bitmap.
                Bitmap result = ImageHelper.RenderBitmap(areaOnCachedImage.Size, Color.Transparent, cachedBitmap, areaOnCachedImage, false);
                // A null, empty or whitespace color string leaves the rendered image as is;
                // otherwise every pixel of the parsed color becomes transparent.
                if (!string.IsNullOrWhiteSpace(this.OptionalTransparentColor))
                {
                    result.MakeTransparent(ImageHelper.ParseColor(this.OptionalTransparentColor));
                }

                return result;
            }
        }
    }
}
