/*
 * Draws one resource-loaded text string onto a bitmap or graphics surface in the largest bold
 * sans-serif font whose measured size stays within 60% of the canvas width and height. The text
 * sits a quarter of the way down and is right-aligned with a 15-pixel margin. The bitmap overload
 * wraps the image in a high-quality Graphics and forwards to the size-only overload, which
 * supplies origin (0,0) to the overload that does the measuring and drawing.
 */
using System.Drawing;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types;

namespace quateza.Sdk.ImageProcessing.Licensing.Tools
{
  public static class UnlicensedWatermarkRenderer
  {
    public static void RenderUnlicensedText(Bitmap image, Color textColor)
    {
      // The Graphics made here is disposed when the using block ends; the bitmap stays owned by
      // the caller.
      using (Graphics highQualityGraphics = ComponentRendererUtils.CreateHighQualityGraphics(image))
      {
        Graphics graphics = highQualityGraphics;
        Size size = image.Size;
        Color color = textColor;
        UnlicensedWatermarkRenderer.RenderUnlicensedText(graphics, size, color);
      }
    }

    public static void RenderUnlicensedText(
      Graphics graphics,
      Size canvasSize,
      Color textColor)
    {
      UnlicensedWatermarkRenderer.RenderUnlicensedText(graphics, new Point(0, 0), canvasSize, textColor);
    }

    public static void RenderUnlicensedText(
      Graphics graphics,
      Point canvasLocation,
      Size canvasSize,
      Color textColor)
    {
      // Grows the font one point per pass from 1 until the text exceeds 60% of either dimension,
      // then steps back one size. Example: a 200x100 canvas allows 120x60; if size 14 measures 125
      // wide, size 13 is used.
      int fontSize = 1;
      while (true)
      {
        FontFamily genericSansSerif = FontFamily.GenericSansSerif;
        int currentSize = fontSize;
        fontSize = currentSize + 1;
        Font font = new Font(genericSansSerif, (float) currentSize, FontStyle.Bold);
        try
        {
          SizeF sizeF = graphics.MeasureString(ResourceStrings.GetString(-687874101), font);
          if (sizeF.Width > canvasSize.Width * 0.6f || sizeF.Height > canvasSize.Height * 0.6f)
          {
            fontSize = currentSize - 1;
            // If even size 1 overflows, as on a zero-sized canvas, nothing is drawn.
            if (fontSize <= 0)
              return;
            break;
          }
        }
        finally
        {
          // Each trial font is disposed even if measuring throws.
          font.Dispose();
        }
      }
      Font textFont = new Font(FontFamily.GenericSansSerif, (float) fontSize, FontStyle.Bold);
      try
      {
        SizeF sizeF = graphics.MeasureString(ResourceStrings.GetString(-687874101), textFont);
        SolidBrush solidBrush = new SolidBrush(textColor);
        try
        {
          int offsetY = (int) (canvasSize.Height / 4.0);
          // The text fits in 60% of the width, so this slack is at least 40% of it. Example: width
          // 200, text 110 gives 90, then 75 after the margin.
          float offsetX = canvasSize.Width - sizeF.Width;
          if (offsetX > 15f)
            offsetX -= 15f;
          // canvasLocation shifts the whole placement, so the text can go into a sub-rectangle of
          // a larger surface.
          graphics.DrawString(ResourceStrings.GetString(-687874101), textFont, solidBrush, new PointF(canvasLocation.X + offsetX, (float) (canvasLocation.Y + offsetY)));
        }
        finally
        {
          solidBrush.Dispose();
        }
      }
      finally
      {
        textFont.Dispose();
      }
    }
  }
}
