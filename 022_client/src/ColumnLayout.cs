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

    public void SetBackColorName(string value)
    {
        backColorName = value ?? string.Empty;
        needsUpdate = true;
        this.Refresh();
    }

    public void SetForeColorName(string value)
    {
        foreColorName = value ?? string.Empty;
        needsUpdate = true;
        this.Refresh();
    }

    public void SetBackColorKey(string value) => SetBackColorName(value);

    public void SetForeColorKey(string value) => SetForeColorName(value);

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
