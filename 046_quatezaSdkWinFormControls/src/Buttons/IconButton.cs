/*
 * A WinForms button that paints a background image picked by its state, then an optional icon and
 * caption centred on top. OnPaint may first fill the control with the parent's back colour,
 * stretches the state image over the whole client area, and then passes Icon and Text to
 * DrawIconText. DrawIconText scales the icon from the area height minus IconIndent and lays icon
 * and text out as one centred group, mirrored in right-to-left layout. Text colour comes from an
 * enabled/disabled colour pair, and the hidden ForeColor, BackColor and Image setters discard
 * assignments.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.WinFormControls.Tools;

namespace quateza.Sdk.WinFormControls.Buttons
{
    public class IconButton : ButtonBase
    {
        private const int DEFAULT_ICON_INDENT = 6;

        /// <summary>
        /// Subtracted from the area height (and width in fitToWidthAndHeight) before the icon is
        /// scaled, so it acts as total padding rather than padding per side.
        /// </summary>
        private int iconIndent = DEFAULT_ICON_INDENT;
        private readonly EnabledDisabledColorRepresenter enabledDisabledColorRepresenter;

        /// <summary>
        /// Used only when the button has no text; with text the icon is always scaled to the area
        /// height minus IconIndent.
        /// </summary>
        public enum ImageScaleBehaviour
        {
            fitToHeight,
            fitToWidthAndHeight,
        }

        /// <summary>
        /// Each default image is wrapped in a new Bitmap, so the control holds its own copy of the
        /// resource image.
        /// </summary>
        public IconButton()
        {
            NormalImage = new Bitmap(SdkResources.GetImage("iconbutton.normal.png"));
            HighlightImage = new Bitmap(SdkResources.GetImage("iconbutton.highlight.png"));
            DisabledImage = new Bitmap(SdkResources.GetImage("iconbutton.disabled.png"));
            enabledDisabledColorRepresenter = new EnabledDisabledColorRepresenter(
                ColorFactory.Get(DefaultColors.ICONBUTTON_TEXT_ENABLED),
                ColorFactory.Get(DefaultColors.ICONBUTTON_TEXT_DISABLED)
                );
        }

        /// <summary>
        /// Refresh repaints at once, even when the control is hidden, unlike the text colour
        /// setters.
        /// </summary>
        public ImageScaleBehaviour ImageScalingWhenNoText
        {
            get { return imageScalingWhenNoText; }
            set
            {
                imageScalingWhenNoText = value;
                Refresh();
            }
        }

        public int IconIndent
        {
            get { return iconIndent; }
            set
            {
                iconIndent = value;
                Refresh();
            }
        }

        /// <summary>
        /// The setter stores a Bitmap copy of the given image and does not call Refresh.
        /// </summary>
        public Image Icon
        {
            get { return icon; }
            set { icon = (value == null) ? null : new Bitmap(value); }
        }

        private Image icon = null;
        private ImageScaleBehaviour imageScalingWhenNoText = ImageScaleBehaviour.fitToHeight;

        /// <summary>
        /// A null or empty text leaves drawText false, so only the icon is drawn; a null image
        /// leaves only the text.
        /// </summary>
        protected void DrawIconText(Image image, string text, Graphics g, Rectangle areaRect)
        {
            if (text == null)
            {
                text = String.Empty;
            }

            Double imageWidthX, imageX, imageHeightY;
            Double textX, textY, textWidthX, textHeightY;

            bool drawImage = image != null;
            bool drawText = text.Length > 0;

            imageX = imageWidthX = 0;
            textX = 0;
            textWidthX = g.MeasureString(text, Font).Width;
            textHeightY = g.MeasureString(text, Font).Height;

            if (drawImage)
            {
                // For a 32x16 icon the ratio is 2; with an area height of 30 and indent 6 the icon
                // becomes 24 high and 48 wide, and imageY is (Size.Height - 24) / 2.
                var imageRatio = (Double)image.Width / (Double)image.Height;
                imageHeightY = areaRect.Height - IconIndent;
                imageWidthX = imageHeightY * imageRatio;
                Double imageY = (Size.Height - imageHeightY) / 2;

                if (drawText)
                {
                    // Image and text are centred as one group: with width 100, icon 48 and text
                    // 30, imageX is 11 and the text starts at 59.
                    Double spaceImageLeft = imageX =
                        (Size.Width - imageWidthX - textWidthX) / 2;

                    // In right-to-left layout the image moves right by the text width, so it sits
                    // after the text. For example, with a width of 100, an image 20 wide and text
                    // 40 wide, the gap is 20 and the image starts at 60 instead of 20.
                    if (RightToLeft == RightToLeft.Yes) { imageX += textWidthX; }
                }
                else if (ImageScalingWhenNoText == ImageScaleBehaviour.fitToHeight)
                {
                    // Keeps the height-based size and only centres horizontally, so a wide icon
                    // can extend past the control edges.
                    imageX = (Size.Width - imageWidthX) / 2;
                }
                else if (ImageScalingWhenNoText == ImageScaleBehaviour.fitToWidthAndHeight)
                {
                    imageHeightY = areaRect.Height - iconIndent;
                    imageWidthX = areaRect.Width - iconIndent;
                    // The larger ratio makes the icon fit inside both bounds: a 64x32 icon in a
                    // 50x30 area with indent 6 gives bounds 44x24, ratios 1.45 and 1.33, so it is
                    // drawn 44x22 at (3, 4); a 16x16 icon gets ratio 0.67 and is enlarged to
                    // 24x24.
                    var ratio = Math.Max((double)image.Width / imageWidthX, (double)image.Height / imageHeightY);
                    imageHeightY = (double)image.Height / ratio;
                    imageWidthX = (double)image.Width / ratio;
                    imageY = (Size.Height - imageHeightY) / 2;
                    imageX = (Size.Width - imageWidthX) / 2;
                }

                g.DrawImage(image, (Single)imageX, (Single)imageY, (Single)imageWidthX, (Single)imageHeightY);
            }

            if (drawText)
            {
                // Vertical centering
                textY = (Size.Height - textHeightY) / 2;

                if (drawImage)
                {
                    // Image before text
                    textX = imageX + imageWidthX;
                    // imageX was already moved right by textWidthX, so subtracting it puts the
                    // text back at the group's left edge, e.g. image at 60, text at 20.
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        // Image after text
                        textX = imageX - textWidthX;
                    }
                }
                else
                {
                    // Horizontal centering
                    textX = (Size.Width - textWidthX) / 2;
                }

                // When both btnClicked and btnEntered are set, the caption is nudged one pixel
                // right and down; the icon stays put.
                if (btnClicked && btnEntered)
                {
                    textX += 1;
                    textY += 1;
                }

                // Coordinates are truncated to integers, and the rectangle is exactly the measured
                // text size, so the centre flags only affect rounding within it.
                Rectangle textRect = new Rectangle(
                    (Int32)textX,
                    (Int32)textY,
                    (Int32)textWidthX,
                    (Int32)textHeightY);

                TextFormatFlags textFormatFlags = WinFormTools.CreateTextFormatFlags(
                    HorizontalAlignment.Center,
                    VerticalAlignment.Center,
                    RightToLeft);

                // ForeColor resolves to this class's property, so the text uses the enabled or
                // disabled colour.
                TextRenderer.DrawText(g, text, Font, textRect, ForeColor, textFormatFlags);
            }
        }

        private Image normalImage = null;
        public Image NormalImage
        {
            get { return normalImage; }
            set { normalImage = (value == null) ? null : new Bitmap(value); }
        }

        private Image disabledImage = null;
        public Image DisabledImage
        {
            get { return disabledImage; }
            set { disabledImage = (value == null) ? null : new Bitmap(value); }
        }

        private Image highlightImage = null;
        public Image HighlightImage
        {
            get { return highlightImage; }
            set { highlightImage = (value == null) ? null : new Bitmap(value); }
        }

        /// <summary>
        /// A disabled state wins over btnClicked or btnEntered; the result is null when the
        /// matching image was set to null.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new Image Image
        {
            get
            {
                Image result = NormalImage;

                if (!Enabled)
                {
                    result = DisabledImage;
                }
                else if (btnClicked || btnEntered)
                {
                    result = HighlightImage;
                }

                return result;
            }
            set { }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            /*Draw area */
            Size s = Size;
            int x = 0, y = 0;

            Rectangle iconRect = new Rectangle(x, y, s.Width, s.Height);

            // The fill comes first so transparent parts of the background image show the parent's
            // colour.
            if (FillBaseRectWithParentColor && Parent != null)
            {
                using (var brush = new SolidBrush(Parent.BackColor))
                {
                    e.Graphics.FillRectangle(brush, iconRect);
                }
            }
            if (Image != null)
            {
                // Stretched to the full control size without keeping the aspect ratio.
                e.Graphics.DrawImage(Image, 0, 0, Width, Height);
            }
            DrawIconText(Icon, Text, e.Graphics, iconRect);
        }

        /// <summary>
        /// Does not repaint; the restored colours appear on the next paint.
        /// </summary>
        public override void ResetColorToDefault()
        {
            enabledDisabledColorRepresenter.Reset();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new Color ForeColor
        {
            get => Enabled
                ? enabledDisabledColorRepresenter.Enabled
                : enabledDisabledColorRepresenter.Disabled;
            set { }
        }

        /// <summary>
        /// Always reports Transparent and ignores assignments.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new Color BackColor { get => Color.Transparent; set { } }

        /// <summary>
        /// Stores the colour and repaints only when the control is visible.
        /// </summary>
        public Color TextColorEnabled
        {
            get => enabledDisabledColorRepresenter.Enabled;
            set
            {
                enabledDisabledColorRepresenter.Enabled = value;
                RefreshIfVisible();
            }
        }

        public Color TextColorDisabled
        {
            get => enabledDisabledColorRepresenter.Disabled;
            set
            {
                enabledDisabledColorRepresenter.Disabled = value;
                RefreshIfVisible();
            }
        }

        /// <summary>
        /// Refresh invalidates and paints synchronously; a hidden control picks up the change when
        /// it next paints.
        /// </summary>
        private void RefreshIfVisible()
        {
            if (Visible)
            {
                Refresh();
            }
        }
    }
}
