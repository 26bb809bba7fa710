/*
 * Initializes the PDFNet library with a license key, but only when the calling assembly passes the
 * corporate strong-name check; any other caller gets an ApplicationException.
 */
using System;

using quateza.Sdk.AssemblySignature;

namespace quateza.Sdk.Pdf
{
    public static class ThirdPartyLicenses
    {
        public static void InitPdfNet()
        {
            if (AssemblySignatureCheck.MethodCallerAssemblyHasCorporateStrongName() == false)
            {
                throw new ApplicationException("you are not allowed to call the method ThirdPartyLicenses.InitPdfNet"
                    + " from this library as it is not signed with a strong name key");
            }
            else
            {
                pdftron.PDFNet.Initialize("<PDFNET_LICENSE_KEY>");
            }
        }
    }
}
