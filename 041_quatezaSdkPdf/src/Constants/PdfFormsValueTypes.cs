namespace quateza.Sdk.Pdf.PdfForms
{
    /// <summary>
    /// Stands in for the missing form value class. The keys and state names are those of
    /// ISO 32000-1 (12.5.5 appearance streams, 12.7.3 field dictionaries); TextFieldPlaceholder is
    /// the product's own value and reads as its name.
    /// </summary>
    internal static class PdfFormsValueTypes
    {
        public const string CaptionType = PdfConstants.PdfNameAppearance;
        public const string NormalAppearanceValueType = PdfConstants.PdfNameN;
        public const string DownAppearanceValueType = "D";
        public const string RolloverAppearanceValueType = "R";
        public const string AppearanceStateValueType = "AS";
        public const string AppearanceStateValue_False = PdfFormCheckBoxHelper.DefaultOffState;
        public const string CheckBoxYes = PdfFormCheckBoxHelper.DefaultOnState;
        public const string OptionsType = PdfConstants.PdfNameOpt;
        public const string FieldDict = PdfConstants.PdfNameFt;
        public const string KidsValueType = "Kids";
        public const string TextFieldPlaceholder = "TextFieldPlaceholder";
    }

    /// <summary>
    /// The delimiter between a radio button group name and the index that
    /// <see cref="PdfFormsParser"/> appends to its id.
    /// </summary>
    internal static class PdfRadioButtonDataExport
    {
        public const string IndexDelimiter = PdfFormsParser.Separator;
    }
}
