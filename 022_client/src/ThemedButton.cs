/*
 * Owner-drawn rounded button in which each colour comes as a pair: a literal value and a skin key.
 * Setting a key marks the colours dirty. Execute runs at the start of every background and
 * foreground paint, resolves each key through SkinDocument and writes the result back through the
 * literal setters. OnPaint then picks fill, outline and text colours from the enabled, hovered,
 * pressed and focused state and draws a rounded path with centred text. The nested styles differ
 * only in the BackColor, literals and keys their constructors assign.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using quateza.Sdk.WinFormControls.Tools;

public class ThemedButton : HoverButton, IExecutable
{
    /// <summary>
    /// Execute overwrites each colour field with its key's skin colour, so a literal set after the
    /// last Execute lasts only until a key setter marks the colours dirty again.
    /// </summary>
    private Color borderFocusColor;
    private string borderFocusColorKey;
    private Color borderColor;
    private string borderColorKey;
    private Color fillColor;
    private string fillColorKey;
    private Color textColor;
    private string textColorKey;
    private Color hoverFillColor;
    private string hoverFillColorKey;
    private Color hoverTextColor;
    private string hoverTextColorKey;
    private Color pressedFillColor;
    private string pressedFillColorKey;
    private Color pressedTextColor;
    private string pressedTextColorKey;
    private Color disabledFillColor;
    private string disabledFillColorKey;
    private Color disabledTextColor;
    private string disabledTextColorKey;
    /// <summary>
    /// Starts true so the first paint resolves every key, even if no key setter has run.
    /// </summary>
    private bool colorsDirty = true;

    public ThemedButton()
    {
    }

    public Color GetBorderFocusColor()
    {
        return borderFocusColor;
    }

    /// <summary>
    /// Literal setters repaint only while the control is visible and leave colorsDirty alone, so
    /// they never start key resolution themselves.
    /// </summary>
    public void SetBorderFocusColor(Color value)
    {
        borderFocusColor = value;
        RefreshIfVisible();
    }

    public string GetBorderFocusColorKey()
    {
        return borderFocusColorKey;
    }

    /// <summary>
    /// Key setters store null as an empty string, mark the colours dirty and call Refresh whether
    /// or not the control is visible; the new key takes effect at the next paint.
    /// </summary>
    public void SetBorderFocusColorKey(string value)
    {
        borderFocusColorKey = value ?? string.Empty;
        colorsDirty = true;
        Refresh();
    }

    public Color GetBorderColor()
    {
        return borderColor;
    }

    public void SetBorderColor(Color value)
    {
        borderColor = value;
        RefreshIfVisible();
    }

    public string GetBorderColorKey()
    {
        return borderColorKey;
    }

    public void SetBorderColorKey(string value)
    {
        borderColorKey = value ?? string.Empty;
        colorsDirty = true;
        Refresh();
    }

    public Color GetFillColor()
    {
        return fillColor;
    }

    public void SetFillColor(Color value)
    {
        fillColor = value;
        RefreshIfVisible();
    }

    public string GetFillColorKey()
    {
        return fillColorKey;
    }

    public void SetFillColorKey(string value)
    {
        fillColorKey = value ?? string.Empty;
        colorsDirty = true;
        Refresh();
    }

    public Color GetTextColor()
    {
        return textColor;
    }

    public void SetTextColor(Color value)
    {
        textColor = value;
        RefreshIfVisible();
    }

    public string GetTextColorKey()
    {
        return textColorKey;
    }

    public void SetTextColorKey(string value)
    {
        textColorKey = value ?? string.Empty;
        colorsDirty = true;
        Refresh();
    }

    public Color GetHoverFillColor()
    {
        return hoverFillColor;
    }

    public void SetHoverFillColor(Color value)
    {
        hoverFillColor = value;
        RefreshIfVisible();
    }

    public string GetHoverFillColorKey()
    {
        return hoverFillColorKey;
    }

    public void SetHoverFillColorKey(string value)
    {
        hoverFillColorKey = value ?? string.Empty;
        colorsDirty = true;
        Refresh();
    }

    public Color GetHoverTextColor()
    {
        return hoverTextColor;
    }

    public void SetHoverTextColor(Color value)
    {
        hoverTextColor = value;
        RefreshIfVisible();
    }

    public string GetHoverTextColorKey()
    {
        return hoverTextColorKey;
    }

    public void SetHoverTextColorKey(string value)
    {
        hoverTextColorKey = value ?? string.Empty;
        colorsDirty = true;
        Refresh();
    }

    public Color GetPressedFillColor()
    {
        return pressedFillColor;
    }

    public void SetPressedFillColor(Color value)
    {
        pressedFillColor = value;
        RefreshIfVisible();
    }

    public string GetPressedFillColorKey()
    {
        return pressedFillColorKey;
    }

    public void SetPressedFillColorKey(string value)
    {
        pressedFillColorKey = value ?? string.Empty;
        colorsDirty = true;
        Refresh();
    }

    public Color GetPressedTextColor()
    {
        return pressedTextColor;
    }

    public void SetPressedTextColor(Color value)
    {
        pressedTextColor = value;
        RefreshIfVisible();
    }

    public string GetPressedTextColorKey()
    {
        return pressedTextColorKey;
    }

    public void SetPressedTextColorKey(string value)
    {
        pressedTextColorKey = value ?? string.Empty;
        colorsDirty = true;
        Refresh();
    }

    public Color GetDisabledFillColor()
    {
        return disabledFillColor;
    }

    public void SetDisabledFillColor(Color value)
    {
        disabledFillColor = value;
        RefreshIfVisible();
    }

    public string GetDisabledFillColorKey()
    {
        return disabledFillColorKey;
    }

    public void SetDisabledFillColorKey(string value)
    {
        disabledFillColorKey = value ?? string.Empty;
        colorsDirty = true;
        Refresh();
    }

    public Color GetDisabledTextColor()
    {
        return disabledTextColor;
    }

    public void SetDisabledTextColor(Color value)
    {
        disabledTextColor = value;
        RefreshIfVisible();
    }

    public string GetDisabledTextColorKey()
    {
        return disabledTextColorKey;
    }

    public void SetDisabledTextColorKey(string value)
    {
        disabledTextColorKey = value ?? string.Empty;
        colorsDirty = true;
        Refresh();
    }

    /// <summary>
    /// Shared by the literal setters. A hidden control is not repainted, and the new colour is used
    /// when it is next painted.
    /// </summary>
    private void RefreshIfVisible()
    {
        if (Visible)
        {
            Refresh();
        }
    }

    /// <summary>
    /// Does not call the base, so no default background is drawn; OnPaint clears and fills the
    /// whole area itself, and this override only makes sure the keys are resolved.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
        Execute();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

        // Resolved before the getters below are read, so a key set since the last paint is used in
        // this frame.
        Execute();

        Color foreColor = GetBorderColor();
        Color borderColor = GetTextColor();
        Color backgroundColor = GetFillColor();

        // A disabled button keeps the three base colours read above; hover and press share one
        // colour set, and the idle enabled state uses another.
        if (Enabled)
        {
            if (IsHovered || IsPressed)
            {
                foreColor = GetPressedTextColor();
                borderColor = GetDisabledTextColor();
                backgroundColor = GetDisabledFillColor();
            }
            else
            {
                foreColor = GetHoverFillColor();
                borderColor = GetPressedFillColor();
                backgroundColor = GetHoverTextColor();
            }

            // Focus changes only the outline, and only while the button is enabled.
            if (Focused)
            {
                borderColor = GetBorderFocusColor();
            }
        }

        // One pixel comes off each size so the one-pixel outline fits inside the control: an 80 by
        // 23 button gets a 79 by 22 path.
        Rectangle bounds = new Rectangle(0, 0, Size.Width - 1, Size.Height - 1);

        // Painting the parent's colour first makes the corners outside the rounded path match
        // their surroundings; with no parent, this method leaves those corners unpainted.
        if (Parent != null)
        {
            e.Graphics.Clear(Parent.BackColor);
        }

        // The same path serves for both the fill and the outline, so the two line up exactly.
        GraphicsPath path = SkinDocument.CreateRoundedPath(bounds);

        using (SolidBrush brush = new SolidBrush(backgroundColor))
        {
            e.Graphics.FillPath(brush, path);
        }
        using (Pen pen = new Pen(borderColor, 1f))
        {
            e.Graphics.DrawPath(pen, path);
        }

        // The flags come from centre alignment and the control's RightToLeft setting.
        TextFormatFlags flags = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Center, VerticalAlignment.Center, RightToLeft);

        // The text box is inset one pixel from the outline; for 79 by 22 bounds it is 78 by 21 at
        // (1, 1).
        TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(1, 1, bounds.Width - 1, bounds.Height - 1), foreColor, flags);
    }

    /// <summary>
    /// Returns at once when nothing is dirty, which keeps the call from every paint cheap. Each
    /// colour is looked up with its current literal as the fallback and written back through its
    /// literal setter.
    /// </summary>
    public void Execute()
    {
        if (!colorsDirty)
        {
            return;
        }

        // Cleared first; the setters below trigger Refresh, and the repaints it runs at once must
        // find the flag clear and return early.
        colorsDirty = false;

        // An empty or unknown key keeps the literal colour, which each style sets before its key.
        SetBorderColor(SkinDocument.GetColorOrDefault(GetBorderColorKey(), GetBorderColor()));

        SetTextColor(SkinDocument.GetColorOrDefault(GetTextColorKey(), GetTextColor()));

        SetFillColor(SkinDocument.GetColorOrDefault(GetFillColorKey(), GetFillColor()));

        SetHoverFillColor(SkinDocument.GetColorOrDefault(GetHoverFillColorKey(), GetHoverFillColor()));

        SetPressedFillColor(SkinDocument.GetColorOrDefault(GetPressedFillColorKey(), GetPressedFillColor()));

        SetHoverTextColor(SkinDocument.GetColorOrDefault(GetHoverTextColorKey(), GetHoverTextColor()));

        SetPressedTextColor(SkinDocument.GetColorOrDefault(GetPressedTextColorKey(), GetPressedTextColor()));

        SetDisabledTextColor(SkinDocument.GetColorOrDefault(GetDisabledTextColorKey(), GetDisabledTextColor()));

        SetDisabledFillColor(SkinDocument.GetColorOrDefault(GetDisabledFillColorKey(), GetDisabledFillColor()));

        SetBorderFocusColor(SkinDocument.GetColorOrDefault(GetBorderFocusColorKey(), GetBorderFocusColor()));
    }

    /// <summary>
    /// Transparent button whose hover text literal is copied from BackColor, so it is transparent
    /// too. It passes the same resolver arguments for its keys as MutedStyle, so with a skin that
    /// defines them both styles look alike. Their different literals show only when a key does not
    /// resolve.
    /// </summary>
    public sealed class GhostStyle : ThemedButton
    {
        public GhostStyle()
        {
            // BackColor is set first because the hover text literal on the next line copies it.
            BackColor = Color.Transparent;
            SetHoverTextColor(BackColor);
            SetHoverTextColorKey(StringResolver.GetString(-378127128));
            SetDisabledFillColor(SkinDocument.RedPale);
            SetDisabledFillColorKey(StringResolver.GetString(-378127221));
            SetFillColor(SkinDocument.Silver);
            SetFillColorKey(StringResolver.GetString(-378127046));
            SetPressedFillColor(SkinDocument.Red);
            SetPressedFillColorKey(StringResolver.GetString(-378127169));
            SetDisabledTextColor(SkinDocument.Red);
            SetDisabledTextColorKey(StringResolver.GetString(-378126498));
            SetBorderFocusColor(SkinDocument.Red);
            SetBorderFocusColorKey(StringResolver.GetString(-378126474));
            SetTextColor(SkinDocument.Silver);
            SetTextColorKey(StringResolver.GetString(-378127291));
            SetHoverFillColor(SkinDocument.Red);
            SetHoverFillColorKey(StringResolver.GetString(-378126548));
            SetPressedTextColor(SkinDocument.Red);
            SetPressedTextColorKey(StringResolver.GetString(-378126385));
            SetBorderColor(SkinDocument.SlateMid);
            SetBorderColorKey(StringResolver.GetString(-378127156));
        }
    }

    /// <summary>
    /// Opaque button on a light teal background. It shares the fill, text and border keys with the
    /// other two styles and has its own keys for the rest, with teal and ink literals as fallbacks.
    /// </summary>
    public sealed class PrimaryStyle : ThemedButton
    {
        public PrimaryStyle()
        {
            BackColor = SkinDocument.TealLight;
            // The hover text literal copies the teal BackColor set just above.
            SetHoverTextColor(BackColor);
            SetHoverTextColorKey(StringResolver.GetString(-378126993));
            SetDisabledFillColor(SkinDocument.TealLighter);
            SetDisabledFillColorKey(StringResolver.GetString(-378127100));
            SetFillColor(SkinDocument.Silver);
            SetFillColorKey(StringResolver.GetString(-378127046));
            SetPressedFillColor(SkinDocument.TealLight);
            SetPressedFillColorKey(StringResolver.GetString(-378126886));
            SetDisabledTextColor(SkinDocument.TealLighter);
            SetDisabledTextColorKey(StringResolver.GetString(-378126853));
            SetBorderFocusColor(SkinDocument.TealLighter);
            SetBorderFocusColorKey(StringResolver.GetString(-378126931));
            SetTextColor(SkinDocument.Silver);
            SetTextColorKey(StringResolver.GetString(-378127291));
            SetHoverFillColor(SkinDocument.Ink);
            SetHoverFillColorKey(StringResolver.GetString(-378127263));
            SetPressedTextColor(SkinDocument.Ink);
            SetPressedTextColorKey(StringResolver.GetString(-378127330));
            SetBorderColor(SkinDocument.SlateMid);
            SetBorderColorKey(StringResolver.GetString(-378127156));
        }
    }

    /// <summary>
    /// Uses the same keys as GhostStyle, with silver and dark slate literals as fallbacks; the
    /// dialog's cancel button uses this style.
    /// </summary>
    public sealed class MutedStyle : ThemedButton
    {
        public MutedStyle()
        {
            BackColor = Color.Transparent;
            SetHoverTextColor(BackColor);
            SetHoverTextColorKey(StringResolver.GetString(-378127128));
            SetDisabledFillColor(SkinDocument.Silver);
            SetDisabledFillColorKey(StringResolver.GetString(-378127221));
            SetFillColor(SkinDocument.Silver);
            SetFillColorKey(StringResolver.GetString(-378127046));
            SetPressedFillColor(SkinDocument.SlateDark);
            SetPressedFillColorKey(StringResolver.GetString(-378127169));
            SetDisabledTextColor(SkinDocument.SlateDark);
            SetDisabledTextColorKey(StringResolver.GetString(-378126498));
            SetBorderFocusColor(SkinDocument.SlateDark);
            SetBorderFocusColorKey(StringResolver.GetString(-378126474));
            SetTextColor(SkinDocument.Silver);
            SetTextColorKey(StringResolver.GetString(-378127291));
            SetHoverFillColor(SkinDocument.SlateDark);
            SetHoverFillColorKey(StringResolver.GetString(-378126548));
            SetPressedTextColor(SkinDocument.SlateDark);
            SetPressedTextColorKey(StringResolver.GetString(-378126385));
            SetBorderColor(SkinDocument.SlateDark);
            SetBorderColorKey(StringResolver.GetString(-378127156));
        }
    }
}
