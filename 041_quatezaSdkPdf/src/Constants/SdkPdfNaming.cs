namespace quateza.Sdk.Pdf
{
    /// <summary>
    /// Stands in for the missing naming class. PDF names are those of ISO 32000-1; Quateza is the
    /// product's own trailer entry and reads as its name.
    /// </summary>
    internal static class SdkPdfNaming
    {
        public const string Type = PdfConstants.PdfNameType;
        public const string Subtype = PdfConstants.PdfNameSubtype;
        public const string Font = "Font";
        public const string CidFontType0 = "CIDFontType0";
        public const string CidFontType2 = "CIDFontType2";
        public const string MmType1 = "MMType1";
        public const string TrueTypeChar = "TrueType";
        public const string Type0 = "Type0";
        public const string Type1C = "Type1C";
        public const string Id = "ID";
        public const string IT = "IT";
        public const string EmbeddedFiles = PdfConstants.EmbeddedFiles;
        public const string Quateza = "Quateza";
    }

    /// <summary>
    /// Stands in for the missing AcroForm naming class (ISO 32000-1, 12.7.2 and 12.7.3.1).
    /// </summary>
    internal static class PdfNaming
    {
        public const string AcroForm = PdfConstants.AcroForm;
        public const string Fields = PdfConstants.PdfNameFields;
        public const string TitleField = PdfConstants.PdfNameT;
    }
}
