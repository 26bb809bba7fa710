/*
 * Serializable named rectangle, given as an upper-left pixel point and a pixel size, that converts
 * into the SDK's ClickableArea; the conversion always sets NeedsSignatureData to false.
 */
using System.Runtime.Serialization;
using quateza.Sdk.Biometric.Signature.Types;

namespace quateza.DeviceService.DataTypes.Types
{
    [DataContract]
    public sealed class ConfirmationClickableArea_v1
    {
        [DataMember]
        public string Name;

        [DataMember]
        public Point_v1 LocationInPixelsFromUpperLeft;

        [DataMember]
        public Size_v1 SizeInPixels;

        public ClickableArea ToClickableArea()
        {
            return new ClickableArea()
            {
                Name = this.Name,
                Area = new System.Drawing.Rectangle(this.LocationInPixelsFromUpperLeft.ToPoint(), this.SizeInPixels.ToDrawingSize()),
                NeedsSignatureData = false
            };
        }
    }
}
