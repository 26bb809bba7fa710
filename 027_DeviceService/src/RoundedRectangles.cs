/*
 * Builds closed GraphicsPath outlines of rectangles with optionally rounded corners, traced
 * clockwise from the top-left. Each corner is a quarter arc or two short lines meeting at the
 * corner point. GraphicsPath joins each segment's end to the next one's start, which supplies the
 * straight edges, and CloseFigure adds the left edge. The short overload clamps a negative radius
 * to zero and rounds all four corners only when the radius is positive.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal static class RoundedRectangles
{
    public static GraphicsPath CreateRoundedPath(Rectangle rect, float cornerRadius, bool stripBorder)
    {
        cornerRadius = Math.Max(0, cornerRadius);
        var roundCorners = cornerRadius > 0;
        return CreateRoundedPath(rect, cornerRadius, roundCorners, roundCorners, roundCorners, roundCorners, stripBorder);
    }

    public static GraphicsPath CreateRoundedPath(Rectangle rect, float cornerRadius,
        bool topRight, bool topLeft, bool bottomRight, bool bottomLeft, bool stripBorder)
    {
        // With stripBorder set, arcs on the right and bottom move in by one pixel, since
        // Rectangle.Right and Bottom lie one past the last pixel. For example, rect (0,0,100,50)
        // with radius 10 puts the top-right arc box at X 100 - 1 - 20 = 79.
        int adjust = (stripBorder) ? 1 : 0;

        GraphicsPath path = new GraphicsPath();

        float diameter = cornerRadius * 2;

        if (topLeft)
        {
            RectangleF arc
                    = new RectangleF(Convert.ToSingle(rect.Left), Convert.ToSingle(rect.Top), diameter, diameter);
            // GDI+ angles start at three o'clock and increase clockwise, so a sweep from 180
            // through 90 degrees draws the top-left quarter.
            path.AddArc(arc, 180, 90);
        }
        else
        {
            path.AddLine(rect.Left, rect.Top + (diameter), rect.Left, rect.Top);
            path.AddLine(rect.Left, rect.Top, rect.Left + diameter, rect.Top);
        }

        if (topRight)
        {
            RectangleF topRightArc = new RectangleF(Convert.ToSingle(rect.Right) - adjust - diameter,
                Convert.ToSingle(rect.Top),
                diameter, diameter);
            path.AddArc(topRightArc, 270, 90);
        }
        else
        {
            path.AddLine(
                rect.Right - diameter, rect.Top,
                rect.Right, rect.Top);
            path.AddLine(
               rect.Right, rect.Top,
               rect.Right, rect.Top + diameter);
        }

        if (bottomRight)
        {
            RectangleF bottomRightArc = new RectangleF(Convert.ToSingle(rect.Right) - adjust - diameter,
                Convert.ToSingle(rect.Bottom) - adjust - diameter,
                diameter, diameter);
            path.AddArc(bottomRightArc, 0, 90);
        }
        else
        {
            path.AddLine(rect.Right, rect.Bottom - diameter, rect.Right, rect.Bottom);
            path.AddLine(rect.Right, rect.Bottom, rect.Right - (diameter), rect.Bottom);
        }

        if (bottomLeft)
        {
            RectangleF bottomLeftArc = new RectangleF(Convert.ToSingle(rect.Left),
                Convert.ToSingle(rect.Bottom) - adjust - diameter,
                diameter, diameter);
            path.AddArc(bottomLeftArc, 90, 90);
        }
        else
        {
            path.AddLine(rect.Left + diameter, rect.Bottom, rect.Left, rect.Bottom);
            path.AddLine(rect.Left, rect.Bottom, rect.Left, rect.Bottom - diameter);
        }

        path.CloseFigure();
        return path;
    }
}
