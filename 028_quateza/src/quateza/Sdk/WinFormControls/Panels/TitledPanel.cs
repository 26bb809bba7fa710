/*
 * A Panel that paints a gradient title strip holding a caption, an optional description and
 * optional left and right images, inside a border whose corners can be rounded and which also
 * clips the control through its Region. The strip runs along the top, or, when Rotate90 is set, as
 * a vertical band at the right edge (the left edge under right-to-left layout), with the caption
 * drawn rotated. Nearly every property setter stores its value and repaints. Colors live in
 * representer objects so ResetColorToDefault can restore the factory defaults. Each paint records
 * where the caption and description landed, and OnMouseClick tests clicks against those
 * rectangles, so hit-testing reflects the most recent paint.
 */
using System;
using System.Linq;

using quateza.Sdk.WinFormControls.Tools;

using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using quateza.Sdk.WinFormControls.Colors;

namespace quateza.Sdk.WinFormControls.Panels
{
    /// <summary>
    /// Default colors are restored through ResetColorToDefault.
    /// </summary>
    public class TitledPanel
        : Panel
        , IColorToDefault
    {

        #region "  enums  "

        /// <summary>
        /// Tells TopBorderClicked which part of the title strip was hit; TopBorder covers any point
        /// in the strip outside both text rectangles.
        /// </summary>
        public enum ClickLocation
        {
            CaptionText,
            DescriptionText,
            TopBorder
        }

        #endregion

        #region "  private members  "

        private Image imageLeft;
        private Image imageRight;

        /// <summary>
        /// Besides the vertical layout, this flag changes the click-strip test in OnMouseClick and
        /// the corner choice in x_getBorder.
        /// </summary>
        private bool rotate90 = false;

        /// <summary>
        /// Display height of the image in pixels; the width is scaled from the image's own
        /// proportions when drawn.
        /// </summary>
        private int imageLeftHeight = 20;
        private int imageRightHeight = 20;

        /// <summary>
        /// When true, painting outlines the recorded caption and description rectangles in the text
        /// color.
        /// </summary>
        private bool showTextClickAreas = false;

        private Font captionFont = WinFormTools.DefaultPanelFont(10f);

        private string descriptionText = String.Empty;

        private bool drawBorder = true;

        /// <summary>
        /// Written by the paint methods and read by OnMouseClick; they stay Empty until the
        /// matching text has been drawn, and OnMouseClick skips an Empty rectangle.
        /// </summary>
        private Rectangle captionTextRect = Rectangle.Empty;
        private Rectangle descriptionTextRect = Rectangle.Empty;

        private bool roundLower = true;
        private bool roundUpper = true;

        private string captionText = "TitledPanel";

        /// <summary>
        /// Thickness of the strip: its height in the horizontal layout, its width when rotated.
        /// </summary>
        private int topRectHeight = 30;

        /// <summary>
        /// Keeps the strip painted and clickable even when both caption and description are empty.
        /// </summary>
        private bool viewTopWithoutText = false;

        /// <summary>
        /// Created once in the constructor from factory defaults; being readonly, the same objects
        /// are reset by ResetColorToDefault.
        /// </summary>
        private readonly ColorRepresenter backColor;
        private readonly ColorRepresenter borderColor;
        private readonly ColorRepresenter color1;
        private readonly ColorRepresenter color2;
        /// <summary>
        /// Holds separate colors for the enabled and disabled states; ForeColor picks one from
        /// Enabled.
        /// </summary>
        private readonly EnabledDisabledColorRepresenter textColor;

        #endregion

        #region "  events  "

        // this is really the OnMouseClick, but we need some additional params passed around

        public delegate void TitledPanelMouseEventHandler(TitledPanel panel, MouseEventArgs mouseArgs, ClickLocation clickLocation);
        
        /// <summary>
        /// Raised for any click inside the strip, with ClickLocation telling whether caption,
        /// description or the rest was hit.
        /// </summary>
        public event TitledPanelMouseEventHandler TopBorderClicked;

        #endregion

        #region " C'tor "

        /// <summary>
        /// base.BackColor is set right away because Panel paints its background from its own
        /// property, which the new BackColor below only hides.
        /// </summary>
        public TitledPanel()
            : base()
        {
            this.backColor = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_BACKCOLOR));
            base.BackColor = this.backColor.Color;
            this.borderColor = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_BORDER));            
            this.textColor = new EnabledDisabledColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_TEXT_ENABLED), ColorFactory.Get(DefaultColors.TPANEL_TEXT_DISABLED));
            this.color1 = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_GRADIENT1));
            this.color2 = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_GRADIENT2));
        }

        #endregion

        #region "  properties  "

        public string CaptionText
        {
            get { return this.captionText; }
            set {
                this.captionText = value;
                Refresh();
            }
        }

        public string DescriptionText
        {
            get { return this.descriptionText; }
            set
            {
                this.descriptionText = value;
                Refresh();
            }
        }

        public Image ImageLeft
        {
            get { return this.imageLeft; }
            set
            {
                this.imageLeft = value;
                Refresh();
            }
        }
        public Image ImageRight
        {
            get { return this.imageRight; }
            set
            {
                this.imageRight = value;
                Refresh();
            }
        }

        public bool Rotate90
        {
            get { return this.rotate90; }
            set
            {
                this.rotate90 = value;
                Refresh();
            }
        }

        public bool ShowTextClickAreas
        {
            get { return this.showTextClickAreas; }
            set
            {
                this.showTextClickAreas = value;
                Refresh();
            }
        }

        /// <summary>
        /// Values below 2, including zero and negatives, are replaced by 30 rather than rejected;
        /// setting 1 stores 30.
        /// </summary>
        public int TopRectHeight
        {
            get { return this.topRectHeight; }
            set
            {
                this.topRectHeight = value;

                if (this.topRectHeight < 2)
                {
                    this.topRectHeight = 30;
                }

                Refresh();
            }
        }

        /// <summary>
        /// Same rule as TopRectHeight, with 20 as the fallback for values below 2.
        /// </summary>
        public int ImageLeftHeight
        {
            get { return this.imageLeftHeight; }
            set
            {
                this.imageLeftHeight = value;

                if (this.imageLeftHeight < 2)
                {
                    this.imageLeftHeight = 20;
                }

                Refresh();
            }
        }

        public int ImageRightHeight
        {
            get { return this.imageRightHeight; }
            set
            {
                this.imageRightHeight = value;

                if (this.imageRightHeight < 2)
                {
                    this.imageRightHeight = 20;
                }
                Refresh();
            }
        }

        public bool ViewTopWithoutText
        {
            get { return this.viewTopWithoutText; }
            set
            {
                this.viewTopWithoutText = value;
                Refresh();
            }
        }

        public Font CaptionFont
        {
            get { return this.captionFont; }
            set
            {
                this.captionFont = value;
                Refresh();
            }
        }

        /// <summary>
        /// OnPaint and OnMouseClick both gate on this. The text setters store null as given, and a
        /// null text makes these Length checks throw NullReferenceException.
        /// </summary>
        public bool IsShowingTitle
        {
            get
            {
                if (this.CaptionText.Length > 0) return true;
                if (this.DescriptionText.Length > 0) return true;
                if (this.ViewTopWithoutText) return true;
                return false;
            }
        }

        /// <summary>
        /// The region is rebuilt before repainting because it holds the rounded outline and clips
        /// everything drawn afterwards.
        /// </summary>
        public bool RoundLower
        {
            get { return this.roundLower; }
            set
            {
                this.roundLower = value;
                this.x_SetRegion();
                Refresh();
            }
        }

        public bool RoundUpper
        {
            get { return this.roundUpper; }
            set
            {
                this.roundUpper = value;
                this.x_SetRegion();
                Refresh();
            }
        }

        public bool DrawBorder
        {
            get { return this.drawBorder; }
            set
            {
                this.drawBorder = value;
                Refresh();
            }
        }

        /// <summary>
        /// base.BackColor must be synced again since Panel keeps its own copy; no repaint is
        /// triggered here.
        /// </summary>
        public void ResetColorToDefault()
        {
            this.backColor.Reset();
            base.BackColor = this.backColor.Color;
            this.borderColor.Reset();
            this.color1.Reset();
            this.color2.Reset();
            this.textColor.Reset();
        }

        /// <summary>
        /// Hides Panel.BackColor with new, so code reaching the control through a Panel reference
        /// uses the base property and bypasses the representer.
        /// </summary>
        public new Color BackColor
        {
            get
            {
                return this.backColor.Color;
            }
            set
            {
                this.backColor.Color = value;
                base.BackColor = this.backColor.Color;
                // Color setters repaint only while the control is Visible; a hidden panel picks up
                // the color at its next paint.
                this.RefreshOnlyIfVisible();
            }
        }

        public Color Color1
        {
            get
            {
                return this.color1.Color;
            }
            set
            {
                this.color1.Color = value;
                this.RefreshOnlyIfVisible();
            }
        }

        public Color Color2
        {
            get
            {
                return this.color2.Color;
            }
            set
            {
                this.color2.Color = value;
                this.RefreshOnlyIfVisible();
            }
        }

        public Color BorderColor
        {
            get
            {
                return this.borderColor.Color;
            }
            set
            {
                this.borderColor.Color = value;
                this.RefreshOnlyIfVisible();
            }
        }

        /// <summary>
        /// Hidden from the designer and editor; the getter follows Enabled and the setter discards
        /// its value, so text color is changed only through TextColorEnabled and TextColorDisabled.
        /// </summary>
        [
        System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), 
        System.ComponentModel.Browsable(false)
        ]
        public new Color ForeColor
        {
            get
            {
                if (Enabled)
                {
                    return this.TextColorEnabled;
                }
                return this.TextColorDisabled;
            }
            set
            {
                //do nothing
            }
        }

        public Color TextColorEnabled
        {
            get
            {
                return this.textColor.Enabled;
            }
            set
            {
                this.textColor.Enabled = value;
                this.RefreshOnlyIfVisible();
            }
        }

        public Color TextColorDisabled
        {
            get
            {
                return this.textColor.Disabled;
            }
            set
            {
                this.textColor.Disabled = value;
                this.RefreshOnlyIfVisible();
            }
        }


        #endregion

        #region "  private stuff  "

        /// <summary>
        /// Used by the color setters to skip the synchronous Refresh while the control is hidden.
        /// </summary>
        private void RefreshOnlyIfVisible()
        {
            if (this.Visible)
            {
                this.Refresh();
            }
        }

        #endregion

        #region "  events called  "

        /// <summary>
        /// Raises TopBorderClicked only when it has subscribers.
        /// </summary>
        private void x_titledPanelMouseEventHandler(TitledPanel panel, MouseEventArgs mouseArgs, ClickLocation clickLocation)
        {
            if (TopBorderClicked == null) return;
            TopBorderClicked(panel, mouseArgs, clickLocation);
        }

        /// <summary>
        /// Tests whether the click fell in the strip, then checks the caption rectangle before the
        /// description, so where they overlap the caption wins. Example: rotated, left-to-right,
        /// Width 200, TopRectHeight 30, a click at X 175 passes because 175 &gt;= 170.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            if (this.IsShowingTitle)
            {
                // && binds tighter than ||, so the first clause reads as (!Rotate90 && e.Y <=
                // TopRectHeight); the other two cover the rotated band on the right or left edge.
                if (!this.Rotate90 && e.Y <= this.TopRectHeight ||
                     (this.Rotate90 && this.RightToLeft == RightToLeft.No && e.X >= this.Width - this.TopRectHeight) ||
                     (this.Rotate90 && this.RightToLeft != RightToLeft.No && e.X <= this.TopRectHeight))
                {
                    // Inside the CaptionText?

                    if (this.CaptionText.Length > 0 && this.captionTextRect != Rectangle.Empty && this.captionTextRect.Contains(e.Location))
                    {
                        this.x_titledPanelMouseEventHandler(this, e, ClickLocation.CaptionText);
                        return;
                    }

                    // Inside the DescriptionText?

                    if (this.DescriptionText.Length > 0 && this.descriptionTextRect != Rectangle.Empty && this.descriptionTextRect.Contains(e.Location))
                    {
                        x_titledPanelMouseEventHandler(this, e, ClickLocation.DescriptionText);
                        return;
                    }

                    // Reached for clicks in the strip that miss both recorded text rectangles.
                    this.x_titledPanelMouseEventHandler(this, e, ClickLocation.TopBorder);
                }
            }
        }
        /// <summary>
        /// Paints the vertical band used when Rotate90 is set: gradient, description at its top,
        /// then the caption rotated to read along the band.
        /// </summary>
        private void x_drawFromBottomOfForm(PaintEventArgs e)
        {
            var d = AutoScrollPosition;

            // Left-to-right puts the band in the last TopRectHeight columns, otherwise in the
            // first; Width 200 and height 30 give 170 to 200 or 0 to 30, then both ends move by
            // the horizontal scroll offset.
            int left = RightToLeft == RightToLeft.No ? Width - TopRectHeight : 0;
            int right = RightToLeft == RightToLeft.No ? Width : TopRectHeight;
            left += d.X;
            int right2 = right + d.X;

            // Spans the full control height at the band's scrolled X.
            var gradient = new Rectangle(left, 0, TopRectHeight, Height);

            // DO NOT USE e.ClipRectangle
            // DO NOT USE CreateGraphics

            Color gradColor1 = RightToLeft == RightToLeft.No ? this.Color2 : this.Color1;
            Color gradColor2 = RightToLeft == RightToLeft.No ? this.Color1 : this.Color2;

            // The color pair is swapped by layout so Color1 always sits at the panel's outer edge
            // and Color2 toward the interior.
            using (LinearGradientBrush linGrBrush = new LinearGradientBrush(
            new Point(left, 0),
            new Point(right2, 0),
               gradColor1,
               gradColor2))
            {
                e.Graphics.FillRectangle(linGrBrush, gradient);
            }

            // The text area is inset by 1 through the helper, moved by the vertical scroll offset,
            // then kept 9 px clear of the top and bottom.
            Rectangle topTextRect = WinFormTools.ShrinkedRectCenterOrigin(gradient, 1);

            topTextRect.Y += AutoScrollPosition.Y;
            topTextRect.Y += 9;
            topTextRect.Height -= 18;

            // Offset that centers the rotated caption across the band: band 30 and text height 16
            // give (30 - 16) / 2 = 7.
            int heightOfTop = 0;

            if (this.DescriptionText.Length > 0)
            {
                // The description is drawn unrotated, centered horizontally and placed at the top
                // of the text area.
                TextFormatFlags flags = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Center, System.Windows.Forms.VisualStyles.VerticalAlignment.Top, this.RightToLeft);

                TextRenderer.DrawText(e.Graphics, this.DescriptionText, this.CaptionFont, topTextRect, this.ForeColor, flags);
                Size capSize = TextRenderer.MeasureText(e.Graphics, this.DescriptionText, this.CaptionFont, topTextRect.Size, flags);

                var x = topTextRect.X;
                // Records the click rectangle at the text area's left edge and Y 9 with the
                // measured size.
                this.descriptionTextRect = new Rectangle(x, 9, capSize.Width, capSize.Height);

                if (this.ShowTextClickAreas && this.descriptionTextRect != Rectangle.Empty)
                {
                    using (Pen blackPen = new Pen(this.ForeColor))
                    {
                        e.Graphics.DrawRectangle(blackPen, this.descriptionTextRect);
                    }
                }
            }

            if (this.CaptionText.Length > 0)
            {
                // Measured with GDI+ MeasureString because the caption is drawn with DrawString
                // under a transform, where TextRenderer is not used.
                SizeF capSize = e.Graphics.MeasureString(this.CaptionText, this.CaptionFont, new PointF(0f, 0f), StringFormat.GenericDefault);
                heightOfTop = (this.TopRectHeight - (int)capSize.Height) / 2;

                if (RightToLeft == RightToLeft.No)
                {
                    // Origin goes to the text area's bottom-left plus the centering offset, and
                    // the 270 degree turn makes the text read upward; ResetTransform afterwards
                    // keeps later drawing unrotated.
                    e.Graphics.TranslateTransform(topTextRect.X + heightOfTop, topTextRect.Y + topTextRect.Height);
                    e.Graphics.RotateTransform(270f);
                    using (Brush myBrush = new SolidBrush(this.ForeColor))
                    {
                        e.Graphics.DrawString(this.CaptionText, this.CaptionFont, myBrush, new PointF(0f, 0f), StringFormat.GenericDefault);
                    }
                    e.Graphics.ResetTransform();
                }
                else
                {
                    // Turning 90 degrees makes the text read downward, so the origin is shifted
                    // right by the text height and up by the text width to land in the same box.
                    e.Graphics.TranslateTransform(topTextRect.X + heightOfTop + (int)capSize.Height, topTextRect.Y + topTextRect.Height - (int)capSize.Width);
                    e.Graphics.RotateTransform(90f);
                    using (Brush myBrush = new SolidBrush(this.ForeColor))
                    {
                        e.Graphics.DrawString(this.CaptionText, this.CaptionFont, myBrush, new PointF(0f, 0f), StringFormat.GenericDefault);
                    }
                    e.Graphics.ResetTransform();
                }

                // The rotated caption's box in unrotated coordinates: its width is the text height
                // and its height the text width, ending at the bottom of the text area.
                this.captionTextRect = new Rectangle(topTextRect.X + heightOfTop, topTextRect.Y + topTextRect.Height - (int)capSize.Width, (int)capSize.Height, (int)capSize.Width);

                if (this.ShowTextClickAreas && this.captionTextRect != Rectangle.Empty)
                {
                    using (Pen blackPen = new Pen(this.ForeColor))
                    {
                        e.Graphics.DrawRectangle(blackPen, this.captionTextRect);
                    }
                }
            }
        }
        /// <summary>
        /// Paints the horizontal strip: gradient, optional images at both ends, description at the
        /// right and caption at the left.
        /// </summary>
        private void x_drawFromTopOfForm(PaintEventArgs e)
        {
            Point d = AutoScrollPosition;
            int left = 0;
            int top = 0 + d.Y;
            int right = Width;
            int bottom = TopRectHeight + d.Y;

            // Rectangle takes x, y, width and height, so right and bottom serve as width and
            // height; with no scrolling the strip is Width by TopRectHeight.
            Rectangle topRect = new Rectangle(left, top, right, bottom);

            // A vertical gradient from Color1 at the strip's top to Color2 at its bottom,
            // following the vertical scroll offset.
            using (LinearGradientBrush linGrBrush = new LinearGradientBrush(
               new Point(Width, AutoScrollPosition.Y),
               new Point(Width, AutoScrollPosition.Y + TopRectHeight),
               Color1,
               Color2))
            {
                e.Graphics.FillRectangle(linGrBrush, topRect);
            }

            // The text area is inset by 1, moved by the horizontal scroll offset and kept 9 px
            // clear of each side; the images below shrink it further.
            Rectangle topTextRect = WinFormTools.ShrinkedRectCenterOrigin(topRect, 1);
    
            topTextRect.X += AutoScrollPosition.X;
            topTextRect.X += 9;
            topTextRect.Width -= 18;

            if (this.ImageLeft != null)
            {
                if (this.ImageLeftHeight > 0)
                {
                    // The left image is scaled to ImageLeftHeight and centered vertically: a 64 by
                    // 32 image at height 20 is drawn 40 wide, 5 px down in a 30 px strip.
                    e.Graphics.DrawImage(this.ImageLeft,
                        new Rectangle(
                            new Point(topTextRect.X, topTextRect.Y + (this.TopRectHeight - this.ImageLeftHeight) / 2),
                            new Size((int)(((double)this.ImageLeftHeight / (double)this.ImageLeft.Height) * (double)this.ImageLeft.Width), this.ImageLeftHeight)
                            )
                        );

                    // Text starts after the image plus a 9 px gap: 40 + 9 = 49 in the example
                    // above.
                    int leftWidth = (int)(((double)this.ImageLeftHeight / (double)this.ImageLeft.Height) * (double)this.ImageLeft.Width) + 9;

                    topTextRect.X += leftWidth;
                    topTextRect.Width -= leftWidth;
                }
            }

            if (this.ImageRight != null && this.ImageRightHeight > 0)
            {
                // The right image uses the same proportional scaling, aligned to the right end of
                // the text area, which then loses its width plus 9.
                int rightWidth = (int)(((double)this.ImageRightHeight / (double)this.ImageRight.Height) * (double)this.ImageRight.Width);

                e.Graphics.DrawImage(this.ImageRight,
                    new Rectangle(
                        new Point(topTextRect.X + topTextRect.Width - rightWidth, topTextRect.Y + (this.TopRectHeight - this.ImageRightHeight) / 2),
                        new Size(rightWidth, this.ImageRightHeight)
                        )
                    );

                topTextRect.Width -= rightWidth + 9;
            }

            if (this.DescriptionText.Length > 0)
            {
                // Description is right-aligned and caption left-aligned in the same area, so they
                // sit at opposite ends and are not separated if both are long.
                TextFormatFlags flags = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Right, System.Windows.Forms.VisualStyles.VerticalAlignment.Center, RightToLeft);

                TextRenderer.DrawText(e.Graphics, this.DescriptionText, this.CaptionFont, topTextRect, this.ForeColor, flags);

                Size capSize = TextRenderer.MeasureText(e.Graphics, this.DescriptionText, this.CaptionFont, topTextRect.Size, flags);

                // The recorded X follows the alignment: the text area's right end in left-to-right
                // layout, its left end otherwise.
                var x = (RightToLeft != RightToLeft.No ? topTextRect.X : topTextRect.X + topTextRect.Width - capSize.Width);

                // Y is centered within the text area's height, counted from 0: an area 28 high
                // with 16 px text gives 6.
                this.descriptionTextRect = new Rectangle(x, (topTextRect.Height - capSize.Height) / 2, capSize.Width, capSize.Height);

                if (this.ShowTextClickAreas && this.descriptionTextRect != Rectangle.Empty)
                {
                    using (Pen blackPen = new Pen(this.ForeColor))
                    {
                        e.Graphics.DrawRectangle(blackPen, this.descriptionTextRect);
                    }
                }
            }

            if (this.CaptionText.Length > 0)
            {
                TextFormatFlags flags = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Left, System.Windows.Forms.VisualStyles.VerticalAlignment.Center, RightToLeft);

                TextRenderer.DrawText(e.Graphics, this.CaptionText, this.CaptionFont, topTextRect, this.ForeColor, flags);

                Size capSize = TextRenderer.MeasureText(e.Graphics, this.CaptionText, this.CaptionFont, topTextRect.Size, flags);

                // Mirrors the description: the caption's box starts at the left end in
                // left-to-right layout and ends at the right end otherwise.
                var x = (RightToLeft != RightToLeft.No ? topTextRect.X + topTextRect.Width - capSize.Width : topTextRect.X);

                this.captionTextRect = new Rectangle(x, (topTextRect.Height - capSize.Height) / 2, capSize.Width, capSize.Height);

                if (this.ShowTextClickAreas && this.captionTextRect != Rectangle.Empty)
                {
                    using (Pen blackPen = new Pen(this.ForeColor))
                    {
                        e.Graphics.DrawRectangle(blackPen, this.captionTextRect);
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: the base paints the background, the border goes over it, and the strip is
        /// drawn last so it covers the border where they meet.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle bounds = WinFormTools.ShrinkedRectZeroOrigin(this.Bounds, 0);

            base.OnPaint(e);

            if (this.DrawBorder)
            {
                // A 2 px pen is centered on the path, so the half lying outside the region built
                // from the same outline is clipped.
                using (Pen borderPen = new Pen(this.BorderColor, 2f))
                {
                    e.Graphics.DrawPath(borderPen, this.x_getBorder(bounds));
                }
            }

            if (this.IsShowingTitle)
            {
                if (this.Rotate90)
                {
                    this.x_drawFromBottomOfForm(e);
                    return;
                }

                this.x_drawFromTopOfForm(e);
            }
        }
        /// <summary>
        /// The border path depends on the size, so the region is rebuilt before repainting;
        /// OnSizeChanged does the same, so a resize rebuilds it in both.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.x_SetRegion();
            Refresh();
        }
        /// <summary>
        /// Rebuilds the region and repaints after the control moves.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            this.x_SetRegion();
            Refresh();
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.x_SetRegion();
            Refresh();
        }
        /// <summary>
        /// After scrolling the strip is repainted at the new AutoScrollPosition, and the region is
        /// rebuilt with it.
        /// </summary>
        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            this.x_SetRegion();
            Refresh();
        }

        /// <summary>
        /// Builds the 4 px rounded outline used both to draw the border and to clip the control.
        /// Unrotated, RoundUpper and RoundLower each set one pair of flags.
        /// </summary>
        private GraphicsPath x_getBorder(Rectangle borderRect)
        {
            if (!this.Rotate90)
            {
                return WinFormTools.RoundedRect(borderRect, 4f, this.RoundUpper, this.RoundUpper, this.RoundLower, this.RoundLower);
            }

            if (this.RoundLower)
            {
                // Rotated with RoundLower set: left-to-right gives the top flags RoundUpper and
                // the bottom flags RoundLower, and right-to-left swaps them.
                bool lefttop = (this.RightToLeft == RightToLeft.No ? this.RoundUpper : this.RoundLower);
                bool leftbottom = (this.RightToLeft == RightToLeft.No ? this.RoundLower : this.RoundUpper);
                bool righttop = (this.RightToLeft == RightToLeft.No ? this.RoundUpper : this.RoundLower);
                bool rightbottom = (this.RightToLeft == RightToLeft.No ? this.RoundLower : this.RoundUpper);

                return WinFormTools.RoundedRect(borderRect, 4f, lefttop, leftbottom, righttop, rightbottom);
            }

            // Rotated with RoundLower false: all four corners are rounded regardless of
            // RoundUpper.
            return WinFormTools.RoundedRect(borderRect, 4f, true, true, true, true);

        }

        /// <summary>
        /// Clips the control to the border outline at the origin with the current size, cutting
        /// away the rounded corners; each call creates a new Region.
        /// </summary>
        private void x_SetRegion()
        {
            this.Region = new Region(this.x_getBorder(new Rectangle(new Point(0, 0), this.Size)));
        }

        #endregion

    }
}
