using pdftron;
using quateza.Sdk.AssemblySignature;

namespace quateza.Sdk.Pdf
{
    /// <summary>
    /// Helper class for licensing 3rd party software (e.g. pdftron library).
    /// </summary>
    public static class ThirdPartyLicenses
    {
        /// <summary>
        /// Initialize the PDFNet library.
        /// </summary>
        public static void InitPdfNet()
        {
            // Initialisation goes ahead only when the calling assembly carries the expected strong
            // name. Otherwise an ApplicationException is thrown and PDFNet stays uninitialised.
            if (!AssemblySignatureCheck.MethodCallerAssemblyHasCorporateStrongName())
            {
                throw new System.ApplicationException("//Please be aware, that the following operation is allowed only for binaries licensed by Contoso Labs!//");
            }
            PDFNet.Initialize("YOUR_PDFNET_LICENSE_KEY");
        }
    }
}
