/*
 * Names the four corners of a rectangle with fixed values 0 through 3.
 */
namespace quateza.Sdk.Pdf.PdfSignature
{
    public enum ReferenceCorner
    {
        LowerLeft = 0,
        LowerRight = 1,
        UpperLeft = 2,
        UpperRight = 3
    }
}
