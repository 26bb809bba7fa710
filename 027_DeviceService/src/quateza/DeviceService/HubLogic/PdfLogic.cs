/*
 * Prints a PDF that arrives as Base64 text. The bytes are decoded and opened once with the
 * supplied password so the page count can be logged. They are then written to a GUID-named file
 * under the cache path, and a separately started process receives that path together with the
 * process name and password.
 */
namespace quateza.DeviceService.HubLogic
{
    using System;
    using DataTypes.EventParameters;
    using DataTypes.Parameters;
    using DataTypes.Results;
    using DataTypes.Types;
    using quateza.Sdk.Pdf;

    public class PdfLogic : BaseLogic<BaseEventParameter_v1>
    {
        /// <summary>
        /// Runs once, before the first use of PdfLogic, so the PDF library is set up before any
        /// PdfDocument is constructed.
        /// </summary>
        static PdfLogic()
        {
            ThirdPartyLicenses.InitPdfNet();
        }

        public PdfLogic(string connectionId)
            : base(SignatureLog.PdfLogicName, connectionId)
        {
        }

        public BaseResult_v1 PrintPdf_v1(string methodName, PrintPdfParameter_v1 parameter)
        {
            // The cast selects the RunInvoked overload that takes an access-token parameter.
            return RunInvoked(methodName, (AccessTokenParameter_v1) parameter, () =>
            {
                // Invalid Base64 throws FormatException here, before anything is written to disk.
                var data = Convert.FromBase64String(parameter.PdfDataBase64);

                using (var pdfDocument = new PdfDocument(data, parameter.PdfPassword))
                {
                    LogInfo(string.Format("{0}: Number of pages: {1}",
                        methodName, pdfDocument.NumberOfPages()));
                }

                // A new GUID for each call gives concurrent print requests distinct cache file
                // names.
                var guid = Guid.NewGuid().ToString();

                var dataPath = IoUtilities.ResolvePath(guid, AppSettings.GetCacheFilePath());
                IoUtilities.CreateFile(guid, AppSettings.GetCacheFilePath(), data);

                Program.StartSecureProcess(parameter.Name, dataPath, parameter.PdfPassword);
                return BaseLogic<BaseEventParameter_v1>.Success();
            });
        }
    }
}
