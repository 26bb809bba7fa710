/*
 * Draws a rounded button filled with a vertical two-colour gradient, with an optional image or UAC
 * shield beside centred text. Each of the four colour sets (text, gradient top, gradient bottom,
 * border) holds an enabled, disabled and active value. These start from ColorFactory defaults, and
 * OnPaint picks one from Enabled and the pressed-while-hovered state each time it paints. The
 * public colour setters store a value and repaint, and OnPaint reads those colours, lays out image
 * and text, then draws the outline and focus cue. OnResize rebuilds the clipping Region so the
 * corners stay rounded, and GetPreferredSize widens the base size by the image width.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.Tools;
using quateza.Sdk.WinFormControls.Colors;

namespace quateza.Sdk.WinFormControls.Buttons
{
    public class ShadedButton : ButtonBase
    {
        /// <summary>
        /// Each representer holds three colours; the state checks below pick Active when the button
        /// is pressed while the pointer is over it, otherwise Disabled when not Enabled, otherwise
        /// Enabled.
        /// </summary>
        private readonly EnabledDisabledActiveColorRepresenter borderColor;
        private readonly EnabledDisabledActiveColorRepresenter color1;
        private readonly EnabledDisabledActiveColorRepresenter color2;
        private readonly EnabledDisabledActiveColorRepresenter fontColor;
		/// <summary>
		/// The image scale behaviour when no text is specified
		/// </summary>
		public enum ImageScaleBehaviour
		{
			/// <summary>
			/// The image will be scaled to fit the height of the button
			/// </summary>
			fitToHeight = 0,
			/// <summary>
			/// The image will be scaled to fit the width and height of the button
			/// </summary>
			fitToWidthAndHeight = 1
		}
		
		/// <summary>
		/// Only consulted when Text is empty; with text the image is always fitted to the height.
		/// </summary>
		private ImageScaleBehaviour imageScaleBehaviour;
        /// <summary>
        /// Pixels subtracted from the control height to get the image height, e.g. a 30 px button
        /// with indent 6 draws a 24 px tall image.
        /// </summary>
        private int imageIndent = 6;
        /// <summary>
        /// When true the UAC shield replaces Image in both painting and preferred-size calculation;
        /// setting it does not repaint.
        /// </summary>
        private bool showUAC;
        public ShadedButton()
        {
            // The region only needs Size, so it can be built before the colour sets exist;
            // OnResize rebuilds it whenever the size changes.
            InitButton();
            ShowUAC = false;

            fontColor = new EnabledDisabledActiveColorRepresenter(ColorFactory.Get(DefaultColors.SHADEDBUTTON_TEXT_ENABLED), ColorFactory.Get(DefaultColors.SHADEDBUTTON_TEXT_ACTIVE), ColorFactory.Get(DefaultColors.SHADEDBUTTON_TEXT_DISABLED));
            color1 = new EnabledDisabledActiveColorRepresenter(ColorFactory.Get(DefaultColors.SHADEDBUTTON_GRADIENT1_ENABLED), ColorFactory.Get(DefaultColors.SHADEDBUTTON_GRADIENT1_ACTIVE), ColorFactory.Get(DefaultColors.SHADEDBUTTON_GRADIENT1_DISABLED));
            color2 = new EnabledDisabledActiveColorRepresenter(ColorFactory.Get(DefaultColors.SHADEDBUTTON_GRADIENT2_ENABLED), ColorFactory.Get(DefaultColors.SHADEDBUTTON_GRADIENT2_ACTIVE), ColorFactory.Get(DefaultColors.SHADEDBUTTON_GRADIENT2_DISABLED));
            borderColor = new EnabledDisabledActiveColorRepresenter(ColorFactory.Get(DefaultColors.SHADEDBUTTON_BORDER_ENABLED), ColorFactory.Get(DefaultColors.SHADEDBUTTON_BORDER_ACTIVE), ColorFactory.Get(DefaultColors.SHADEDBUTTON_BORDER_DISABLED));
        }

        /// <summary>
        /// OnPaint paints the whole background itself, so reads report Transparent and writes are
        /// discarded; hidden from the designer and IntelliSense.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never),Browsable(false)]
        public new Color BackColor
        {
            get { return Color.Transparent; }
            set { }
        }

        /// <summary>
        /// Top gradient colour; pressed-and-hovered is checked before Enabled, so a pressed button
        /// shows Active even if it is disabled.
        /// </summary>
        private Color getBackColor1()
        {
            if (btnClicked && btnEntered) return color1.Active;
            if (!Enabled) return color1.Disabled;
            return color1.Enabled;
        }

        private Color getBackColor2()
        {
            if (btnClicked && btnEntered) return color2.Active;
            if (!Enabled) return color2.Disabled;
            return color2.Enabled;
        }

        /// <summary>
        /// Derived from state like the gradient colours; assignments are ignored, the TextColor
        /// properties set the stored values.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new Color ForeColor
        {
            get
            {
                if (btnClicked && btnEntered) return fontColor.Active;
                if (!Enabled) return fontColor.Disabled;
                return fontColor.Enabled;
            }
            set {}
        }

        /// <summary>
        /// Each colour property below writes into its representer and repaints through
        /// refreshButton, so a change shows at once on a visible button.
        /// </summary>
        public Color TextColorEnabled
        {
            get { return fontColor.Enabled; }
            set
            {
                fontColor.Enabled = value;
                refreshButton();
            }
        }
        public Color TextColorDisabled
        {
            get { return fontColor.Disabled; }
            set
            {
                fontColor.Disabled = value;
                refreshButton();
            }
        }
        public Color TextColorHighlight
        {
            get { return fontColor.Active; }
            set
            {
                fontColor.Active = value;
                refreshButton();
            }
        }

        public Color Color1Enabled
        {
            get { return color1.Enabled; }
            set
            {
                color1.Enabled = value;
                refreshButton();
            }
        }
        public Color Color1Disabled
        {
            get { return color1.Disabled; }
            set
            {
                color1.Disabled = value;
                refreshButton();
            }
        }
        public Color Color1Active
        {
            get { return color1.Active; }
            set
            {
                color1.Active = value;
                refreshButton();
            }
        }

        public Color Color2Enabled
        {
            get { return color2.Enabled; }
            set
            {
                color2.Enabled = value;
                refreshButton();
            }
        }
        public Color Color2Disabled
        {
            get { return color2.Disabled; }
            set
            {
                color2.Disabled = value;
                refreshButton();
            }
        }
        public Color Color2Active
        {
            get { return color2.Active; }
            set
            {
                color2.Active = value;
                refreshButton();
            }
        }

        public Color BorderColorActive
        {
            get { return borderColor.Active; }
            set
            {
                borderColor.Active = value;
                refreshButton();
            }
        }
        public Color BorderColorEnabled
        {
            get { return borderColor.Enabled; }
            set
            {
                borderColor.Enabled = value;
                refreshButton();
            }
        }
        public Color BorderColorDisabled
        {
            get { return borderColor.Disabled; }
            set
            {
                borderColor.Disabled = value;
                refreshButton();
            }
        }

        /// <summary>
        /// Skips the synchronous repaint while hidden; the next paint reads the stored colours
        /// anyway.
        /// </summary>
        private void refreshButton()
        {
            if (this.Visible) Refresh();
        }

        /// <summary>
        /// Fixed corner radius shared by the clipping region, the gradient fill and both border
        /// paths so they line up.
        /// </summary>
        private float getRoundCorner()
        {
            return 3;
        }
		
		/// <summary>
		/// Get or set the behaviour of image scaling
		/// </summary>
		public ImageScaleBehaviour ImageScalingWhenNoText
		{
			get { return imageScaleBehaviour; }
			set { imageScaleBehaviour = value; Refresh(); }
		}

        public int ImageIndent
        {
            get { return imageIndent; }
            set { imageIndent = value; Refresh(); }
        }
        
        new public Image Image
		{
			get { return base.Image; }
			set { 
				// Null clears the image; any other value is stored as a new Bitmap built from it.
				if (value != null)
					base.Image = new Bitmap(value); //Hack -> base seems to hold a reference to the image!
				else
					base.Image = null;
			}
		}

        public bool ShowUAC
        {
            get { return showUAC; }
            set { showUAC = value; }
        }

        private void InitButton()
        {
            // Clips the control to a rounded rectangle of its full size, so nothing is painted
            // outside the corners.
            Region = new Region(WinFormTools.RoundedRect(new Rectangle(new Point(0, 0), Size), getRoundCorner()));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle r = new Rectangle(0, 0, Size.Width, Size.Height);

            // FillBaseRectWithParentColor comes from the base class and, when set, pre-fills the
            // whole rectangle with the parent's background before the gradient.
            if (FillBaseRectWithParentColor)
            {
                using (SolidBrush background = new SolidBrush(Parent.BackColor))
                {
                    e.Graphics.FillRectangle(background, r);
                }
            }
            

            // Hover state is re-read from the pointer position on every paint; together with
            // btnClicked it decides the active colours and the pressed text offset.
            btnEntered = WinFormTools.IsMouseInRect(this);

            // One pixel smaller than the control so the 1 px outline drawn along this path stays
            // inside the client area.
            Rectangle r2 = new Rectangle(0, 0, Size.Width - 1, Size.Height - 1);

            GraphicsPath gp = WinFormTools.RoundedRect(r2, getRoundCorner());
            // Inner path one pixel in from the outline, used for the hover highlight so it does
            // not overlap the outer border.
            GraphicsPath gp2 = WinFormTools.RoundedRect(WinFormTools.ShrinkedRectCenterOrigin(r2, 1),getRoundCorner());

            // The gradient runs top to bottom along the vertical centre line, from the color1
            // value at the top edge to the color2 value at the bottom.
            using (LinearGradientBrush lgb = new LinearGradientBrush(new Point(Size.Width / 2, 0), new Point(Size.Width / 2, Size.Height), getBackColor1(), getBackColor2()))
            {
                e.Graphics.FillPath(lgb, gp);
            }

            if (btnEntered)
            {
                using (Pen p = new Pen(borderColor.Active, 1))
                {
                    e.Graphics.DrawPath(p, gp2);
                }
            }
            
            // In the layout below h is the measured text width and q its height; x and w are the
            // image's left edge and width, y its height.
            bool showImage = ShowUAC || Image != null;
            bool showText = Text.Length > 0;
            double x = 0;
            double y;
            double imageTop;
            double w = 0;
            double imageScale;
            double h = e.Graphics.MeasureString(Text, Font).Width;
            double q = e.Graphics.MeasureString(Text, Font).Height;
            
            if (showImage)
            {
                Image image = ShowUAC ? WinFormTools.UACShieldIcon.ToBitmap() : Image;

                // Image height is the control height minus imageIndent, its width keeps the aspect
                // ratio, and imageTop centres it vertically.
                double aspect = ((double) image.Width)/((double) image.Height);
                y = r.Height - imageIndent;
                w = y*aspect;
                imageTop = (Size.Height - y)/2.0;
                // Image and text are centred as one block. Example: 120x30 button, indent 6, 16x16
                // image, text 60 px wide gives y=24, w=24, x=(120-24-60)/2=18 and text at 42; with
                // RightToLeft the image moves to 78 and the text to 18.
                if (showText)
                {
                    x = (Size.Width - w - h)/2;
                    double left = x;
                    if (RightToLeft == RightToLeft.Yes)
                        x = x + h; // swap positions
                }
                else
                {
                    switch (imageScaleBehaviour)
                    {
                        case ImageScaleBehaviour.fitToHeight:
                            x = (Size.Width - w)/2;
                            break;
                        case ImageScaleBehaviour.fitToWidthAndHeight:
                            y = r.Height - imageIndent;
                            w = r.Width - imageIndent;
                            // Fits the image inside the indented width and height without
                            // distortion, the larger shrink factor winning. Example: 32x16 image,
                            // 100x30 button, indent 6: max(32/94, 16/24)=0.667, giving 48x24 at
                            // x=26, top 3.
                            imageScale = System.Math.Max(image.Width/w, image.Height/y);
                            y = image.Height/imageScale;
                            w = image.Width/imageScale;
                            imageTop = (Size.Height - y)/2.0;
                            x = (Size.Width - w)/2;
                            break;
                        default:
                            break;
                    }
                }
                e.Graphics.DrawImage(image, (float)x, (float)imageTop, (float)w, (float)y);
            }
            
            if (showText)
            {
                // Text is centred vertically; horizontally it follows the image, sits before it in
                // right-to-left mode, or is centred alone.
                double text_y = (Size.Height - q)/2.0;
                double text_x;
                if (showImage)
                {
                    text_x = x + w;
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        text_x = x - h;
                    }                          
                }
                else
                {
                    text_x = (Size.Width - h)/2;
                }
                // Shifting the text one pixel right and down while pressed under the pointer gives
                // the press feedback.
                if (btnClicked && btnEntered)
                {
                    text_x += 1;
                    text_y += 1;
                }
                // The bound is exactly the measured text size truncated to whole pixels, drawn
                // with centred flags that respect RightToLeft.
                Rectangle textBound =
                    new Rectangle((int) text_x, (int) text_y, (int) h, (int) q);
                var flags = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Center, System.Windows.Forms.VisualStyles.VerticalAlignment.Center,
                    RightToLeft);
                TextRenderer.DrawText(e.Graphics, Text, Font, textBound, ForeColor, flags);
            }

            // The outline is drawn last so it sits over gradient and image; it uses the enabled or
            // disabled border colour, never the active one.
            using (SolidBrush pen = new SolidBrush(Enabled ? borderColor.Enabled : borderColor.Disabled))
            {
                e.Graphics.DrawPath(new Pen(pen), WinFormTools.RoundedRect(r2, getRoundCorner()));
            }
            // Focus cue: a dotted rectangle inset 4 px on every side in the current text colour.
            if (Focused)
            {
                r.Inflate(-4, -4);
                using (Pen pen = new Pen(ForeColor))
                {
                    pen.DashStyle = DashStyle.Dot;
                    e.Graphics.DrawRectangle(pen, r);
                }
            }
        }

        /// <summary>
        /// Adds the width the image would take to the base preferred size, using OnPaint's height
        /// and scaling rules with the current control size; the height is left as the base computes
        /// it.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            var baseSize = base.GetPreferredSize(proposedSize);
            bool showImage = ShowUAC || Image != null;
            if (showImage)
            {
                bool showText = Text.Length > 0;
                Size size = new Size(0, 0);
                Rectangle r = new Rectangle(size.Width, size.Height, this.Size.Width, this.Size.Height);
                double w;
                double h, imageFactor;
                Image image = ShowUAC ? WinFormTools.UACShieldIcon.ToBitmap() : Image;
                imageFactor = ((double)image.Width) / ((double)image.Height);
                h = r.Height - imageIndent;
                w = h * imageFactor;
                if (!showText)
                {
                    switch (imageScaleBehaviour)
                    {
                        case ImageScaleBehaviour.fitToHeight:
                            break;
                        // Only the resulting width is used here. Example: 32x16 image on a 100x30
                        // button with indent 6 adds ceil(48)=48 px.
                        case ImageScaleBehaviour.fitToWidthAndHeight:
                            h = r.Height - imageIndent;
                            w = r.Width - imageIndent;
                            var imageScale = System.Math.Max(image.Width / w, image.Height / h);
                            w = image.Width / imageScale; 
                            break;
                        default:
                            break;
                    }
                }
                baseSize = new Size(baseSize.Width + (int) System.Math.Ceiling(w), baseSize.Height);
            }
            return baseSize;
        }

        protected override void OnResize(System.EventArgs e)
        {
            // Rebuilds the rounded clipping region for the new Size; without it the shape from the
            // previous size would stay.
            InitButton();
            base.OnResize(e);
        }

        /// <summary>
        /// Restores all four colour sets through their Reset; no repaint is triggered here.
        /// </summary>
        public override void ResetColorToDefault()
        {
            fontColor.Reset();
            borderColor.Reset();
            color1.Reset();
            color2.Reset();
        }
    }
}
