namespace Microsoft.Office.Interop.PowerPoint
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Local copy of the PowerPoint enum with the members used here; values must match PowerPoint.
    /// </summary>
    [TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType")]
    public enum PpSaveAsFileType
    {
        ppSaveAsDefault = 11,
        ppSaveAsPDF = 32
    }
}
