/*
 * Defines the base for elements drawn onto a PDF page, holding each element's size, position,
 * color and line-width limit. Subclasses implement three steps that take the same document, page,
 * writer and builder. CalculateElementSize measures the element, and ImageElement and LineElement
 * use it to fill CalculatedSize. DrawToPage or WriteCalculatedElements then draws it. A helper
 * turns a PDF bounding box into a rectangle and can fall back to the element's own position.
 */
namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
    public abstract class AbstractBaseElement
    {
        #region Constructors

        /// <summary>
        /// MaxLineWidth starts at the given width, so a size 200 wide gives a line limit of 200
        /// unless it is changed later.
        /// </summary>
        protected AbstractBaseElement ( Utilities.Types.SizeD size,
                                        Utilities.Types.PointD position )
        {
            Size = size;
            MaxLineWidth = Size.Width;

            Position = position;
            Color = System.Drawing.Color.Black;
        }

        /// <summary>
        /// Only MaxLineWidth is set here; Size and Position keep their default values, and Color
        /// stays black from its initializer.
        /// </summary>
        protected AbstractBaseElement ( double maxLineWidth )
        {
            MaxLineWidth = maxLineWidth;
        }

        #endregion

        #region Properties

        protected Utilities.Types.SizeD Size { get; set; }

        public Utilities.Types.SizeD CalculatedSize { get; set; }

        public Utilities.Types.PointD Position { get; set; }

        public System.Drawing.Color Color { get; set; } = System.Drawing.Color.Black;

        public double MaxLineWidth { get; set; }

        #endregion

        #region Methods

        public abstract Utilities.Types.RectangleD DrawToPage ( pdftron.PDF.PDFDoc doc,
                                                                pdftron.PDF.Page page,
                                                                pdftron.PDF.ElementWriter elementWriter,
                                                                pdftron.PDF.ElementBuilder elementBuilder );

        public abstract Utilities.Types.RectangleD CalculateElementSize ( pdftron.PDF.PDFDoc doc,
                                                                          pdftron.PDF.Page page,
                                                                          pdftron.PDF.ElementWriter elementWriter,
                                                                          pdftron.PDF.ElementBuilder elementBuilder );

        public abstract void WriteCalculatedElements ( pdftron.PDF.PDFDoc doc,
                                                       pdftron.PDF.Page page,
                                                       pdftron.PDF.ElementWriter elementWriter,
                                                       pdftron.PDF.ElementBuilder elementBuilder );

        /// <summary>
        /// Converts the box's corners into an origin and a size, so x1 10, y1 20, x2 110, y2 70
        /// gives origin (10, 20) and size 100 by 50.
        /// </summary>
        protected Utilities.Types.RectangleD CreateRectangleFromBoundingBox ( pdftron.PDF.Rect boundingBox,
                                                                              bool validBBox )
        {
            Utilities.Types.RectangleD bBox = new Utilities.Types.RectangleD( new Utilities.Types.PointD( boundingBox.x1,
                                                                                boundingBox.y1 ),
                                                                              new Utilities.Types.SizeD( boundingBox.x2 -
                                                                                boundingBox.x1,
                                                                                boundingBox.y2 -
                                                                                boundingBox.y1 ) );
            // When the box is flagged invalid and its Y lies within 0.01 of zero, the element's
            // Position replaces the origin while the width and height are kept.
            if ( !validBBox && System.Math.Abs( bBox.Y ) < 0.01 )
            {
                bBox.Y = Position.Y;
                bBox.X = Position.X;
            }
            return bBox;
        }

        #endregion
    }
}
