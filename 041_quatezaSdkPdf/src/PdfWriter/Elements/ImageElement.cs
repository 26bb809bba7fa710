/*
 * Draws a raster image at a fixed size and position on a PDF page, taking either a Bitmap or the
 * encoded bytes of one. The chosen constructor sets exactly one of the two source fields.
 * DrawToPage picks its path by checking whether the Bitmap is null. Measuring returns the
 * configured size without reading the image, and WriteCalculatedElements simply draws it.
 */
namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
    public class ImageElement : AbstractBaseElement
    {
        #region Fields

        private readonly System.Drawing.Bitmap m_bitmap;

        private readonly byte[] m_bitmapData;

        #endregion

        #region Constructors

        public ImageElement ( System.Drawing.Bitmap bitmap,
                              double width,
                              double height,
                              double x,
                              double y,
                              double cropFactor = 2.0 )
            : base( new Utilities.Types.SizeD( width, height ), new Utilities.Types.PointD( x, y ) )
        {
            // The bitmap is checked before the crop factor, so a null bitmap raises the null error
            // even when cropFactor is also invalid.
            if ( bitmap == null )
            {
                throw new System.ArgumentNullException( Crypto.StringCryptography.Decrypt( "z1aGjWZ2MFnUmBC9LpPz3wVaVHvXJ0eTZnrd9AS1+8g=" ) );
            }

            m_bitmap = bitmap;
            // Zero and negative crop factors are rejected; the default value is 2.0.
            if ( cropFactor <= 0 )
            {
                throw new System.ArgumentException( Crypto.StringCryptography.Decrypt( "tbqtd2IK6CtL4pAbSExmEBoAfKWPUSq4hHFf9n9cgyc=" ) );
            }

            SetCropFactor( cropFactor );
        }

        public ImageElement ( byte[] bitmapData,
                              double width,
                              double height,
                              double x,
                              double y,
                              double cropFactor = 2.0 )
            : base( new Utilities.Types.SizeD( width, height ), new Utilities.Types.PointD( x, y ) )
        {
            if ( bitmapData == null )
            {
                throw new System.ArgumentNullException( Crypto.StringCryptography.Decrypt( "EcKUWxFQD6mX9Iw2XElukh4wF81SnaWL1DjhJVOgJ4Q=" ) );
            }

            m_bitmapData = bitmapData;
            if ( cropFactor <= 0 )
            {
                throw new System.ArgumentException( Crypto.StringCryptography.Decrypt( "tbqtd2IK6CtL4pAbSExmEBoAfKWPUSq4hHFf9n9cgyc=" ) );
            }

            SetCropFactor( cropFactor );
        }

        #endregion

        #region Properties

        public int Leading { get; set; } = 2;

        public double CropFactor { get; private set; }

        /// <summary>
        /// This flag is passed to PdfNetUtils.BitmapToImage when the PDF image is built.
        /// </summary>
        public bool PdfACompliant { get; set; }

        #endregion

        #region Methods

        private void SetCropFactor ( double value )
        {
            CropFactor = value;
        }

        public override Utilities.Types.RectangleD DrawToPage ( pdftron.PDF.PDFDoc doc,
                                                                pdftron.PDF.Page page,
                                                                pdftron.PDF.ElementWriter elementWriter,
                                                                pdftron.PDF.ElementBuilder elementBuilder )
        {
            pdftron.SDF.SDFDoc sdfdoc = doc.GetSDFDoc();
            // Begin opens the page for writing here, and the matching End is called inside
            // CreateImage, so CreateImage must run only after this call.
            elementWriter.Begin( page );

            if ( m_bitmap == null )
            {
                // The byte data is decoded into a temporary Bitmap, and the stream stays open
                // until that Bitmap is disposed, as GDI+ requires for bitmaps read from a stream.
                using ( System.IO.MemoryStream ms = new System.IO.MemoryStream( m_bitmapData ) )
                using ( System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap( ms ) )
                {
                    return CreateImage(bitmap, doc, elementBuilder, elementWriter );
                }
            }
            return CreateImage(m_bitmap, doc, elementBuilder, elementWriter );
        }

        public override void WriteCalculatedElements ( pdftron.PDF.PDFDoc doc,
                                                       pdftron.PDF.Page page,
                                                       pdftron.PDF.ElementWriter elementWriter,
                                                       pdftron.PDF.ElementBuilder elementBuilder )
        {
            DrawToPage(doc, page, elementWriter, elementBuilder);
        }

        /// <summary>
        /// Reports the configured size and position unchanged, without using the page or the image.
        /// </summary>
        public override Utilities.Types.RectangleD CalculateElementSize ( pdftron.PDF.PDFDoc doc,
                                                                          pdftron.PDF.Page page,
                                                                          pdftron.PDF.ElementWriter elementWriter,
                                                                          pdftron.PDF.ElementBuilder elementBuilder )
        {
            CalculatedSize = new Utilities.Types.SizeD(Size.Width, Size.Height);
            return new Utilities.Types.RectangleD(Position.X, Position.Y, Size.Width, Size.Height);
        }

        private Utilities.Types.RectangleD CreateImage ( System.Drawing.Bitmap bitmap, pdftron.PDF.PDFDoc doc, pdftron.PDF.ElementBuilder elementBuilder, pdftron.PDF.ElementWriter elementWriter )
        {
            using ( pdftron.PDF.Image image = PdfNetUtils.BitmapToImage( doc, bitmap, PdfACompliant, false, null ) )
            {
                // Position.Y is taken as the top edge, so the image's lower-left corner goes at
                // Position.Y - Size.Height; a position of (50, 700) with size 200 by 100 fills y
                // 600 to 700.
                pdftron.PDF.Element element = elementBuilder.CreateImage(image, Position.X, Position.Y - Size.Height, Size.Width, Size.Height);
                elementWriter.WritePlacedElement(element);
                elementWriter.End();

                // The returned rectangle carries Position itself rather than the lower-left corner
                // used for placement, which matches CalculateElementSize.
                return new Utilities.Types.RectangleD(Position.X, Position.Y, Size.Width, Size.Height);
            }
        }

        #endregion
    }
}
