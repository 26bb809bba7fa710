/// <summary>
/// Why a PDF could not be opened or read.
/// </summary>
internal enum PdfErrorKind
{
    NoFile,
    NoPdf,
    NoAccess,
    ReadPwd,
    FieldparseFail,
    AttachmentparseFail
}
