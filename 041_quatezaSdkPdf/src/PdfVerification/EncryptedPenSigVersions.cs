/*
 * Numbers three encrypted pen signature formats with explicit values zero to two.
 */
namespace quateza.Sdk.Pdf.PdfVerification
{
    public enum EncryptedPenSigVersions
    {
        SigString = 0,
        SignatureDataContainer = 1,
        EncContainer = 2
    }
}
