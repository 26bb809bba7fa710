/*
 * Draws a radio-button element as a round shape: the background and border are ellipses instead of
 * rectangles. When the button is checked and the glyph color parses, a smaller filled ellipse is
 * drawn inside the bounds.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types.DocView;

[DataContract]
public sealed class RadioButton_v1 : AbstractCheckedElement_v1 {

	public RadioButton_v1() {
	}


	public override FieldKind GetElementKind() {
		return FieldKind.RadioButton;
	}


	protected override void FillBackground(Graphics graphics, Rectangle bounds, Color color) {
		using var brush = new SolidBrush(color);
		graphics.FillEllipse(brush, bounds);
	}


	protected override void DrawBorder(Graphics graphics, Rectangle bounds, Color color, int thickness) {
		using var pen = new Pen(color, BorderThickness);
		graphics.DrawEllipse(pen, bounds);
	}


	protected override void DrawContent(Graphics graphics, Rectangle bounds) {
		if (Checked && GlyphColor != null && ImageHelper.TryParseColor(GlyphColor, out var glyphColor)) {
			var adjusted = bounds;
			// The inset is 25% of the width plus twice the border thickness. Example: width 40 and
			// border 2 give 10 + 4 = 14, so the dot starts 7 pixels in and is 26 wide. If the
			// bounds are smaller than the inset in either direction, the dot fills the whole
			// bounds.
			var checkWidth = (int)Math.Round(bounds.Width * 0.25f);
			checkWidth += 2 * BorderThickness;
			if (bounds.Width >= checkWidth && bounds.Height >= checkWidth)
				adjusted = new Rectangle(bounds.X + (int)Math.Round(checkWidth / 2.0f), bounds.Y + (int)Math.Round(checkWidth / 2.0f), bounds.Width - checkWidth, bounds.Height - checkWidth);
			using var brush = new SolidBrush(glyphColor);
			graphics.FillEllipse(brush, adjusted);
		}
	}

}
