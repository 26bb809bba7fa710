using System;
using System.Drawing;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine
{
    /// <summary>
    /// A background with its placed children, drawn at a fixed size and resolution into a bitmap.
    /// </summary>
    public class CompositeImage : BackgroundComponent
    {
        private float _WidthInPoints;
        private float _HeightInPoints;
        private int _Dpi;

        public static CompositeImage FromPdfUnits(float widthInPoints, float heightInPoints, int dpi)
        {
            return new CompositeImage() { _WidthInPoints = widthInPoints, _HeightInPoints = heightInPoints, _Dpi = dpi };
        }

        public Bitmap Generate()
        {
            int width = (int)Math.Ceiling(MetricConversion.PointsToPixels(_WidthInPoints, _Dpi));
            int height = (int)Math.Ceiling(MetricConversion.PointsToPixels(_HeightInPoints, _Dpi));
            Bitmap bmp = new Bitmap(width, height);
            bmp.SetResolution(_Dpi, _Dpi);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                GetRenderer(_Dpi, g).Render(this, new RectangleF(0, 0, width, height));
            }
            return bmp;
        }
    }
}
