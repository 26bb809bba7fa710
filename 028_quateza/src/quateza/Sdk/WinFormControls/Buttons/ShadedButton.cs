/*
 * Draws a rounded push button with a vertical two-colour gradient, an optional image (or the UAC
 * shield icon), centred text, a border and a dotted focus rectangle. Four colour triples hold the
 * text, both gradient stops and the border. Each triple is read as Active while the button is
 * pressed with the pointer over it, and as Enabled or Disabled otherwise. Colour setters store the
 * value and repaint when visible. OnResize rebuilds the rounded clip region, and GetPreferredSize
 * widens the base size by the image width computed from the same height-minus-indent scaling that
 * OnPaint uses.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using quateza.Sdk.WinFormControls.Tools;
using quateza.Sdk.WinFormControls.Colors;

namespace quateza.Sdk.WinFormControls.Buttons
{
    public class ShadedButton : ButtonBase
    {
        /// <summary>
        /// Chooses how the image is scaled in OnPaint and GetPreferredSize only when the button has
        /// no text; with text the image is always fitted to the height.
        /// </summary>
        public enum ImageScaleBehaviour
        {
            fitToHeight,
            fitToWidthAndHeight
        }

        /// <summary>
        /// Each of the four triples holds an Enabled, an Active and a Disabled colour, seeded in
        /// the constructor from DefaultColors through ColorFactory.
        /// </summary>
        private readonly EnabledDisabledActiveColorRepresenter edaColorTextColor;
        private readonly EnabledDisabledActiveColorRepresenter edaColorBackground1;
        private readonly EnabledDisabledActiveColorRepresenter edaColorBackground2;
        private readonly EnabledDisabledActiveColorRepresenter edaColorBorder;
        private ImageScaleBehaviour imageScaleBehaviour;
        /// <summary>
        /// Total margin in pixels taken off the button height (and width when fitting both) before
        /// scaling the image, split evenly on both sides.
        /// </summary>
        private int imageIndent = 6;
        private bool showUAC;

        /// <summary>
        /// The region is built first from the current Size; OnResize rebuilds it whenever the size
        /// changes later.
        /// </summary>
        public ShadedButton()
        {
            InitRegion();
            ShowUAC = false; // default false
            edaColorTextColor = new EnabledDisabledActiveColorRepresenter(
                ColorFactory.Get(DefaultColors.SHADEDBUTTON_TEXT_ENABLED), ColorFactory.Get(DefaultColors.SHADEDBUTTON_TEXT_ACTIVE),
                ColorFactory.Get(DefaultColors.SHADEDBUTTON_TEXT_DISABLED));
            edaColorBackground1 = new EnabledDisabledActiveColorRepresenter(
                ColorFactory.Get(DefaultColors.SHADEDBUTTON_GRADIENT1_ENABLED), ColorFactory.Get(DefaultColors.SHADEDBUTTON_GRADIENT1_ACTIVE),
                ColorFactory.Get(DefaultColors.SHADEDBUTTON_GRADIENT1_DISABLED));
            edaColorBackground2 = new EnabledDisabledActiveColorRepresenter(
                ColorFactory.Get(DefaultColors.SHADEDBUTTON_GRADIENT2_ENABLED), ColorFactory.Get(DefaultColors.SHADEDBUTTON_GRADIENT2_ACTIVE),
                ColorFactory.Get(DefaultColors.SHADEDBUTTON_GRADIENT2_DISABLED));
            edaColorBorder = new EnabledDisabledActiveColorRepresenter(
                ColorFactory.Get(DefaultColors.SHADEDBUTTON_BORDER_ENABLED), ColorFactory.Get(DefaultColors.SHADEDBUTTON_BORDER_ACTIVE),
                ColorFactory.Get(DefaultColors.SHADEDBUTTON_BORDER_DISABLED));
        }

        /// <summary>
        ///     Disables the back color, because it is not used by the ShadedButton
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new Color BackColor
        {
            // Always reports Transparent and ignores assignments, since the gradient colour
            // properties take its place.
            get => Color.Transparent;
            set { }
        }


        /// <summary>
        /// Returns the top gradient stop; Active is used only while pressed with the pointer
        /// inside, so dragging the pointer out while held shows the Enabled colour again.
        /// </summary>
        private Color BackgroundColorEmulation()
        {
            if (btnClicked && btnEntered)
                return edaColorBackground1.Active;
            return Enabled ? edaColorBackground1.Enabled : edaColorBackground1.Disabled;
        }

        /// <summary>
        /// Same state rule as BackgroundColorEmulation but for the bottom gradient stop.
        /// </summary>
        private Color BackgroundColorEmulation2()
        {
            if (btnClicked && btnEntered)
                return edaColorBackground2.Active;
            return Enabled ? edaColorBackground2.Enabled : edaColorBackground2.Disabled;
        }

        /// <summary>
        ///     Disables the fore color, because it is not used by the ShadedButton
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new Color ForeColor
        {
            // Returns the text colour for the current state; OnPaint uses it for both the caption
            // and the focus rectangle, and assignments are ignored.
            get
            {
                if (btnClicked && btnEntered)
                    return edaColorTextColor.Active;
                return Enabled ? edaColorTextColor.Enabled : edaColorTextColor.Disabled;
            }
            set { }
        }

        public Color TextColorEnabled
        {
            get => edaColorTextColor.Enabled;
            set
            {
                edaColorTextColor.Enabled = value;
                Init();
            }
        }

        public Color TextColorDisabled
        {
            get => edaColorTextColor.Disabled;
            set
            {
                edaColorTextColor.Disabled = value;
                Init();
            }
        }

        public Color TextColorHighlight
        {
            get => edaColorTextColor.Active;
            set
            {
                edaColorTextColor.Active = value;
                Init();
            }
        }

        public Color Color1Enabled
        {
            get => edaColorBackground1.Enabled;
            set
            {
                edaColorBackground1.Enabled = value;
                Init();
            }
        }

        public Color Color1Disabled
        {
            get => edaColorBackground1.Disabled;
            set
            {
                edaColorBackground1.Disabled = value;
                Init();
            }
        }

        public Color Color1Active
        {
            get => edaColorBackground1.Active;
            set
            {
                edaColorBackground1.Active = value;
                Init();
            }
        }

        public Color Color2Enabled
        {
            get => edaColorBackground2.Enabled;
            set
            {
                edaColorBackground2.Enabled = value;
                Init();
            }
        }

        public Color Color2Disabled
        {
            get => edaColorBackground2.Disabled;
            set
            {
                edaColorBackground2.Disabled = value;
                Init();
            }
        }

        public Color Color2Active
        {
            get => edaColorBackground2.Active;
            set
            {
                edaColorBackground2.Active = value;
                Init();
            }
        }

        public Color BorderColorActive
        {
            get => edaColorBorder.Active;
            set
            {
                edaColorBorder.Active = value;
                Init();
            }
        }

        public Color BorderColorEnabled
        {
            get => edaColorBorder.Enabled;
            set
            {
                edaColorBorder.Enabled = value;
                Init();
            }
        }

        public Color BorderColorDisabled
        {
            get => edaColorBorder.Disabled;
            set
            {
                edaColorBorder.Disabled = value;
                Init();
            }
        }

        /// <summary>
        /// Repaints synchronously only when visible; every colour setter calls it after storing the
        /// new value.
        /// </summary>
        private void Init()
        {
            if (Visible)
                Refresh();
        }

        /// <summary>
        /// Fixed radius of 3 shared by the clip region, the fill path and both border paths so they
        /// line up.
        /// </summary>
        private float GetRoundedCornerRadius()
        {
            return 3f;
        }

        /// <summary>
        /// Takes effect only when Text is empty; setting it repaints immediately, even while
        /// hidden.
        /// </summary>
        public ImageScaleBehaviour ImageScalingWhenNoText
        {
            get => imageScaleBehaviour;
            set
            {
                imageScaleBehaviour = value;
                Refresh();
            }
        }

        /// <summary>
        ///     Indent of inner image in pixels.
        /// </summary>
        public int ImageIndent
        {
            get => imageIndent;
            set
            {
                imageIndent = value;
                Refresh();
            }
        }

        /// <summary>
        /// The setter stores a new Bitmap copy of the given image, so later changes to the caller's
        /// image do not show on the button; null clears it.
        /// </summary>
        public new Image Image
        {
            get => base.Image;
            set => base.Image = value != null ? new Bitmap(value) : null;
        }

        /// <summary>
        /// Only stores the flag without repainting; when true, the shield icon replaces Image in
        /// OnPaint and GetPreferredSize.
        /// </summary>
        public bool ShowUAC
        {
            get => showUAC;
            set => showUAC = value;
        }

        /// <summary>
        /// Clips painting and mouse hit-testing to a rounded rectangle covering the full control
        /// size.
        /// </summary>
        private void InitRegion()
        {
            Region = new Region(WinFormTools.RoundedRect(new Rectangle(new Point(0, 0), Size), GetRoundedCornerRadius()));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Make region only fit 1 pixel inside area. Otherwise border is drawn bad
            var rectBase = new Rectangle(0, 0, Size.Width, Size.Height);
            var baseRect = new Rectangle(0, 0, Size.Width - 1, Size.Height - 1);

            // Paints the whole control rectangle with the parent's colour first, so the pixels
            // outside the rounded path match the surroundings.
            if (FillBaseRectWithParentColor)
                using (var brush = new SolidBrush(Parent.BackColor))
                {
                    e.Graphics.FillRectangle(brush, rectBase);
                }

            // determine if mouse is in button rect
            btnEntered = WinFormTools.IsMouseInRect(this);

            // create rounded big and small(for highlight border)
            var rectPath = WinFormTools.RoundedRect(baseRect, GetRoundedCornerRadius());
            // Path inset by one pixel on each side, used for the hover outline so it sits inside
            // the outer stroke.
            var rectPathSmall =
                WinFormTools.RoundedRect(WinFormTools.ShrinkedRectCenterOrigin(baseRect, 1),
                    GetRoundedCornerRadius());

            // fill background gradient
            using (
                var b = new LinearGradientBrush(new Point(Size.Width / 2, 0),
                    new Point(Size.Width / 2, Size.Height), BackgroundColorEmulation(), BackgroundColorEmulation2()
                ))
            {
                // Gradient runs top to bottom along the horizontal centre: colour 1 at the top
                // edge, colour 2 at the bottom.
                e.Graphics.FillPath(b, rectPath);
            }

            // if cursor is over the button draw small border again in hightlight color
            // in order to avoid cut off corners
            if (btnEntered)
                using (var active = new Pen(edaColorBorder.Active))
                {
                    // The hover outline uses the Active border colour whenever the pointer is
                    // inside, whether or not the button is pressed.
                    e.Graphics.DrawPath(active, rectPathSmall);
                }

            // determine if there is an image to show
            // since 'Image' definitely contains an image when 'ShowUAC' enabled
            // we have to create an extra boolean
            var showImage = !ShowUAC ? Image != null : true;

            // determine if there is text
            var showText = !Text.Equals("");

            // calculate text size
            double imgX = 0;
            double imgH = 0;
            double imgScaledW = 0;

            var textW = e.Graphics.MeasureString(Text, Font).Width;

            var textH = e.Graphics.MeasureString(Text, Font).Height;

            Image blImg;

            // determine userimage information: width, scaled width, height, height to insert, startX, startY
            if (showImage)
            {
                blImg = !ShowUAC ? Image : quateza.Sdk.WinFormControls.Tools.WinFormTools.UACShieldIcon.ToBitmap();
                var imgScaleRatio = (double) blImg.Width / blImg.Height;
                imgH = rectBase.Height - imageIndent;

                var imgY = (Size.Height - imgH) / 2;
                imgScaledW = imgH * imgScaleRatio;

                // calculate the x position of the image: in center if no text, keep ImageIndent if with text
                if (showText)
                {
                    imgScaledW = imgH * imgScaleRatio;
                    // Centres image and text together as one block; for example width 120, image
                    // width 24 and text width 60 give a start of (120 - 24 - 60) / 2 = 18.
                    var startXDlt = (Size.Width - imgScaledW - textW) / 2;
                    imgX = startXDlt;
                    var offsetX = startXDlt;
                    // With right-to-left layout the image moves past the text; in the example it
                    // is drawn at 18 + 60 = 78 and the text at 78 - 60 = 18.
                    if (RightToLeft == RightToLeft.Yes)
                        imgX = imgX + textW;
                }
                else
                {
                    if (imageScaleBehaviour == ImageScaleBehaviour.fitToHeight)
                    {
                        imgScaledW = imgH * imgScaleRatio;
                        // With fitToHeight the width follows the aspect ratio and is not limited
                        // by the button width, so a wide image can extend past both edges.
                        imgX = (Size.Width - imgScaledW) / 2;
                    }
                    else if (imageScaleBehaviour == ImageScaleBehaviour.fitToWidthAndHeight)
                    {
                        imgH = rectBase.Height - imageIndent;
                        imgScaledW = rectBase.Width - imageIndent;

                        // The larger shrink ratio makes the image fit both dimensions while
                        // keeping its aspect ratio; for a 100x30 button with indent 6 the box is
                        // 94x24, so a 64x64 image gets factor 64/24 and is drawn 24x24 at x 38, y
                        // 3. Images smaller than the box get a factor below 1 and are enlarged.
                        var factor = Math.Max(blImg.Width / imgScaledW, blImg.Height / imgH);
                        imgH = blImg.Height / factor;
                        imgScaledW = blImg.Width / factor;

                        imgY = (Size.Height - imgH) / 2;
                        imgX = (Size.Width - imgScaledW) / 2;
                    }
                }

                e.Graphics.DrawImage(blImg, (float) imgX, (float) imgY, (float) imgScaledW, (float) imgH);
            }

            // draw text
            if (showText)
            {
                var textY = (Size.Height - textH) / 2;
                double textX;

                if (showImage)
                {
                    // Text starts where the image ends, and its rectangle is exactly the measured
                    // text width, so the pair stays centred as a block.
                    textX = imgX + imgScaledW;
                    if (RightToLeft == RightToLeft.Yes)
                        textX = imgX - textW;
                }
                else
                {
                    textX = (Size.Width - textW) / 2;
                }

                // Shifts the caption one pixel right and down while pressed with the pointer
                // inside, giving a pushed-in look.
                if (btnClicked && btnEntered)
                {
                    textX = textX + 1;
                    textY = textY + 1;
                }

                // Casting to int truncates the fractional positions and sizes toward zero.
                var textRect = new Rectangle((int) textX, (int) textY, (int) textW, (int) textH);
                var t = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Center, VerticalAlignment.Center,
                    RightToLeft);
                TextRenderer.DrawText(e.Graphics, Text, Font, textRect, ForeColor, t);
            }

            // draw stroke
            using (var b = new SolidBrush(!Enabled ? edaColorBorder.Disabled : edaColorBorder.Enabled))
            {
                // The outer stroke uses only the Enabled or Disabled border colour; the Active
                // colour appears only through the inner hover outline.
                e.Graphics.DrawPath(new Pen(b), WinFormTools.RoundedRect(baseRect, GetRoundedCornerRadius()));
            }


            // set focus rectangle
            if (Focused)
            {
                // The focus rectangle is inset 4 pixels on every side of the full control area.
                rectBase.Inflate(-4, -4);
                using (var pen = new Pen(ForeColor))
                {
                    pen.DashStyle = DashStyle.Dot;
                    e.Graphics.DrawRectangle(pen, rectBase);
                }
            }
        }

        /// <summary>
        /// Adds the scaled image width to the base preferred size and leaves the height unchanged.
        /// The image height is derived from the current control height minus the indent, so the
        /// result depends on the control's present height, not on proposedSize.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            var preferredSize = base.GetPreferredSize(proposedSize);
            var showImage = !ShowUAC ? Image != null : true;
            if (showImage)
            {
                var showText = !Text.Equals("");
                var rectBase = new Rectangle(0, 0, Size.Width, Size.Height);
                var img = !ShowUAC ? Image : quateza.Sdk.WinFormControls.Tools.WinFormTools.UACShieldIcon.ToBitmap();

                var imgScaleRatio = (double) img.Width / img.Height;
                var imgH = rectBase.Height - imageIndent;
                var imgScaledW = imgH * imgScaleRatio;

                if (!showText && imageScaleBehaviour == ImageScaleBehaviour.fitToWidthAndHeight)
                {
                    imgH = rectBase.Height - imageIndent;
                    imgScaledW = rectBase.Width - imageIndent;

                    var factor = Math.Max(img.Width / imgScaledW, img.Height / imgH);
                    imgScaledW = img.Width / factor;
                }

                // Math.Ceiling rounds the fractional image width up so the image is not clipped by
                // rounding down.
                preferredSize = new Size(preferredSize.Width + (int) Math.Ceiling(imgScaledW), preferredSize.Height);
            }

            return preferredSize;
        }

        /// <summary>
        /// Rebuilds the rounded region before the base handler runs so it matches the new size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            InitRegion();
            base.OnResize(e);
        }

        /// <summary>
        /// Resets all four colour triples without triggering a repaint.
        /// </summary>
        public override void ResetColorToDefault()
        {
            edaColorTextColor.Reset();
            edaColorBorder.Reset();
            edaColorBackground1.Reset();
            edaColorBackground2.Reset();
        }
    }
}
