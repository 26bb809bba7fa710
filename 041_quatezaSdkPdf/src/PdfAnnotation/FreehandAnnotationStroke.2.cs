using System.Collections.Generic;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfAnnotation
{
    /// <summary>
    /// One continuous ink path. Each stroke becomes a separate path in the ink annotation.
    /// </summary>
    public class FreehandAnnotationStroke
    {
        /// <summary>
        /// The default constructor.
        /// </summary>
        public FreehandAnnotationStroke()
        {
            Points = new List<PointD>();
        }

        /// <summary>
        /// The constructor to set all parameters.
        /// </summary>
        /// <param name="points">The list of points, where the freehand annotation should appear.</param>
        public FreehandAnnotationStroke(List<PointD> points)
        {
            // Keeps the caller's list itself, so later changes to that list show up here. A null
            // list makes the stroke get skipped when the annotation is built.
            Points = points;
        }

        /// <summary>
        /// The list of points, where the freehand annotation should appear.
        /// </summary>
        public List<PointD> Points { get; set; }
    }
}
