/*
 * Creates a text field from its settings and later applies font settings to its widget. ToField
 * checks the configuration before creating anything, then sets the value and the text flags.
 * WriteAppearance depends on the FontSettings that ToField has already required to be present.
 */
using pdftron.PDF;
using pdftron.PDF.Annots;
using quateza.Sdk.Pdf;
using quateza.Sdk.Pdf.Exceptions;
namespace quateza.Sdk.Pdf.PdfForms {
    public class PdfFormTextField : PdfForm {
        public string DefaultValue { get; set; }
        public string Value { get; set; }
        public FontSettings FontSettings { get; set; }
        public int MaxLength { get; set; }
        public bool IsMultiline { get; set; }
        public bool IsPassword { get; set; }
        public bool IsFileSelect { get; set; }
        public bool IsScrollAllowed { get; set; }
        public bool IsComb { get; set; }
        /// <summary>
        /// A non-empty DefaultValue replaces the initial Value and is also stored in the field
        /// dictionary, so Value "a" with DefaultValue "b" leaves the field value "b". Scrolling is
        /// stored inverted as the no-scroll flag and spellcheck is always turned off. A MaxLength
        /// of zero or less sets no limit.
        /// </summary>
        protected override Field ToField(PDFDoc pdfDoc) { if (this.FontSettings == null) { throw new AddPdfFormsConfigurationException(global::ResourceStrings.GetString(-469346240) + Id + global::ResourceStrings.GetString(-469344681)); } if (IsMultiline && IsPassword) { throw new AddPdfFormsConfigurationException(global::ResourceStrings.GetString(-469346240) + Id + global::ResourceStrings.GetString(-469351656)); } Field field = pdfDoc.FieldCreate(Id, Field.Type.e_text, Value); if (!string.IsNullOrEmpty(DefaultValue)) { field.SetValue(DefaultValue); PdfForm.GetFieldDictionary(field).PutText(global::ResourceStrings.GetString(-469346143), DefaultValue); } field.SetFlag(Field.Flag.e_comb, IsComb); field.SetFlag(Field.Flag.e_file_select, IsFileSelect); field.SetFlag(Field.Flag.e_multiline, IsMultiline); field.SetFlag(Field.Flag.e_password, IsPassword); field.SetFlag(Field.Flag.e_no_scroll, !IsScrollAllowed); field.SetFlag(Field.Flag.e_no_spellcheck, true); if (MaxLength > 0) { field.SetMaxLen(MaxLength); } return field; }
        internal override void WriteAppearance(PDFDoc pdfDoc, Field field, Widget widget, Page page) { PdfForm.ApplyFontSettings(pdfDoc, this.FontSettings, widget, field); }
        /// <summary>
        /// FontSettings is not compared; every other setting, including DefaultValue and Value,
        /// must match.
        /// </summary>
        internal override bool IsSameForm(object other) { if (!base.IsSameForm(other) || !(other is PdfFormTextField)) { return false; } PdfFormTextField textField = (PdfFormTextField)other; if (MaxLength == textField.MaxLength) { if (IsMultiline == textField.IsMultiline && IsPassword == textField.IsPassword && IsFileSelect == textField.IsFileSelect && IsScrollAllowed == textField.IsScrollAllowed && IsComb == textField.IsComb && string.Equals(DefaultValue, textField.DefaultValue)) { return string.Equals(Value, textField.Value); } } return false; }
    }
}
