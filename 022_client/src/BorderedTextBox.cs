/*
 * A TextBox whose back, fore and border colors are looked up in SkinDocument by string keys, and
 * which draws its own one-pixel border. Each key setter stores the key, marks the colors stale and
 * calls Refresh. The next paint runs Execute, which resolves all three colors once and clears the
 * flag.
 */
using System.Drawing;
using System.Windows.Forms;

public class BorderedTextBox : TextBox, IExecutable
{
    /// <summary>
    /// The Windows WM_PAINT message number, matched in WndProc.
    /// </summary>
    private const int WmPaint = 15;

    private string backColorKey;
    private string foreColorKey;
    private string borderColorKey;
    private bool needsUpdate = true;
    private Color borderColor = SkinDocument.SlateGray;

    public BorderedTextBox()
    {
        BorderStyle = BorderStyle.FixedSingle;
    }

    public string GetBackColorKey() => backColorKey;

    public void SetBackColorKey(string value)
    {
        // A null key is stored as an empty string. Refresh forces a repaint, so Execute applies
        // the new color straight away.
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

    public string GetBorderColorKey() => borderColorKey;

    public void SetBorderColorKey(string value)
    {
        borderColorKey = value ?? string.Empty;
        needsUpdate = true;
        Refresh();
    }

    public Color GetBorderColor() => borderColor;

    /// <summary>
    /// This setter does not mark the colors stale. A value set here is replaced by the skin lookup
    /// the next time a key setter triggers Execute.
    /// </summary>
    public void SetBorderColor(Color value) => borderColor = value;

    protected override void WndProc(ref Message m)
    {
        if (m.Msg == WmPaint)
        {
            Execute();
        }
        base.WndProc(ref m);
        if (m.Msg == WmPaint)
        {
            // This is drawn after base.WndProc so the native paint does not cover it. With a
            // 1-pixel pen and a Width of 100, the right edge lands at x 99, inside the control.
            using (Graphics graphics = Graphics.FromHwnd(Handle))
            {
                using (Pen pen = new Pen(GetBorderColor(), 1f))
                {
                    graphics.DrawRectangle(pen, 0f, 0f, Width - pen.Width, Height - pen.Width);
                }
            }
        }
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

    public void Execute()
    {
        if (needsUpdate)
        {
            BackColor = SkinDocument.GetColorOrDefault(GetBackColorKey(), SkinDocument.White);
            ForeColor = SkinDocument.GetColorOrDefault(GetForeColorKey(), SkinDocument.Ink);
            SetBorderColor(SkinDocument.GetColorOrDefault(GetBorderColorKey(), SkinDocument.SlateGray));
            needsUpdate = false;
        }
    }
}
