/*
 * Produces final bitmaps from a signature data container in one of two ways. The raw path sets one
 * pen-coloured pixel per rendering pixel. The smoothed path renders black on white through the
 * image optimizer at a requested size, turns each pixel's darkness into the alpha of the pen
 * colour, then stretches the result onto the background. With signatureOnly, both paths crop to
 * the container's used area.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Rendering.StepOver
{
    public class StepOverSignatureRenderer
    {
        #region constructor
        public StepOverSignatureRenderer(StepOverSignatureDataContainer stepOverSignatureDataContainer)
        {
            if (stepOverSignatureDataContainer == null)
            {
                throw new ArgumentNullException(CultureResource.GetCurrentCultureResource("SDK_ERR_106"));
            }
            StepOverSignatureDataContainer = stepOverSignatureDataContainer;
        }
        #endregion

        #region StepOverSignatureDataContainer
        private StepOverSignatureDataContainer mStepOverSignatureDataContainer;
        public StepOverSignatureDataContainer StepOverSignatureDataContainer
        {
            get { return mStepOverSignatureDataContainer; }
            private set { mStepOverSignatureDataContainer = value; }
        }
        #endregion



        #region RenderRaw
        public Bitmap RenderRaw(Color penColor, Color backgroundColor, bool signatureOnly)
        {
            var size = StepOverSignatureDataContainer.RenderingSize;
            var fitToLeftUpperCorner = new Point(0, 0);
            if (signatureOnly)
            {
                var usedArea = StepOverSignatureDataContainer.GetUsedRenderingArea();
                size = usedArea.Size;
                fitToLeftUpperCorner = usedArea.Location;
            }

            // There is no scaling: the bitmap matches the full or used area one to one, and when
            // cropping, each pixel is shifted by the area's origin.
            var resultImage = new Bitmap(size.Width, size.Height);

            using (var g = Graphics.FromImage(resultImage))
            {
                g.Clear(backgroundColor);
            }

            foreach (var point in StepOverSignatureDataContainer.RenderingPixels)
            {
                resultImage.SetPixel((int)(point.X - fitToLeftUpperCorner.X), (int)(point.Y - fitToLeftUpperCorner.Y), penColor);
            }
            return resultImage;
        }
        #endregion

        /// <summary>
        /// Darkness is 255 minus the mean of R, G and B, ignoring alpha: white gives 0, black gives
        /// 255, and (0,0,255) gives 170.
        /// </summary>
        private double getAlpha(Color color)
        {
            var alpha = 255.0 - ((color.R + color.G + color.B) / 3.0);
            return alpha;
        }

        #region Render
        public Bitmap Render(Size sizeInPixels, Color penColor, Color backgroundColor, bool signatureOnly)
        {
            var size = StepOverSignatureDataContainer.RenderingSize;
            if (signatureOnly)
            {
                size = StepOverSignatureDataContainer.GetUsedRenderingArea().Size;
            }
            var resultImage = new Bitmap(sizeInPixels.Width, sizeInPixels.Height);

            // The larger ratio lets the optimized image reach the target on one axis and exceed it
            // on the other, until the cap of 20. For example, area 100x50 and target 400x100 give
            // factor 4 and a 400x200 image, which DrawImage later squeezes to 400x100.
            var factor = Math.Max((double)sizeInPixels.Width / size.Width, (double)sizeInPixels.Height / size.Height);
            if (factor > 20.0)
                factor = 20;

            var prettyImage = StepOverImageOptimizer.OptimizeStepOverRawImage(
                StepOverSignatureDataContainer, 
                factor, 
                Color.FromArgb(255, 255, 255, 255), 
                Color.FromArgb(255, 0, 0, 0), 
                5, 
                signatureOnly);
            try
            {
                // A pen colour of pure white gives zero here; the alpha then follows the pixel's
                // own darkness.
                var colorAlpha = getAlpha(penColor);
                for (var i = 0; i < prettyImage.Width; i++)
                {
                    for (var j = 0; j < prettyImage.Height; j++)
                    {
                        var colorAtixel = prettyImage.GetPixel(i, j);
                        var pixelAlpha = Math.Min(getAlpha(colorAtixel), colorAlpha);
                        // Pixels at least as dark as the pen get the pen's full alpha, and lighter
                        // ones get a share of it. For example, pen (0,0,255) at alpha 255 has
                        // darkness 170, so a pixel of darkness 85 gets alpha 127.
                        var alpha = colorAlpha > 0
                            ? (int)(penColor.A * pixelAlpha / colorAlpha)
                            : (int)(penColor.A * getAlpha(colorAtixel) / 255.0);
                        prettyImage.SetPixel(i, j,
                                              Color.FromArgb(alpha, penColor));
                    }
                }

                using (var g = Graphics.FromImage(resultImage))
                {
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.Clear(backgroundColor);
                    // Stretched to exactly the requested size over the background, so the aspect
                    // ratio follows sizeInPixels.
                    g.DrawImage(prettyImage, 0, 0, resultImage.Width, resultImage.Height);
                }
            }
            finally
            {
                // The intermediate image is disposed even if recolouring throws.
                prettyImage.Dispose();
            }

            return resultImage;
        }
        #endregion
    }
}
