/*
 * A flat, hand-cursor CheckBox whose back and fore colors come from SkinDocument by string keys. A
 * key setter marks the colors stale and calls Refresh. The next paint or background paint runs
 * Execute, which resolves both colors once and then clears the flag.
 */
using System.Windows.Forms;

public sealed class FlatCheckBox : CheckBox, IExecutable
{
    private string backColorKey;
    private string foreColorKey;
    private bool needsUpdate = true;

    public FlatCheckBox()
    {
        FlatStyle = FlatStyle.Flat;
        Cursor = Cursors.Hand;
    }

    public string GetBackColorKey() => backColorKey;

    public void SetBackColorKey(string value)
    {
        // A null key becomes an empty string before it is stored.
        backColorKey = value ?? string.Empty;
        needsUpdate = true;
        Refresh();
    }

    public string GetForeColorKey() => foreColorKey;

    public void SetForeColorKey(string value)
    {
        foreColorKey = value ?? string.Empty;
        needsUpdate = true;
        Refresh();
    }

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

    /// <summary>
    /// Both paint overrides call this method, so it must be cheap. The flag limits the lookups to
    /// the first paint after a key changes.
    /// </summary>
    public void Execute()
    {
        if (needsUpdate)
        {
            BackColor = SkinDocument.GetColorOrDefault(GetBackColorKey(), SkinDocument.White);
            ForeColor = SkinDocument.GetColorOrDefault(GetForeColorKey(), SkinDocument.Ink);
            needsUpdate = false;
        }
    }
}
