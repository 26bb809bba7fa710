namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.PrepareResult
{
    /// <summary>
    /// Prepare result for a consent step; it adds the text, checkbox labels and legal info shown to
    /// the user.
    /// </summary>
    public class ConsentPrepareResult: BasePrepareResult
    {
        // There is a special control which processes the text with predefined tags (Markdown) and displays it nicely
        public string ConsentText { get; set; }

        // Title for checkbox panel
        public string AcceptanceCheckBoxesTitle { get; set; }

        // Checkboxes which have to checked by the user for giving his/her consent
        public string[] AcceptanceCheckBoxLabels { get; set; }

        // Legal information (e.g. author of the pdf used for the simple signature) that is usually 
        // displayed by the client on a on an additional page of exported files. This page for example contains the main consent text as well as a verbatim 
        // representation of the label of the checked check boxes. We call this thing the AuditTrailConsentForm.
        // There are several solutions for the LegalInfo: 1. In the simplest form, it is a text that is simply displayed in the AuditTrailConsentForm
        // which might be localized or not, 2. In an advanced form, there may be a file contained in an 
        // xmml base64 encoded string with a javascript that fills the AuditTrailConsentForm and the page content with the legal information.
        public string AuditTrailConsentFormLegalInfo { get; set; }

        // The language the client displayed, i.e. for example the ConsentText will be displayed in that language
        public string LanguageCode { get; set; }
    }
}
