/*
 * A TabControl subclass that paints its own tab headers over a custom background color. The
 * constructor switches on user painting, so OnPaint draws the base control and then calls
 * DrawTabHeaders. DrawTabHeaders clears the paint surface with the stored color and draws each
 * header as a filled, outlined shape with a rounded top-right corner, then its centered text.
 * Setting BackColor repaints only when the value changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using quateza.Sdk.WinFormControls.Tools;

namespace quateza.Sdk.WinFormControls.Panels
{
    public class TabPanel : TabControl
    {
        private System.ComponentModel.IContainer components;

        public TabPanel()
        {
            InitializeComponent();

            // ResizeRedraw repaints on resize, UserPaint routes drawing through OnPaint, and
            // AllPaintingInWmPaint skips the separate background erase.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        }

        Color m_backColor = Color.FromArgb(113, 26, 107);
        /// <summary>
        /// Hides the inherited BackColor with new, so code holding a TabControl reference reads the
        /// base property instead.
        /// </summary>
        public new Color BackColor
        {
            get
            {
                return m_backColor;
            }
            set
            {
                if (!m_backColor.Equals(value))
                {
                    m_backColor = value;
                    Invalidate();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected virtual void DrawTabHeaders(Graphics g)
        {
            using (SolidBrush shadow = new SolidBrush(SystemColors.Control))
            using (Pen p = new Pen(Color.LightGray, 1))
            {
                g.Clear(m_backColor);
                // Runs from last tab to first, so where headers overlap, lower indices are painted
                // on top.
                for (int i = TabPages.Count - 1; i >= 0; --i)
                {
                    // Get the actual header rectangle.
                    TabPage tp = TabPages[i];
                    Rectangle rect = GetTabRect(i);

                    Color foreColor;
                    // Unselected headers use the panel color with white text; the selected one
                    // takes its page's colors.
                    if (i != SelectedIndex)
                    {
                        shadow.Color = BackColor;
                        foreColor = Color.White;
                    }
                    else
                    {
                        shadow.Color = tp.BackColor;
                        foreColor = tp.ForeColor;
                    }

                    // Paint the header.
                    g.FillPath(shadow, GetTabRoundRect(rect));
                    g.DrawPath(p, GetTabRoundRect(rect));

                    // Draw the text.
                    TextFormatFlags flags = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Center, VerticalAlignment.Center, RightToLeft);
                    TextRenderer.DrawText(g, tp.Text, Font, rect, foreColor, flags);
                }
            }
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawTabHeaders(e.Graphics);
        }

        /// <summary>
        /// The arc box is 16 pixels square, so the corner radius is 8. For bounds (0,0,100,20) the
        /// path runs (0,20)→(0,0)→(84,0), arcs to (100,8), drops to (100,20), then closes along the
        /// bottom.
        /// </summary>
        private GraphicsPath GetTabRoundRect(Rectangle bounds)
        {
            int radius = 16;
            GraphicsPath path = new GraphicsPath();

            Rectangle arc = new Rectangle(bounds.Left, bounds.Top, radius, radius);
            arc.X = bounds.Right - radius;
            path.AddLine(bounds.Left, bounds.Bottom, bounds.Left, bounds.Top);
            path.AddLine(bounds.Left, bounds.Top, arc.X, bounds.Top);
            path.AddArc(arc, 270, 90);
            path.AddLine(bounds.Right, bounds.Bottom, bounds.Left, bounds.Bottom);
            path.CloseFigure();

            return path;
        }
    }
}
