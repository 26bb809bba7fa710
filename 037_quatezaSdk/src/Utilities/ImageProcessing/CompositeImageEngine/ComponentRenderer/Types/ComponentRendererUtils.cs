using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types
{
	/// <summary>
	/// Helpers shared by the component renderers: graphics setup, placement, text format and
	/// frame path.
	/// </summary>
	public static class ComponentRendererUtils
	{
		/// <summary>
		/// Graphics on the image with anti-aliased drawing and text. The caller disposes it.
		/// </summary>
		public static Graphics CreateHighQualityGraphics(Image image)
		{
			var graphics = Graphics.FromImage(image);
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
			graphics.CompositingQuality = CompositingQuality.HighQuality;
			graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
			return graphics;
		}

		/// <summary>
		/// Places the size inside the area by the component's alignment. A size larger than the
		/// area is cut to the area.
		/// </summary>
		public static RectangleF FitIntoArea(RectangleF area, SizeF size, AbstractSealGraphicComponent component)
		{
			float width = Math.Min(size.Width, area.Width);
			float height = Math.Min(size.Height, area.Height);

			float x = area.X;
			if (component.HAlign == HorizontalAlignment.Center)
				x += (area.Width - width) / 2;
			else if (component.HAlign == HorizontalAlignment.Right)
				x += area.Width - width;

			float y = area.Y;
			if (component.VAlign == VerticalAlignment.Center)
				y += (area.Height - height) / 2;
			else if (component.VAlign == VerticalAlignment.Bottom)
				y += area.Height - height;

			return new RectangleF(x, y, width, height);
		}

		/// <summary>
		/// Format for measuring and drawing the component's text: alignment as set, one line
		/// unless MultiLine, right-to-left reading when set.
		/// </summary>
		public static StringFormat CreateStringFormat(TextComponent textComponent)
		{
			var stringFormat = new StringFormat();

			StringAlignment near = StringAlignment.Near;
			StringAlignment far = StringAlignment.Far;
			if (textComponent.RightToLeft)
			{
				// with right-to-left reading, Near is the right edge
				stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				near = StringAlignment.Far;
				far = StringAlignment.Near;
			}

			if (textComponent.HAlign == HorizontalAlignment.Center)
				stringFormat.Alignment = StringAlignment.Center;
			else
				stringFormat.Alignment = textComponent.HAlign == HorizontalAlignment.Right ? far : near;

			if (textComponent.VAlign == VerticalAlignment.Center)
				stringFormat.LineAlignment = StringAlignment.Center;
			else
				stringFormat.LineAlignment = textComponent.VAlign == VerticalAlignment.Bottom ? StringAlignment.Far : StringAlignment.Near;

			if (!textComponent.MultiLine)
				stringFormat.FormatFlags |= StringFormatFlags.NoWrap;

			return stringFormat;
		}

		/// <summary>
		/// Path around the rectangle with the background's rounded corners. The radius is given in
		/// points and is at most half the shorter side.
		/// </summary>
		public static GraphicsPath RoundedRect(RectangleF rect, BackgroundComponent component, int dpi)
		{
			float radius = MetricConversion.PointsToPixels(component.BorderRoundingRadiusInPoints, (float)dpi);
			radius = Math.Min(radius, Math.Min(rect.Width, rect.Height) / 2);
			float diameter = radius * 2;

			var path = new GraphicsPath();
			if (radius > 0 && component.BorderRoundingTopLeft)
				path.AddArc(rect.Left, rect.Top, diameter, diameter, 180, 90);
			else
				path.AddLine(rect.Left, rect.Top, rect.Left, rect.Top);

			if (radius > 0 && component.BorderRoundingTopRight)
				path.AddArc(rect.Right - diameter, rect.Top, diameter, diameter, 270, 90);
			else
				path.AddLine(rect.Right, rect.Top, rect.Right, rect.Top);

			if (radius > 0 && component.BorderRoundingBottomRight)
				path.AddArc(rect.Right - diameter, rect.Bottom - diameter, diameter, diameter, 0, 90);
			else
				path.AddLine(rect.Right, rect.Bottom, rect.Right, rect.Bottom);

			if (radius > 0 && component.BorderRoundingBottomLeft)
				path.AddArc(rect.Left, rect.Bottom - diameter, diameter, diameter, 90, 90);
			else
				path.AddLine(rect.Left, rect.Bottom, rect.Left, rect.Bottom);

			path.CloseFigure();
			return path;
		}
	}
}
