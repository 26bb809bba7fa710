/*
 * Turns a step-over container's rendering pixels into a bitmap scaled by outputSizeFactor. The
 * pixels are set on a canvas padded by penWidth, the canvas is dilated a number of times that
 * grows with the scale, and a stroke renderer paints the result at the output size in penColor
 * over backgroundColor.
 */
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Rendering.StepOver
{
  public class StepOverImageOptimizer
  {
    public static Bitmap OptimizeStepOverRawImage(
      StepOverSignatureDataContainer dataContainer,
      double outputSizeFactor,
      Color backgroundColor, 
      Color penColor, 
      int penWidth,
      bool signatureOnly)
    {
      Size bitmapSize = dataContainer.RenderingSize;
      Point translationOffset = new Point(0, 0);
      if (signatureOnly)
      {
        Rectangle signatureAreaUsed = dataContainer.GetUsedRenderingArea();
        bitmapSize = signatureAreaUsed.Size;
        translationOffset = signatureAreaUsed.Location;
        // we need to translate the pixel positions by the added penWidth
        translationOffset.X -= (int)(System.Math.Ceiling(penWidth / 2.0));
        translationOffset.Y -= (int)(System.Math.Ceiling(penWidth / 2.0));
      }

      int originWidth = (int)(bitmapSize.Width * outputSizeFactor);
      int originHeight = (int)(bitmapSize.Height * outputSizeFactor);


      // create bitmap object with pixels
      var dilationContext = new PixelCanvas(bitmapSize.Width + penWidth, bitmapSize.Height + penWidth);
      foreach (Point pixel in dataContainer.RenderingPixels)
      {
        dilationContext.SetPixel(pixel.X - translationOffset.X, pixel.Y - translationOffset.Y);
      }
      dilationContext.Prepare(true);

      // optimization params
      var workingBmp = new GammaTable(penColor);
      // optimize the bitmap
      var optimizedBmpContext = new StrokeRenderer(originWidth, originHeight, workingBmp, backgroundColor);

      // take quantizations
      int numberOfQuantizations = (int)System.Math.Ceiling(((double)originWidth / (double)dilationContext.GetWidth()) / ((double)penWidth / 2.0));
      // For example, an output 1000 wide, a canvas 205 wide and penWidth 5 give ceil(4.88 / 2.5) =
      // 2, so Dilate runs once; a count of one or less runs it not at all.
      for (var i = 0; i < numberOfQuantizations - 1; i++)
      {
        dilationContext.Dilate();
      }

      optimizedBmpContext.Render(dilationContext, true, penWidth);
      // return final bitmap
      return optimizedBmpContext.GetCanvas();
    }
  }
}
