/// <summary>
/// Operation that embeds a file from disk into the document behind the controller.
/// </summary>
internal sealed class AttachmentWriter : PdfOperationBase {
    public AttachmentWriter(PdfSignController controller) : base(controller.PdfFile, "AttachmentWriter") {
    }
    // The flag only decides, in the caller, whether the file type is checked and whether the file
    // is listed; every file is embedded the same way.
    public void Attach(string path, string description, bool inDocument) {
        ExecuteWithSave(new object[] { path, description }, false);
    }
    protected override object ExecuteOnDocument(quateza.Sdk.Pdf.PdfDocument document, object[] parameters) {
        string path = (string)parameters[0];
        document.AddAttachment(System.IO.Path.GetFileName(path), (string)parameters[1], System.IO.File.ReadAllBytes(path));
        return null;
    }
}
