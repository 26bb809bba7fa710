/*
 * Draws a tab control's headers itself instead of leaving them to the system. Once the user-paint
 * styles are set in the constructor, each paint runs the base painting and then DrawTabHeaders.
 * DrawTabHeaders clears the surface to the strip color and then fills and outlines one rounded
 * shape per tab, built by getRoundedRectangle. The BackColor property sets that strip color and
 * triggers a repaint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using quateza.Sdk.WinFormControls.Tools;

namespace quateza.Sdk.WinFormControls.Panels
{
	public partial class TabPanel : TabControl
	{
		/// <summary>
		/// Strip color, used both for the cleared background and for unselected tab headers.
		/// </summary>
		Color m_backColor = Color.FromArgb(113, 26, 107);

		public TabPanel()
		{
			InitializeComponent();
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		/// <summary>
		/// Hides the inherited BackColor, so this.BackColor inside the class reads m_backColor;
		/// setting an equal color causes no repaint.
		/// </summary>
		public new Color BackColor
		{
			get
			{
				return this.m_backColor;
			}
			set
			{
				if (!this.m_backColor.Equals(value))
				{
					this.m_backColor = value;
					this.Invalidate();
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && null != this.components)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Drawing

		protected virtual void DrawTabHeaders(Graphics g)
		{
			Color foreColor = Color.LightGray;
			TabPage tabPage;
			Rectangle rect;

			// The brush is recolored for each tab rather than recreated.
			using(SolidBrush headerBackColor = new SolidBrush(SystemColors.Control))
			using(Pen border = new Pen(foreColor, 1))
			{
				// Fill background
				g.Clear(m_backColor);

				// Draw all tabs
				for(int i = this.TabPages.Count - 1; i >= 0; i--)
				{
					tabPage = this.TabPages[i];
					rect = this.GetTabRect(i);

					// Unselected tabs blend into the strip with white text; the selected tab takes
					// its page's colors.
					if(this.SelectedIndex != i)
					{
						headerBackColor.Color = this.BackColor;
						foreColor = Color.White;
					}
					else
					{
						headerBackColor.Color = tabPage.BackColor;
						foreColor = tabPage.ForeColor;
					}

					g.FillPath(headerBackColor, getRoundedRectangle(rect));
					g.DrawPath(border, getRoundedRectangle(rect));

					TextFormatFlags flags = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Center, VerticalAlignment.Center, this.RightToLeft);
					TextRenderer.DrawText(g, tabPage.Text, this.Font, rect, foreColor, flags);
				}
			}
		}

		#endregion

		#region Paint Events

		protected override void OnPaint(PaintEventArgs e)
		{
			// Paint the remainder
			base.OnPaint(e);
			DrawTabHeaders(e.Graphics);
		}

		// For nicer Tabs
		private GraphicsPath getRoundedRectangle(Rectangle rect)
		{
			GraphicsPath path = new GraphicsPath();
			Rectangle arc = new Rectangle(rect.Left, rect.Top, 16, 16);

			// For a tab spanning X 0 to 100, the 16-pixel arc box starts at X 84, rounding only
			// the top-right corner.
			int right = Convert.ToInt32(rect.Right) - 16;
			arc.X = right;

			path.AddLine(rect.Left, rect.Bottom, rect.Left, rect.Top);
			path.AddLine(rect.Left, rect.Top, arc.X, rect.Top);
			path.AddArc(arc, 270, 90);
			path.AddLine(rect.Right, rect.Bottom, rect.Left, rect.Bottom);
			path.CloseFigure();

			return path;
		}

		#endregion
	}
}
