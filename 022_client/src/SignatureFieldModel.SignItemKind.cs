internal sealed partial class SignatureFieldModel
{
	/// <summary>
	/// Kinds of a field as its callers compare them: required mode, signing kind and output mode.
	/// </summary>
	public enum SignItemKind
	{
	    UNKNOWN,
	    MANDATORY,
	    OPTIONAL,
	    True,
	    False,
	    Handwritten,
	    Standard,
	    Tablet,
	    InOneDocument,
	    InSeparateDocumentsPromptForFileName
	}
}
