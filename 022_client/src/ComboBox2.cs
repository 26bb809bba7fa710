using System.Windows.Forms;

/// <summary>
/// Combo box whose colours come from skin keys, applied when its handle is made or on Execute. The forms set
/// the keys under two names (...Key and ...Name); both set the same key.
/// </summary>
public sealed class ComboBox2 : ComboBox, IExecutable
{
    private string backColorName = null;

    private string foreColorName = null;

    private bool needsUpdate = true;

    public ComboBox2()
    {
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

    protected override void OnHandleCreated(System.EventArgs e)
    {
        Execute();
        base.OnHandleCreated(e);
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
