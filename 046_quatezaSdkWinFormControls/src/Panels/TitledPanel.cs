/*
 * Paints a WinForms panel with a title band: a gradient fill, optional left and right images, a
 * caption and a description. The band runs across the top, or with Rotate90 set it becomes a
 * vertical strip on the right (on the left under right-to-left layout). Property setters store the
 * value and repaint. The corner setters and the resize, move and scroll overrides also rebuild the
 * control's Region from the same rounded path used for the border. OnPaint draws the border, then
 * calls DrawText or DrawText90Upper, which store the caption and description hit rectangles in
 * fields. OnMouseClick later reads those fields to pick the ClickLocation it reports, so
 * hit-testing depends on an earlier paint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.WinFormControls.Tools;

namespace quateza.Sdk.WinFormControls.Panels
{
    public class TitledPanel : Panel, IColorToDefault
    {
        /// <summary>
        /// Part of the title band a click landed in, passed with TopBorderClicked; any click in the
        /// band outside both text rectangles is TopBorder.
        /// </summary>
        public enum ClickLocation
        {
            CaptionText,
            DescriptionText,
            TopBorder,
        }

        /// <summary>
        /// The handler receives the panel itself instead of an object sender, along with the click
        /// location.
        /// </summary>
        public delegate void TitledPanelMouseEventHandler(TitledPanel panel, MouseEventArgs mouseArgs, ClickLocation clickLocation);

        /// <summary>
        /// Backs ImageLeftHeight: the pixel height the left image is scaled to; its width follows
        /// the image's aspect ratio.
        /// </summary>
        int _arrowOffset = 20;
        /// <summary>
        /// Backs ImageRightHeight, scaled the same way as the left image.
        /// </summary>
        int _arrowWidth = 20;

        Image _imageLeft;
        Image _imageRight;

        Font _fontFirstText = WinFormTools.DefaultPanelFont(10);

        string _secondCaptionText = string.Empty;

        bool _drawBorder = true;

        /// <summary>
        /// Hit rectangle of the caption, rewritten on each paint that draws a caption; it stays
        /// Empty until the first such paint.
        /// </summary>
        Rectangle _captionTextClickRect = Rectangle.Empty;

        /// <summary>
        /// Hit rectangle of the description, set the same way by whichever draw method ran last.
        /// </summary>
        Rectangle _secondCaptionTextClickRect = Rectangle.Empty;

        bool _roundLower = true;
        bool _roundUpper = true;
        bool _rotate90 = false;

        /// <summary>
        /// Backs CaptionText.
        /// </summary>
        string _label = "Title";

        bool _showTextClickAreas = false;

        /// <summary>
        /// Thickness of the title band: its height when horizontal, its width when rotated.
        /// </summary>
        int _topRectHeight = 30;

        bool _viewTopWithoutText = false;

        /// <summary>
        /// ResetColorToDefault calls Reset on each of these representers and then copies the back
        /// color into the base Panel again.
        /// </summary>
        readonly ColorRepresenter _backColor;
        readonly ColorRepresenter _borderColor;

        readonly ColorRepresenter _gradientColor1;
        readonly ColorRepresenter _gradientColor2;

        readonly EnabledDisabledColorRepresenter _textColor;

        /// <summary>
        /// base.BackColor is set alongside the representer because Panel paints its own background
        /// from the base property.
        /// </summary>
        public TitledPanel()
        {
            _backColor = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_BACKCOLOR));
            base.BackColor = _backColor.Color;

            _borderColor = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_BORDER));

            _textColor = new EnabledDisabledColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_TEXT_ENABLED),
                                                             ColorFactory.Get(DefaultColors.TPANEL_TEXT_DISABLED));

            _gradientColor1 = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_GRADIENT1));
            _gradientColor2 = new ColorRepresenter(ColorFactory.Get(DefaultColors.TPANEL_GRADIENT2));
        }

        public string CaptionText
        {
            get { return _label; }
            set
            {
                _label = value;
                Refresh();
            }
        }

        public string DescriptionText
        {
            get { return _secondCaptionText; }
            set
            {
                _secondCaptionText = value;
                Refresh();
            }
        }

        public Image ImageLeft
        {
            get { return _imageLeft; }
            set
            {
                _imageLeft = value;
                Refresh();
            }
        }

        public Image ImageRight
        {
            get { return _imageRight; }
            set
            {
                _imageRight = value;
                Refresh();
            }
        }

        public bool Rotate90
        {
            get { return _rotate90; }
            set
            {
                _rotate90 = value;
                Refresh();
            }
        }

        public bool ShowTextClickAreas
        {
            get { return _showTextClickAreas; }
            set
            {
                _showTextClickAreas = value;
                Refresh();
            }
        }

        /// <summary>
        /// Any value below 2, zero and negatives included, falls back to 30 rather than being
        /// clamped; setting 1 yields 30, not 2.
        /// </summary>
        public int TopRectHeight
        {
            get { return _topRectHeight; }
            set
            {
                _topRectHeight = value;
                if (_topRectHeight < 2)
                    _topRectHeight = 30;
                Refresh();
            }
        }

        /// <summary>
        /// Despite its name, this sets the left image's drawn height; values below 2 fall back to
        /// 20.
        /// </summary>
        public int ImageLeftHeight
        {
            get { return _arrowOffset; }
            set
            {
                _arrowOffset = value;
                if (_arrowOffset < 2)
                    _arrowOffset = 20;
                Refresh();
            }
        }

        /// <summary>
        /// Height of the right image; values below 2 fall back to 20.
        /// </summary>
        public int ImageRightHeight
        {
            get { return _arrowWidth; }
            set
            {
                _arrowWidth = value;
                if (_arrowWidth < 2)
                    _arrowWidth = 20;
                Refresh();
            }
        }

        public bool ViewTopWithoutText
        {
            get { return _viewTopWithoutText; }
            set
            {
                _viewTopWithoutText = value;
                Refresh();
            }
        }

        public Font CaptionFont
        {
            get { return _fontFirstText; }
            set
            {
                _fontFirstText = value;
                Refresh();
            }
        }

        /// <summary>
        /// OnPaint and OnMouseClick skip the band entirely when this is false, that is when both
        /// texts are empty and ViewTopWithoutText is off.
        /// </summary>
        public bool IsShowingTitle
        {
            get
            {
                if (CaptionText.Length > 0)
                    return true;
                if (DescriptionText.Length > 0)
                    return true;
                return ViewTopWithoutText;
            }
        }

        /// <summary>
        /// RefreshRegion is needed as well as Refresh because the Region clips the control to its
        /// rounded outline; a repaint alone would leave the old clip shape.
        /// </summary>
        public bool RoundLower
        {
            get { return _roundLower; }
            set
            {
                _roundLower = value;
                RefreshRegion();
                Refresh();
            }
        }

        public bool RoundUpper
        {
            get { return _roundUpper; }
            set
            {
                _roundUpper = value;
                RefreshRegion();
                Refresh();
            }
        }

        public bool DrawBorder
        {
            get { return _drawBorder; }
            set
            {
                _drawBorder = value;
                Refresh();
            }
        }

        #region IColorToDefault Members

        public void ResetColorToDefault()
        {
            _backColor.Reset();
            base.BackColor = _backColor.Color;
            _borderColor.Reset();
            _gradientColor1.Reset();
            _gradientColor2.Reset();
            _textColor.Reset();
        }

        #endregion

        #region standardized color setter 

        /// <summary>
        /// Hides Panel.BackColor and keeps the base value in sync. Code that reaches the property
        /// through a Panel reference bypasses the representer.
        /// </summary>
        public new Color BackColor
        {
            get { return _backColor.Color; }
            set
            {
                _backColor.Color = value;
                base.BackColor = _backColor.Color;
                RefreshIfVisible();
            }
        }

        /// <summary>
        /// Start of the band gradient: the top edge when horizontal, the panel's outer edge when
        /// rotated.
        /// </summary>
        public Color Color1
        {
            get { return _gradientColor1.Color; }
            set
            {
                _gradientColor1.Color = value;
                RefreshIfVisible();
            }
        }

        public Color Color2
        {
            get { return _gradientColor2.Color; }
            set
            {
                _gradientColor2.Color = value;
                RefreshIfVisible();
            }
        }

        public Color BorderColor
        {
            get { return _borderColor.Color; }
            set
            {
                _borderColor.Color = value;
                RefreshIfVisible();
            }
        }

        /// <summary>
        /// Effectively read-only: the getter picks the enabled or disabled text color from Enabled.
        /// All text and click-area outlines are drawn with this value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new Color ForeColor
        {
            get
            {
                if (Enabled)
                    return TextColorEnabled;
                return TextColorDisabled;
            }
            set
            {
                // do nothing, the text colors are set via TextColorEnabled and TextColorDisabled.
            }
        }

        public Color TextColorEnabled
        {
            get { return _textColor.Enabled; }
            set
            {
                _textColor.Enabled = value;
                RefreshIfVisible();
            }
        }

        public Color TextColorDisabled
        {
            get { return _textColor.Disabled; }
            set
            {
                _textColor.Disabled = value;
                RefreshIfVisible();
            }
        }
                
        #endregion

        /// <summary>
        /// Used only by the color setters; the other setters call Refresh even when the control is
        /// hidden.
        /// </summary>
        private void RefreshIfVisible()
        {
            if (!Visible)
                return;
            Refresh();
        }

        public event TitledPanelMouseEventHandler TopBorderClicked;

        #region event raising stuff

        /// <summary>
        /// Copying the event to a local keeps the null check and the call on the same delegate even
        /// if a handler is removed in between.
        /// </summary>
        void OnTopBorderClicked(TitledPanel panel, MouseEventArgs mouseArgs, ClickLocation clickLocation)
        {
            var handler = TopBorderClicked;
            if (handler == null)
                return;

            handler(panel, mouseArgs, clickLocation);
        }

        /// <summary>
        /// Hit-tests against the rectangles stored by the last paint, so text that moved since then
        /// (after a resize, say) is tested at its old place until the next paint.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            if (!IsShowingTitle)
                return;

            // && binds tighter than ||, giving three alternatives: horizontal with Y inside the
            // top band; rotated left-to-right with X in the rightmost TopRectHeight pixels;
            // rotated right-to-left with X in the leftmost ones. With Width 200 and band 30,
            // rotated left-to-right accepts X >= 170.
            if (!Rotate90 && e.Y <= TopRectHeight ||
                Rotate90 &&
                RightToLeft == RightToLeft.No &&
                e.X >= Width - TopRectHeight ||
                Rotate90 &&
                RightToLeft != RightToLeft.No &&
                e.X <= TopRectHeight)
            {
                // The caption is tested first, so where the two rectangles overlap the caption
                // wins. The Empty test covers a panel that has not been painted yet.
                if (CaptionText.Length > 0 &&
                    _captionTextClickRect != Rectangle.Empty &&
                    _captionTextClickRect.Contains(e.Location))
                {
                    OnTopBorderClicked(this, e, ClickLocation.CaptionText);
                }
                else
                    if (DescriptionText.Length > 0 &&
                        _secondCaptionTextClickRect != Rectangle.Empty &&
                        _secondCaptionTextClickRect.Contains(e.Location))
                    {
                        OnTopBorderClicked(this, e, ClickLocation.DescriptionText);
                    }
                    else
                    {
                        OnTopBorderClicked(this, e, ClickLocation.TopBorder);
                    }
            }
        }

        #endregion

        /// <summary>
        /// Draws the vertical band. x1 to x2 spans Width-TopRectHeight to Width left-to-right, or 0
        /// to TopRectHeight right-to-left, shifted by AutoScrollPosition.X, which is zero or
        /// negative when scrolled.
        /// </summary>
        private void DrawText90Upper(PaintEventArgs pea)
        {
            // 
            // draw gradient background
            // 
            int x1 = (RightToLeft == RightToLeft.No ? Width - TopRectHeight : 0) + AutoScrollPosition.X;
            int x2 = (RightToLeft == RightToLeft.No ? Width : TopRectHeight) + AutoScrollPosition.X;

            var titlePanelRect = new Rectangle(x1, 0, TopRectHeight, Height);
            // Colors swap with the layout direction, so Color1 always lies at the panel's outer
            // edge and Color2 faces the content.
            using (var backBrush = new LinearGradientBrush(new Point(x1, 0), new Point(x2, 0),
                                                          RightToLeft == RightToLeft.No ? Color2 : Color1,
                                                          RightToLeft == RightToLeft.No ? Color1 : Color2))
            {
                pea.Graphics.FillRectangle(backBrush, titlePanelRect);
            }

            // 
            // shrink bounds by border width, vertical offset for text
            // 
            Rectangle rect = titlePanelRect.ShrinkedRectCenterOrigin(1);
            // A 9-pixel inset at top and bottom, plus the vertical scroll offset, leaves the text
            // area 18 pixels shorter than the shrunk strip.
            rect.Y += AutoScrollPosition.Y + 9;
            rect.Height -= 18;

            // 
            // draw big caption
            // 
            if (DescriptionText.Length > 0)
            {
                // The description is drawn unrotated, centered horizontally and aligned to the top
                // of the strip.
                TextFormatFlags tff = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Center, VerticalAlignment.Top,
                                                                         RightToLeft);
                TextRenderer.DrawText(pea.Graphics, DescriptionText, CaptionFont, rect, ForeColor, tff);

                // get clickable text area
                Size size2 = TextRenderer.MeasureText(pea.Graphics, DescriptionText, CaptionFont, rect.Size, tff);
                int x = rect.X;
                // The hit rectangle starts at rect.X and a fixed Y of 9, with the measured text
                // size; it does not include the scroll offset.
                _secondCaptionTextClickRect = new Rectangle(x, 9, size2.Width, size2.Height);

                if (ShowTextClickAreas && _secondCaptionTextClickRect != Rectangle.Empty)
                {
                    using (var p = new Pen(ForeColor))
                    {
                        pea.Graphics.DrawRectangle(p, _secondCaptionTextClickRect);
                    }
                }
            }
            // 
            // measure string
            // 

            if (CaptionText.Length > 0)
            {
                // GDI+ measurement is used here because the caption is drawn with DrawString under
                // a rotation, not with TextRenderer.
                SizeF sizeF = pea.Graphics.MeasureString(CaptionText, CaptionFont, new PointF(0, 0),
                                                         StringFormat.GenericDefault);

                // 
                // draw title 270° rotated
                // 

                int offset = (TopRectHeight - (int)sizeF.Height) / 2;

                if (RightToLeft == RightToLeft.No)
                {
                    // The origin moves to the bottom of the text area and is rotated 270 degrees,
                    // so the caption reads bottom to top, ending at the bottom edge.
                    pea.Graphics.TranslateTransform(rect.X + offset, rect.Y + rect.Height);
                    pea.Graphics.RotateTransform(270);

                    using (var cbrush = new SolidBrush(ForeColor))
                    {
                        pea.Graphics.DrawString(CaptionText, CaptionFont, cbrush, new PointF(0, 0),
                                                StringFormat.GenericDefault);
                    }

                    // The transform must be cleared before the outline and any later drawing,
                    // which use untransformed coordinates.
                    pea.Graphics.ResetTransform();
                }
                else
                {
                    // A 90-degree rotation makes the text run downward and extend leftward from
                    // the origin. Shifting the origin right by the text height and up by the text
                    // width makes it fill the same box as the left-to-right case.
                    pea.Graphics.TranslateTransform((rect.X + offset) + (int)sizeF.Height,
                                                    rect.Y + rect.Height - (int)sizeF.Width);
                    pea.Graphics.RotateTransform(90);

                    using (var cbrush = new SolidBrush(ForeColor))
                    {
                        pea.Graphics.DrawString(CaptionText, CaptionFont, cbrush, new PointF(0, 0),
                                                StringFormat.GenericDefault);
                    }

                    pea.Graphics.ResetTransform();
                }
                // 
                // get clickable text area
                // 
                _captionTextClickRect = new Rectangle(rect.X + offset, rect.Y + rect.Height - (int)sizeF.Width,
                                                      (int)sizeF.Height, (int)sizeF.Width);

                if (ShowTextClickAreas && _captionTextClickRect != Rectangle.Empty)
                {
                    using (var p = new Pen(ForeColor))
                    {
                        pea.Graphics.DrawRectangle(p, _captionTextClickRect);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the horizontal band. The images claim space from the left and right first, then
        /// the description and caption share what remains.
        /// </summary>
        private void DrawText(PaintEventArgs pea)
        {
            // 
            // draw gradient background
            // 
            var titlePanelRect = new Rectangle(0, AutoScrollPosition.Y, Width, TopRectHeight + AutoScrollPosition.Y);

            // Both gradient points share X = Width, so only Y varies: Color1 at the band's top,
            // Color2 at its bottom.
            using (var backBrush = new LinearGradientBrush(new Point(Width, AutoScrollPosition.Y), new Point(Width, TopRectHeight + AutoScrollPosition.Y),
                                                          Color1, Color2))
            {
                pea.Graphics.FillRectangle(backBrush, titlePanelRect);
            }

            // 
            // shrink bounds by border width
            // 
            Rectangle rect = titlePanelRect.ShrinkedRectCenterOrigin(1);

            // A 9-pixel inset on the left and right, plus the horizontal scroll offset.
            rect.X += 9 + AutoScrollPosition.X;
            rect.Width -= 18;

            int yOffset;
            // 
            // draw previews icon
            // 
            if (ImageLeft != null)
            {
                if (ImageLeftHeight > 0)
                {
                    int hnew = ImageLeftHeight;
                    // Keeps the aspect ratio. A 32-wide, 16-high image at height 20 becomes 40
                    // wide; it sits (30-20)/2 = 5 pixels below rect.Y, and the text area then
                    // starts 49 pixels further right.
                    int wnew = (int)(((double)hnew / ImageLeft.Height) * ImageLeft.Width);
                    pea.Graphics.DrawImage(ImageLeft,
                                           new Rectangle(new Point(rect.X, rect.Y + ((TopRectHeight - ImageLeftHeight) / 2)),
                                                         new Size(wnew, hnew)));
                    rect.X += (wnew + 9);
                    rect.Width -= (wnew + 9);
                }
            }

            // 
            // draw next icon
            // 
            if (ImageRight != null &&
                ImageRightHeight > 0)
            {
                int hnew = ImageRightHeight;
                int wnew = (int)(((double)hnew / ImageRight.Height) * ImageRight.Width);
                // The right image is placed against the right end of the remaining area; only the
                // area's width shrinks, so rect.X stays where the left image left it.
                pea.Graphics.DrawImage(ImageRight,
                                       new Rectangle(new Point(rect.X + rect.Width - wnew,
                                                               rect.Y + ((TopRectHeight - ImageRightHeight) / 2)),
                                                     new Size(wnew, hnew)));

                // shrink drawing area on the right side
                rect.Width -= (wnew + 9);
            }

            // 
            // draw big caption
            // 
            if (DescriptionText.Length > 0)
            {
                // The description is right-aligned and the caption left-aligned within the same
                // rect, so they grow toward each other and can overlap when long.
                TextFormatFlags tff = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Right, VerticalAlignment.Center,
                                                                         RightToLeft);
                TextRenderer.DrawText(pea.Graphics, DescriptionText, CaptionFont, rect, ForeColor, tff);

                // get clickable text area
                Size size2 = TextRenderer.MeasureText(pea.Graphics, DescriptionText, CaptionFont, rect.Size, tff);
                // This offset is measured from rect.Height alone, so the hit rectangle's Y is
                // relative to 0 and not to rect.Y.
                yOffset = (rect.Height - size2.Height) / 2;
                // The hit X mirrors the alignment: the description sits at the right end
                // left-to-right and at the left end right-to-left.
                int x = RightToLeft != RightToLeft.No
                            ? (rect.X)
                            : (rect.X + rect.Width - size2.Width);
                _secondCaptionTextClickRect = new Rectangle(x, yOffset, size2.Width, size2.Height);

                if (ShowTextClickAreas && _secondCaptionTextClickRect != Rectangle.Empty)
                {
                    using (var p = new Pen(ForeColor))
                    {
                        pea.Graphics.DrawRectangle(p, _secondCaptionTextClickRect);
                    }
                }
            }

            // 
            //draw small caption
            // 
            if (CaptionText.Length > 0)
            {
                TextFormatFlags tff = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Left, VerticalAlignment.Center,
                                                                         RightToLeft);
                TextRenderer.DrawText(pea.Graphics, CaptionText, CaptionFont, rect, ForeColor, tff);

                Size size2 = TextRenderer.MeasureText(pea.Graphics, CaptionText, CaptionFont, rect.Size, tff);

                yOffset = (rect.Height - size2.Height) / 2;
                // The caption mirrors the opposite way: the left end left-to-right, the right end
                // right-to-left.
                int x = RightToLeft != RightToLeft.No
                            ? (rect.X + rect.Width - size2.Width)
                            : (rect.X);
                _captionTextClickRect = new Rectangle(x, yOffset, size2.Width, size2.Height);

                if (ShowTextClickAreas && _captionTextClickRect != Rectangle.Empty)
                {
                    using (var p = new Pen(ForeColor))
                    {
                        pea.Graphics.DrawRectangle(p, _captionTextClickRect);
                    }
                }
            }
        }


        protected override void OnPaint(PaintEventArgs pea)
        {
            // The border path is built from Bounds through ShrinkedRectZeroOrigin(0) on every
            // paint.
            var rect = Bounds.ShrinkedRectZeroOrigin(0);

            base.OnPaint(pea);

            // draw border
            if (DrawBorder)
            {
                using (var p = new Pen(BorderColor, 2))
                {
                    pea.Graphics.DrawPath(p, GetRoundedRectPath(rect));
                }
            }

            if (IsShowingTitle)
            {
                if (Rotate90)
                {
                    DrawText90Upper(pea);
                    // The return keeps the horizontal band from also being drawn on top of the
                    // rotated one.
                    return;
                }
                DrawText(pea);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // The Region depends on Size and the corner flags, so each geometry change rebuilds it
            // before repainting.
            RefreshRegion();

            Refresh();
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);

            RefreshRegion();

            Refresh();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            RefreshRegion();

            Refresh();
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);

            RefreshRegion();

            Refresh();
        }

        /// <summary>
        /// Corner radius is 4. When horizontal, RoundUpper sets both upper corners and RoundLower
        /// both lower ones. When rotated with RoundLower set, the upperLeft and lowerLeft corners
        /// follow RoundUpper and the right corners follow RoundLower left-to-right; right-to-left
        /// swaps them.
        /// </summary>
        GraphicsPath GetRoundedRectPath(Rectangle rectangle)
        {
            if (!Rotate90)
                return rectangle.RoundedRect(4, RoundUpper, RoundUpper, RoundLower, RoundLower);

            if (RoundLower)
            {
                bool upperLeft = RightToLeft == RightToLeft.No ? RoundUpper : RoundLower;
                bool upperRight = RightToLeft == RightToLeft.No ? RoundLower : RoundUpper;
                bool lowerLeft = RightToLeft == RightToLeft.No ? RoundUpper : RoundLower;
                bool lowerRight = RightToLeft == RightToLeft.No ? RoundLower : RoundUpper;
                return rectangle.RoundedRect(4, upperLeft, upperRight, lowerLeft, lowerRight);
            }

            // When rotated and RoundLower is off, all four corners are rounded whatever RoundUpper
            // says.
            return rectangle.RoundedRect(4, true, true, true, true);
        }

        void RefreshRegion()
        {
            // Each call replaces the Region with one built from a zero-origin rectangle of the
            // control's current Size, clipping everything outside the rounded outline.
            Region =
                new Region(GetRoundedRectPath(new Rectangle(new Point(0, 0), Size)));
        }
    };
}
