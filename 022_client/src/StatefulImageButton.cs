using System.Drawing;

/// <summary>
/// Image button that can additionally show an active state.
/// </summary>
public sealed class StatefulImageButton : DropDownImageButton
{
    private bool m_bActive;

    /// <summary>
    /// Returns whether the button is shown as active.
    /// </summary>
    public bool IsActive()
    {
        return m_bActive;
    }

    /// <summary>
    /// Sets the active state and refreshes the image.
    /// </summary>
    public void SetActive(bool p_bActive)
    {
        m_bActive = p_bActive;
        RefreshIfVisible();
    }

    /// <summary>
    /// Precedence is disabled, then highlight, then normal; a disabled button never shows the
    /// active state.
    /// </summary>
    protected override Image GetCurrentImage()
    {
        Image image = GetNormalImage();
        if (!Enabled)
        {
            image = GetDisabledImage();
        }
        else if (m_bActive || IsHovered || IsPressed || (DropDownMenu != null && DropDownMenu.Visible))
        {
            image = GetPressedImage();
        }
        return image;
    }
}
