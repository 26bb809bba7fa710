/*
 * Draws a fixed-size bitmap onto a PDF page at the element's position. It has no measuring logic
 * of its own: the calculated size is just the configured size, and writing the calculated element
 * is the same as drawing it directly.
 */
using System;
using System.Drawing;
using pdftron.Filters;
using pdftron.PDF;
using quateza.Sdk.Utilities.Types;
using Image = pdftron.PDF.Image;

namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
    public class ImageElement : AbstractBaseElement
    {
        private readonly Bitmap _bitmap;
        private double _cropFactor;
        private int _leading = 2;

        /// <summary>
        /// The bitmap is checked for null before cropFactor is validated. A cropFactor of zero or
        /// less throws ArgumentException.
        /// </summary>
        public ImageElement(Bitmap bitmap, double width, double height, double x, double y, double cropFactor)
            : base(new SizeD(width, height), new PointD(x, y))
        {
            if (bitmap == null) throw new ArgumentNullException(nameof(bitmap));
            _bitmap = bitmap;
            if (cropFactor <= 0) throw new ArgumentException("cropFactor must be >= 0");
            SetCropFactor(cropFactor);
        }

        public int Leading
        {
            get => _leading;
            set => _leading = value;
        }

        public double CropFactor => _cropFactor;

        private void SetCropFactor(double value)
        {
            _cropFactor = value;
        }

        public override RectangleD DrawToPage(PDFDoc doc, Page page, ElementWriter elementWriter,
            ElementBuilder elementBuilder)
        {
            // Begin/End bracket all writing for this page. The image is created and placed between
            // them, and End runs before the image object is disposed.
            elementWriter.Begin(page);

            using (var image = Image.Create(doc.GetSDFDoc(), _bitmap))
            {
                // Position.Y is treated as the top edge. For example, Position (50,700) and height
                // 40 place the image from y=660 up to y=700.
                var element = elementBuilder.CreateImage(image, Position.X, Position.Y - Size.Height, Size.Width,
                    Size.Height);
                elementWriter.WritePlacedElement(element);

                elementWriter.End();
                // The returned rectangle reports Position.Y, the top edge, rather than the image's
                // lower y coordinate.
                return new RectangleD(Position.X, Position.Y, Size.Width, Size.Height);
            }
        }

        public override void WriteCalculatedElements(PDFDoc doc, Page page, ElementWriter elementWriter,
            ElementBuilder elementBuilder)
        {
            DrawToPage(doc, page, elementWriter, elementBuilder);
        }

        /// <summary>
        /// Nothing is measured here; the configured size is copied into CalculatedSize as is.
        /// </summary>
        public override RectangleD CalculateElementSize(PDFDoc doc, Page page, ElementWriter elementWriter,
            ElementBuilder elementBuilder)
        {
            CalculatedSize = new SizeD(Size.Width, Size.Height);
            return new RectangleD(Position.X, Position.Y, Size.Width, Size.Height);
        }
    }
}
