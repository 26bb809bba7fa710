/*
 * Embedded COM interface, identified by its Guid, that exposes a presentation's name and save-as
 * call by dispatch ID.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, Guid("9149349D-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface _Presentation
    {
        string Name { [DispId(0x7e9)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Omitted arguments fall back to the default file format and mixed font embedding.
        /// </summary>
        [DispId(0x7ec)]
        void SaveAs([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In] PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, [In] Microsoft.Office.Core.MsoTriState EmbedTrueTypeFonts = Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
    }
}
