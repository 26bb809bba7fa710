using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Version 1. This service function merges multiple images to one image and optionally writes text on it
    /// </summary>
    [DataContract]
    public sealed class CreateImageParameter_v1 : AccessTokenParameter_v1
    {
        /// <summary>
        /// Gets or sets the optional cache target in which the result of the signing service session should be stored. if empty the result will be generated inside the message
        /// </summary>
        [DataMember]
        public string TargetCacheName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [target cache in sessiononly].
        /// </summary>
        /// <value><c>true</c> if [target cache in sessiononly]; otherwise, <c>false</c>.</value>
        [DataMember]
        public bool TargetCacheSessionOnly { get; set; }

        /// <summary>
        /// Gets or sets the background color of the image (HTML formatted, supports transparency with 8 digit HTML, ex: #00000000)
        /// </summary>
        [DataMember]
        public string BackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets  the size of the image in pixels.
        /// </summary>
        [DataMember]
        public Size_v1 SizeInPixels { get; set; }

        /// <summary>
        /// Gets or sets the source images. This list is optional and can be empty
        /// </summary>
        [DataMember]
        public List<ImageCreationSource_v1> SourceImages { get; set; }

        /// <summary>
        /// Gets or sets the optional list of texts to be written to the image. This list is optional other than the SourceImages all supplied images are on 
        /// top of this image including the texts that are rendered at the same location
        /// </summary>
        [DataMember]
        public List<TextOverlay_v1> Texts { get; set; }

        #region Implementation
        /// <summary>
        /// Creates the img from me.
        /// </summary>
        /// <returns></returns>
        public Bitmap CreateBitmap()
        {
            // SizeInPixels must be set. A zero or negative width or height makes the Bitmap
            // constructor throw.
            Size size = this.SizeInPixels.ToDrawingSize();
            // The caller owns the returned bitmap and must dispose it.
            Bitmap result = new Bitmap(size.Width, size.Height);
            // The Graphics is disposed before returning, so all drawing is finished once the
            // bitmap is handed out.
            using (Graphics graph = Graphics.FromImage(result))
            {
                // Clear fills every pixel, including alpha, so the background must be drawn before
                // any layer.
                graph.Clear(ImageHelper.ParseColor(this.BackgroundColor));

                // A null or empty list just leaves the background.
                if (this.SourceImages != null)
                {
                    foreach (ImageCreationSource_v1 curSrc in this.SourceImages)
                    {
                        // List order is drawing order, so later sources cover earlier ones. A
                        // 100x50 source drawn into a 200x100 area is stretched to twice its size.
                        using (Bitmap cur = curSrc.RenderOverlayBitmap()) graph.DrawImage(cur, curSrc.AreaOnTargetImageInPixels.ToRectangle(), new Rectangle(0, 0, cur.Width, cur.Height), GraphicsUnit.Pixel);
                    }
                }

                // Texts are drawn after all images, so they appear above every image layer.
                if (this.Texts != null)
                {
                    foreach (TextOverlay_v1 curTxt in this.Texts) curTxt.Draw(graph);
                }
            }

            return result;
        }
        #endregion
    }
}
