using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using quateza.Sdk.Resource;
using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.WinFormControls.Tools;

namespace quateza.Sdk.WinFormControls.Forms
{
    /// <summary>
    /// Basic form with MinimizeBox and MaximizeBox disabled.
    /// FormBorder is disabled as well.
    /// Drag'n Drop with mouse button works on the form.
    /// Form can be closed by pressing the close button (when CloseButton is enabled).
    /// </summary>
    public class TitledPanelForm : Form, IColorToDefault
    {
        #region VARIABLES
        /// <summary>
        /// Point size passed to WinFormTools.DefaultFormFont for the caption font; changing it does
        /// not resize the title bar, so keep it fitting inside TopRectHeight.
        /// </summary>
        private const int CAPTION_FONT_SIZE = 10;
        private const int BORDER_SIZE = 2;
        /// <summary>
        /// Inset of the caption text from both sides of the title bar; CreateTitle subtracts it
        /// twice from the text width.
        /// </summary>
        private const int TPANEL_IMG_POSITION_X = 9;
        /// <summary>
        /// Top offset of the close image; painting and hit-testing both read GetClosingImgRect, so
        /// they stay in step.
        /// </summary>
        private const int TPANEL_IMG_POSITION_Y = 9;

        /// <summary>
        /// Point.Empty doubles as "no drag in progress", so a press exactly at (0,0) could not
        /// start a drag; MouseDown already rejects X or Y of 0 for that reason.
        /// </summary>
        private Point m_mouseDownHelper = Point.Empty;

        private readonly ColorRepresenter m_BackColorRepresenter;
        private readonly ColorRepresenter m_BorderColorRepresenter;
        private readonly ColorRepresenter m_Color1Representer;
        private readonly ColorRepresenter m_Color2Representer;
        private readonly ColorRepresenter m_TextColorRepresenter;

        private Font m_CaptionFont = WinFormTools.DefaultFormFont(CAPTION_FONT_SIZE);
        private Image m_CloseImage = new Bitmap(SdkResources.GetImage(ResLoaderDrawingResource.RES_ICON_CLOSE));

        private bool m_DrawClose = true;                                // [true|false] defines whether ControlBox is drawn or not
        private bool m_drawBorder = true;                               // [true|false] defines whether border is drawn or not

        /// <summary>
        /// A height of 2 or less hides the title bar and squares off the top corners (see
        /// DrawTopRect).
        /// </summary>
        private int m_TopRectHeight = 30;                               // [30 pixel] default panel height
        #endregion

        #region CONSTRUCTION
        public TitledPanelForm()
        {
            m_BackColorRepresenter = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_BACKCOLOR));
            // The base colour is set from the representer so that the value the form paints with
            // and the value ResetColorToDefault restores start out equal.
            base.BackColor = m_BackColorRepresenter.Color;

