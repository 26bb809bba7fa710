/*
 * Names the four corners, with explicit values zero to three.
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
