/// <summary>
/// Read-only facts about the document behind the controller that decide whether fields may still
/// be added to it.
/// </summary>
internal sealed class DocumentSignatureInfo : PdfOperationBase {
    private readonly PdfSignController controller;
    public DocumentSignatureInfo(PdfSignController controller) : base(controller.PdfFile, "DocumentSignatureInfo") {
        this.controller = controller;
    }
    public bool HasSignatures() {
        return controller.FileSignatures.Exists(f => f.IsSigned());
    }
    public bool IsCertified() {
        return (bool)ExecuteReadOnly(null);
    }
    protected override object ExecuteOnDocument(quateza.Sdk.Pdf.PdfDocument document, object[] parameters) {
        return document.IsCertified();
    }
}
