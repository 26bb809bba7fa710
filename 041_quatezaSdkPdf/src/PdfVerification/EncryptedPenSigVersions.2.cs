/*
 * Three numbered variants, 0 through 2, used to tell encrypted formats apart.
 */
namespace quateza.Sdk.Pdf.PdfVerification
{
    public enum EncryptedPenSigVersions
    {
        SigString = 0,
        SignatureDataContainer = 1,
        EncContainer = 2,
    }
}
