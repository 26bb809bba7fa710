using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Describes one image layer for CreateBitmap. Its rendered bitmap is scaled to fill
    /// AreaOnTargetImageInPixels.
    /// </summary>
    [DataContract]
    public sealed class ImageCreationSource_v1 : OverlayImageDescriptor_v1
    {
        /// <summary>
        /// Represents the area of the source image is to be drawn to
        /// </summary>
        [DataMember]
        public Rectangle_v1 AreaOnTargetImageInPixels { get; set; }
    }
}
