/*
 * Check box element that draws an X across its clip rectangle only when it is checked and its
 * glyph color parses.
 */
using System;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types.DocView
{
	[DataContract]
	public sealed class CheckBox_v1 : AbstractCheckedElement_v1
	{
		public override FieldKind GetElementKind() => FieldKind.CheckBox;

		protected override void DrawContent(System.Drawing.Graphics g, System.Drawing.Rectangle clipRectangle)
		{
			if (this.Checked && this.GlyphColor != null && ImageHelper.TryParseColor(this.GlyphColor, out var checkColor))
			{
				var actualRect = clipRectangle;

				// Example: width 40 and border 2 give round(10 + 4) = 14, so the cross is inset 7
				// on the left and top, spans 26 pixels each way, and is drawn with a pen 7 wide.
				var minCheckBoxDim = (int)Math.Round(clipRectangle.Width * 0.25f + 2 * this.BorderThickness);
				// When the clip rectangle is smaller than this margin, the cross spans the whole
				// clip rectangle.
				if (clipRectangle.Width >= minCheckBoxDim && clipRectangle.Height >= minCheckBoxDim)
				{
					actualRect = new System.Drawing.Rectangle(
						clipRectangle.X + (int)Math.Round(minCheckBoxDim / 2f), 
						clipRectangle.Y + (int)Math.Round(minCheckBoxDim / 2f), 
						clipRectangle.Width - minCheckBoxDim, 
						clipRectangle.Height - minCheckBoxDim);
				}

				using (var p = new System.Drawing.Pen(checkColor, (int)Math.Round(minCheckBoxDim / 2f)))
				{
					g.DrawLine(p, new System.Drawing.Point(actualRect.Left, actualRect.Top), new System.Drawing.Point(actualRect.Right, actualRect.Bottom));
					g.DrawLine(p, new System.Drawing.Point(actualRect.Left, actualRect.Bottom), new System.Drawing.Point(actualRect.Right, actualRect.Top));
				}
			}
		}
	}
}
