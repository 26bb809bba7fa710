/*
 * Paints a banner panel: a background fill, a main image, an optional second image placed beside
 * it, and an optional version text. Every property setter stores its value and calls Refresh, and
 * OnPaint reads that state back, so the paint code is the only consumer of the fields. Both colors
 * are held in ColorRepresenter objects, so assigning Color.Empty falls back to the default color,
 * and ResetColorToDefault restores both defaults. Every horizontal image position passes through
 * GetXImage, which mirrors the layout for right-to-left or right-aligned display.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using quateza.Sdk.Resource;
using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.WinFormControls.Tools;

namespace quateza.Sdk.WinFormControls.Panels
{
    /// <summary>
    /// Represents a quateza banner image with background color
    /// </summary>
    public class QuatezaBanner : Panel, IColorToDefault
    {
        /// <summary>
        /// Image
        /// </summary>
        private Image image = SdkResources.GetImage(SdkResourceKeys.QuatezaBannerImage);

        /// <summary>
        /// Image2
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
        private Image image2 = null;

        /// <summary>
        /// RightAlignImage
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
        private bool rightAlignImage = false;

        /// <summary>
        /// ImageOffset
        /// </summary>
        private int imageOffset = 15;

        /// <summary>
        /// LimitImage2ToImageSize
        /// </summary>
        private bool limitImage2ToImageSize = true;

        /// <summary>
        /// ScaleImage
        /// </summary>
        private bool scaleImage = true;

        /// <summary>
        /// VersionText
        /// </summary>
        private string versionText = String.Empty;

        /// <summary>
        /// BackColor representer
        /// </summary>
        private readonly ColorRepresenter backColorRepresenter;

        /// <summary>
        /// ForeColor representer
        /// </summary>
        private readonly ColorRepresenter foreColorRepresenter;




        /// <summary>
        /// Creates a new instance of the <see cref="QuatezaBanner"/> class
        /// </summary>
        public QuatezaBanner()
        {
            // The drawn image width depends on Height, and mirrored positions depend on Width, so
            // any resize has to trigger a repaint.
            this.SizeChanged += (a, e) => Refresh();
            this.LocationChanged += (a, e) => Refresh();

            // The representers must exist before BackColor and ForeColor are assigned, because the
            // shadowing properties read and write them.
            this.backColorRepresenter = new ColorRepresenter(ColorFactory.Get(DefaultColors.BANNER_BACKCOLOR));
            this.BackColor = this.backColorRepresenter.Color;

            this.foreColorRepresenter = new ColorRepresenter(ColorFactory.Get(DefaultColors.BANNER_FORECOLOR));
            this.ForeColor = this.foreColorRepresenter.Color;
        }



        #region Properties
        /// <summary>
        /// Gets/sets if the image is scaled to the size of the control
        /// </summary>
        public bool ScaleImage
        {
            get { return this.scaleImage; }
            set { this.scaleImage = value; this.Refresh(); }
        }

        /// <summary>
        /// Gets/sets the displayed version text
        /// </summary>
        public string VersionText
        {
            get { return this.versionText; }
            set 
            {
                // Null is stored as an empty string, so the getter never returns null and
                // OnPaint's IsNullOrEmpty check skips drawing.
                if (value != null) { this.versionText = value; }
                else { this.versionText = String.Empty; }
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets/sets if the image is shown right-aligned (otherwise left-aligned, default)
        /// </summary>
        public bool RightAlignImage
        {
            get { return this.rightAlignImage; }
            set { this.rightAlignImage = value; this.Refresh(); }
        }

        /// <summary>
        /// Gets/sets the image offset in pixels from the side specified by <see cref="System.Windows.Forms.Panel.RightToLeft"/> and <see cref="RightAlignImage"/>.
        /// </summary>
        public int ImageOffset
        {
            get { return this.imageOffset; }
            set { this.imageOffset = value; this.Refresh(); }
        }

        /// <summary>
        /// Gets/sets the displayed image
        /// </summary>
        public Image Image
        {
            get { return this.image; }
            set 
            {
                // Null restores the built-in banner image instead of clearing it, so OnPaint
                // always has a main image to measure; both branches store a new Bitmap copy rather
                // than the caller's instance.
                if (value == null) 
                {
                    this.image = new Bitmap(SdkResources.GetImage(SdkResourceKeys.QuatezaBannerImage));
                }
                else 
                {
                    this.image = new Bitmap(value); 
                }
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets/sets the second displayed image
        /// </summary>
        public Image Image2
        {
            get { return this.image2; }
            // Unlike Image, null here clears the second image, and OnPaint then skips it.
            set { this.image2 = value != null ? new Bitmap(value) : null; this.Refresh(); }
        }

        /// <summary>
        /// Gets/sets if the second displayed image should be limited to the size of the first displayed image
        /// </summary>
        public bool LimitImage2ToImageSize
        {
            get { return this.limitImage2ToImageSize; }
            set { this.limitImage2ToImageSize = value; this.Refresh(); }
        }
        #endregion

        #region IColorToDefault Members
        /// <summary>
        /// Resets the Default colors of the control.
        /// </summary>
        public void ResetColorToDefault()
        {
            this.backColorRepresenter.Reset();
            // Writes the base properties directly, so OnStateChanged is not called and this method
            // requests no repaint of its own.
            base.BackColor = this.backColorRepresenter.Color;

            this.foreColorRepresenter.Reset();
            base.ForeColor = this.foreColorRepresenter.Color;
        }
        #endregion

        #region overridden Panel properties
        /// <summary>
        /// Sets/gets the ForeColor of the Panel
        /// </summary>
        public new Color ForeColor
        {
            get
            {
                return this.foreColorRepresenter.Color;
            }
            set
            {
                // Color.Empty becomes the default inside the representer, so base receives the
                // resolved color read back from it.
                this.foreColorRepresenter.Color = value;
                base.ForeColor = this.foreColorRepresenter.Color;
                OnStateChanged();
            }
        }

        /// <summary>
        /// Sets/gets the BackColor of the Panel
        /// </summary>
        new public Color BackColor
        {
            get
            {
                return backColorRepresenter.Color;
            }
            set
            {
                backColorRepresenter.Color = value;
                base.BackColor = backColorRepresenter.Color;
                OnStateChanged();
            }
        }
        #endregion

        /// <summary>
        /// Refreshes the control if it is visible
        /// </summary>
        private void OnStateChanged()
        {
            // Hidden controls are not refreshed on a color change; the property setters above
            // refresh regardless of visibility.
            if (this.Visible == true)
            {
                this.Refresh();
            }
        }

        private int GetXImage(int x, int theImageWidth)
        {
            // Mirrors when exactly one of the two conditions holds; RightToLeft.Inherit counts as
            // neither Yes nor No, so it leaves x unmirrored unless RightAlignImage is set.
            // Example: Width 400, x 15, image width 100 gives 400 - 15 - 100 = 285.
            if ((this.RightToLeft == RightToLeft.Yes && this.RightAlignImage == false) ||
                (this.RightToLeft == RightToLeft.No && this.RightAlignImage == true))
            {
                return Width - x - theImageWidth;
            }

            return x;
        }

        /// <summary>
        /// Paint event
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            int yHeight;
            // Draw ColorBackground
            using (Brush b = new SolidBrush(this.BackColor))
            {
                // Only the invalidated clip area is filled; the images are drawn over it
                // afterwards.
                e.Graphics.FillRectangle(b, e.ClipRectangle);
            }

            // draw main picture
            if (this.ScaleImage == true)
            {
                int widthMainPicture = this.image.Width;
                yHeight = this.image.Height;
                double scaleImage = (double)widthMainPicture / (double)yHeight;

                // Width follows the image's aspect ratio at the control's height. Example: a
                // 300x100 image in a 60-pixel-high control gives a ratio of 3.0 and a width of
                // 180.
                int widthMainPictureNew = (int)(scaleImage * this.Height);

                int x = GetXImage(this.ImageOffset, widthMainPictureNew);
                e.Graphics.DrawImage(this.image, new Rectangle(x, 0, widthMainPictureNew, Height));

                // draw second picture next to main picture
                if (this.image2 != null)
                {
                    int widthImage2 = this.image2.Width;
                    yHeight = this.image2.Height;
                    double scaleImage2 = (double)widthImage2 / (double)yHeight;

                    int widthImage2New = (int)(scaleImage2 * this.Height);

                    // The second image starts where the main one ends. When mirrored, the offset +
                    // width is flipped, so it lands to the left of the main image; with Width 400,
                    // a main image at 285 and image2 width 50, image2 is drawn at 235.
                    if (this.LimitImage2ToImageSize == false ||
                        (this.LimitImage2ToImageSize == true && widthImage2New <= widthMainPictureNew))
                    {
                        x = GetXImage(this.ImageOffset + widthMainPictureNew, widthImage2New);
                        e.Graphics.DrawImage(this.image2, new Rectangle(x, 0, widthImage2New, Height));
                    }
                    else
                    {
                        // Image2 is clamped to the main image's width and its height shrinks to
                        // keep its ratio. Example: main width 180, image2 200x50 (ratio 4) scales
                        // to 240 at full height, so it is drawn 180x45 from the top instead.
                        widthImage2New = widthMainPictureNew;
                        int heightImage2New = (int)((double)widthMainPictureNew / scaleImage2);

                        x = GetXImage(this.ImageOffset + widthMainPictureNew, widthImage2New);
                        e.Graphics.DrawImage(this.image2, new Rectangle(x, 0, widthImage2New, heightImage2New));
                    }
                }
            }
            else
            {
                // Without scaling, both images are drawn at a point with no target size, so they
                // can overflow or underfill the control's height.
                int x = GetXImage(this.ImageOffset, this.image.Width);
                e.Graphics.DrawImage(this.image, new Point(x, 0));

                // draw second picture next to main picture
                if (this.image2 != null)
                {
                    // If the limit is off, or image2 is not wider than the main image, image2 is
                    // drawn at its own size next to the main image.
                    if (this.LimitImage2ToImageSize == false ||
                        (this.LimitImage2ToImageSize == true && this.image2.Width <= this.image.Width))
                    {
                        x = GetXImage(this.ImageOffset + this.image.Width, this.image2.Width);
                        e.Graphics.DrawImage(this.image2, new Point(x, 0));
                    }
                    else
                    {
                        // Otherwise image2 is squeezed to the main image's width, keeping its
                        // ratio. Example: main width 120 and image2 240x60 (ratio 4) give a drawn
                        // size of 120x30.
                        double scaleImage2 = (double)this.image2.Width / (double)this.image2.Height;
                        int heightImage2New = (int)((double)this.image.Width / scaleImage2);

                        x = GetXImage(this.ImageOffset + this.image.Width, this.image.Width);
                        e.Graphics.DrawImage(this.image2, new Rectangle(x, 0, image.Width, heightImage2New));
                    }
                }
            }

            // The text is drawn last, so it appears on top of both images.
            if (!string.IsNullOrEmpty(this.versionText))
            {
                Rectangle shrinkedRectangle = this.Bounds.ShrinkedRectCenterZeroOrigin(2);
                TextFormatFlags textFormat = WinFormTools.CreateTextFormatFlags(
                    HorizontalAlignment.Right,
                    VerticalAlignment.Bottom,
                    base.RightToLeft);
                // The flags request right and bottom alignment and include the control's
                // RightToLeft setting; the text uses the resolved ForeColor from the representer.
                TextRenderer.DrawText(e.Graphics, this.versionText, this.Font, shrinkedRectangle, this.ForeColor, textFormat);
            }
        }
    }
}
