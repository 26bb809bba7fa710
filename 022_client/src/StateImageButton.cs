/*
 * An owner-drawn button that paints one of three images, for the normal, disabled and
 * pressed-or-hovered states, with an optional caption strip along its bottom edge. The six caption
 * strings serve as keys: Execute passes them to SkinDocument to obtain the three images, the
 * background colour and the two text colours, but only while needsUpdate is set. Every caption
 * setter sets that flag and repaints, and both paint overrides call Execute first, so new keys
 * take effect on the next paint. Subclasses can override GetCurrentImage to choose the image by
 * further state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using quateza.Sdk.WinFormControls.Tools;
using ContentAlignment = System.Drawing.ContentAlignment;

public class StateImageButton : HoverButton, IExecutable
{
    private string normalCaption;
    private string hoverCaption;
    private string pressedCaption;
    private string disabledCaption;
    private string checkedCaption;
    private string focusCaption;
    private Color normalTextColor;
    private Color disabledTextColor;
    private Image normalImage;
    private Image disabledImage;
    private Image pressedImage;

    /// <summary>
    /// True at construction, so the first paint does the skin lookups; Execute clears it and every
    /// caption setter sets it again.
    /// </summary>
    private bool needsUpdate = true;

    public StateImageButton()
    {
    }

    public String GetNormalCaption()
    {
        return this.normalCaption;
    }

    public void SetNormalCaption(String  value)
    {
        // Null is stored as an empty string, so after this setter runs the getter does not return
        // null.
        this.normalCaption = value == null ? String.Empty : value;
        this.needsUpdate = true;
        this.Refresh();
    }

    public String GetHoverCaption()
    {
        return this.hoverCaption;
    }

    public void SetHoverCaption(String  value)
    {
        this.hoverCaption = value == null ? String.Empty : value;
        this.needsUpdate = true;
        this.Refresh();
    }

    public String GetPressedCaption()
    {
        return this.pressedCaption;
    }

    public void SetPressedCaption(String  value)
    {
        this.pressedCaption = value == null ? String.Empty : value;
        this.needsUpdate = true;
        this.Refresh();
    }

    public String GetDisabledCaption()
    {
        return this.disabledCaption;
    }

    public void SetDisabledCaption(String  value)
    {
        this.disabledCaption = value == null ? String.Empty : value;
        this.needsUpdate = true;
        this.Refresh();
    }

    public String GetCheckedCaption()
    {
        return this.checkedCaption;
    }

    public void SetCheckedCaption(String  value)
    {
        this.checkedCaption = value == null ? String.Empty : value;
        this.needsUpdate = true;
        this.Refresh();
    }

    public String GetFocusCaption()
    {
        return this.focusCaption;
    }

    public void SetFocusCaption(String  value)
    {
        this.focusCaption = value == null ? String.Empty : value;
        this.needsUpdate = true;
        this.Refresh();
    }

    public Color GetNormalTextColor()
    {
        return normalTextColor;
    }

    public void SetNormalTextColor(Color  value)
    {
        // Colour and image setters repaint only while visible and, unlike caption setters, do not
        // cause a new skin lookup.
        this.normalTextColor = value;
        RefreshIfVisible();
    }

    public Color GetDisabledTextColor()
    {
        return disabledTextColor;
    }

    public void SetDisabledTextColor(Color  value)
    {
        this.disabledTextColor = value;
        RefreshIfVisible();
    }

    public Image GetNormalImage()
    {
        return normalImage;
    }

    public void SetNormalImage(Image  value)
    {
        this.normalImage = value;
        RefreshIfVisible();
    }

    public Image GetDisabledImage()
    {
        return disabledImage;
    }

    public void SetDisabledImage(Image  value)
    {
        this.disabledImage = value;
        RefreshIfVisible();
    }

    public Image GetPressedImage()
    {
        return pressedImage;
    }

    public void SetPressedImage(Image  value)
    {
        this.pressedImage = value;
        RefreshIfVisible();
    }

    /// <summary>
    /// Only Execute runs here; no background is painted, because OnPaint clears the whole area with
    /// BackColor itself.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
        // note: this call is only for updating the UI values (of the new language)
        //  some of the appearance properties (e.g. the background colour, the enabled-state images etc.)
        //  are only taken from the current UI style at the first access time (which usually is happening right here)
        Execute();
    }

    protected virtual Image GetCurrentImage()
    {
        Image image = GetNormalImage();
        // Disabled takes precedence over pressed and hover; a null image leaves only the
        // background and caption drawn.
        if (!this.Enabled)
        {
            image = GetDisabledImage();
        }
        else if (this.IsPressed || this.IsHovered)
        {
            image = GetPressedImage();
        }

        return image;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Execute();

        // clear the background
        e.Graphics.Clear(this.BackColor);

        // the image to be displayes
        Image image = GetCurrentImage();

        // calculate remaining space
        int canvasHeight = this.Height;
        // Measuring "Wy" gives a line height covering ascenders and descenders, and 5 pixels are
        // added as a gap. With a Height of 60 and a measured 15, captionHeight is 20, so the image
        // keeps the top 40 pixels and the caption is drawn in 15 pixels starting at y 40.
        if (!String.IsNullOrEmpty(this.Text))
        {
            // draw the caption and calculate the desired canvas height
            int captionHeight = (int)Math.Ceiling(e.Graphics.MeasureString("Wy", this.Font).Height);
            captionHeight = captionHeight + 5;

            canvasHeight = canvasHeight - captionHeight;

            TextFormatFlags textFlags = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Center, VerticalAlignment.Center, RightToLeft);

            Rectangle captionBounds = new Rectangle(0, this.Height - captionHeight, this.Width, captionHeight - 5);
            // Text colour follows only the enabled state, not hover or press.
            TextRenderer.DrawText(e.Graphics, this.Text, this.Font, captionBounds, this.Enabled ? this.GetNormalTextColor() : GetDisabledTextColor(), this.BackColor, textFlags);
        }

        if (image != null)
        {
            // calculate the image draw rectangle
            int imageWidth = image.Width;
            int imageHeight = image.Height;

            // Images are only shrunk, never enlarged, and keep their aspect ratio. For example, a
            // 64x64 image in a button 48 wide with a 40-high canvas gets scale min(0.75, 0.625) =
            // 0.625 and is drawn at 40x40.
            if (canvasHeight < imageHeight || this.Width < imageWidth)
            {
                // resize proportinally as it doesn't fit the desired rectangle
                float scale = Math.Min((float)this.Width / (float)imageWidth, (float)canvasHeight / (float)imageHeight);
                imageWidth = (int)((float)imageWidth * scale);
                imageHeight = (int)((float)imageHeight * scale);
            }

            int x = 0;
            // Horizontal placement uses the full control width; in the example above, centre
            // alignment gives x = (48 - 40) / 2 = 4.
            switch (this.ImageAlign)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    x = 0;
                    break;
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    x = (this.Width - imageWidth) / 2;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    x = this.Width - imageWidth;
                    break;
            }

            int y = 0;
            // Vertical placement is measured within the canvas above the caption, so bottom
            // alignment sets the image directly on top of the caption strip.
            switch (this.ImageAlign)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    y = 0;
                    break;
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    y = (canvasHeight - imageHeight) / 2;
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    y = canvasHeight - imageHeight;
                    break;
            }

            e.Graphics.DrawImage(image, x, y, imageWidth, imageHeight);
        }
    }

    protected void RefreshIfVisible()
    {
        if (this.Visible)
        {
            this.Refresh();
        }
    }

    /// <summary>
    /// Returns at once unless needsUpdate is set, so repeated paints do no lookups. Each lookup is
    /// given the current image, or a fixed SkinDocument colour, as its default.
    /// </summary>
    public void Execute()
    {
        if (!this.needsUpdate)
        {
            return;
        }

        // Cleared before the setters below run: each of them repaints at once, and those repaints
        // must return early instead of repeating the lookups.
        this.needsUpdate = false;

        this.SetNormalImage(SkinDocument.GetImageOrDefault(this.GetDisabledCaption(), this.GetNormalImage()));
        this.SetDisabledImage(SkinDocument.GetImageOrDefault(this.GetCheckedCaption(), this.GetDisabledImage()));
        this.SetPressedImage(SkinDocument.GetImageOrDefault(this.GetFocusCaption(), this.GetPressedImage()));

    this.BackColor = SkinDocument.GetColorOrDefault(this.GetNormalCaption(), SkinDocument.White);
    this.SetNormalTextColor(SkinDocument.GetColorOrDefault(this.GetHoverCaption(), SkinDocument.Ink));
    this.SetDisabledTextColor(SkinDocument.GetColorOrDefault(this.GetPressedCaption(), SkinDocument.Silver));
    }
}