            m_BorderColorRepresenter = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_BORDER));

            m_TextColorRepresenter = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_TEXT_ENABLED));

            m_Color1Representer = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_GRADIENT1));
            m_Color2Representer = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_GRADIENT2));


            // Written through base because the new FormBorderStyle, MinimizeBox and MaximizeBox
            // setters below ignore every assignment.
            base.FormBorderStyle = FormBorderStyle.None;
            base.MinimizeBox = false;
            base.MaximizeBox = false;
            // base.ControlBox stays false so Windows draws no system close box; the line below
            // sets the new ControlBox property, which turns on the drawn close image instead.
            base.ControlBox = false;      // draw close button

            this.ControlBox = true;

            SetMouseDownHelper(Point.Empty);

            this.MouseDown += new MouseEventHandler(TitledPanelForm_MouseDown);
            // Releasing any button ends the drag, so a later move with the left button held does
            // not move the form.
            this.MouseUp += delegate { SetMouseDownHelper(Point.Empty); };
            this.MouseMove += new MouseEventHandler(TitledPanelForm_MouseMove);
            this.MouseClick += new MouseEventHandler(TitledPanelForm_MouseClick);
        }
        #endregion

        #region Form Border Style, Minimize Box, Maximize Box

        /// <summary>
        /// Gets or sets the border style of the form.
        /// because of this is a header less form, this property isn't browsable anymore.
        /// So this property still can be invoked by code but is not visible in ide anymore.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new FormBorderStyle FormBorderStyle
        {
            get
            {
                return base.FormBorderStyle;
            }
            set { }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the minimize button is displayed
        /// in the caption areas of the form.
        /// because of this is a header less form, this property isn't browsable anymore.
        /// So this property still can be invoked by code but is not visible in ide anymore.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new bool MinimizeBox
        {
            get { return base.MinimizeBox; }
            set { }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the maximize button is displayed
        /// in the caption areas of the form.
        /// because of this is a header less form, this property isn't browsable anymore.
        /// So this property still can be invoked by code but is not visible in ide anymore.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new bool MaximizeBox
        {
            get { return base.MaximizeBox; }
            set { }
        }
        #endregion

        #region Drag'n Drop
        /// <summary>
        /// Returns current mouse down helper that is used as mouse down ability
        /// for drag'n drop problematic.
        /// </summary>
        /// <returns></returns>
        private Point GetMouseDownHelper()
        {
            return m_mouseDownHelper;
        }
        
        /// <summary>
        /// Sets the current mouse down helper that is used as mouse down ability
        /// for drag'n drop problematic.
        /// </summary>
        /// <param name="point"></param>
        private void SetMouseDownHelper(Point point)
        {
            m_mouseDownHelper = point;
        }


        /// <summary>
        /// Drak'n Drop handling
        /// </summary>
        /// <param name="sender"></param>
        private void TitledPanelForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && GetMouseDownHelper() != Point.Empty)
            {
                // e.X and e.Y are client coordinates; the form moves by how far the cursor has
                // moved from the grab point. Grab at (40,10), move to (55,12): the form moves 15
                // right and 2 down.
                Location = new Point(Location.X + e.X - GetMouseDownHelper().X, Location.Y + e.Y - GetMouseDownHelper().Y);
            }
        }

        /// <summary>
        /// Drak'n Drop handling
        /// </summary>
        /// <param name="sender"></param>
        private void TitledPanelForm_MouseDown(object sender, MouseEventArgs e)
        {
            // A drag starts only with the left button inside the title bar; any other press clears
            // the grab point, so body clicks never move the form.
            if (e.Button == MouseButtons.Left &&
                e.X > 0 && e.X < this.Width &&
                e.Y > 0 && e.Y < this.TopRectHeight)
            {
                SetMouseDownHelper(e.Location);
            }
            else
            {
                SetMouseDownHelper(Point.Empty);
            }
        }
        #endregion

        #region ControlBox
        public Boolean ControlBox
        {
            get { return m_DrawClose; }
            set
            {
                m_DrawClose = value;
                // Refresh repaints at once, so the close image appears or disappears without
                // waiting for the next paint.
                Refresh();
            }
        }

        public Image CloseImage
        {
            get { return m_CloseImage; }
            set
            {
                // Null falls back to the built-in close icon, so GetClosingImgRect and OnPaint
                // always have an image to measure.
                m_CloseImage =
                    (value != null) ? value : new Bitmap(SdkResources.GetImage(ResLoaderDrawingResource.RES_ICON_CLOSE));

                Refresh();
            }
        }
        #endregion

        #region Font
        /// <summary>
        /// Gets or sets the default font of this TitledPanelForm instance.
        /// </summary>
        public Font CaptionFont
        {
            get { return m_CaptionFont; }
            set
            {
                m_CaptionFont = value;
                Refresh();
            }
        }
        #endregion

        #region DFB: Top Height
        /// <summary>
        /// Height of top rect that contains title and optional close button
        /// </summary>
        public int TopRectHeight
        {
            get { return m_TopRectHeight; }
            set
            {
                m_TopRectHeight = value;
                // Negative heights are clamped to 0, which hides the title bar and stops drag
                // starts, because MouseDown needs e.Y < TopRectHeight.
                if (m_TopRectHeight < 0)
                    m_TopRectHeight = 0;

                Refresh();
            }
        }
        #endregion

        #region DFB: Draw Border
        /// <summary>
        /// Determines weather the border of this panel is drawn or not.
        /// </summary>
        public Boolean DrawBorder
        {
            get { return m_drawBorder; }
            set
            {
                m_drawBorder = value;
                Refresh();
            }
        }
        #endregion

        #region C L A S S     S T U F F   [ two rect, gradient fill ]
        private bool DrawTopRect()
        {
            // Heights of 0 to 2 count as no title bar: no gradient, no caption, no close image,
            // and the window region gets all four corners rounded squarely.
            return (TopRectHeight > 2);
        }
        #endregion

        #region OVERLOADS
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The window region depends on both Size and TopRectHeight, so it is rebuilt on every
            // resize, move or scroll; otherwise the clipped outline would lag behind the size.
            UpdateRegion();
            Refresh();
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            UpdateRegion();
            Refresh();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateRegion();
            Refresh();
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            UpdateRegion();
            Refresh();
        }

        private void UpdateRegion()
        {
            this.Region = new Region(CreateFormPath(new Rectangle(new Point(0, 0), this.Size)));
        }

        private GraphicsPath CreateFormPath(Rectangle r)
        {
            bool topMode = DrawTopRect();

            // Only the top corners get the 4-pixel rounding, and only while a title bar is shown.
            return WinFormTools.RoundedRect(r, 4f, topMode, topMode, false, false);
        }

        private void TitledPanelForm_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicks on the close image count only while ControlBox is true, so a hidden image
            // cannot be clicked.
            if (ControlBox)
                if (GetClosingImgRect().Contains(e.Location))
                {
                    // DialogResult is set before Close so that ShowDialog callers see Cancel.
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                }
        }

        private Rectangle GetClosingImgRect()
        {
            // With RightToLeft the close image moves to the left edge, 9 pixels in; otherwise it
            // sits 9 pixels in from the right edge. Example: width 300, image 16 wide gives X =
            // 275.
            return (this.RightToLeft == RightToLeft.Yes) ? new Rectangle(9, TPANEL_IMG_POSITION_Y, m_CloseImage.Width, m_CloseImage.Height)
                                                         : new Rectangle(Width - 9 - m_CloseImage.Width, TPANEL_IMG_POSITION_Y, m_CloseImage.Width, m_CloseImage.Height);

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle r = this.Bounds.ShrinkedRectZeroOrigin(0);

            // Background and children paint first; the border and title are then drawn over them.
            base.OnPaint(e);

            if (this.DrawBorder)
            {
                using (Pen p = new Pen(BorderColor, BORDER_SIZE))
                    e.Graphics.DrawPath(p, CreateFormPath(r));
            }
            if (DrawTopRect())
            {
                CreateTitle(e);
            }
        }

        private void CreateTitle(PaintEventArgs e)
        {
            // The title bar is shifted by AutoScrollPosition, whose values are zero or negative
            // while scrolled, so the title scrolls with the content.
            var topRect = new Rectangle(0 + AutoScrollPosition.X,
                                       0 + AutoScrollPosition.Y,
                                       this.Width,
                                       (0 + AutoScrollPosition.Y) + TopRectHeight);

            // Both gradient points share X, so the brush blends from top to bottom: Color1 at the
            // top edge, Color2 at the bottom of the title bar.
            var gp1 = new Point(this.Width,
                              0 + AutoScrollPosition.Y);

            var gp2 = new Point(this.Width,
                              (0 + AutoScrollPosition.Y) + TopRectHeight);

            using (var grad1Brush = new LinearGradientBrush(gp1, gp2, Color1, Color2))
                e.Graphics.FillRectangle(grad1Brush, topRect);

            var textRect = topRect.ShrinkedRectCenterOrigin(1);

            // The X offset is added a second time on top of topRect's, so the caption drifts twice
            // as far as the gradient when scrolled horizontally.
            textRect.X = textRect.X + AutoScrollPosition.X;
            textRect.X = textRect.X + TPANEL_IMG_POSITION_X;
            textRect.Width = textRect.Width - 2 * TPANEL_IMG_POSITION_X;

            if (this.Text.Length > 0)
            {
                TextFormatFlags textFormatFlags = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Left,
                                                                        VerticalAlignment.Center,
                                                                        this.RightToLeft);

                // ForeColor returns TextColor, so the caption follows TextColor.
                TextRenderer.DrawText(e.Graphics, this.Text, this.CaptionFont, textRect, this.ForeColor, textFormatFlags);
            }

            if (ControlBox)
            {
                e.Graphics.DrawImage(this.m_CloseImage, this.GetClosingImgRect().Location);
            }
        }
        #endregion

        #region Colors
        public new Color BackColor
        {
            get { return m_BackColorRepresenter.Color; }
            set
            {
                m_BackColorRepresenter.Color = value;
                // base.BackColor is updated so the form's own background painting uses the new
                // colour.
                base.BackColor = m_BackColorRepresenter.Color;
                RefreshIfVisible();
            }
        }

        public Color Color1
        {
            get { return m_Color1Representer.Color; }
            set
            {
                m_Color1Representer.Color = value;
                RefreshIfVisible();
            }
        }

        public Color Color2
        {
            get { return m_Color2Representer.Color; }
            set
            {
                m_Color2Representer.Color = value;
                RefreshIfVisible();
            }
        }

        public Color BorderColor
        {
            get { return m_BorderColorRepresenter.Color; }
            set
            {
                m_BorderColorRepresenter.Color = value;
                RefreshIfVisible();
            }
        }

        #region FORE COLOR
        /// <summary>
        /// ForeColor doesn't affect the control and is therefore hidden in the interface in order to
        /// avoid irritation and misconception. The ForeColor is replaced with TextColor.
        /// If you want change the color of the title text, simply use 'TextColor' property.
        /// </summary>        
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new Color ForeColor
        {
            get { return this.TextColor; }
            set { }
        }

        /// <summary>
        /// Indicates the color of the title text.
        /// </summary>
        public Color TextColor
        {
            get { return m_TextColorRepresenter.Color; }
            set
            {
                m_TextColorRepresenter.Color = value;
                RefreshIfVisible();
            }
        }
        #endregion

        #region Reset To Default
        public void ResetColorToDefault()
        {
            m_BackColorRepresenter.Reset();
            // Only BackColor is pushed to the base; the other colours are read from their
            // representers at each paint. No repaint is triggered here.
            base.BackColor = m_BackColorRepresenter.Color;

            m_BorderColorRepresenter.Reset();

            m_Color1Representer.Reset();
            m_Color2Representer.Reset();

            m_TextColorRepresenter.Reset();
        }
        #endregion
        #endregion

        #region SUPERCLASS
        /// <summary>
        /// refreshes the ide control
        /// </summary>
        private void RefreshIfVisible()
        {
            // refresh control in visual studio designer
            if (this.Visible)
            {
                Refresh();
            }
        }
        #endregion
    }
}
