using System.Windows.Forms;

/// <summary>
/// Table layout whose colours come from skin keys, applied lazily on the next paint. The forms set
/// the keys under two names (...Key and ...Name); both set the same key.
/// </summary>
public sealed class ColumnLayout : TableLayoutPanel, IExecutable
{
    private string backColorName = null;

    private string foreColorName = null;

    private bool needsUpdate = true;

    public ColumnLayout()
    {
    }

    public string GetBackColorName()
    {
        return backColorName;
    }

    public void SetBackColorName(string a)
    {
        backColorName = a ?? string.Empty;
        needsUpdate = true;
        this.Refresh();
    }

    public void SetForeColorName(string a)
    {
        foreColorName = a ?? string.Empty;
        needsUpdate = true;
        this.Refresh();
    }

    public void SetBackColorKey(string a) => SetBackColorName(a);

    public void SetForeColorKey(string a) => SetForeColorName(a);

    protected override void OnPaint(PaintEventArgs a)
    {
        Execute();
        base.OnPaint(a);
    }

    protected override void OnPaintBackground(PaintEventArgs a)
    {
        Execute();
        base.OnPaintBackground(a);
    }

    public void Execute()
    {
        if (!needsUpdate)
        {
            return;
        }

        // Colors fall back to the white and ink defaults.
        this.BackColor = SkinDocument.GetColorOrDefault(backColorName, SkinDocument.White);
        this.ForeColor = SkinDocument.GetColorOrDefault(foreColorName, SkinDocument.Ink);
        needsUpdate = false;
    }
}
