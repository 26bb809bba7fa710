/*
 * Adds signature fields to the controller's PDF file and saves the result back through
 * ExecuteWithSave. One overload takes SDK fields directly; the other converts models with
 * ToParsedField first. A null or empty input returns before the document is opened, so nothing is
 * loaded or rewritten.
 */
using System.Collections.Generic;
using quateza.Sdk.Pdf;

internal sealed class SignatureFieldAdder : PdfOperationBase
{
	#region Constructor
	public SignatureFieldAdder(PdfSignController aController)
		: base(aController.PdfFile, "SignatureFieldAdder")
	{
	}
	#endregion

	#region Common Functions
	protected override object ExecuteOnDocument(PdfDocument aPdfDocument, object[] aParameters)
	{
		// Element 0 is the SignatureField array built by the overloads below.
		aPdfDocument.AddSignatureFields(aParameters[0] as SignatureField[]);
		return null;
	}

	public void AddSignatureFields(List<SignatureField> aSignatureFields, bool aUsePermanentStorage)
	{
		if (aSignatureFields == null || aSignatureFields.Count == 0)
			return;

		ExecuteWithSave(new object[] { aSignatureFields.ToArray() }, aUsePermanentStorage);
	}

	public void AddSignatureFields(ICollection<SignatureFieldModel> aSignatureFields, bool aUsePermanentStorage)
	{
		if (aSignatureFields == null || aSignatureFields.Count == 0)
			return;

		List<SignatureField> signatureFields = new List<SignatureField>();
		foreach (SignatureFieldModel signatureField in aSignatureFields)
			signatureFields.Add((SignatureField)signatureField.ToParsedField());

		ExecuteWithSave(new object[] { signatureFields.ToArray() }, aUsePermanentStorage);
	}
	#endregion
}
