/*
 * A TextBox whose one-pixel border is drawn over the native paint, in the focus colour while
 * focused and the idle colour otherwise; focus changes and both colour setters call Refresh so the
 * border is redrawn at once.
 */
using System.Drawing;
using System.Windows.Forms;

internal sealed class BorderedTextBox : TextBox
{
    #region Constructor

    public BorderedTextBox()
    {
        BorderStyle = BorderStyle.FixedSingle;
        BackColor   = Palette.White;
        ForeColor   = Palette.Ink;
        // Focus events only force a repaint; which colour is used is decided in WndProc.
        GotFocus += OnGotFocus;
        LostFocus += OnLostFocus;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        GotFocus -= OnGotFocus;
        LostFocus -= OnLostFocus;
    }

    private void OnGotFocus(object sender, System.EventArgs e)
    {
        Refresh();
    }

    private void OnLostFocus(object sender, System.EventArgs e)
    {
        Refresh();
    }

    #endregion

    #region Appearance

    private Color _borderColor = Palette.GreyMid;

    public Color GetIdleBorderColor()
    {
        return _borderColor;
    }

    public void SetIdleBorderColor(Color value)
    {
        _borderColor = value;
        Refresh();
    }

    private Color _borderFocusedColor = Palette.TealDarker;

    public Color GetFocusBorderColor()
    {
        return _borderFocusedColor;
    }

    public void SetFocusBorderColor(Color value)
    {
        _borderFocusedColor = value;
        Refresh();
    }

    #endregion

    #region Custom border drawing

    protected override void WndProc(ref Message m)
    {
        // The base handler runs first so the native paint finishes before the border is drawn over
        // it.
        base.WndProc(ref m);
        const int wmPaint = 0x0F;
        switch (m.Msg)
        {
            case wmPaint:
                using (var windowsGraph = Graphics.FromHwnd(Handle))
                {
                    using (var pen = new Pen(Focused ? GetFocusBorderColor() : GetIdleBorderColor(), 1))
                    {
                        // Subtracting the pen width keeps the right and bottom edges inside the
                        // window: a 100x20 box gets a rectangle from 0,0 to 99,19.
                        windowsGraph.DrawRectangle(pen, 0, 0, Width - pen.Width, Height - pen.Width);
                    }
                }
                break;
        }
    }

    #endregion
}
