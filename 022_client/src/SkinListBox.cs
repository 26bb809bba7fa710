using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Owner-drawn list box whose colours come from skin keys, applied on Execute (before each item is
/// drawn). Subclasses draw the items in OnDrawItem.
/// </summary>
internal abstract class SkinListBox : ListBox
{
    private string backColorName;
    private string foreColorName;
    private bool needsUpdate = true;

    /// <summary>
    /// Set when the subclass has to take its own skin values on the next Execute.
    /// </summary>
    protected bool NeedToSetClickDefaultImageName;

    protected SkinListBox()
    {
        DrawMode = DrawMode.OwnerDrawFixed;
        DrawItem += OnDrawItem;
    }

    /// <summary>
    /// Text colour of the selected item.
    /// </summary>
    public Color SelectedColor { get; set; } = SkinDocument.White;

    public void SetBackColorName(string value)
    {
        backColorName = value ?? string.Empty;
        needsUpdate = true;
        Refresh();
    }

    public void SetForeColorName(string value)
    {
        foreColorName = value ?? string.Empty;
        needsUpdate = true;
        Refresh();
    }

    protected abstract void OnDrawItem(object sender, DrawItemEventArgs e);

    public virtual void Execute()
    {
        if (!needsUpdate)
        {
            return;
        }
        // Cleared first: the colour setters below repaint at once, and those repaints must find the
        // flag clear.
        needsUpdate = false;
        BackColor = SkinDocument.GetColorOrDefault(backColorName, SkinDocument.White);
        ForeColor = SkinDocument.GetColorOrDefault(foreColorName, SkinDocument.Ink);
    }
}
