/*
 * Enumerates the input file types the PDF conversion code can name, grouped loosely by family.
 */
namespace quateza.sdk.pdf.PdfConversion.FileExtensions
{
    public enum FileExtensionEnum
    {
        /// <summary>
        /// Values are implicit and follow declaration order, so Doc is 0 and Docx 1, and inserting
        /// a member shifts every later value.
        /// </summary>
        Doc,

        Docx,

        Odt,

        #region ms
        Xls,

        Xlsx,
        #endregion ms

        #region OASIS
        Ods,
        #endregion OASIS

        Pptx,

        Ppt,

        Odp,

        #region Mail
        Msg,
        #endregion Mail

        #region Publish
        Pub,
        #endregion Publish

        #region image
        Png,

        Jpeg,

        /// <summary>
        /// Jpeg and Jpg are separate members, so each spelling has its own value.
        /// </summary>
        Jpg,

        Bmp,

        Gif,

        Jp2,

        Jpc,

        Tif,

        Emf,

        Svg,

        Wmf,

        Hdp,

        Jxr,

        Dcm,

        Aai,

        Arw,

        Dcr,

        Raf,
        #endregion image

        #region Xml
        /// <summary>
        /// This region also holds plain text, XPS and CAD drawing formats.
        /// </summary>
        Txt,

        Md,

        Rtf,

        Xml,

        Xps,

        Oxps,

        Xod,

        Xaml,

        Dwg,

        Dwf,

        Dxf,

        Dgn,

        Rvt
        #endregion Xml
    }
}
