/*
 * A Windows Forms button paints a background image stretched over the whole control for its
 * current state, then draws an optional icon and caption centred on top. OnPaint picks that
 * background through the Image getter, then hands Icon and Text to DrawIconText, which lays both
 * out from the control's Size. Every image setter stores a new Bitmap built from the given image,
 * so the button keeps its own copy. Text colour comes from an enabled/disabled pair exposed
 * through the hidden ForeColor. Layout and colour setters repaint the control.
 */
using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.BaseClass;
using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.WinFormControls.Tools;

namespace quateza.Sdk.WinFormControls.Buttons
{
    public class IconButton : ButtonBase
    {
        /// <summary>
        /// Chooses how Icon is sized only when Text is empty; with a caption the icon is always
        /// scaled from the height.
        /// </summary>
        public enum ImageScaleBehaviour
        {
            fitToHeight,
            fitToWidthAndHeight,
        }

        /// <summary>
        /// Pixels taken off the drawing area's height, and for fitToWidthAndHeight also its width,
        /// before the icon is scaled; default 6.
        /// </summary>
        private int m_IconIndent = 6;
        private Image m_iconImage;
        private ImageScaleBehaviour m_imageScaleBehaviour = ImageScaleBehaviour.fitToHeight;
        private Image m_imgDisable;
        private Image m_imgHighlight;
        private Image m_imgNormal;

        /// <summary>
        /// Holds the enabled and disabled caption colours that ForeColor reads and
        /// ResetColorToDefault resets.
        /// </summary>
        private readonly EnabledDisabledColorRepresenter m_textColor;

        public IconButton()
            : base()
        {
            // The default state images are loaded from SDK resources and pass through the property
            // setters, so each is stored as a copy.
            NormalImage = new Bitmap(SdkResources.GetImage(StringResourceCache.GetCachedString(-1440468748)));
            HighlightImage = new Bitmap(SdkResources.GetImage(StringResourceCache.GetCachedString(-1440468781)));
            DisabledImage = new Bitmap(SdkResources.GetImage(StringResourceCache.GetCachedString(-1440468929)));
            m_textColor = new EnabledDisabledColorRepresenter(ColorFactory.Get(DefaultColors.ICONBUTTON_TEXT_ENABLED), ColorFactory.Get(DefaultColors.ICONBUTTON_TEXT_DISABLED));
        }

        /// <summary>
        /// Decides how the icon is scaled, if there is no text in it.
        /// </summary>
        public ImageScaleBehaviour ImageScalingWhenNoText
        {
            get { return m_imageScaleBehaviour; }
            set
            {
                m_imageScaleBehaviour = value;
                // Refresh repaints at once so the new scaling shows without waiting for another
                // paint.
                Refresh();
            }
        }

        /// <summary>
        /// A distance between the BorderBox and the icon; in points.
        /// </summary>
        public int IconIndent
        {
            get { return m_IconIndent; }
            set
            {
                m_IconIndent = value;
                Refresh();
            }
        }

        /// <summary>
        /// The icon which is displayed in the IconButton
        /// </summary>
        public Image Icon
        {
            get { return m_iconImage; }
            set
            {
                // No repaint here, so a new icon appears on the next paint of the control.
                m_iconImage = value == null ? null : new Bitmap(value);
            }
        }

