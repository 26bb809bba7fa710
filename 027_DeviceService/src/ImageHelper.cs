/*
 * Parses colors from HTML notation and turns a region of an image into a bitmap of fixed size.
 * ScaleRectangle maps a sub-rectangle of an outer rectangle onto pixel coordinates of the output,
 * using per-axis resolutions that MetricConversion derives from the output size and the outer
 * rectangle. RenderBitmap copies a rectangle out of a source image, fills any part beyond the
 * image with the background color, and stretches the copy to the requested size.
 */
using System;
using System.Drawing;
using quateza.Sdk.Utilities.Conversion;

internal static class ImageHelper
{
    /// <summary>
    /// Any parse failure is rethrown as a CodedException that carries the offending text and keeps
    /// the original exception as its inner cause.
    /// </summary>
    public static Color ParseColor(string colorString)
    {
        try
        {
            return (Color)ColorTranslator.FromHtml(colorString);
        }
        catch (Exception ex)
        {
            throw new CodedException(StringResolver.Resolve(-135335653), "Color "  + colorString + " is invalid", ex);
        }
    }

    /// <summary>
    /// Unlike ParseColor, this method does not throw: on failure it sets result to
    /// Color.Transparent and returns false.
    /// </summary>
    public static bool TryParseColor(this string colorString, out Color result)
    {
        try
        {
            result = (Color)ColorTranslator.FromHtml(colorString);

            return true;
        }
        catch
        {
            result = Color.Transparent;
        }

        return false;
    }

    public static Rectangle ScaleRectangle(Size imageSize, Rectangle rectangle, Rectangle clipRectangle)
    {
        // A clip equal to the whole rectangle maps to the full output image without any
        // conversion.
        if (rectangle == clipRectangle)
        {
            return new Rectangle(0, 0, imageSize.Width, imageSize.Height);
        }

        if (!rectangle.Contains(clipRectangle))
        {
            throw new ArgumentException(
                $"Clipping rect (X={clipRectangle.X},Y={clipRectangle.Y},Width={clipRectangle.Width},Height={clipRectangle.Height}) is not contained in rect (X={rectangle.X},Y={rectangle.Y},Width={rectangle.Width},Height={rectangle.Height})");
        }
        
        var dpiX = MetricConversion.GetDpi(imageSize.Width, rectangle.Width);
        var dpiY = MetricConversion.GetDpi(imageSize.Height, rectangle.Height);
        
        return new Rectangle(
            (int)MetricConversion.PointsToPixels(clipRectangle.X - rectangle.X, dpiX),
            (int)MetricConversion.PointsToPixels(clipRectangle.Y - rectangle.Y, dpiY),
            (int)MetricConversion.PointsToPixels(clipRectangle.Width, dpiX),
            (int)MetricConversion.PointsToPixels(clipRectangle.Height, dpiY));
    }
    
    /// <summary>
    /// The bitmap is rendered from originalRectangle. The rectangle argument only feeds
    /// resultRectangle, which gives its position within the scaled output.
    /// </summary>
    public static Bitmap RenderBitmap(Size imageSize, Color borderAndBackgroundColor, Image image, Rectangle originalRectangle, Rectangle rectangle, bool modifyClipBounds, out Rectangle resultRectangle)
    {
        resultRectangle = ScaleRectangle(imageSize, originalRectangle, rectangle);
        
        return RenderBitmap(imageSize, borderAndBackgroundColor, image, originalRectangle, modifyClipBounds);
    }
    
    public static Bitmap RenderBitmap(Size imageSize, Color borderAndBackgroundColor, Image image, Rectangle rectangle, bool modifyClipBounds)
    {
        // With modifyClipBounds false, the rectangle must lie inside the image. With true, it may
        // extend past the edges, and the uncovered part keeps the background color.
        if(!modifyClipBounds)
        {
            var imageBounds = new Rectangle(0, 0, image.Width, image.Height);

            if (!imageBounds.Contains(rectangle))
            {
                throw new ArgumentException($"Rectangle (X={rectangle.X},Y={rectangle.Y},Width={rectangle.Width},Height={rectangle.Height}) is not contained in image (Width={image.Width},Height={image.Height})");
            }
        }

        using (var imageToClip = new Bitmap(rectangle.Width, rectangle.Height))
        {
            // the source rectangle may lie partially outside the original image
            var srcX = Math.Max(0, rectangle.Left);
            var srcY = Math.Max(0, rectangle.Top);

            // Example: a rectangle of (-10,-5,100,50) on an 80 by 40 image gives source (0,0) and
            // destination (10,5). Right and bottom are clamped to 80 and 40, so an 80 by 40 block
            // is copied and the rest stays background.
            var destX = -Math.Min(0, rectangle.Left);
            var destY = -Math.Min(0, rectangle.Top);

            var srcRight = Math.Min(image.Width, rectangle.Right);
            var srcBottom = Math.Min(image.Height, rectangle.Bottom);
            
            var destWidth = srcRight - srcX;
            var destHeight = srcBottom - srcY;

            // prepare the image to be clipped
            using (var gfx = Graphics.FromImage(imageToClip))
            {
                gfx.Clear(borderAndBackgroundColor);

                // only do the filling if the source really exists
                if (destWidth > 0 && destHeight > 0)
                {
                    gfx.DrawImage(
                        image,
                        new Rectangle(
                            // destination location
                            destX, destY,

                            // size
                            destWidth, destHeight),
                        
                        new Rectangle(
                            // source location
                            srcX, srcY,
                            
                            // size
                            destWidth, destHeight),
                        
                        GraphicsUnit.Pixel);
                }
            }

            // scale the image inside the final clipped bitmap
            var resultImage = new Bitmap(imageSize.Width, imageSize.Height);

            using (var gfx = Graphics.FromImage(resultImage))
            {
                gfx.Clear(borderAndBackgroundColor);

                // The crop is stretched to imageSize on each axis independently, so the aspect
                // ratio changes when the two sizes differ in shape.
                gfx.DrawImage(
                    imageToClip,
                    
                    new Rectangle(new Point(0, 0), imageSize),
                    new Rectangle(new Point(0, 0), rectangle.Size),
                    
                    GraphicsUnit.Pixel);
            }

            // The using block disposes the intermediate crop, and the returned bitmap belongs to
            // the caller.
            return resultImage;
        }
    }
}
