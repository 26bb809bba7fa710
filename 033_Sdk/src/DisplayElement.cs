/// <summary>
/// Integer-backed identifiers for five display elements, numbered zero through four.
/// </summary>
internal enum DisplayElement : int
{
    PdfPage = 0,
    SignInfoFg = 1,
    SignInfoBg = 2,
    SignInput = 3,
    Window = 4,
}
