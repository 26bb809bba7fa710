/*
 * Carries an annotation's page number, position rectangle and UTC creation and modification times
 * as a plain data holder.
 */
using System;
using System.Drawing;

namespace quateza.Sdk.Pdf.PdfAnnotation
{
    public class AnnotationInformation
    {
        public int PageNumber { get; set; }
        public RectangleF Position { get; set; }
        public DateTime CreationDateInUtc { get; set; }
        public DateTime ModifiedDateInUtc { get; set; }
    }
}
