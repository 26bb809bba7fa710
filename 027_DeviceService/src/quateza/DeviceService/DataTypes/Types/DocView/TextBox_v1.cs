/*
 * Serializable text box element that draws its Text inside the bounds handed over by the base
 * class, with the font produced by FitFontToArea for that text and area and the alignment taken
 * from FontSettings.
 */
using System.Drawing;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types.DocView
{
    [DataContract]
    public sealed class TextBox_v1 : AbstractTextElement_v1
    {
        [DataMember]
        public string Text { get; set; }

        public override FieldKind GetElementKind()
        {
            return FieldKind.TextBox;
        }

        protected override void DrawContent(Graphics graphic, Rectangle finalBounds)
        {
            // Whitespace-only text counts as empty, so nothing is drawn and no font or brush is
            // created.
            if (string.IsNullOrWhiteSpace(Text))
            {
                return;
            }
            // Drawing is skipped without an error when the font settings, their font or their
            // color string are missing, or when the color cannot be parsed.
            if (FontSettings?.Font != null && FontSettings.FontColor != null && ImageHelper.TryParseColor(FontSettings.FontColor, out Color color))
            {
                using (SolidBrush brush = new SolidBrush(color))
                using (Font font = this.FitFontToArea(graphic, Text, finalBounds))
                {
                    graphic.DrawString(Text, font, brush, finalBounds, FontSettings.CreateStringFormat());
                }
            }
        }
    }
}