        /// <summary>
        /// draws icon text (icon+text).
        /// </summary>
        protected void DrawIconText(Image image, string text, Graphics g, Rectangle areaRect)
        {
            // A null caption is treated as empty, so the Length check and MeasureString below
            // work.
            if (text == null)
            {
                text = string.Empty;
            }
            bool imageIsSet = (image != null);
            bool textIsSet = (text.Length > 0);
            double imageWidth = 0;
            double imageHeight = 0;
            double imageXPos = 0;
            double imageYPos = 0;
            double textXPos;
            double textYPos;

            // The size is measured with GDI+ MeasureString, while the caption is drawn with
            // TextRenderer further down.
            double textWidth = g.MeasureString(text, Font).Width;
            double textHeight = g.MeasureString(text, Font).Height;

            if (imageIsSet)
            {
                // The icon keeps its aspect ratio. Example: a 32x16 image in an area 30 high with
                // indent 6 gives height 24 and width 48.
                var ratio = (double)image.Width / (double)image.Height;
                imageHeight = areaRect.Height - IconIndent;
                imageWidth = imageHeight * ratio;
                Size size;
                size = Size;

                // Centring uses the control's Size, not areaRect; OnPaint passes a rectangle of
                // that same size, so the two agree.
                imageYPos = (size.Height - imageHeight) / 2;
                if (textIsSet)
                {
                    size = Size;
                    // Icon and caption are centred as one block. Example: width 200, icon 48, text
                    // 60 gives imageXPos 46, and the caption then starts at 94.
                    imageXPos = (size.Width - imageWidth - textWidth) / 2;
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        // In right-to-left layout the icon moves right by the text width, so the
                        // caption, placed at imageXPos - textWidth, starts at the centred offset
                        // and ends where the icon starts.
                        imageXPos += textWidth;
                    }
                }
                else
                {
                    if (m_imageScaleBehaviour == ImageScaleBehaviour.fitToHeight)
                    {
                        size = Size;
                        imageXPos = (size.Width - imageWidth) / 2;
                    }
                    else if (m_imageScaleBehaviour == ImageScaleBehaviour.fitToWidthAndHeight)
                    {
                        imageHeight = areaRect.Height - m_IconIndent;
                        imageWidth = areaRect.Width - m_IconIndent;
                        // zoom is the larger of the two width and height ratios, so the icon fits
                        // inside both limits and keeps its aspect ratio. Example: a 100x50 image
                        // in a 100x30 area with indent 6 gives limits 94x24, zoom max(1.06, 2.08)
                        // = 2.08, and a 48x24 icon. A small image gives zoom below 1 and is
                        // enlarged.
                        var zoom = System.Math.Max(image.Width / imageWidth, image.Height / imageHeight);
                        imageHeight = image.Height / zoom;
                        imageWidth = image.Width / zoom;
                        size = Size;
                        imageYPos = (size.Height - imageHeight) / 2;
                        size = Size;
                        imageXPos = (size.Width - imageWidth) / 2;
                    }
                }
                // Coordinates are cast to float for the DrawImage overload that scales to the
                // given width and height.
                g.DrawImage(image, (float)imageXPos, (float)imageYPos, (float)imageWidth, (float)imageHeight);
            }
            if (textIsSet)
            {
                Size size;
                size = Size;
                textYPos = (size.Height - textHeight) / 2;
                if (imageIsSet)
                {
                    // In left-to-right layout the caption starts directly after the icon's right
                    // edge.
                    textXPos = imageXPos + imageWidth;
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        textXPos = imageXPos - textWidth;
                    }
                }
                else
                {
                    size = Size;
                    textXPos = (size.Width - textWidth) / 2;
                }
                // While pressed with the pointer still inside, the caption shifts one pixel right
                // and down.
                if (btnClicked && btnEntered)
                {
                    textXPos++;
                    textYPos++;
                }
                // Position and size are truncated to whole pixels, and the caption is centred in
                // that rectangle with flags that follow RightToLeft.
                var rect = new Rectangle((int)textXPos, (int)textYPos, (int)textWidth, (int)textHeight);
                var textFlags = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Center, System.Windows.Forms.VisualStyles.VerticalAlignment.Center, RightToLeft);
                // ForeColor is this class's own property, so the caption uses the enabled or
                // disabled colour.
                TextRenderer.DrawText(g, text, Font, rect, ForeColor, textFlags);
            }
        }

        /// <summary>
        /// The NormalImage is displayed when the button is enabled and neither hovered nor pressed
        /// </summary>
        public Image NormalImage
        {
            get { return m_imgNormal;  }
            set { m_imgNormal = value == null ? null : new Bitmap(value); }
        }

        /// <summary>
        /// The DisabledImage is displayed when the button is disabled
        /// </summary>
        public Image DisabledImage
        {
            get { return m_imgDisable;  }
            set { m_imgDisable = value == null ? null : new Bitmap(value); }
        }

        /// <summary>
        /// The HighlightImage is displayed when the button is hovered or pressed
        /// </summary>
        public Image HighlightImage
        {
            get { return m_imgHighlight;  }
            set { m_imgHighlight = value == null ? null : new Bitmap(value); }
        }
       
        /// <summary>
        /// The currently drawn Image. This depends on the state of the button.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public Image Image
        {
            get
            {
                // Disabled beats hovered or pressed, which beats normal. A null image for the
                // chosen state means no background is drawn.
                Image img = NormalImage;
                if (!Enabled) { img = DisabledImage; }
                else if (btnClicked || btnEntered) { img = HighlightImage; }
                return img;
            }
            // Assignments are ignored, since the image always follows the button state.
            set {}
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            {
                Rectangle rect = new Rectangle(0, 0, Size.Width, Size.Height);
                // The parent's colour is painted first so transparent parts of the state image
                // show the parent's background.
                if (FillBaseRectWithParentColor && this.Parent != null)
                {
                    using (SolidBrush brush = new SolidBrush(this.Parent.BackColor))
                    {
                        e.Graphics.FillRectangle(brush, rect);
                    }
                }
            }

            Image stateImage = this.Image;
            if (stateImage != null)
            {
                // The background is stretched to the full control size without keeping its aspect
                // ratio.
                e.Graphics.DrawImage(stateImage, 0, 0, this.Width, this.Height);
            }
            // Icon and caption are drawn last, over the background.
            DrawIconText(Icon, Text, e.Graphics, new Rectangle(0, 0, Size.Width, Size.Height));
        }

        public override void ResetColorToDefault()
        {
            // Only the colours are reset; unlike the colour setters, nothing is repainted here.
            m_textColor.Reset();
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public new Color ForeColor
        {
            // Reading ForeColor gives the disabled colour whenever Enabled is false, otherwise the
            // enabled colour.
            get { return Enabled == false ? m_textColor.Disabled : m_textColor.Enabled; }
            set { /* do nothing - the text colors are set via TextColorEnabled and TextColorDisabled; this hides the property from the visualstudio properties panel */ }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public new Color BackColor
        {
            // Always reports Transparent, and assignments are ignored.
            get { return Color.Transparent; }
            set { /* do nothing - cause the BackColor isn't used here; this hides the property from the visualstudio properties panel */ }
        }

        public Color TextColorEnabled
        {
            get { return m_textColor.Enabled; }
            set
            {
                m_textColor.Enabled = value;
                // Repaints only while visible; a hidden button picks up the colour when it is next
                // painted.
                VisibleInitAndRefresh();
            }
        }
        public Color TextColorDisabled
        {
            get { return m_textColor.Disabled; }
            set
            {
                m_textColor.Disabled = value;
                VisibleInitAndRefresh();
            }
        }

        private void VisibleInitAndRefresh()
        {
            if (Visible)
            {
                Refresh();
            }
        }
    }
}
