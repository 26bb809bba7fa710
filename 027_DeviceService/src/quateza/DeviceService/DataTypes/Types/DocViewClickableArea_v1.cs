/*
 * Image descriptor placed at a pixel offset that becomes a clickable bitmap: the image is rendered
 * on a transparent background and paired with a hit area at that offset and of the descriptor's
 * size.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using quateza.Sdk.Biometric.Signature.Types;

namespace quateza.DeviceService.DataTypes.Types
{
    [DataContract]
    public sealed class DocViewClickableArea_v1 : ImageDescriptor_v1
    {
        [DataMember]
        public Point_v1 LocationInPixelsFromUpperLeft;

        internal ClickableBitmap CreateClickableArea()
        {
            // Every call names the area with a new GUID string and marks it as not needing
            // signature data.
            return new ClickableBitmap(RenderBitmap(Color.Transparent), new ClickableArea()
            {
                Name = Guid.NewGuid().ToString(),
                Area = new Rectangle(this.LocationInPixelsFromUpperLeft.ToPoint(), this.SizeInPixels.ToDrawingSize()),
                NeedsSignatureData = false
            });
        }
    }
}
