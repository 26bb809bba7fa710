/*
 * Extension methods on FileExtensionEnum: one maps a value to the handler object that lists it,
 * and the others sort values into fixed groups by plain equality. The groups are hard-coded and
 * separate from the handler classes, so adding an enum member or a handler does not update them.
 */
using System.Linq;
using quateza.Sdk.Pdf.PdfConversion;

namespace quateza.sdk.pdf.PdfConversion.FileExtensions
{
    public static class FileExtensionEnumExtension
    {
        public static AbstractFileExtension ToFileExtension(this FileExtensionEnum fileExtension)
        {
            // Searches only the handlers returned by GetSupportedFileExtensions; the first one
            // whose FileExtensions array contains the value wins. Null comes back when no handler
            // lists it, so callers must handle a null result. If two handlers list the same value,
            // the order of that collection decides.
            return DocumentConversion
                .GetSupportedFileExtensions()
                .FirstOrDefault(x => x.FileExtensions.Contains(fileExtension));
        }

        public static bool IsCADFileExtension(this FileExtensionEnum fileExtension)
        {
            // Includes Rvt, whose handler also limits it to Windows NT.
            return
                fileExtension == FileExtensionEnum.Dwg ||
                fileExtension == FileExtensionEnum.Dwf ||
                fileExtension == FileExtensionEnum.Dxf ||
                fileExtension == FileExtensionEnum.Dgn ||
                fileExtension == FileExtensionEnum.Rvt;
        }

        public static bool IsAdvancedImageConversionFileExtension(this FileExtensionEnum fileExtension)
        {
            return
                fileExtension == FileExtensionEnum.Dcm ||
                fileExtension == FileExtensionEnum.Aai ||
                fileExtension == FileExtensionEnum.Arw ||
                fileExtension == FileExtensionEnum.Dcr ||
                fileExtension == FileExtensionEnum.Raf;
        }

        public static bool IsXpsFileExtension(this FileExtensionEnum fileExtension)
        {
            return
                fileExtension == FileExtensionEnum.Xps ||
                fileExtension == FileExtensionEnum.Oxps ||
                fileExtension == FileExtensionEnum.Xod;
        }

        public static bool IsOfficeFileExtension(this FileExtensionEnum fileExtension)
        {
            return
                fileExtension == FileExtensionEnum.Doc ||
                fileExtension == FileExtensionEnum.Docx ||
                fileExtension == FileExtensionEnum.Odt ||
                fileExtension == FileExtensionEnum.Xls ||
                fileExtension == FileExtensionEnum.Xlsx ||
                fileExtension == FileExtensionEnum.Ods ||
                fileExtension == FileExtensionEnum.Ppt ||
                fileExtension == FileExtensionEnum.Pptx ||
                fileExtension == FileExtensionEnum.Odp ||
                fileExtension == FileExtensionEnum.Msg ||
                fileExtension == FileExtensionEnum.Pub;
        }
    }
}
