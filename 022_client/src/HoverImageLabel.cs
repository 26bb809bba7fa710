/*
 * A Label shows an optional hover image while the pointer is over it and takes its colors from
 * named skin entries. SetBackColorName and SetForeColorName only store a name and raise a pending
 * flag. The next OnPaint or OnPaintBackground calls Execute, which resolves both names through
 * SkinDocument with White and Ink as fallbacks and then clears the flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public sealed class HoverImageLabel : Label, IExecutable
{
    private string colorFillToStandardValue;
    private string colorTextToStandardValue;

    #region Init
    public HoverImageLabel()
    {
        // always fresh initialization on creation
        this.colorDataAlreadySet = true;
        
        MouseEnter += new EventHandler(OnMouseEnter);
        MouseLeave += new EventHandler(OnMouseLeave);
    }

    ~HoverImageLabel()
    {
        MouseEnter -= new EventHandler(OnMouseEnter);
        MouseLeave -= new EventHandler(OnMouseLeave);
    }

    private void OnMouseEnter(object sender, EventArgs e) 
    {
        if (this.GetHoverImage() != null)
        {
            // Writing through base skips the override below, so imageTemplateBackground keeps the
            // normal image that OnMouseLeave restores.
            base.BackgroundImage = GetHoverImage();
        }
    }

    private void OnMouseLeave(object sender, EventArgs e)
    {
        if (this.GetHoverImage() != null)
        {
            this.BackgroundImage = this.imageTemplateBackground;
        }
    }
    #endregion

    public string GetBackColorName()
    {
        return colorFillToStandardValue;
    }
    public void SetBackColorName(string template)
    {
        this.colorFillToStandardValue = template ?? string.Empty;
        this.colorDataAlreadySet = true;
        // Refresh repaints at once, which runs Execute with the flag just raised.
        Refresh();
    }

    public string GetForeColorName()
    {
        return colorTextToStandardValue;
    }
    public void SetForeColorName(string template)
    {
        this.colorTextToStandardValue = template ?? string.Empty;
        this.colorDataAlreadySet = true;
        Refresh();
    }

    /// <summary>
    /// Each assignment from outside also records the image to restore after hover.
    /// </summary>
    public override Image BackgroundImage
    {
        get { return base.BackgroundImage; }
        set
        {
            base.BackgroundImage = value;
            this.imageTemplateBackground = value;
        }
    }
    
    public Image GetHoverImage()
    {
        return imageTemplateBackgroundHover;
    }
    public void SetHoverImage(Image value)
    {
        imageTemplateBackgroundHover = value;
    }

    #region ForceRefresh mechanism
    protected override void OnPaint(PaintEventArgs e)
    {
        Execute();
        base.OnPaint(e);
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
        Execute();
        base.OnPaintBackground(e);
    }

    public void Execute()
    {
        // Once the colors are resolved, later paints return here until a name changes again.
        if (!colorDataAlreadySet) return;

        this.BackColor = SkinDocument.GetColorOrDefault(this.GetBackColorName(), SkinDocument.White);
        this.ForeColor = SkinDocument.GetColorOrDefault(this.GetForeColorName(), SkinDocument.Ink);
        colorDataAlreadySet = false;
    }
    #endregion

    #region ForeColor_SetToStandardValue / BackColor_SetToStandardValue
    private bool colorDataAlreadySet;
    private Image imageTemplateBackground;
    private Image imageTemplateBackgroundHover;
    #endregion
}
