/*
 * Describes a signature field as a positioned, serializable element and draws its optional label
 * centered horizontally and vertically inside the bounds the base class passes to DrawContent,
 * using the field's own font description and color string.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types.DocView
{
    [DataContract]
    public sealed class SignatureField_v1 : PositionedElement_v1
    {
        [DataMember]
        public string Label { get; set; }

        [DataMember]
        public Font_v1 Font { get; set; }

        [DataMember]
        public string FontColor { get; set; }

        public override FieldKind GetElementKind() => FieldKind.SignatureField;

        protected override void DrawContent(Graphics graphic, Rectangle finalBounds)
        {
            // A null or empty label draws nothing, so Font and FontColor are read only when there
            // is text to show.
            if (!string.IsNullOrEmpty(Label))
            {
                using (var brush = new SolidBrush(ImageHelper.ParseColor(FontColor)))
                using (var font = Font.CreateFont())
                {
                    graphic.DrawString(Label, font, brush, finalBounds, new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
                }
            }
        }
    }
}
