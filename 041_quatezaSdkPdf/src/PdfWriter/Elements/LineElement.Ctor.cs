using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
    public partial class LineElement
    {
        /// <summary>
        /// A filled rectangle of the given size whose lower-left corner is at (x, y).
        /// </summary>
        public LineElement(double width, double height, double x, double y)
            : base(new SizeD(width, height), new PointD(x, y))
        {
        }
    }
}
