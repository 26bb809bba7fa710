/*
 * Abstract base for elements drawn onto PDF pages. It holds shared geometry (size, position,
 * maximum line width) and a colour that defaults to black. Subclasses implement a measuring step,
 * CalculateElementSize, and a writing step, WriteCalculatedElements, plus a direct DrawToPage.
 */
using System.Drawing;
using pdftron.PDF;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
    public abstract class AbstractBaseElement
    {
        private Color _color = Color.Black;
        private SizeD _size;
        private SizeD _calculatedSize;
        private PointD _position;
        private double _maxLineWidth;

        /// <summary>
        /// Sets MaxLineWidth to the element's own width, so a fixed-size element never reports a
        /// wider line limit than itself.
        /// </summary>
        protected AbstractBaseElement(SizeD size, PointD position)
        {
            Size = size;
            MaxLineWidth = Size.Width;
            Position = position;
            Color = Color.Black;
        }

        /// <summary>
        /// This constructor sets only the width limit. Size and Position stay at their default
        /// values, and Color stays black from the field initializer.
        /// </summary>
        protected AbstractBaseElement(double maxLineWidth)
        {
            MaxLineWidth = maxLineWidth;
        }

        protected SizeD Size
        {
            get => _size;
            set => _size = value;
        }

        public SizeD CalculatedSize
        {
            get => _calculatedSize;
            set => _calculatedSize = value;
        }

        public PointD Position
        {
            get => _position;
            set => _position = value;
        }

        public Color Color
        {
            get => _color;
            set => _color = value;
        }

        public double MaxLineWidth
        {
            get => _maxLineWidth;
            set => _maxLineWidth = value;
        }

        public abstract RectangleD DrawToPage(PDFDoc doc, Page page, ElementWriter elementWriter,
            ElementBuilder elementBuilder);

        /// <summary>
        /// Expected to measure the element and store the result in CalculatedSize without writing
        /// to the page.
        /// </summary>
        public abstract RectangleD CalculateElementSize(PDFDoc doc, Page page, ElementWriter elementWriter,
            ElementBuilder elementBuilder);

        public abstract void WriteCalculatedElements(PDFDoc doc, Page page, ElementWriter elementWriter,
            ElementBuilder elementBuilder);

        /// <summary>
        /// Turns PDFTron's corner-based Rect (x1,y1,x2,y2) into an origin plus width and height.
        /// For example, (10,20)-(60,45) becomes origin (10,20) with size 50x25.
        /// </summary>
        protected RectangleD CreateRectangleFromBoundingBox(Rect boundingBox, bool validBBox)
        {
            var elementRect = new RectangleD(new PointD(boundingBox.x1, boundingBox.y1),
                new SizeD(boundingBox.x2 - boundingBox.x1, boundingBox.y2 - boundingBox.y1));

            //fallback if the bounding box is not initialized correctly
            if (!validBBox && System.Math.Abs(elementRect.Y) < 0.01)
            {
                // Only the origin is replaced; width and height from the bounding box are kept. So
                // an invalid (0,0)-(0,0) box yields a 0x0 rectangle at Position.
                elementRect.Y = Position.Y;
                elementRect.X = Position.X;
            }

            return elementRect;
        }
    }
}
