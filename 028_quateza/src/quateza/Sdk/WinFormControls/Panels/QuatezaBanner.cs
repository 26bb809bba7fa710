using System;
using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.WinFormControls.Tools;

namespace quateza.Sdk.WinFormControls.Panels
{
    /// <summary>
    /// Panel that paints one or two logos and a version line; its colours are held in
    /// ColorRepresenter instances so they can return to palette defaults.
    /// </summary>
    public class QuatezaBanner : Panel, IColorToDefault
    {
        private Image m_image2;
        private bool m_rightAlignImage;
        private readonly ColorRepresenter m_backColor;
        private readonly ColorRepresenter m_foreColor;
        /// <summary>
        /// Starts with the built-in banner image, so OnPaint can always read m_image without a null
        /// check.
        /// </summary>
        private Image m_image = SdkResources.GetImage("QuatezaBanner.png");
        private int m_imageOffset = 15;
        private bool m_limitImage2ToSizeOfImage = true;
        private bool m_scaleImage = true;
        private string m_versionText = string.Empty;

        /// <summary>
        /// default constructor
        /// </summary>
        public QuatezaBanner()
        {
            SizeChanged += OnSizeChanged;
            // Images are placed relative to Width and the version text uses Bounds, so the panel
            // repaints on any move or resize.
            LocationChanged += delegate { Refresh(); };

            // The representer must exist before BackColor is assigned, because the new BackColor
            // setter writes through it.
            m_backColor = new ColorRepresenter(ColorFactory.Get(DefaultColors.BANNER_BACKCOLOR));
            BackColor = m_backColor.Color;

            m_foreColor = new ColorRepresenter(ColorFactory.Get(DefaultColors.BANNER_FORECOLOR));
            ForeColor = m_foreColor.Color;
        }

