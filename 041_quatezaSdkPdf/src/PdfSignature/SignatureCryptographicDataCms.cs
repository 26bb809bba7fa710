/*
 * Adds a public, writable ContentsPlaceholderLength integer to SignatureCryptographicData for CMS
 * signatures.
 */
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Resource;
using quateza.Sdk.Utilities;

namespace quateza.Sdk.Pdf.PdfSignature
{
    public class SignatureCryptographicDataCms : SignatureCryptographicData
    {
        public int ContentsPlaceholderLength;
    }
}
