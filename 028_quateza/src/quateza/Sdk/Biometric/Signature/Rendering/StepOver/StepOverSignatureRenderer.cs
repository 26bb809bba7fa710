using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Rendering.StepOver
{
  /// <summary>
  /// Provides functionality to render an image from signature step over information captured from a device.
  /// </summary>
  public class StepOverSignatureRenderer
  {
    /// <summary>
    /// Initializes a new instance of the StepOverSignatureRenderer class.
    /// </summary>
    /// <param name="stepOverSignatureDataContainer">The StepOverSignatureDataContainer that will be used to create the signature image.</param>
    /// <exception cref="ArgumentNullException">stepOverSignatureDataContainer is a null reference</exception>
    public StepOverSignatureRenderer(StepOverSignatureDataContainer stepOverSignatureDataContainer)
    {
      // The exception's parameter name gets the resource text, not the argument name.
      if (stepOverSignatureDataContainer == null)
        throw new ArgumentNullException(StringResource.ArgumentCannotBeNullOrEmpty);

      // initialize step over data container
      StepOverSignatureDataContainer = stepOverSignatureDataContainer;
    }

    private StepOverSignatureDataContainer _StepOverSignatureDataContainer;
    /// <summary>
    /// Gets the StepOverSignatureDataContainer this StepOverSignatureRenderer object uses to create a signature image.
    /// </summary>
    public StepOverSignatureDataContainer StepOverSignatureDataContainer
    {
      get { return _StepOverSignatureDataContainer; }
      private set { _StepOverSignatureDataContainer = value; }
    }
    /// <summary>
    /// Renders an unoptimized image showing the signature. Intended to be used for displaying the signature image in a panel.
    /// </summary>
    /// <param name="penColor">The color of the pen.</param>
    /// <param name="backgroundColor">The background color of the panel.</param>
    /// <param name="signatureOnly">Should only the actual signature be rendered or should the whole signature area be drawn</param>
    /// <returns>A Bitmap object containing the rendered signature image.</returns>
    public Bitmap RenderRaw(Color penColor, Color backgroundColor, bool signatureOnly)
    {
      var bitmapSize = StepOverSignatureDataContainer.RenderingSize;
      Point translationOffset = new Point(0, 0);
      if (signatureOnly)
      {
        var signatureAreaUsed = StepOverSignatureDataContainer.GetUsedRenderingArea();
        bitmapSize = signatureAreaUsed.Size;
        translationOffset = signatureAreaUsed.Location;
      }

      Bitmap bitmap = new Bitmap(bitmapSize.Width, bitmapSize.Height);
      // create raw bitmap
      using (Graphics g = Graphics.FromImage(bitmap))
      {
        g.Clear(backgroundColor);
      }
      foreach (var pixel in StepOverSignatureDataContainer.RenderingPixels)
      {
        // SetPixel throws if a pixel falls outside the used area computed by the container.
        bitmap.SetPixel(pixel.X - translationOffset.X, pixel.Y - translationOffset.Y, penColor);
      }

      return bitmap;
    }

    private double GetGrayIntensity(Color color)
    {
      // Darkness on a 0 to 255 scale: black is 255 and white is 0. Alpha is ignored.
      return 255.0 - (color.R + color.G + color.B) / 3.0;
    }
    /// <summary>
    /// Renders an optimized image showing the signature. Intended to be used for displaying the signature image in a panel.
    /// </summary>
    /// <param name="sizeInPixels">The size of the resulting Bitmap in pixels.</param>
    /// <param name="penColor">The color of the pen.</param>
    /// <param name="backgroundColor">The background color of the panel.</param>
    /// <param name="signatureOnly">Should only the actual signature be rendered or should the whole signature area be drawn</param>
    /// <returns>A Bitmap object containing the rendered signature image.</returns>
    public Bitmap Render(Size sizeInPixels, Color penColor, Color backgroundColor, bool signatureOnly)
    {
      var signatureResolution = StepOverSignatureDataContainer.RenderingSize;
      if (signatureOnly)
      {
        signatureResolution = StepOverSignatureDataContainer.GetUsedRenderingArea().Size;
      }

      var smoothedBitmap = new Bitmap(sizeInPixels.Width, sizeInPixels.Height);
      // The larger ratio is used so the rendered signature fills at least one dimension of the
      // target.
      var outputSizeFactor = System.Math.Max((double)sizeInPixels.Width / (double)signatureResolution.Width,
                                             (double)sizeInPixels.Height / (double)signatureResolution.Height);
      // The factor is capped at 20 to bound the intermediate bitmap size and the dilation count.
      if (outputSizeFactor > 20)
      {
        outputSizeFactor = 20;
      }
      // optimize bitmap
      using (var optimizedBitmap = quateza.Sdk.Biometric.Signature.Rendering.StepOver.StepOverImageOptimizer.OptimizeStepOverRawImage(
                                                                             dataContainer: StepOverSignatureDataContainer,
                                                                             outputSizeFactor: outputSizeFactor,
                                                                             backgroundColor: Color.White, // use white/black for optimization, then map to penColors and backgroundColor
                                                                             penColor: Color.Black,
                                                                             penWidth: 5, // use 5 to make it look smooth
                                                                             signatureOnly: signatureOnly))
      {
        // For a white pen this is 0, so the alpha below then uses the pixel's own darkness.
        var grayPenColor = GetGrayIntensity(penColor);
        for (var x = 0; x < optimizedBitmap.Width; x++)
        {
          for (var y = 0; y < optimizedBitmap.Height; y++)
          {
            var optimizedColor = optimizedBitmap.GetPixel(x, y);
            // Clamping at the pen's darkness keeps alpha at or below penColor.A.
            var grayValue = System.Math.Min(GetGrayIntensity(optimizedColor), grayPenColor);
            // Pixel darkness becomes alpha. For half-gray on a black pen, alpha is about 127 of
            // 255.
            var alphaValue = grayPenColor > 0
              ? (int)((double)penColor.A * grayValue / grayPenColor)
              : (int)((double)penColor.A * GetGrayIntensity(optimizedColor) / 255.0);
            optimizedBitmap.SetPixel(x, y, Color.FromArgb(alphaValue, penColor));
          }
        }

        using (Graphics g = Graphics.FromImage(smoothedBitmap))
        {
          g.SmoothingMode = SmoothingMode.HighQuality;
          g.Clear(backgroundColor);
          // The optimized bitmap is stretched to the requested size, so its aspect ratio is not
          // preserved.
          g.DrawImage(optimizedBitmap, 0, 0, smoothedBitmap.Width, smoothedBitmap.Height);
        }
      }
      return smoothedBitmap;
    }
  }
}
