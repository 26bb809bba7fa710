/*
 * Turns the container's rendering pixels into a smoothed bitmap scaled by outputSizeFactor. The
 * pixels are plotted onto a canvas enlarged by the pen width and processed. The canvas is then
 * scaled down a number of times that depends on the requested size and the pen width. Finally a
 * builder paints the result in the pen colour over the background.
 */
using System;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Rendering.StepOver
{
    public class StepOverImageOptimizer
    {
        #region OptimizeStepOverRawImage
		public static Bitmap OptimizeStepOverRawImage(StepOverSignatureDataContainer dataContainer, double outputSizeFactor, Color backgroundColor, Color penColor, int penWidth, bool signatureOnly)
        {
			var imageSize = dataContainer.RenderingSize;
            var fitToLeftUppderCorner = new Point(0, 0);

            if (signatureOnly)
            {
            	var usedArea = dataContainer.GetUsedRenderingArea();
                imageSize = usedArea.Size;
                fitToLeftUppderCorner = usedArea.Location;
                // Shifts the origin up and left by half the pen width, rounded up, so pixels at
                // the area's edge keep room for the pen on the enlarged canvas.
                fitToLeftUppderCorner.X -= (int)Math.Ceiling(penWidth / 2.0);
                fitToLeftUppderCorner.Y -= (int)Math.Ceiling(penWidth / 2.0);
            }

            var finalWidth = (int)(imageSize.Width * outputSizeFactor);
            var finalHeight = (int)(imageSize.Height * outputSizeFactor);

            var inputImage = new SignatureCanvas(imageSize.Width + penWidth, imageSize.Height + penWidth);
            foreach (var point in dataContainer.RenderingPixels)
            {
                inputImage.DrawPixel(point.X - fitToLeftUppderCorner.X, point.Y - fitToLeftUppderCorner.Y);
            }
            inputImage.CreateProcessedImage(true);

            var outputPen = new GammaPalette(penColor);
            var outputImage = new SignatureBitmapBuilder(finalWidth, finalHeight, outputPen, backgroundColor);

            // For example, final width 2000, processed width 200 and pen width 5 give ceil(10 /
            // 2.5) = 4 passes, so the canvas is scaled down 3 times. One pass or fewer means no
            // scaling down.
            var passes = (int)Math.Ceiling(finalWidth / (double)inputImage.ProcessedWidth / (penWidth / 2.0));
            for (int i = 0; i < passes - 1; i++)
            {
                inputImage.ScaleImageDown();
            }

            outputImage.CreateOptimizedImage(inputImage, true, penWidth);

            return outputImage.GetOptimizedImage();
        }
        #endregion
    }
}
