/*
 * Holds a colour, bounds and font set through its setters and draws one string, formatted from two
 * integers and centred both ways inside the bounds. DrawCenteredText reads all three values on
 * each call, so they must be set first; a null font makes DrawString throw.
 */
using System.Drawing;

internal sealed class TextDrawer
{
    #region Con-/Destructors

    public TextDrawer() { }


    #endregion

    #region Properties

    private Color _color;

    public Color GetTextColor()
    {
        return _color;
    }

    public void SetTextColor(Color value)
    {
        _color = value;
    }

    private Rectangle _rectangle;

    public Rectangle GetBounds()
    {
        return _rectangle;
    }

    public void SetBounds(Rectangle value)
    {
        _rectangle = value;
    }

    private Font _font;

    public Font GetFont()
    {
        return _font;
    }

    public void SetFont(Font value)
    {
        _font = value;
    }

    #endregion

    #region Behaviour

    public void DrawCenteredText(Graphics graph, int progress, int value)
    {
        // A new brush is made from the current colour on each call and disposed when it returns.
        using (var brush = new SolidBrush(GetTextColor()))
        {
            #region String format

            var format = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };

            #endregion

            // progress and value fill the format string's placeholders in that order.
            graph.DrawString(string.Format(StringResolver.Resolve(-135335911), progress, value), GetFont(), brush, GetBounds(), format);
        }
    }

    #endregion
}
