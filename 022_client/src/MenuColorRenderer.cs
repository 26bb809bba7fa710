using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.Tools;

/// <summary>
/// Renders menus with the skin colors.
/// </summary>
internal sealed class MenuColorRenderer : ToolStripRenderer
{
    private readonly Color menuComplete;
    private readonly Color menuHighlight;
    private readonly Color fontLtiDarkLight;
    private readonly Color fontLtiDarkGray;

    /// <summary>
    /// Initializes a new instance of the <see cref="MenuColorRenderer" /> class.
    /// </summary>
    public MenuColorRenderer()
        : base()
    {
        // constant colors
        this.menuComplete = SkinDocument.GetColorOrDefault("LT-I", SkinDocument.White);
        this.menuHighlight = SkinDocument.GetColorOrDefault("LT-I_DARKMARKED", SkinDocument.LightGray);
        this.fontLtiDarkLight = SkinDocument.GetColorOrDefault("LT-I_DARKLIGHT", SkinDocument.Ink);
        this.fontLtiDarkGray = SkinDocument.GetColorOrDefault("LT-I_DARKGRAY", SkinDocument.OffWhite);
    }


    /// <summary>
    /// Paints the menu item background.
    /// </summary>
    /// <param name="e">The ToolStripItemRenderEventArgs containing information about the Event.</param>
    protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
    {
        // Shrinks the item rectangle by 2 from a zero origin and pins X at 1, so the highlight
        // leaves a small inset around the item.
        Rectangle itemBounds = WinFormTools.ShrinkedRectZeroOrigin(e.Item.Bounds, 2);
        itemBounds.X = 1;
        if (e.Item.Selected || e.Item.Pressed)
        {
            // Only dropdown and context menu items get the highlight. Selected top-level menu bar
            // items keep the default rendering.
            if (e.ToolStrip is ContextMenuStrip || e.ToolStrip is ToolStripDropDownMenu)
            {
                // context menu or submenu
                using (Brush backBrush = new SolidBrush(this.menuHighlight))
                {
                    e.Graphics.FillRectangle(backBrush, itemBounds);
                }
            }
        }

        base.OnRenderMenuItemBackground(e);
    }

    /// <summary>
    /// Paints the item text.
    /// </summary>
    /// <param name="e">The ToolStripItemTextRenderEventArgs containing information about the Event.</param>
    protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
    {
        // Disabled items use the gray skin color so they look unavailable.
        e.TextColor = e.Item.Enabled ? this.fontLtiDarkLight : this.fontLtiDarkGray;
        base.OnRenderItemText(e);
    }

    /// <summary>
    /// Overridable to paint the image margin.
    /// </summary>
    /// <param name="e">The ToolStripRenderEventArgs containing information about the Event.</param>
    protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
    {
    }

    /// <summary>
    /// Overridable to paint the border.
    /// </summary>
    /// <param name="e">The ToolStripRenderEventArgs containing information about the Event.</param>
    protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
    {
    }

    /// <summary>
    /// Overridable to paint the entire ToolStrip background.
    /// </summary>
    /// <param name="e">The ToolStripRenderEventArgs containing information about the Event.</param>
    protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
    {
        // Only menu strips and dropdown menus are filled with the skin color. Other tool strips
        // keep an unpainted background.
        if (e.ToolStrip is MenuStrip || e.ToolStrip is ToolStripDropDownMenu)
        {
            // Full menu or submenu
            using (Brush backBrush = new SolidBrush(this.menuComplete))
            {
                e.Graphics.FillRectangle(backBrush, e.AffectedBounds);
            }
        }
    }
}
