/*
 * Plain holder for the four values FileHandler reads from one PdfDocument pass: two signature
 * flags, the page list and the form fields. The flags start as false and the page list and forms
 * as null until they are set, and every property can be replaced freely after construction.
 */
using System.Collections.Generic;
using quateza.Sdk.Pdf;

namespace quateza.client.Classes.Pdf
{
    public class ParsePdfResult
    {
        private bool _signedWithAdobe = false;
        private bool _signedWithQuatezaSeal = false;
        private List<PdfPageInformation> _pageSizes;
        private quateza.Sdk.Pdf.PdfForms.PdfFormsParserResult _forms;

        public bool SignedWithAdobe {
            get { return this._signedWithAdobe; }
            set { this._signedWithAdobe = value; }
        }
        public bool SignedWithQuatezaSeal {
            get { return this._signedWithQuatezaSeal; }
            set { this._signedWithQuatezaSeal = value; }
        }
        public List<PdfPageInformation> PageSizes {
            get { return this._pageSizes; }
            set { this._pageSizes = value; }
        }
        public quateza.Sdk.Pdf.PdfForms.PdfFormsParserResult Forms {
            get { return this._forms; }
            set { this._forms = value; }
        }
    }
}
