/*
 * Produces bitmaps from a StepOverSignatureDataContainer given at construction, which must not be
 * null. RenderRaw copies each rendering pixel 1:1 in penColor onto backgroundColor, optionally
 * cropped to the used area. Render builds a black-on-white image through StepOverImageOptimizer at
 * a scale capped at 20. It then recolours that image as penColor with an alpha taken from each
 * pixel's darkness and stretches it over backgroundColor to the requested size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using Rectangle = System.Drawing.Rectangle;

namespace quateza.Sdk.Biometric.Signature.Rendering.StepOver
{
    public class StepOverSignatureRenderer
    {
        #region Fields & Properties
        private StepOverSignatureDataContainer stepOverSignatureDataContainer;

        public StepOverSignatureDataContainer StepOverSignatureDataContainer
        {
            get { return stepOverSignatureDataContainer; }
            private set
            {
                this.stepOverSignatureDataContainer = value;
            }
        }

        #endregion

        #region Constructors

        public StepOverSignatureRenderer(StepOverSignatureDataContainer stepOverSignatureDataContainer)
        {
            if (stepOverSignatureDataContainer == null)
            {
                throw new ArgumentNullException(Strings.sdk_exception_nullfields);
            }
            this.StepOverSignatureDataContainer = stepOverSignatureDataContainer;
        }

        #endregion

        #region Methods


        public Bitmap RenderRaw(Color penColor, Color backgroundColor, bool signatureOnly)
        {

            
            Size size = StepOverSignatureDataContainer.RenderingSize;
            Point topLeftPoint = new Point(0, 0);
            // Cropping shifts each pixel by the used area's location, so the used area's top-left
            // pixel lands at (0, 0).
            if (signatureOnly)
            {
                var usedRenderingArea = StepOverSignatureDataContainer.GetUsedRenderingArea();
                size = usedRenderingArea.Size;
                topLeftPoint = usedRenderingArea.Location;
            }
            var bitmap = new Bitmap(size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(backgroundColor);
            }

            foreach (var p in StepOverSignatureDataContainer.RenderingPixels)
            {
                bitmap.SetPixel(p.X - topLeftPoint.X, p.Y - topLeftPoint.Y, penColor);
            }
            return bitmap;
        }

        /// <summary>
        /// Darkness from 0 for white to 255 for black, ignoring alpha: grey (128, 128, 128) gives
        /// 127.
        /// </summary>
        private double getIntensity(Color col)
        {
            return 255 - (col.R + col.G + col.B) / 3d;
        }


        public Bitmap Render(Size sizeInPixels, Color penColor, Color backgroundColor, bool signatureOnly)
        {

            Size size = StepOverSignatureDataContainer.RenderingSize;
            if (signatureOnly)
            {
                size = StepOverSignatureDataContainer.GetUsedRenderingArea().Size;
            }

            var bitmap = new Bitmap(sizeInPixels.Width, sizeInPixels.Height);

            // Takes the larger factor: a 200x100 source drawn at 400x400 gives max(2, 4) = 4.
            var scale = Math.Max(sizeInPixels.Width / (double)size.Width, sizeInPixels.Height / (double)size.Height);
            if (scale > 20)
                scale = 20;

            // Always renders black on white with pen width 5, so darkness stands for stroke
            // coverage; the real colours are applied below.
            using (var optimized = StepOverImageOptimizer.OptimizeStepOverRawImage(StepOverSignatureDataContainer, scale, Color.White, Color.Black, 5, signatureOnly))
            {
                var intensity = getIntensity(penColor);

                //adjust colors according to max. intensity:
                for (int i = 0; i < optimized.Width; i++)
                {
                    for (int j = 0; j < optimized.Height; j++)
                    {
                        Color pix = optimized.GetPixel(i, j);
                        // For a pure blue pen the intensity is 170. A pixel with intensity 127
                        // gets alpha 255 × 127 / 170 = 190, black gets 255 and white gets 0.
                        var curIntens = Math.Min(getIntensity(pix), intensity);
                        // Alpha follows darkness relative to the pen's own darkness. A pure white
                        // pen has intensity 0, so its alpha follows darkness relative to full black.
                        var newAlpha = intensity > 0
                            ? (int)(penColor.A * curIntens / intensity)
                            : (int)(penColor.A * getIntensity(pix) / 255);
                        optimized.SetPixel(i, j, Color.FromArgb(newAlpha, penColor));
                    }
                }
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.Clear(backgroundColor);
                    // Stretches the image to fill the bitmap exactly, so the source aspect ratio
                    // is kept only when it matches sizeInPixels.
                    g.DrawImage(optimized, 0, 0, bitmap.Width, bitmap.Height);
                }
            }


            return bitmap;
        }

        #endregion
    }
}
