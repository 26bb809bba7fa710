/*
 * Turns one text-field description into a PDF form field and checks it against other descriptions
 * that share its Id. ToField first validates the settings, then creates a text field from Value
 * and applies DefaultValue, the flags and the length limit. CreateFieldAppearance applies the
 * configured font and size to the widget. IsValidDuplicate tells the creator whether two
 * descriptions with the same Id describe the same text field.
 */
using pdftron.PDF;
using quateza.Sdk.Pdf.Exceptions;

namespace quateza.Sdk.Pdf.PdfForms
{
    public class PdfFormTextField : PdfForm
    {
        private string _defaultValue;
        private string _value;
        private FontSettings _fontSettings;
        private int _maxLength;
        private bool _isMultiline;
        private bool _isPassword;
        private bool _isFileSelect;
        private bool _isScrollAllowed;
        private bool _isComb;

        public string DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public FontSettings FontSettings
        {
            get { return _fontSettings; }
            set { _fontSettings = value; }
        }

        public int MaxLength
        {
            get { return _maxLength; }
            set { _maxLength = value; }
        }

        public bool IsMultiline
        {
            get { return _isMultiline; }
            set { _isMultiline = value; }
        }

        public bool IsPassword
        {
            get { return _isPassword; }
            set { _isPassword = value; }
        }

        public bool IsFileSelect
        {
            get { return _isFileSelect; }
            set { _isFileSelect = value; }
        }

        public bool IsScrollAllowed
        {
            get { return _isScrollAllowed; }
            set { _isScrollAllowed = value; }
        }

        public bool IsComb
        {
            get { return _isComb; }
            set { _isComb = value; }
        }

        /// <summary>
        /// Throws AddPdfFormsConfigurationException when FontSettings is null or when both
        /// IsMultiline and IsPassword are set, before anything is created in the document.
        /// </summary>
        protected override Field ToField(PDFDoc pdfDoc)
        {
            if (FontSettings == null)
            {
                throw new AddPdfFormsConfigurationException($"Text field with ID {Id} is missing the necessary configuration of FontSettings");
            }

            if (IsMultiline && IsPassword)
            {
                throw new AddPdfFormsConfigurationException($"Text field with ID {Id}: A password field cannot be multiline!");
            }
            // A null Value becomes an empty string, so the field is always created with a value.
            Field textField = pdfDoc.FieldCreate(Id, Field.Type.e_text, Value ?? string.Empty);
            // A non-empty DefaultValue also replaces the current value, so Value "a" with
            // DefaultValue "b" ends up showing "b". The same text is written as "DV" on the parent
            // field.
            if (!string.IsNullOrEmpty(DefaultValue))
            {
                textField.SetValue(DefaultValue);
                GetParentField(textField).PutText("DV", DefaultValue);
            }
            textField.SetFlag(Field.Flag.e_comb, IsComb);
            textField.SetFlag(Field.Flag.e_file_select, IsFileSelect);
            textField.SetFlag(Field.Flag.e_multiline, IsMultiline);
            textField.SetFlag(Field.Flag.e_password, IsPassword);
            // The scroll property is positive but the PDF flag is negative, so it is inverted.
            // IsScrollAllowed false sets e_no_scroll.
            textField.SetFlag(Field.Flag.e_no_scroll, !IsScrollAllowed);
            // Spell checking is turned off for every text field, whatever the settings.
            textField.SetFlag(Field.Flag.e_no_spellcheck, true);
            // A MaxLength of zero or below leaves the field with no length limit.
            if (MaxLength > 0)
            {
                textField.SetMaxLen(MaxLength);
            }
            return textField;
        }

        //overwrites the forms appearance method in order to be able to set the font and its size
        internal override void CreateFieldAppearance(PDFDoc pdfDoc, Field pdfFormField, pdftron.PDF.Annots.Widget widgetAnnot, pdftron.PDF.Page page)
        {
            AddFont(pdfDoc, FontSettings, widgetAnnot, pdfFormField);
        }

        /// <summary>
        /// True only when the base comparison passes, the other object is also a PdfFormTextField
        /// and all of these are equal: the length limit, the five flags, DefaultValue and Value.
        /// String comparison is ordinal, and two nulls count as equal.
        /// </summary>
        internal override bool IsValidDuplicate(object obj)
        {
            if (base.IsValidDuplicate(obj) && obj is PdfFormTextField)
            {
                var other = (PdfFormTextField)obj;
                return MaxLength == other.MaxLength
                       && IsMultiline == other.IsMultiline
                       && IsPassword == other.IsPassword
                       && IsFileSelect == other.IsFileSelect
                       && IsScrollAllowed == other.IsScrollAllowed
                       && IsComb == other.IsComb
                       && string.Equals(DefaultValue, other.DefaultValue)
                       && string.Equals(Value, other.Value);
            }
            return false;
        }
    }
}
