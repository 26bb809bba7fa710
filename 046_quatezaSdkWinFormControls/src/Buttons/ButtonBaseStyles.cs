using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.WinFormControls.Tools;

namespace quateza.Sdk.WinFormControls.Buttons
{
	/// <summary>
	/// Colours per state and corner radius of the flat dialog buttons (ConfirmButton,
	/// CancelButton); the callers set them one by one.
	/// </summary>
	public abstract partial class ButtonBase
	{
		private Color backColorEnabled;
		private Color backColorDisabled;
		private Color backColorHighlight;
		private Color borderColorEnabled;
		private Color borderColorDisabled;
		private Color borderColorHighlight;
		private Color borderColorFocused;
		private Color textColorEnabled;
		private Color textColorDisabled;
		private Color textColorHighlight;
		private double roundingRadius;
		private bool cornerRegion;

		public void SetBackColorEnabled(Color color) { backColorEnabled = color; Invalidate(); }
		public void SetBackColorDisabled(Color color) { backColorDisabled = color; Invalidate(); }
		public void SetBackColorHighlight(Color color) { backColorHighlight = color; Invalidate(); }
		public void SetBorderColorEnabled(Color color) { borderColorEnabled = color; Invalidate(); }
		public void SetBorderColorDisabled(Color color) { borderColorDisabled = color; Invalidate(); }
		public void SetBorderColorHighlight(Color color) { borderColorHighlight = color; Invalidate(); }
		public void SetBorderColorFocused(Color color) { borderColorFocused = color; Invalidate(); }
		public void SetTextColorEnabled(Color color) { textColorEnabled = color; Invalidate(); }
		public void SetTextColorDisabled(Color color) { textColorDisabled = color; Invalidate(); }
		public void SetTextColorHighlight(Color color) { textColorHighlight = color; Invalidate(); }

		public void SetRoundingRadius(double radius)
		{
			roundingRadius = radius;
			Invalidate();
		}

		/// <summary>
		/// Rounds the corners and clips the control to them, so the corners neither draw nor take
		/// clicks; the clip follows later size changes.
		/// </summary>
		public void SetCornerRegion(double radius)
		{
			cornerRegion = true;
			SetRoundingRadius(radius);
			Region = new Region(RoundedPath(ClientRectangle));
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (cornerRegion)
				Region = new Region(RoundedPath(ClientRectangle));
		}

		private GraphicsPath RoundedPath(Rectangle rect)
		{
			if (roundingRadius > 0)
				return rect.RoundedRect((float)roundingRadius);

			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(rect);
			return path;
		}

		/// <summary>
		/// Paints the button flat in the colours of its state: disabled, highlighted while the
		/// mouse is over it or presses it, else enabled; the border of the focused button takes
		/// the focus colour.
		/// </summary>
		protected void PaintStyled(PaintEventArgs e)
		{
			bool highlight = btnEntered || btnClicked;
			Color back = !Enabled ? backColorDisabled : highlight ? backColorHighlight : backColorEnabled;
			Color border = !Enabled ? borderColorDisabled : highlight ? borderColorHighlight : Focused ? borderColorFocused : borderColorEnabled;
			Color text = !Enabled ? textColorDisabled : highlight ? textColorHighlight : textColorEnabled;

			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			if (FillBaseRectWithParentColor && Parent != null)
				e.Graphics.Clear(Parent.BackColor);

			using (GraphicsPath path = RoundedPath(ClientRectangle.ShrinkedRectKeepOrigin(1)))
			using (Brush brush = new SolidBrush(back))
			using (Pen pen = new Pen(border))
			{
				e.Graphics.FillPath(brush, path);
				e.Graphics.DrawPath(pen, path);
			}
			TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, text, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}

		/// <summary>
		/// The button that confirms a dialog: dark face, light text.
		/// </summary>
		public class ConfirmButton : ButtonBase
		{
			public ConfirmButton()
			{
				ResetColorToDefault();
			}

			public override void ResetColorToDefault()
			{
				SetBackColorEnabled(ColorFactory.MID_VIOLETT);
				SetBackColorHighlight(ColorFactory.DARK_VIOLETT);
				SetBackColorDisabled(ColorFactory.LIGHT_GRAY);
				SetBorderColorEnabled(ColorFactory.MID_VIOLETT);
				SetBorderColorHighlight(ColorFactory.DARK_VIOLETT);
				SetBorderColorDisabled(ColorFactory.LIGHT_GRAY);
				SetBorderColorFocused(ColorFactory.DARK_VIOLETT);
				SetTextColorEnabled(Color.White);
				SetTextColorHighlight(Color.White);
				SetTextColorDisabled(ColorFactory.DIRTY_WHITE);
			}

			protected override void OnPaint(PaintEventArgs pevent)
			{
				PaintStyled(pevent);
			}
		}

		/// <summary>
		/// The button that cancels a dialog: light face, dark text.
		/// </summary>
		public class CancelButton : ButtonBase
		{
			public CancelButton()
			{
				ResetColorToDefault();
			}

			public override void ResetColorToDefault()
			{
				SetBackColorEnabled(ColorFactory.DIRTY_WHITE);
				SetBackColorHighlight(ColorFactory.LIGHT_VIOLETT);
				SetBackColorDisabled(ColorFactory.LIGHT_GRAY);
				SetBorderColorEnabled(ColorFactory.BORDER_GREY);
				SetBorderColorHighlight(ColorFactory.MID_VIOLETT);
				SetBorderColorDisabled(ColorFactory.LIGHT_GRAY);
				SetBorderColorFocused(ColorFactory.MID_VIOLETT);
				SetTextColorEnabled(ColorFactory.DARK_VIOLETT);
				SetTextColorHighlight(ColorFactory.DARK_VIOLETT);
				SetTextColorDisabled(ColorFactory.BORDER_GREY);
			}

			protected override void OnPaint(PaintEventArgs pevent)
			{
				PaintStyled(pevent);
			}
		}
	}
}
