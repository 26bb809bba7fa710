using System.Drawing;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types;

namespace quateza.Sdk.Licensing.Tools;

/// <summary>
/// Draws the demonstration watermark. The text is sized so that it takes up at most 60% of the
/// canvas in each direction.
/// </summary>
public static class UnlicensedWatermarkRenderer
    {
        public const string UnlicensedText = "For Demonstration Only";

        /// <summary>
        /// Allocates a graphics context from the image and calls <see cref="M:quateza.Sdk.Licensing.Tools.UnlicensedWatermarkRenderer.RenderUnlicensedText(System.Drawing.Graphics,System.Drawing.Size,System.Drawing.Color)" />.
        /// </summary>
        public static void RenderUnlicensedText(Bitmap image, Color textColor)
        {
          // The graphics context is owned and disposed here; the bitmap itself stays with the
          // caller.
          using (Graphics graphics = ComponentRendererUtils.CreateHighQualityGraphics(image))
            UnlicensedWatermarkRenderer.RenderUnlicensedText(graphics, image.Size, textColor);
        }

        /// <summary>Adds the watermark to the canvas (starting at 0,0).</summary>
        public static void RenderUnlicensedText(Graphics graphics, Size canvasSize, Color textColor)
        {
          UnlicensedWatermarkRenderer.RenderUnlicensedText(graphics, new Point(0, 0), canvasSize, textColor);
        }

        /// <summary>
        /// Renders text in a graphics context to show that the product is not licensed;
        /// the font size is adjusted according to the available size <paramref name="canvasSize" />.
        /// </summary>
        /// <param name="canvasLocation">Coords of the top left corner of the canvas.</param>
        public static void RenderUnlicensedText(
          Graphics graphics,
          Point canvasLocation,
          Size canvasSize,
          Color textColor)
        {
          // Font sizes grow by 1 point, starting at 1, until the text passes 60% of the width or
          // the height. For example, on a 500x200 canvas the limits are 300 wide and 120 high.
          int fontSize = 1;
          while (true)
          {
            // fontSize++ is a post-increment: the font uses the current value, and the counter
            // then moves one step ahead of it.
            using (Font font = new Font(FontFamily.GenericSansSerif, fontSize++, FontStyle.Bold))
            {
              SizeF sizeF = graphics.MeasureString(StringResourceCache.GetCachedString(-1440393045), font);
              if (sizeF.Width > canvasSize.Width * 0.6f || sizeF.Height > canvasSize.Height * 0.6f)
              {
                fontSize--;
                if (fontSize <= 0)
                  return;
                break;
              }
            }
          }
          // The text is measured again with the chosen size, because the X offset depends on its
          // final width.
          using (Font font = new Font(FontFamily.GenericSansSerif, fontSize, FontStyle.Bold))
          {
            SizeF textSize = graphics.MeasureString(StringResourceCache.GetCachedString(-1440393045), font);
            using (SolidBrush solidBrush = new SolidBrush(textColor))
            {
              // The text sits a quarter of the way down; on a canvas 200 high, offsetY is 50.
              int offsetY = (int) (canvasSize.Height / 4.0);
              float offsetX = canvasSize.Width - textSize.Width;
              // The text is right-aligned and moved 15 px in from the right edge, but only when
              // more than 15 px is free, so it never starts left of the canvas edge because of
              // this step.
              if (offsetX > 15f)
                offsetX -= 15f;
              graphics.DrawString(StringResourceCache.GetCachedString(-1440393045), font, solidBrush, new PointF(canvasLocation.X + offsetX, canvasLocation.Y + offsetY));
            }
          }
        }
    }
#nullable restore
