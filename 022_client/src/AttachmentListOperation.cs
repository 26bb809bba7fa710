/// <summary>
/// Lists a PDF's embedded attachments. ExecuteOnDocument returns the document's extracted
/// attachments. GetAttachments runs the base read-only execution with no parameters and casts the
/// object result to the list, which gives null if the cast fails.
/// </summary>
internal sealed class AttachmentListOperation : PdfOperationBase {
    public AttachmentListOperation(quateza.client.Classes.Pdf.FileHandler fileHandler) : base(fileHandler, StringResolver.GetString(-378111896)) {
    }
    public System.Collections.Generic.List<quateza.Sdk.Pdf.PdfAttachment.PdfAttachmentInformation> GetAttachments() {
        return ExecuteReadOnly(null) as System.Collections.Generic.List<quateza.Sdk.Pdf.PdfAttachment.PdfAttachmentInformation>;
    }
    protected override object ExecuteOnDocument(quateza.Sdk.Pdf.PdfDocument document, object[] parameters) {
        return document.ExtractAttachments();
    }
}
