/*
 * Form base that resolves one skin accent colour when it is built and paints that colour as a
 * 20-pixel stripe down the left edge, on top of the base paint. It also clips the window to a
 * rounded region, which it rebuilds and repaints whenever the size, position or scroll changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal class AccentForm : BaseForm
{
    private readonly Color accentColor;

    public AccentForm() : this((PendingRequest)null)
    {
    }

    public AccentForm(PendingRequest request)
        : base(request)
    {
        // Resolved once here, with SlateDark as the fallback, so later skin changes do not reach
        // the stripe.
        accentColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378126752), SkinDocument.SlateDark);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Execute();

        base.OnPaint(e);

        using (SolidBrush brush = new SolidBrush(accentColor))
        {
            e.Graphics.FillRectangle(brush, 0, 0, 20, Height);
        }
    }

    private void UpdateRegion()
    {
        Region = new Region(SkinDocument.CreateRoundedPath(new Rectangle(0, 0, Width, Height)));
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        UpdateRegion();

        Refresh();
    }

    protected override void OnLocationChanged(EventArgs e)
    {
        base.OnLocationChanged(e);
        UpdateRegion();

        Refresh();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
        UpdateRegion();

        Refresh();
    }

    protected override void OnScroll(ScrollEventArgs se)
    {
        base.OnScroll(se);
        UpdateRegion();

        Refresh();
    }
}
