/*
 * Pairs a RectangleD position with an int page number, each exposed through a get/set property
 * over its own backing field, without checks.
 */
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfNavigation
{
    public class LinkOrigin
    {
        private RectangleD _position;
        private int _pageNumber;

        public RectangleD Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public int PageNumber
        {
            get { return _pageNumber; }
            set { _pageNumber = value; }
        }
    }
}
