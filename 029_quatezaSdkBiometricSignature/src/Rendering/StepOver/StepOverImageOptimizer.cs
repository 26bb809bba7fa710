/*
 * Turns the container's stroke pixels into a scaled, smoothed bitmap. Pixels are set in an
 * OnOffImage, which goes through PerformXToX and repeated ScaleImage calls. MaskApplyingProcessor
 * then paints the result at outputSizeFactor times the source size, using a PenFillingProcessor in
 * penColor over backgroundColor.
 */
using System;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using Rectangle = System.Drawing.Rectangle;



namespace quateza.Sdk.Biometric.Signature.Rendering.StepOver
{
    public class StepOverImageOptimizer
    {
        #region Methods

        public static Bitmap OptimizeStepOverRawImage(StepOverSignatureDataContainer dataContainer, double outputSizeFactor, Color backgroundColor, Color penColor, int penWidth, bool signatureOnly)
        {

            Size size = dataContainer.RenderingSize;
            Point topLeftPoint = new Point(0, 0);
            if (signatureOnly)
            {
                var usedRenderingArea = dataContainer.GetUsedRenderingArea();
                size = usedRenderingArea.Size;
                topLeftPoint = usedRenderingArea.Location;

                // With signatureOnly the crop is moved up and left by half the pen width, rounded
                // up (3 for a width of 5), and the buffer is penWidth larger, so edge strokes stay
                // inside.
                topLeftPoint.X -= (int)Math.Ceiling(penWidth / 2d);
                topLeftPoint.Y -= (int)Math.Ceiling(penWidth / 2d);
            }
            int outputWidth = (int)(size.Width * outputSizeFactor);
            int outputHeight = (int)(size.Height * outputSizeFactor);


            var strokeImage = new OnOffImage(size.Width + penWidth, size.Height + penWidth);

            foreach (var p in dataContainer.RenderingPixels)
            {
                strokeImage.SetPixelAtInd(p.X - topLeftPoint.X, p.Y - topLeftPoint.Y);
            }

            strokeImage.PerformXToX(true);
            var transformer = new PenFillingProcessor(penColor);
            var maskedOutput = new MaskApplyingProcessor(outputWidth, outputHeight, transformer, backgroundColor);
            // Output width 1000, buffer width 105 and pen width 5 give ceil(9.52 / 2.5) = 4, so
            // ScaleImage runs 3 times; a value of 1 or less skips scaling.
            var reps = (int)Math.Ceiling(outputWidth / (double)strokeImage.GetWidth() / (penWidth / 2d));

            for (int i = 0; i < reps - 1; i++)
            {
                strokeImage.ScaleImage();
            }
            maskedOutput.ApplyMaskPipe(strokeImage, true, penWidth);



            return maskedOutput.GetImageResult();
        }

        #endregion
    }

}
