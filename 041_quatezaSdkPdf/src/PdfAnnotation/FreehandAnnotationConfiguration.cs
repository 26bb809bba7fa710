/*
 * Describes one ink annotation (a page, a pen color and width, and strokes of points) and writes
 * it into a PDFTron document. AddAnnotationToPdf first sizes the annotation rectangle from all
 * stroke points, padded by the pen width. It maps that rectangle and every point through the page
 * rotation helpers, then fills in the ink paths, style, unique name, popup and dates, and appends
 * the annotation to the page. Last, the base class rewrites the appearance stream in an RGB color
 * space when PdfACompliant is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Utilities.Types;
using pdftron.PDF;

namespace quateza.Sdk.Pdf.PdfAnnotation
{
    /// <summary>
    /// Used to configure the freehand annotation.
    /// </summary>
    public class FreehandAnnotationConfiguration : AnnotationConfiguration
    {
        /// <summary>
        /// Starts with an empty stroke list so strokes can be added before use; pen color and width
        /// keep their default values.
        /// </summary>
        public FreehandAnnotationConfiguration()
        {
            Strokes = new List<FreehandAnnotationStroke>();
        }

        /// <summary>
        /// The given list is stored by reference, so later changes by the caller show here; a null
        /// list makes GetAnnotationRectangle and AddAnnotationToPdf throw.
        /// </summary>
        public FreehandAnnotationConfiguration( int pageNumber, Color penColor, double penWidth, List<FreehandAnnotationStroke> strokes )
        {
            PageNumber = pageNumber;
            PenColor = penColor;
            PenWidth = penWidth;
            Strokes = strokes;
        }

        /// <summary>
        /// The color of the freehand annotation.
        /// </summary>
        public Color PenColor { get; set; }


        /// <summary>
        /// The width of the pen.
        /// </summary>
        public double PenWidth { get; set; }

        /// <summary>
        /// The strokes of the annotation, each stroke contains a list of point, where the annotation should be drawed.
        /// </summary>
        public List<FreehandAnnotationStroke> Strokes { get; set; }

        /// <summary>
        /// Returns the smallest possible rectangle for this annotation.
        /// </summary>
        /// <param name="penWidth"></param>
        /// <returns></returns>
        public Rect GetAnnotationRectangle( double penWidth )
        {
            // Despite the names, x1 tracks the smallest X, x2 the smallest Y, y1 the largest X and
            // y2 the largest Y; the extreme starting values let the first point replace each of
            // them.
            double x1 = double.MaxValue;
            double x2 = double.MaxValue;
            double y1 = double.MinValue;
            double y2 = double.MinValue;

            if( this.Strokes == null || this.Strokes.Count <= 0 )
                throw new FreehandAnnotationMissingStrokesException();

            foreach( FreehandAnnotationStroke stroke in this.Strokes )
            {
                // Null or empty strokes are skipped rather than rejected.
                if( stroke == null || stroke.Points == null || stroke.Points.Count <= 0 )
                    continue;

                for( int i = 0; i < stroke.Points.Count; i++ )
                {
                    if( stroke.Points[ i ].X < x1 )
                        x1 = stroke.Points[ i ].X;

                    if( stroke.Points[ i ].Y < x2 )
                        x2 = stroke.Points[ i ].Y;

                    if( stroke.Points[ i ].X > y1 )
                        y1 = stroke.Points[ i ].X;

                    if( stroke.Points[ i ].Y > y2 )
                        y2 = stroke.Points[ i ].Y;
                }
            }
            // If every stroke was skipped, the trackers still hold their starting values, so this
            // throws the same exception as a missing stroke list.
            if( Math.Abs( x1 - double.MaxValue ) < 0.01f ||
                Math.Abs( x2 - double.MaxValue ) < 0.01f ||
                Math.Abs( y1 - double.MinValue ) < 0.01f ||
                Math.Abs( y2 - double.MinValue ) < 0.01f )
                throw new FreehandAnnotationMissingStrokesException();

            // Example: points (10, 20) and (30, 5) with pen width 2 give minimum X 10, minimum Y
            // 5, maximum X 30 and maximum Y 20, so the rectangle runs from (8, 3) to (32, 22).
            return new Rect( x1 - penWidth, x2 - penWidth, y1 + penWidth, y2 + penWidth );
        }

        internal override void AddAnnotationToPdf( PDFDoc doc )
        {
            int index = -1;

            var pdfPage = doc.GetPage( this.PageNumber );
            // A null page is reported with the requested number instead of failing later on a null
            // reference.
            if( pdfPage == null )
                throw new PdfPageDoesNotExistException( this.PageNumber );

            var rect = PdfNetUtils.GetRotationRect( pdfPage, this.GetAnnotationRectangle( PenWidth ) );
            using( var pdfAnnotation = pdftron.PDF.Annots.Ink.Create( doc, rect ) )
            {
                if( this.Strokes == null || this.Strokes.Count <= 0 )
                    throw new FreehandAnnotationMissingStrokesException();

                foreach( FreehandAnnotationStroke stroke in this.Strokes )
                {
                    if( stroke == null || stroke.Points == null || stroke.Points.Count <= 0 )
                        continue;

                    // The path index grows only for non-empty strokes, so skipped strokes leave no
                    // gaps between ink paths 0, 1, 2 and so on.
                    index++;

                    int pointCounter = -1;

                    foreach( PointD point in stroke.Points )
                    {
                        pdftron.PDF.Point rotPoint = PdfNetUtils.GetRotationPoint( pdfPage, point );

                        pointCounter++;
                        pdfAnnotation.SetPoint( index, pointCounter, rotPoint );
                    }
                }

                using( pdftron.PDF.ColorPt colorPoint = PdfNetUtils.ToColorPt( this.PenColor ) )
                    pdfAnnotation.SetColor( colorPoint, 3 );

                // Alpha maps to opacity; for example, A = 128 gives 128 / 255, about 0.50.
                pdfAnnotation.SetOpacity( this.PenColor.A / 255d );
                pdfAnnotation.SetBorderStyle( new Annot.BorderStyle( Annot.BorderStyle.Style.e_solid, this.PenWidth ) );
                pdfAnnotation.SetFlag( Annot.Flag.e_read_only, true );

                var sdfObj = pdfAnnotation.GetSDFObj();
                // A fresh GUID gives each annotation a distinct NM name.
                sdfObj.PutString( "NM", System.Guid.NewGuid().ToString() );

                using( var dummy = new Rect( 0, 0, 0, 0 ) )
                using( var popup = pdftron.PDF.Annots.Popup.Create( doc, dummy ) )
                    pdfAnnotation.SetPopup( popup );

                // The appearance stream is built here, before CheckAndAddPdfACompliancy reads and
                // replaces it.
                pdfAnnotation.RefreshAppearance();

                PdfNetUtils.AddCreationAndModifiedDate( sdfObj, this.CreationDateInUtc );

                pdfPage.AnnotPushBack( pdfAnnotation );

                CheckAndAddPdfACompliancy( doc, pdfAnnotation, rect );
            }
        }
    }
}
