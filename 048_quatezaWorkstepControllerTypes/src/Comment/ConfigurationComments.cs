namespace quateza.WorkstepController.Types.Comment
{
    /// <summary>
    /// Texts of the XML comments of the PDF-to-image configurations; each text is its member
    /// name.
    /// </summary>
    internal static class Pdf2ImageConfigurationComments
    {
        public const string DocRefComment = "DocRefComment";
        public const string PagesComment = "PagesComment";
        public const string ClearFormsComment = "ClearFormsComment";
        public const string EnforceReRenderComment = "EnforceReRenderComment";
        public const string DocRefNumberComment = "DocRefNumberComment";
    }

    internal static class ImageConfigurationComments
    {
        public const string DpiComment = "DpiComment";
        public const string ImageFormatComment = "ImageFormatComment";
        public const string CompressionLevelComment = "CompressionLevelComment";
        public const string ColorDepthComment = "ColorDepthComment";
        public const string ImageOutputComment = "ImageOutputComment";
    }
}
