using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// This class represents the disposable certificate terms of use text element in the Workstep configuration.
    /// </summary>
    public class DisposableCertificateDisclaimerTexts : ConfigElement
    {
        /// <summary>
        /// The xml root name of this element.
        /// </summary>
        public const string XmlRoot = "disposableCertificateDisclaimerTexts";

        private const string XmlCheckboxText = "CheckboxText";

        /// <summary>
        /// Initializes a new instance of the <see cref="DisposableCertificateDisclaimerTexts" /> class.
        /// </summary>
        public DisposableCertificateDisclaimerTexts()
        {
        }

        private string _Text;

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        private string[] _CheckboxesTexts;

        /// <summary>
        /// Gets or sets the checkboxes texts.
        /// </summary>
        /// <value>
        /// The checkboxes texts.
        /// </value>
        public string[] CheckboxesTexts
        {
            get { return _CheckboxesTexts; }
            set { _CheckboxesTexts = value; }
        }

		private string _CheckboxesTitle;

		/// <summary>
		/// Heading of all checkboxes
		/// </summary>
		public string CheckboxesTitle
		{
			get { return _CheckboxesTitle; }
			set { _CheckboxesTitle = value; }
		}

        private string _LanguageCode;

        /// <summary>
        /// Gets or sets the language code.
        /// </summary>
        /// <value>
        /// The language code.
        /// </value>
        public string LanguageCode
        {
            get { return _LanguageCode; }
            set { _LanguageCode = value; }
        }

        /// <summary>
        /// Append this element to an xml writer component.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="outputDefinition">The output definition.</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments) writer.WriteComment("Disposable Certificate Disclaimer Texts");

            writer.WriteStartElement(XmlRoot);

            if (!string.IsNullOrEmpty(this.LanguageCode))
            {
                if (outputDefinition.AddXmlComments) writer.WriteComment("language code");
                writer.WriteStartElement(nameof(LanguageCode));
                writer.WriteString(this.LanguageCode);
                writer.WriteEndElement();
            }

            if (!string.IsNullOrEmpty(this.Text))
            {
                if (outputDefinition.AddXmlComments) writer.WriteComment("text that contains Disclaimer text");
                writer.WriteStartElement(nameof(Text));
                writer.WriteString(this.Text);
                writer.WriteEndElement();
            }

            // This block is gated on Text, not on CheckboxesTitle. As a result, the title element
            // is written whenever Text is present, even when the title is null.
            if (!string.IsNullOrEmpty(this.Text))
            {
                if (outputDefinition.AddXmlComments) writer.WriteComment("text of checkboxes headline");
                writer.WriteStartElement(nameof(CheckboxesTitle));
                writer.WriteString(this.CheckboxesTitle);
                writer.WriteEndElement();
            }

            if (outputDefinition.AddXmlComments) writer.WriteComment("checkbox text");
            // The checkbox texts are joined with commas. When a text contains a comma or is empty,
            // each text is written in its own element, so that it reads back as it was.
            if (this.CheckboxesTexts != null && this.CheckboxesTexts.Any(text => string.IsNullOrEmpty(text) || text.Contains(",")))
            {
                writer.WriteStartElement(nameof(this.CheckboxesTexts));
                foreach (var text in this.CheckboxesTexts) writer.WriteElementString(XmlCheckboxText, text);
                writer.WriteEndElement();
            }
            else
                XmlUtils.WriteElement(writer, nameof(this.CheckboxesTexts), StringArray2String(this.CheckboxesTexts));
            writer.WriteEndElement();
        }

        private static string StringArray2String(string[] stringInput)
        {
            if(stringInput == null)
            {
		        return string.Empty;
            }
            // For example, ["a", "b"] is written as "a,b".
            return string.Join(",", stringInput);
        }

        private static string[] String2StringArray(string stringInput)
        {
			// Empty entries are dropped. For example, "a,,b" gives ["a", "b"], and an empty string
			// gives an empty array. A null input would throw, which is why FromXElement passes
			// string.Empty as the default.
			return stringInput.Split(new []{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Parse an xml elment and return an instance.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <returns></returns>
        public static DisposableCertificateDisclaimerTexts FromXElement(XElement root)
        {
            if (root == null)
                return null;

            return new DisposableCertificateDisclaimerTexts()
            {
                Text = XmlUtils.GetValue(root, nameof(Text), false),
                LanguageCode = XmlUtils.GetValue(root, nameof(LanguageCode), false),
				CheckboxesTitle = XmlUtils.GetValue(root, nameof(CheckboxesTitle), false),
                CheckboxesTexts = root.Element(nameof(CheckboxesTexts))?.HasElements == true
                    ? root.Element(nameof(CheckboxesTexts)).Elements(XmlCheckboxText).Select(text => text.Value).ToArray()
                    : String2StringArray(XmlUtils.GetValue(root, nameof(CheckboxesTexts), string.Empty)),

            };
        }
    }
}
