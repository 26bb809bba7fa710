using System;
using pdftron.PDF;

namespace quateza.Sdk.Pdf.PdfAnnotation
{
    /// <summary>
    /// Used to configure the annotation.
    /// </summary>
    public abstract class AnnotationConfiguration
    {

        /// <summary>
        /// The page number where the annotation should be created.
        /// </summary>
        public int PageNumber { get; set; }

        internal bool PdfACompliant { get; set; }

        public DateTime? CreationDateInUtc { get; set; }

        internal abstract void AddAnnotationToPdf( PDFDoc pdfDocument );

        /// <summary>
        /// Does nothing unless PdfACompliant is set. Call it only after the annotation has an
        /// appearance and has been added to the page, because it rebuilds that existing appearance.
        /// </summary>
        protected void CheckAndAddPdfACompliancy( PDFDoc pdfDocument, Annot ink, Rect rect )
        {
            if( PdfACompliant )
            {
                const string sBBox = "BBox";
                const string sType = "Type";
                const string sXObject = "XObject";
                const string sSubtype = "Subtype";
                const string sForm = "Form";

                Rect r = rect;

                using( var reader = new ElementReader() )
                using( var writer = new ElementWriter() )
                {
                    var apXObj = ink.GetAppearance(); // GetAppearance returns the sdf object in the annot's appearance,
                                                      // which contains the C++ smart pointer to the actual sdf object serialized
                                                      // into unsafe memory. 'apXObj' will point to the same memory location
                                                      // as the sdf object inside of the 'ink' (smart pointer always points
                                                      // to the same sdf object in the same memory location)
                    reader.Begin( apXObj );
                    writer.Begin( pdfDocument );

                    Element element;
                    using( var colorspace = PdfNetUtils.GetRgbColorSpace( pdfDocument ) )
                    {
                        // Each element of the current appearance is copied with its stroke and
                        // fill colour spaces set to the document's RGB colour space.
                        while( ( element = reader.Next() ) != null )
                        {
                            GState gs = element.GetGState();
                            gs.SetStrokeColorSpace( colorspace );
                            gs.SetFillColorSpace( colorspace );
                            writer.WriteElement( element );
                        }
                    }

                    // The reader is ended only once every element has been copied to the writer.
                    reader.End();

                    var xObj = writer.End();

                    // The original appearance BBox is kept when it holds at least four numbers;
                    // otherwise the rectangle passed in is used.
                    var bbox = apXObj.FindObj( sBBox );
                    if( bbox != null && bbox.IsArray() && bbox.Size() >= 4 )
                    {
                        r = new Rect( bbox.GetAt( 0 ).GetNumber(), bbox.GetAt( 1 ).GetNumber(), bbox.GetAt( 2 ).GetNumber(), bbox.GetAt( 3 ).GetNumber() );
                    }

                    xObj.PutRect( sBBox, r.x1, r.y1, r.x2, r.y2 );
                    xObj.PutName( sType, sXObject );
                    xObj.PutName( sSubtype, sForm );

                    // The rebuilt form XObject, with Type and Subtype set explicitly, replaces the
                    // annotation's appearance.
                    ink.SetAppearance( xObj );

                    ink.GetSDFObj().Erase( "PrintMetrics" );
                }
            }
        }
    }
}
