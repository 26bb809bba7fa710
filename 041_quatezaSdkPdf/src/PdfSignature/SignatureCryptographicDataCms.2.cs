/*
 * Extends the base cryptographic signature data with a public contents placeholder length.
 */
namespace quateza.Sdk.Pdf.PdfSignature
{
    public class SignatureCryptographicDataCms : SignatureCryptographicData
    {
        public int ContentsPlaceholderLength;
    }
}
