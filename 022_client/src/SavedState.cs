using System.Collections.Generic;
using System.IO;

/// <summary>
/// A snapshot of the document for undo: the PDF copy (held open in a temp file), the pending
/// fields, the password, the attachment entries and the dirty flag.
/// </summary>
internal sealed class SavedState
{
    private readonly FileStream stream;
    private readonly SignatureFieldModel[] signatures;
    private readonly string password;
    private readonly KeyValuePair<string, string>[] fileEntries;

    public SavedState(FileStream stream, SignatureFieldModel[] signatures, string password, KeyValuePair<string, string>[] fileEntries, bool isDirty)
    {
        this.stream = stream;
        this.signatures = signatures;
        this.password = password;
        this.fileEntries = fileEntries;
        IsDirty = isDirty;
    }

    public bool IsDirty { get; private set; }

    public FileStream GetStream() => stream;

    public SignatureFieldModel[] GetSignatures() => signatures;

    public string GetPassword() => password;

    public KeyValuePair<string, string>[] GetFileEntries() => fileEntries;
}