        /// <summary>
        /// Gets or sets a flag indicating whether to scale the image to the Banners height or not.
        /// </summary>
        public bool ScaleImage
        {
            get { return m_scaleImage; }
            set
            {
                m_scaleImage = value;
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the text that gets printed in the bottom right corner of the banner. If set to <code>null</code>, then <see cref="string.Empty"/> gets used as default.
        /// </summary>
        public string VersionText
        {
            get { return m_versionText; }
            set
            {
                // Null is stored as an empty string, so OnPaint only tests IsNullOrEmpty and draws
                // no text for either.
                if (value != null)
                    m_versionText = value;
                else
                    m_versionText = string.Empty;

                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether the image gets alights to the right or left image boundary.
        /// </summary>
        public bool RightAlignImage
        {
            get { return m_rightAlignImage; }
            set
            {
                m_rightAlignImage = value;
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the image offset from the image boundary.
        /// </summary>
        public int ImageOffset
        {
            get { return m_imageOffset; }
            set
            {
                m_imageOffset = value;
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the image that comes first in drawing order.
        /// </summary>
        public Image Image
        {
            get { return m_image; }
            set
            {
                // Null restores the built-in image rather than clearing it; any other value is
                // copied into a new Bitmap, so later changes to the caller's image do not show
                // here.
                if (value == null)
                    m_image = new Bitmap(SdkResources.GetImage("QuatezaBanner.png"));
                else
                    m_image = new Bitmap(value);

                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the image that comes after the first image in drawing order.
        /// </summary>
        public Image Image2
        {
            get { return m_image2; }
            set
            {
                // Unlike Image, null clears the second image and OnPaint then draws only the
                // first.
                m_image2 = value != null ? new Bitmap(value) : null;
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether to limit the size of the second image to the size of the first image (if factor/width exceeds the size of the first image).
        /// </summary>
        public bool LimitImage2ToImageSize
        {
            get { return m_limitImage2ToSizeOfImage; }
            set
            {
                m_limitImage2ToSizeOfImage = value;
                Refresh();
            }
        }

        /// <summary>
        /// Resets the <code>ForeColor</code> and <code>BackColor</code> of this instance to their default.
        /// </summary>
        public void ResetColorToDefault()
        {
            m_backColor.Reset();
            // Writes to base directly so the representer is not set a second time.
            base.BackColor = m_backColor.Color;

            m_foreColor.Reset();
            base.ForeColor = m_foreColor.Color;
        }

        /// <summary>
        /// Gets or sets the foreground color of the control.
        /// </summary>
        /// <returns>
        /// The foreground color of the control.
        /// </returns>
        public new Color ForeColor
        {
            get { return m_foreColor.Color; }
            set
            {
                m_foreColor.Color = value;
                // Color.Empty is replaced by the default inside the representer, so base gets the
                // resolved colour rather than the value passed in.
                base.ForeColor = m_foreColor.Color;
                OnColorChanged();
            }
        }

        /// <summary>
        /// Gets or sets the background color for the control.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Drawing.Color"/> that represents the background color of the control.
        /// </returns>
        public new Color BackColor
        {
            get { return m_backColor.Color; }
            set
            {
                m_backColor.Color = value;
                base.BackColor = m_backColor.Color;
                OnColorChanged();
            }
        }

        private void OnColorChanged()
        {
            // Skips repainting while hidden; the next paint reads the stored colour anyway.
            if (Visible)
                Refresh();
        }

        /// <summary>
        /// Turns a left-based offset into a screen x. Layout is mirrored when exactly one of
        /// RightToLeft and RightAlignImage is set, e.g. Width 400, x 15, width 100 gives 400 - 15 -
        /// 100 = 285.
        /// </summary>
        private int GetRelativeImageStart(int x, int width)
        {
            var result = x;
            if ((RightToLeft == RightToLeft.Yes && !RightAlignImage) || (RightToLeft == RightToLeft.No && RightAlignImage))
                result = Width - x - width;
            return result;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Fills only the clip rectangle, since only that area is repainted.
            using (var brush = new SolidBrush(BackColor))
                e.Graphics.FillRectangle(brush, e.ClipRectangle);

            if (ScaleImage)
            {
                // Keeps the aspect ratio at panel height, e.g. a 300x100 image in a 60 px panel is
                // drawn 180 px wide.
                var image1DimensionAppliedRatio = (double)m_image.Width / m_image.Height;
                int scaledImage1Width = (int)(image1DimensionAppliedRatio * Height);
                var image1Start = GetRelativeImageStart(x: ImageOffset, width: scaledImage1Width);
                e.Graphics.DrawImage(m_image, new Rectangle(image1Start, 0, scaledImage1Width, Height));

                if (m_image2 != null)
                {
                    // The variable is reused here and holds the second image's ratio from this
                    // point.
                    image1DimensionAppliedRatio = (double)m_image2.Width / m_image2.Height;
                    var scaledImage2Width = (int)(image1DimensionAppliedRatio * Height);

                    // The second image sits right after the first, offset by the first's scaled
                    // width, and mirrors with it.
                    if (!LimitImage2ToImageSize || (LimitImage2ToImageSize && scaledImage2Width <= scaledImage1Width))
                    {
                        var scaledImage2Start = GetRelativeImageStart(x: ImageOffset + scaledImage1Width, width: scaledImage2Width);
                        e.Graphics.DrawImage(m_image2, new Rectangle(scaledImage2Start, 0, scaledImage2Width, Height));
                    }
                    else
                    {
                        scaledImage2Width = scaledImage1Width;
                        // Narrowed to the first image's width with the same ratio, so it becomes
                        // shorter than the panel and stays top-aligned, e.g. ratio 4 and width 180
                        // give a height of 45.
                        var scaledImage2Height = (int)(scaledImage1Width / image1DimensionAppliedRatio);
                        var scaledImage2Start = GetRelativeImageStart(x: ImageOffset + scaledImage1Width, width: scaledImage2Width);
                        e.Graphics.DrawImage(m_image2, new Rectangle(scaledImage2Start, 0, scaledImage2Width, scaledImage2Height));
                    }
                }
            }
            else
            {
                // Unscaled mode draws at natural pixel size, which can be clipped or leave space
                // depending on Height.
                var image1Start = GetRelativeImageStart(x: ImageOffset, width: m_image.Width);
                e.Graphics.DrawImage(m_image, new Point(image1Start, 0));

                if (m_image2 != null)
                {
                    if (!LimitImage2ToImageSize || (LimitImage2ToImageSize && m_image2.Width <= m_image.Width))
                    {
                        var image2Start = GetRelativeImageStart(x: ImageOffset + m_image.Width, width: m_image2.Width);
                        e.Graphics.DrawImage(m_image2, new Point(image2Start, 0));
                    }
                    else
                    {
                        var image1DimensionApplieRatio = (double)m_image2.Width / m_image2.Height;
                        // Height that keeps the second image's ratio at the first image's width.
                        int scaledSize = (int)(m_image.Width / image1DimensionApplieRatio);
                        var image2Start = GetRelativeImageStart(x: ImageOffset + m_image.Width, width: m_image.Width);
                        e.Graphics.DrawImage(m_image2, new Rectangle(image2Start, 0, m_image.Width, scaledSize));
                    }
                }
            }

            if (!string.IsNullOrEmpty(VersionText))
            {
                // Shrinks Bounds by 2 with zero origin so the text keeps a small margin inside the
                // client area.
                var versionRect = WinFormTools.ShrinkedRectCenterZeroOrigin(Bounds, 2);
                var flags = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Right, System.Windows.Forms.VisualStyles.VerticalAlignment.Bottom,
                    RightToLeft);
                TextRenderer.DrawText(e.Graphics, VersionText, Font, versionRect, ForeColor, flags);
            }
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
            Refresh();
        }
    }
}
