using System;
using System.IO;
using System.Text;
using quateza.Sdk.Pdf;

namespace Examples
{
    // quateza.Sdk.Pdf: `Pdf [file.pdf]` opens the PDF (default: a one-page document made here) with
    // PdfDocument and prints its page count. Every PdfDocument first passes the PDF engine licence
    // gate (ThirdPartyLicenses.InitPdfNet in its static constructor), which only the vendor's
    // strong-named build passes; this build is not so signed, so the example shows the refusal a
    // user meets and exits with 2.
    public static class Pdf
    {
        private const string OnePage =
            "%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj\n" +
            "2 0 obj<</Type/Pages/Kids[3 0 R]/Count 1>>endobj\n" +
            "3 0 obj<</Type/Page/Parent 2 0 R/MediaBox[0 0 595 842]>>endobj\n" +
            "trailer<</Root 1 0 R>>\n%%EOF\n";

        public static int Run(string[] args)
        {
            byte[] pdf = args.Length > 0 ? File.ReadAllBytes(args[0]) : Encoding.ASCII.GetBytes(OnePage);
            try
            {
                using (var document = new PdfDocument(pdf, null))
                    Console.WriteLine(document.NumberOfPages() + " page(s)");
                return 0;
            }
            catch (TypeInitializationException e)
            {
                Console.WriteLine("PdfDocument refused: " + e.InnerException?.Message);
                return 2;
            }
        }
    }
}
