namespace Quatevio.Ssp.Common
{
    /// <summary>
    /// XML names of the predefined typewriter annotations. The tag names are the XmlRoot names
    /// of the classes that read and write them; the others are their member names.
    /// </summary>
    internal static class Literals
    {
        public const string AttrId = "id";
        public const string ElementWidth = "ElementWidth";
        public const string ElementHeight = "ElementHeight";
        public const string ElementText = "ElementText";
        public const string ElementPositionX = "ElementPositionX";
        public const string ElementPositionY = "ElementPositionY";
        public const string ElementFontSettings = quateza.WorkstepController.Types.FontSettings.XmlRoot;
        public const string ElementLocalTimeInUtc = "ElementLocalTimeInUtc";
        public const string ElementPlaceholder = "ElementPlaceholder";
        public const string TagPredefinedTypewriterAnnotation = quateza.WorkstepController.Types.Annotations.PredefinedTypewriterAnnotation.XmlRoot;
        public const string TagPredefinedTypewriterAnnotationInformation = quateza.WorkstepController.Types.Annotations.PredefinedTypewriterAnnotationInformation.XmlRoot;
    }
}
