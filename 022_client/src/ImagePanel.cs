/*
 * A Panel whose background image and back and fore colors come from SkinDocument by string keys.
 * Setting any key marks the values stale and calls Refresh. The next paint runs Execute, which
 * applies all three values at once.
 */
using System.Windows.Forms;

public class ImagePanel : Panel, IExecutable
{
    private string imageKey;
    private string backColorKey;
    private string foreColorKey;
    private bool needsUpdate = true;

    public ImagePanel()
    {
    }

    public string GetImageKey() => imageKey;

    public void SetImageKey(string value)
    {
        // A null key is stored as an empty string.
        imageKey = value ?? string.Empty;
        needsUpdate = true;
        Refresh();
    }

    public string GetBackColorKey() => backColorKey;

    public void SetBackColorKey(string value)
    {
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
    /// Runs from both OnPaint and OnPaintBackground. The flag makes only the first of those calls
    /// after a key change do the lookups.
    /// </summary>
    public void Execute()
    {
        if (needsUpdate)
        {
            // The current BackgroundImage is passed as the fallback argument, unlike the colors,
            // which fall back to fixed SkinDocument colors.
            BackgroundImage = SkinDocument.GetImageOrDefault(GetImageKey(), BackgroundImage);
            BackColor = SkinDocument.GetColorOrDefault(GetBackColorKey(), SkinDocument.White);
            ForeColor = SkinDocument.GetColorOrDefault(GetForeColorKey(), SkinDocument.Ink);
            needsUpdate = false;
        }
    }
}
