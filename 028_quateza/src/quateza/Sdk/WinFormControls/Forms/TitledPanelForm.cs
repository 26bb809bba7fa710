/*
 * Draws a borderless form with its own title strip: a top-to-bottom gradient bar, the caption
 * text, a close image and an optional border. The window region is clipped to a path whose top
 * corners are rounded when the strip is taller than 2 px. A left press inside the strip records
 * the press point, and later moves shift the form by the drag distance until the button is
 * released. Clicking the close image sets DialogResult to Cancel and closes the form. Colors live
 * in ColorRepresenter fields that can be reset to defaults, and color setters repaint only while
 * the form is visible.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.WinFormControls.Tools;
using ComponentModel = System.ComponentModel;
using VisualStyles = System.Windows.Forms.VisualStyles;

namespace quateza.Sdk.WinFormControls.Forms
{
	public class TitledPanelForm : Form, IColorToDefault
	{
		/// <summary>
		/// Press point in client coordinates while dragging, where Point.Empty means no drag. A
		/// recorded press never equals Point.Empty, because Panel_MouseDown only stores points
		/// whose X and Y are above 0.
		/// </summary>
		Point         mousedown               = Point.Empty;
		readonly ColorRepresenter colorBackColor  = null;
		readonly ColorRepresenter colorBorder     = null;
		readonly ColorRepresenter colorTextEnable = null;
		readonly ColorRepresenter colorGradient1  = null;
		readonly ColorRepresenter colorGradient2  = null;
		Font          captionFont             = WinFormTools.DefaultFormFont(10.0f); //DefaultFont as Default
		/// <summary>
		/// Own copy of the close image; CloseImage falls back to a fresh copy when it is given
		/// null.
		/// </summary>
		Image         closeImage              = new Bitmap(SdkResources.GetImage(SdkResources.Image.Close));
		bool          controlBoxPaint         = true;
		bool          drawBorder              = true;
		/// <summary>
		/// Height in pixels of the draggable, painted title strip; TopRectHeight keeps it at 0 or
		/// more.
		/// </summary>
		int           titleBarHeight          = 30;

		public TitledPanelForm()
		{
			colorBackColor  = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_BACKCOLOR));
			base.BackColor = colorBackColor.Color;
			colorBorder     = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_BORDER));
			colorTextEnable = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_TEXT_ENABLED));
			colorGradient1  = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_GRADIENT1));
			colorGradient2  = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_GRADIENT2));
			// These settings are forced here; the shadowing properties below ignore later writes,
			// so they stay in force.
			base.FormBorderStyle = FormBorderStyle.None;
			base.MinimizeBox     = false;
			base.MaximizeBox     = false;
			// Turning base.ControlBox off drops the system caption buttons. The shadowing
			// ControlBox property, switched on next, only decides whether the painted close image
			// is shown and clickable.
			base.ControlBox      = false;           // For Taskbar
			ControlBox      = true;                 // FormControlBox

			// For Moving without Border
			setMouseDown(Point.Empty);

			this.MouseDown  += Panel_MouseDown;
			this.MouseUp    += (a, b) =>
							{
								setMouseDown(Point.Empty);
							};
			this.MouseMove  += (a, b) =>
							{
								if (b.Button == MouseButtons.Left && mouseDown != Point.Empty)
								{
									// The press point stays fixed relative to the client area, so
									// the cursor's offset from it is how far the form moves.
									// Pressed at (50,10) with the cursor now at (55,12), the form
									// moves 5 px right and 2 px down.
									Point P = this.Location;
									this.Location = new Point(P.X + b.X - this.mousedown.X, 
															  P.Y + b.Y - this.mousedown.Y);
								}
							};
			this.MouseClick += Panel_MouseClick;
		}

		#region ShildedProperties
		/// <summary>
		/// We don't want the IDE to show this property
		/// </summary>
		[ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never),
		 ComponentModel.Browsable(false)]
		new public FormBorderStyle FormBorderStyle
		{
			get { return base.FormBorderStyle; }
			set { }
		}

		/// <summary>
		/// We don't want the IDE to show this property
		/// </summary>
		[ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never),
		 ComponentModel.Browsable(false)]
		new public bool MinimizeBox
		{
			get { return base.MinimizeBox; }
			set { }
		}

		/// <summary>
		/// We don't want the IDE to show this property
		/// </summary>
		[ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never),
		 ComponentModel.Browsable(false)]
		new public bool MaximizeBox
		{
			get { return base.MaximizeBox; }
			set { }
		}
		#endregion

		#region MouseDown - Moving Form
		private Point mouseDown { get { return this.mousedown; } }
		private void setMouseDown(Point point)
		{
			this.mousedown = point;
		}

		private void Panel_MouseDown(object sender, MouseEventArgs e)
		{
			// Only a left press strictly inside the title strip starts a drag; presses on the
			// first row or column, or below TopRectHeight, clear the drag.
			if (e.Button == MouseButtons.Left && e.X > 0 && e.X < this.Width && e.Y > 0 && e.Y < TopRectHeight)
				setMouseDown(e.Location);
			else
				setMouseDown(Point.Empty); // No Move possible
		}
		#endregion

		#region MiddleBox to Control
		public bool ControlBox
		{
			get { return controlBoxPaint; }
			set { controlBoxPaint = value; Refresh(); }
		}

		public Image CloseImage
		{
			get { return closeImage; }
			set { closeImage = value != null ? value : new Bitmap(SdkResources.GetImage(SdkResources.Image.Close)); Refresh(); }
		}
		#endregion
		#region for Painting
		public Font CaptionFont
		{
			get { return captionFont; }
			set { captionFont = value; Refresh(); }
		}

		public int TopRectHeight
		{
			get { return titleBarHeight; }
			// Negative heights become 0, which also turns off the rounded region and header
			// painting.
			set { titleBarHeight = value; if (titleBarHeight < 0) titleBarHeight = 0; Refresh(); }
		}

		public bool DrawBorder
		{
			get { return drawBorder; }
			set { drawBorder = value; Refresh(); }
		}
		#endregion
		private bool DisplayRoundedRegion
		{
			// Above 2 px the top corners are rounded and drawRoundRect paints the header.
			get { return TopRectHeight > 2; }
		}

		#region Paint
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			setDisplayRegion();

			Refresh();
		}

		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged(e);
			setDisplayRegion();

			Refresh();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			setDisplayRegion();

			Refresh();
		}

		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll(se);
			setDisplayRegion();

			Refresh();
		}

		private void setDisplayRegion()
		{
			// Clips the window to the rounded path; it is rebuilt on resize, move, size change and
			// scroll so the region keeps matching Size.
			this.Region = new Region(getDisplayRect(new Rectangle(new Point(0, 0), this.Size)));
		}

		private GraphicsPath getDisplayRect(Rectangle displayRect)
		{
			bool roundedCorner = DisplayRoundedRegion;
			// Corner radius is 4; the first two corner flags follow DisplayRoundedRegion and the
			// last two are always false.
			return WinFormTools.RoundedRect(displayRect, 4, roundedCorner, roundedCorner, false, false);
		}
		#endregion

		#region MouseClick MiddleBox
		private void Panel_MouseClick(object sender, MouseEventArgs e)
		{
			if (ControlBox)
			{
				// Uses the same rectangle the image is painted at, so the hot spot follows
				// RightToLeft. This check needs only ControlBox, while the image itself is painted
				// only when DisplayRoundedRegion is true.
				Rectangle r = getControlBoxRectangle();
				if (r.Contains(e.Location))
				{
					DialogResult = DialogResult.Cancel;
					Close();
				}
			}
		}

		private Rectangle getControlBoxRectangle()
		{
			// The image sits 9 px from the top and from the right edge, or from the left edge in
			// right-to-left layout. A Width of 300 with a 16 px image gives x = 275.
			int  x   = (this.RightToLeft == RightToLeft.Yes) ? 9 : this.Width - closeImage.Width - 9;
			return new Rectangle(x, 9, closeImage.Width, closeImage.Height);
		}
		#endregion

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle bounds = WinFormTools.ShrinkedRectZeroOrigin(Bounds, 0);
			base.OnPaint(e);

			// The border uses the same path builder as the window region, drawn with a 2 px pen.
			if (this.DrawBorder)
			{
				using (Pen borderpen= new Pen(BorderColor, 2.0f))
					e.Graphics.DrawPath(borderpen, getDisplayRect(bounds));
			}

			if (DisplayRoundedRegion)
				drawRoundRect(e);
		}

		private void drawRoundRect(PaintEventArgs e)
		{
			int cornerWidth = 4;

			Point autoScrollOffset = this.AutoScrollPosition;
			// The header is offset by AutoScrollPosition.Y so it scrolls with the content.
			Rectangle headerRect = new Rectangle(0, autoScrollOffset.Y, this.Width, autoScrollOffset.Y + TopRectHeight);

			// Both points share X, so the gradient runs top to bottom from Color1 to Color2.
			Point      gradientStart = new Point(this.Width, autoScrollOffset.Y);
			Point      gradientEnd = new Point(this.Width, autoScrollOffset.Y + TopRectHeight);
			using (LinearGradientBrush gradient = new LinearGradientBrush(gradientStart, gradientEnd, this.Color1, this.Color2))
				e.Graphics.FillRectangle(gradient, headerRect);

			Rectangle textRect = WinFormTools.ShrinkedRectCenterOrigin(headerRect, 1);
			// Shifted by the horizontal scroll offset, then inset 9 px on the left and narrowed by
			// 18 px so the caption keeps clear of the corners on both sides.
			textRect.X += this.AutoScrollPosition.X;
			textRect.X += cornerWidth + 5;
			textRect.Width -= (2 * cornerWidth) + 10;

			if (this.Text.Length > 0)
			{
				// ForeColor returns TextColor, so the caption is drawn in TextColor.
				TextFormatFlags flags = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Left, VisualStyles.VerticalAlignment.Center, this.RightToLeft);
				TextRenderer.DrawText(e.Graphics, this.Text, this.CaptionFont, textRect, this.ForeColor, flags);
			}

			if (ControlBox)
				e.Graphics.DrawImage(closeImage, getControlBoxRectangle().Location);
		}

		#region Coloring

		new public Color BackColor
		{
			get { return colorBackColor.Color; }
			set
			{
				// The value goes through the representer first, then the base form takes the
				// stored value, so the two agree.
				colorBackColor.Color = value;
				base.BackColor = colorBackColor.Color;

				NotifyColorChanging();
			}
		}

		[ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never),
		 ComponentModel.Browsable(false)]
		new public Color ForeColor  // Shielded ForeColor to new TextColor - won't be rendered and accessible in PropertyGrid
		{
			// Reads come from TextColor and writes are ignored, so the caption color is set only
			// through TextColor.
			get { return this.TextColor; }
			set { }
		}

		public Color Color1
		{
			get { return colorGradient1.Color; }
			set { colorGradient1.Color = value; NotifyColorChanging(); }
		}
		public Color Color2
		{
			get { return colorGradient2.Color; }
			set { colorGradient2.Color = value; NotifyColorChanging(); }
		}
		public Color BorderColor
		{
			get { return colorBorder.Color; }
			set { colorBorder.Color = value; NotifyColorChanging(); }
		}
		public Color TextColor
		{
			get { return colorTextEnable.Color; }
			set { colorTextEnable.Color = value; NotifyColorChanging(); }
		}
		#endregion

		#region IColorToDefault Members

		public void ResetColorToDefault()
		{
			// Only the back color is pushed to the base form; the other colors are read from their
			// representers at paint time.
			colorBackColor.Reset();
			base.BackColor = colorBackColor.Color;
			colorBorder.Reset();
			colorGradient1.Reset();
			colorGradient2.Reset();
			colorTextEnable.Reset();
		}

		private void NotifyColorChanging()
		{
			// Hidden forms skip the repaint and show the current colors when they next paint.
			if (this.Visible)
				Refresh();
		}
		#endregion
	}
}
