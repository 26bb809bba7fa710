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

    protected override void OnHandleCreated(System.EventArgs a)
    {
        Execute();
        base.OnHandleCreated(a);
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
