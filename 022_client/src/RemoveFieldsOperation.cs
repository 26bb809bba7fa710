[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThrough]
public sealed class SignatureImageResultCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    internal SignatureImageResultCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        this.results = results;
    }
    public quateza.client.BioServerUserProfile.SignatureImageResult_v1 GetSignatureImageResult() {
        RaiseExceptionIfNecessary();
        return (quateza.client.BioServerUserProfile.SignatureImageResult_v1)results[0];
    }
}
internal sealed class RemoveFieldsOperation : PdfOperationBase {
    public RemoveFieldsOperation(PdfSignController controller) : base(controller.PdfFile, StringResolver.GetString(-378111602)) {
    }
    protected override object ExecuteOnDocument(quateza.Sdk.Pdf.PdfDocument document, object[] parameters) {
        foreach (string fieldName in parameters[0] as string[]) {
            document.RemoveField(fieldName);
        }
        return null;
    }
    public void RemoveFields(System.Collections.Generic.ICollection<SignatureFieldModel> fields) {
        if (fields != null && fields.Count > 0) {
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            foreach (SignatureFieldModel field in fields) {
                names.Add(field.GetName());
            }
            ExecuteWithSave(new object[]{names.ToArray()}, false);
        }
    }
}
