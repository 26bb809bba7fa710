using System.Windows.Forms;
using quateza.client.Classes.Utils.Extensions;

public class ActionMenu : ContextMenuStrip
{
    private System.Drawing.Color m_BorderColor;
    public ActionMenu()
    {
        InitializeMenu();
    }
    public ActionMenu(System.ComponentModel.IContainer container)
      : base(container)
    {
        InitializeMenu();
    }

    public ToolStripRenderMode GetRenderMode()
    {
        return ToolStripRenderMode.Custom;
    }

    /// <summary>
    /// Provides access the the renderer that is assigned to the menu strip container.
    /// </summary>
    public ToolStripRenderer GetRenderer()
    {
        return base.Renderer;
    }

    /// <summary>
    /// Post initialization code
    /// </summary>
    private void InitializeMenu()
    {
        // The border is the skin ink color with a fixed alpha of 40, so it is drawn faint.
        m_BorderColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378126413), SkinDocument.Ink).ToColorWithFixedAlpha(40);

        ShowCheckMargin = false;
        ShowImageMargin = false;

        //need to use a custom renderer...
        base.Renderer = new MenuColorRenderer();
    }
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        base.OnPaint(e);

        // A 2 px pen at Width and Height is half clipped on the right and bottom edges.
        using (System.Drawing.Pen sippen = new System.Drawing.Pen(m_BorderColor, 2))
        {
            e.Graphics.DrawRectangle(sippen, 0, 0, this.Width, this.Height);
        }
    }
}
