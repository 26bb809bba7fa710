/*
 * Draws a combo-box element in one of two states. When collapsed it shows the selected item's text
 * with a down-arrow glyph at the right edge. When expanded it uses the base selection drawing and
 * becomes a list with one row per non-null item. It is also moved up so the selected row sits
 * where the collapsed box was. The `Expanded` flag is serialized, and it drives the choices made
 * in `DrawContent`, `ComputeLocation` and `ComputeSize`.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;

#nullable enable

namespace quateza.DeviceService.DataTypes.Types.DocView;

[DataContract]
public sealed class ComboBox_v1 : AbstractSelectionElement_v1 {

	private bool _expanded;


	public ComboBox_v1() {
	}


	[DataMember]
	public bool Expanded {
		get => _expanded;
		set => _expanded = value;
	}


	public override FieldKind GetElementKind() {
		return FieldKind.ComboBox;
	}


	protected override void DrawContent(Graphics graphics, Rectangle bounds) {
		if (!Expanded) {
			// The text shown is the `Value` of the first selected item. If `Items` is null,
			// nothing is selected, or the value is blank, nothing is drawn.
			var selection = Items?.FirstOrDefault(item => item?.IsSelected == true)?.Value;
			if (string.IsNullOrWhiteSpace(selection))
				return;
			if (FontSettings.Font != null) {
				if (FontSettings?.FontColor != null && ImageHelper.TryParseColor(FontSettings.FontColor, out var fontColor)) {
					using var brush = new SolidBrush(fontColor);
					// The font is fitted to the text with the glyph appended, so both the text and
					// the arrow fit inside the bounds.
					using var font = FitFontToArea(graphics, $"{selection} {'▼'}", bounds);
					using var format = new StringFormat {Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center};
					var txSize = graphics.MeasureString('▼'.ToString(), font, bounds.Size, format);
					// The glyph box sits at the right edge, and its width is the measured arrow
					// width plus twice the border thickness. The text is then drawn in whatever
					// width remains.
					var glyphRect = new Rectangle(
						bounds.Right - 2 * BorderThickness - (int)Math.Ceiling(txSize.Width), bounds.Y,
						 (int)Math.Ceiling(txSize.Width) + 2 * BorderThickness,   bounds.Height
					);
					graphics.DrawString('▼'.ToString(), font, brush, glyphRect, format);
					graphics.DrawString(selection, font, brush, new Rectangle(bounds.X, bounds.Y, bounds.Width - glyphRect.Width, bounds.Height), FontSettings.CreateStringFormat());
				}
			}
		}
		else
			base.DrawContent(graphics, bounds);
	}


	protected override Point ComputeLocation(Point origin, Size? containerSize = null) {
		var point = base.ComputeLocation(origin, containerSize);
		if (Expanded) {
			// `FindIndex` gives -1 when no item is selected, and a null `Items` gives 0; the next
			// line clamps both cases to 0. Example: index 2 with 20-pixel rows moves y up by 40.
			// The result is then clamped between 0 and the container height, with no upper limit
			// when no container size is given.
			var selectedIndex = Items?.Where(item => item != null).ToList().FindIndex(item => item.IsSelected) ?? 0;
			selectedIndex = Math.Max(0, selectedIndex);
			var y = point.Y - selectedIndex * GetItemRowHeight();
			return new Point(point.X, Math.Max(0, Math.Min(y, containerSize?.Height ?? int.MaxValue)));
		}
		return point;
	}


	protected override Size ComputeSize() {
		var width = (int)SizeInPixels!.Width;
		// When expanded, the height is the row height times the number of non-null items, for
		// example 3 items of 25 pixels gives 75. A null `Items` gives 1. `SizeInPixels` must be
		// set here.
		var height = Expanded
			? (SizeInPixels!.Height * Items?.Count(item => item != null)) ?? 1d
			: SizeInPixels!.Height;
		return new Size(width, (int)height);
	}
}
