/*
 * Covers another form with a borderless, half-transparent dark modal form that can show a message
 * and a BlurOverlay indicator. ShowOverWithCallback copies the owner's location and size, adds the
 * optional label, builds and starts the indicator, then blocks in ShowDialog. While the dialog is
 * open, OnShown runs the stored callback and OnPaint draws the indicator. OnClosed stops the
 * indicator and drops it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed class OverlayForm : System.Windows.Forms.Form
{
    private BlurOverlay _indicator;
    private readonly string _message;
    private MethodInvoker _actionAfterShow;
    public OverlayForm(string message)
    {
        this.DoubleBuffered = true;

        this.ControlBox = false;
        this.MinimizeBox = false;
        this.MaximizeBox = false;
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.FormBorderStyle = FormBorderStyle.None;

        this.BackColor = SkinDocument.Ink;
        this.Opacity = 0.5;

        this.StartPosition = FormStartPosition.Manual;

        this._message = message;
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);

        if (this._actionAfterShow != null)
        {
            // Refresh paints right away, so the overlay and indicator are drawn before the
            // callback runs.
            this.Refresh();
            this._actionAfterShow.Invoke();
        }
    }

    protected override void OnClosed(EventArgs e)
    {
        base.OnClosed(e);
        this._indicator.SetOn(false);
        this._indicator = null;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        // The indicator is null before ShowOverWithCallback has run and after the form closes.
        if (null != this._indicator)
        {
            this._indicator.Paint(e.Graphics);
        }
    }

    public void ShowOver(System.Windows.Forms.Form form)
    {
        this.ShowOverWithCallback(form, null);
    }

    public void ShowOverWithCallback(System.Windows.Forms.Form form, MethodInvoker actionAfterShow)
    {
        this._actionAfterShow = actionAfterShow;
        this.Location = form.Location;
        this.Size = form.Size;

        if (!string.IsNullOrEmpty(this._message))
        {
            System.Windows.Forms.Label label = new System.Windows.Forms.Label
            {
                BackColor = SkinDocument.Ink,
                ForeColor = SkinDocument.White,
                AutoSize = false,
                TextAlign = ContentAlignment.TopCenter,
                Text = this._message
            };

            // The label takes the bottom third of the overlay. For a 300-pixel-high owner it is
            // 100 pixels high at y 200 and spans the full width.
            int heightForText = this.DesktopBounds.Height / 3;
            label.Bounds = new Rectangle(0, this.DesktopBounds.Height - heightForText, this.DesktopBounds.Width,
                heightForText);
            this.Controls.Add(label);
        }

        BlurOverlay indicator = new BlurOverlay(this, SkinDocument.White, BlurOverlay.CaptureBackground(this));
        indicator.SetDotCount(BlurOverlay.BlurStyle.Three);
        indicator.SetDotRadius(8);
        indicator.SetPadding(30);
        indicator.SetFrequenceMilliseconds(35);
        indicator.SetRingRadius(100);
        indicator.SetMovingDotRadiusPercentage(70);
        this._indicator = indicator;
        this._indicator.SetOn(true);

        // This blocks until the overlay closes. The callback stored above runs from OnShown inside
        // this call.
        this.ShowDialog(form);
    }
}
