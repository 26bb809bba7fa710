/*
 * Holds one freehand stroke as an ordered list of points; FreehandAnnotationConfiguration writes
 * each non-empty stroke as one ink path.
 */
using System.Collections.Generic;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfAnnotation
{
    public class FreehandAnnotationStroke
    {
        public FreehandAnnotationStroke()
        {
            Points = new List<PointD>();
        }
        public FreehandAnnotationStroke( List<PointD> points )
        {
            Points = points;
        }
        public List<PointD> Points { get; set; }
    }
}
