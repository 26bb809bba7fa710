/*
 * Pairs a list of PdfForm models with a boolean flag; both properties read and write their backing
 * fields directly, with no validation, copying or null checks.
 */
using System.Collections.Generic;

namespace quateza.Sdk.Pdf.PdfForms
{
    public class PdfFormsParserResult
    {
        private bool _isDocumentFormFillingPermitted;
        private List<PdfForm> _pdfForms;

        public bool IsDocumentFormFillingPermitted
        {
            get { return _isDocumentFormFillingPermitted; }
            set { _isDocumentFormFillingPermitted = value; }
        }

        public List<PdfForm> PdfForms
        {
            get { return _pdfForms; }
            set { _pdfForms = value; }
        }
    }
}
