/*
 * Result of parsing a document's forms: the forms found and whether form filling is permitted.
 */
using System.Collections.Generic;
namespace quateza.Sdk.Pdf.PdfForms {
    public class PdfFormsParserResult {
        public bool IsDocumentFormFillingPermitted { get; set; }
        public List<PdfForm> PdfForms { get; set; }
    }
}
