using System;
using quateza.Client.Office.Common;

namespace Examples
{
    // quateza.Client.Office.Common: finds the client through its uninstall key, picks a unique PDF path in the
    // destination folder and, with `open`, starts the client on it (`OfficeCommon [<document name> [open]]`).
    public static class OfficeCommon
    {
        public static int Run(string[] args)
        {
            Console.WriteLine("Client installed: " + ClientInfo.ClientInstalled + " " + ClientInfo.ClientExePath);
            string directory = OfficeUtils.DestinationDirectoryPath;
            OfficeUtils.CreateDirectoryIfNotExisting(directory);
            string pdf = OfficeUtils.GetPdfPath(args.Length > 0 ? args[0] : "Report.docx", directory);
            Console.WriteLine("PDF path: " + pdf);
            if (args.Length > 1 && args[1] == "open")
                OfficeUtils.OpenClient(pdf);
            return 0;
        }
    }
}
