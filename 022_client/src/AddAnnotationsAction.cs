using System.Collections.Generic;
using quateza.Sdk.Pdf.PdfAnnotation;

/// <summary>
/// Operation that writes typed annotations into the document behind the controller.
/// </summary>
internal sealed class AddAnnotationsAction : PdfOperationBase {
    public AddAnnotationsAction(PdfSignController controller) : base(controller.PdfFile, "AddAnnotationsAction") {
    }
    public void QueueTypewriterAnnotations(ICollection<TypewriterAnnotationConfiguration> annotations) {
        ExecuteWithSave(new object[] { new List<AnnotationConfiguration>(annotations) }, false);
    }
    protected override object ExecuteOnDocument(quateza.Sdk.Pdf.PdfDocument document, object[] parameters) {
        document.AddAnnotations((ICollection<AnnotationConfiguration>)parameters[0]);
        return null;
    }
}
