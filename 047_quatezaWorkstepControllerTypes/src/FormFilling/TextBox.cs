namespace quateza.WorkstepController.Types.FormFilling
{
    using System;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Definition of a document text box field in an external PDF document in a workstep configuration.
    /// </summary>
    /// <seealso cref="quateza.WorkstepController.Types.FormFilling.FormsElement" />
    public class TextBox : FormsElement
    {
        /// <summary>
        /// The XML root
        /// </summary>
        public const string XmlRoot = "textBox";

        /// <summary>
        /// The XML value
        /// </summary>
        public const string XmlValue = "value";

        /// <summary>
        /// The XML maximum length
        /// </summary>
        public const string XmlMaxLength = "maxLength";

        /// <summary>
        /// The XML is multi line
        /// </summary>
        public const string XmlIsMultiline = "isMultiLine";

        /// <summary>
        /// The XML is password
        /// </summary>
        public const string XmlIsPassword = "isPassword";

        /// <summary>
        /// The XML is file select
        /// </summary>
        public const string XmlIsFileSelect = "isFileSelect";

        /// <summary>
        /// The XML is scroll allowed
        /// </summary>
        public const string XmlIsScrollAllowed = "isScrollAllowed";

        /// <summary>
        /// The XML is comb
        /// </summary>
        public const string XmlIsComb = "isComb";

        /// <summary>
        /// Gets the type of the form element.
        /// </summary>
        public string Type { get; } = "TextBox";

        /// <inheritdoc />
        public TextBox()
            : base()
        {
        }

        /// <inheritdoc />
        public TextBox(TextBox other)
            : base(other)
        {
            // A null source leaves every property at its default, so copying from null yields an
            // empty text box instead of throwing.
            if (other != null)
            {
                IsMultiline = other.IsMultiline;
                IsPassword = other.IsPassword;
                IsFileSelect = other.IsFileSelect;
                IsScrollAllowed = other.IsScrollAllowed;
                IsComb = other.IsComb;
                Value = other.Value;
                MaxLength = other.MaxLength;

                // Font settings and input validation are rebuilt rather than shared, so later
                // edits to the copy do not reach the source element.
                FontSettings = new FontSettingsForms(other.FontSettings);
                InputValidation = InputValidationBase.FromOtherElementFactory(other.InputValidation);
            }
        }

        /// <inheritdoc />
        private TextBox(XElement root, bool allowUpdatingFromDocumentField)
            : base(root, allowUpdatingFromDocumentField)
        {
            // In update mode a missing element stays null so the value can later be taken from the
            // document field; otherwise it defaults to false.
            IsMultiline = WorkstepConfigurationParser.GetNullableBoolValue(root, XmlIsMultiline,
                allowUpdatingFromDocumentField ? default(bool?) : false, allowUpdatingFromDocumentField);
            IsPassword = WorkstepConfigurationParser.GetNullableBoolValue(root, XmlIsPassword,
                allowUpdatingFromDocumentField ? default(bool?) : false, allowUpdatingFromDocumentField);
            IsFileSelect = WorkstepConfigurationParser.GetNullableBoolValue(root, XmlIsFileSelect,
                allowUpdatingFromDocumentField ? default(bool?) : false, allowUpdatingFromDocumentField);
            // Scroll and comb are plain bools, so they always get a value and are never reloaded
            // from the document field.
            IsScrollAllowed = WorkstepConfigurationParser.GetBoolValue(root, XmlIsScrollAllowed, false);
            IsComb = WorkstepConfigurationParser.GetBoolValue(root, XmlIsComb, false);
            // Null in update mode means "not configured"; in normal mode a missing value becomes
            // an empty string.
            Value = WorkstepConfigurationParser.GetValue(root, XmlValue, allowUpdatingFromDocumentField ? null : string.Empty);
            MaxLength = WorkstepConfigurationParser.GetNullableIntValue(root, XmlMaxLength,
                allowUpdatingFromDocumentField ? default(int?) : 0, allowUpdatingFromDocumentField);

            var fontSettings = root.Element("fontSettings");
            // In normal mode font settings are always created, even without a node; in update mode
            // an absent node leaves them unset.
            if (!allowUpdatingFromDocumentField || fontSettings != null)
            {
                FontSettings = FontSettingsForms.FromXElement(fontSettings);
            }

            var inputValidationNode = root.Element("inputValidation");
            if (inputValidationNode != null)
            {
                // Any parse failure is rethrown tied to this field's Id, so the caller can see
                // which text box is misconfigured.
                try
                {
                    InputValidation = InputValidationBase.FromXElementFactory(inputValidationNode);
                }
                catch (Exception exception)
                {
                    throw WorkstepConfigurationParser.Exceptions.InvalidInputValidationConfigurationProvidedForTextBox(Id, exception);
                }

                // Input validation cannot be combined with a positive maximum length; zero,
                // negative or null limits are accepted.
                if (MaxLength.HasValue && MaxLength.Value > 0)
                {
                    throw WorkstepConfigurationParser.Exceptions.InvalidInputValidationConfigurationProvidedForTextBoxNotSupportInCombinationWithMaxLength(Id);
                }
            }

            // Keeping the existing value in update mode clears the values that come from the
            // document field, both in memory and in the XML, so they are read again from the
            // document.
            if (allowUpdatingFromDocumentField && KeepExistingValue)
            {
                MaxLength = null;
                RemoveChildNode(root, XmlMaxLength);
                IsMultiline = null;
                RemoveChildNode(root, XmlIsMultiline);
                IsPassword = null;
                RemoveChildNode(root, XmlIsPassword);
                IsFileSelect = null;
                RemoveChildNode(root, XmlIsFileSelect);
                Value = null;
                RemoveChildNode(root, XmlValue);

                // The keep flag is cleared too, so the same node is not treated as a keep request
                // again.
                KeepExistingValue = false;
                RemoveChildNode(root, XmlKeepExistingValue);
            }
        }

        /// <inheritdoc />
        protected override bool CheckElementNotSet()
        {
            // Any unset nullable property marks the element as not fully configured. Scroll and
            // comb are not checked because they can never be null.
            return base.CheckElementNotSet()
                   || !IsMultiline.HasValue
                   || !IsPassword.HasValue
                   || !IsFileSelect.HasValue
                   || !MaxLength.HasValue;
        }

        /// <summary>
        /// Gets or sets the value of the textbox.
        /// </summary>
        /// <value>
        /// The value of the textbox.
        /// </value>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the maximum length of the textbox.
        /// </summary>
        /// <value>
        /// The maximum length of the textbox.
        /// </value>
        public int? MaxLength { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [the textbox] is multiline.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [the textbox] is multiline; otherwise, <c>false</c>.
        /// </value>
        public bool? IsMultiline { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [the textbox] is password.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [the textbox] is password; otherwise, <c>false</c>.
        /// </value>
        public bool? IsPassword { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [the textbox] is file select.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [the textbox] is file select; otherwise, <c>false</c>.
        /// </value>
        public bool? IsFileSelect { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [the textbox] is scroll allowed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [the textbox] is scroll allowed; otherwise, <c>false</c>.
        /// </value>
        public bool IsScrollAllowed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [the textbox] is comb.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [the textbox] is comb; otherwise, <c>false</c>.
        /// </value>
        public bool IsComb { get; set; }

        /// <summary>
        /// Gets or sets the font settings.
        /// </summary>
        /// <value>
        /// The font settings.
        /// </value>
        public FontSettingsForms FontSettings { get; set; }

        /// <summary>
        /// Gets or sets the input validation.
        /// </summary>
        /// <value>
        /// The input validation.
        /// </value>
        public InputValidationBase InputValidation { get; set; }

        /// <inheritdoc />
        public override bool IsValueSet() => !string.IsNullOrWhiteSpace(Value);

        /// <inheritdoc />
        public override bool IsValidDuplicate(FormsElement duplicate)
        {
            // A duplicate must be a text box with the same Id. Further checks cast without a type
            // test, so this check must come first.
            if (!(duplicate is TextBox) || Id != duplicate.Id)
            {
                return false;
            }

            // Value can by empty if keepExistingValue is true
            if (!string.Equals(Value, ((TextBox)duplicate).Value))
            {
                return false;
            }

            // Both validations must be present or both absent.
            if (InputValidation != null || ((TextBox)duplicate).InputValidation != null)
            {
                if (InputValidation == null || ((TextBox)duplicate).InputValidation == null)
                {
                    return false;
                }

                // This returns false when the validations differ.
                if (!InputValidation.Equals(((TextBox)duplicate).InputValidation))
                {
                    return false;
                }
            }

            return true;
        }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Information about a textBox in this forms group");
            }

            AppendComments(writer, outputDefinition.AddXmlComments);
            writer.WriteStartElement(XmlRoot);

            base.AppendToDocument(writer, outputDefinition);

            // Minified output drops every layout and value setting; only the base data and input
            // validation are written.
            if (!outputDefinition.EnableMinifiedFormsSerialization)
            {
                // Null flags are left out so a document loaded in update mode writes back without
                // fixed values.
                if (IsMultiline != null)
                {
                    WriteElement(writer, outputDefinition.AddXmlComments, XmlIsMultiline, IsMultiline.Value,
                        "Is the textBox multiline. Possible values: '1' more than one line can be entered, '0' only one line");
                }

                if (IsPassword != null)
                {
                    WriteElement(writer, outputDefinition.AddXmlComments, XmlIsPassword, IsPassword.Value,
                        "Is the textBox used for passwords. Possible values: '1' entered text should not be visible, '0' entered text can be visible");
                }

                if (IsFileSelect != null)
                {
                    WriteElement(writer, outputDefinition.AddXmlComments, XmlIsFileSelect, IsFileSelect.Value,
                        "Is the textBox is a file select or not. Possible values: '1' display file select, '0' no file select textBox");
                }

                WriteElement(writer, outputDefinition.AddXmlComments, XmlIsScrollAllowed, IsScrollAllowed,
                    "Is the textBox allowed to scroll longer text. Possible values: '1': the text can be scrolled, '0' the text cannot be scrolled");

                // Comb is meaningful only with a max length and with multiline, password and file
                // select all false; this is stated in the comment only and is not enforced here.
                WriteElement(writer, outputDefinition.AddXmlComments, XmlIsComb, IsComb, 
                    $"Is the comb flag set for the textBox. Meaningful only if '{XmlMaxLength}' is set and if '{XmlIsMultiline}', '{XmlIsPassword}' and '{XmlIsFileSelect}' are set to false. Possible values: '1': the field is automatically divided into as many equally spaced positions, or combs, as the value of '{XmlMaxLength}', and the text is laid out into those combs., '0' the text is not combed. ");

                if (Value != null)
                {
                    WriteElement(writer, outputDefinition.AddXmlComments, XmlValue, Value, "The value of the textBox or empty if no text is set");
                }

                if (MaxLength.HasValue)
                {
                    WriteElement(writer, outputDefinition.AddXmlComments, XmlMaxLength, MaxLength.Value,
                        "The maximum of characters in the textBox. -1 if not limited");
                }

                if (FontSettings != null)
                {
                    FontSettings.AppendToDocument(writer, outputDefinition);
                }
            }

            // Input validation is written even in minified output.
            if (InputValidation != null)
            {
                InputValidation.AppendToDocument(writer, outputDefinition);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Creates a text box from the passed XML element.
        /// </summary>
        /// <param name="root">The root XML element to parse.</param>
        /// <param name="allowUpdatingFromDocumentField">Flag which indicates that the empty values are allowed in the configuration and reload from the document field (not required if root is null)</param>
        /// <returns>
        /// The text box element or null if passed root was null.
        /// </returns>
        public static TextBox FromXElement(XElement root, bool allowUpdatingFromDocumentField)
        {
            if (root == null)
            {
                return null;
            }

            return new TextBox(root, allowUpdatingFromDocumentField);
        }
    }
}
