using System.Collections.Generic;

namespace quateza.Sdk.PdfNetUtilities.PdfForms
{
    /// <summary>
    /// Contains the result of Pdf form parsing operation.
    /// </summary>
    public class PdfFormsParserResult
    {
        /// <summary>
        /// Gets or sets a value indicating whether document form filling is permitted.
        /// </summary>
        public bool IsDocumentFormFillingPermitted { get; set; }

        /// <summary>
        /// Gets or sets the list of found pdf forms.
        /// </summary>
        public List<PdfForm> PdfForms { get; set; }
    }
}
