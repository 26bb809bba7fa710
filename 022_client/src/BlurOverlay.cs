using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Busy indicator painted by its host: the captured background, and a ring of dots of which one,
/// larger, moves round while the indicator is on. The host is repainted at the set frequency and
/// calls Paint from its OnPaint.
/// </summary>
internal sealed class BlurOverlay
{
    public enum BlurStyle
    {
        Three = 3
    }

    private readonly Control host;
    private readonly Color color;
    private readonly Image background;
    private readonly Timer timer = new Timer();
    private int dotCount = (int)BlurStyle.Three;
    private int dotRadius = 8;
    private int padding;
    private int ringRadius = 100;
    private int movingDotRadiusPercentage = 100;
    private int position;

    public BlurOverlay(Control host, Color color, Image background)
    {
        this.host = host;
        this.color = color;
        this.background = background;
        timer.Tick += (sender, e) =>
        {
            position = (position + 1) % dotCount;
            host.Invalidate();
        };
    }

    /// <summary>
    /// What the control shows now, as an image.
    /// </summary>
    public static Bitmap CaptureBackground(Control control)
    {
        Bitmap image = new Bitmap(Math.Max(1, control.Width), Math.Max(1, control.Height));
        control.DrawToBitmap(image, new Rectangle(0, 0, image.Width, image.Height));
        return image;
    }

    public void SetDotCount(BlurStyle style) => dotCount = (int)style;

    public void SetDotRadius(int radius) => dotRadius = radius;

    public void SetPadding(int value) => padding = value;

    public void SetFrequenceMilliseconds(int milliseconds) => timer.Interval = milliseconds;

    public void SetRingRadius(int radius) => ringRadius = radius;

    public void SetMovingDotRadiusPercentage(int percentage) => movingDotRadiusPercentage = percentage;

    public void SetOn(bool on) => timer.Enabled = on;

    public void Paint(Graphics graphics)
    {
        if (background != null)
            graphics.DrawImage(background, 0, 0);
        int radius = Math.Min(ringRadius, Math.Max(0, Math.Min(host.Width, host.Height) / 2 - padding - dotRadius));
        Point center = new Point(host.Width / 2, host.Height / 2);
        using (Brush brush = new SolidBrush(color))
        {
            for (int i = 0; i < dotCount; i++)
            {
                double angle = 2 * Math.PI * i / dotCount;
                int r = i == position ? dotRadius * (100 + movingDotRadiusPercentage) / 100 : dotRadius;
                graphics.FillEllipse(brush, center.X + (int)(radius * Math.Cos(angle)) - r, center.Y + (int)(radius * Math.Sin(angle)) - r, 2 * r, 2 * r);
            }
        }
    }
}
