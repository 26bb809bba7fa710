/*
 * Writes changed signature fields into the controller's PDF through the PdfOperationBase execution
 * path, optionally saving afterwards.
 */
using System.Collections.Generic;
using quateza.Sdk.Pdf;

internal sealed class PdfSignatureFieldUpdater : PdfOperationBase
{
  public PdfSignatureFieldUpdater(PdfSignController controller)
    : base(controller.PdfFile, "PdfSignatureUpdater.UpdateFields")
  {
  }

  protected override object ExecuteOnDocument(PdfDocument document, object[] arguments)
  {
    SignatureField[] fields = arguments[0] as SignatureField[];
    foreach (SignatureField field in fields)
    {
      document.UpdateSignatureField(field);
    }

    return null;
  }

  public void UpdateSignatureFields(List<SignatureField> fields, bool save)
  {
    if (fields == null || fields.Count == 0)
    {
      return;
    }

    // The list travels as one array argument, read back as arguments[0]; a null or empty list
    // returns earlier without executing or saving.
    ExecuteWithSave(new object[] { fields.ToArray() }, save);
  }
}
