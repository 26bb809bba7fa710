/*
 * Holds the disclaimer for a disposable certificate request, with its checkbox texts, checkbox
 * title, language code and legal info, and converts it to and from XML. FromXElement reads the
 * element names declared as constants here. FromXElementDeprecatedFormat reads
 * certificateDisclaimer-prefixed names for the text, checkboxes and title, but uses the same names
 * as FromXElement for language and legal info. Both readers return null unless they find a
 * non-empty disclaimer text. AppendToDocument writes only the constant names, and shortens the
 * text when the output is used for logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Auditing
{
    public class AuditTrailDisposableDisclaimerInfo : ConfigElement
    {
        public const string XmlRoot = "AuditTrailDisposableDisclaimerInfo";

        public const string XmlDisclaimerText = "DisclaimerText";

        /// <summary>
        /// CheckboxesTexts is the container element, and it holds one CheckboxText child per
        /// checkbox.
        /// </summary>
        public const string XmlCheckboxesTexts = "CheckboxesTexts";
        public const string XmlCheckboxText = "CheckboxText";
        public const string XmlCheckboxesTitle = "CheckboxesTitle";

        public const string XmlLanguageCode = "LanguageCode";

        public const string XmlAuditTrailConsentFormLegalInfo = "AuditTrailConsentFormLegalInfo";

        #region ctor

        public AuditTrailDisposableDisclaimerInfo()
        {
        }

        #endregion

        #region properties

        private string disclaimerText;

        public string DisclaimerText
        {
            get { return disclaimerText; }
            set { disclaimerText = value; }
        }

        /// <summary>
        /// Order matters: GetDisposableCertificateDisclaimerCheckboxesAsString numbers the entries
        /// from 1 by their index in this array.
        /// </summary>
        private string[] checkboxesTexts;

        public string[] CheckboxesTexts
        {
            get { return checkboxesTexts; }
            set { checkboxesTexts = value; }
        }

        private string checkboxesTitle;

        public string CheckboxesTitle
        {
            get { return checkboxesTitle; }
            set { checkboxesTitle = value; }
        }

        private string languageCode;

        public string LanguageCode
        {
            get { return languageCode; }
            set { languageCode = value; }
        }

        private string legalInfo;

        public string LegalInfo
        {
            get { return legalInfo; }
            set { legalInfo = value; }
        }
        #endregion

        /// <summary>
        /// Returns null when there are no checkboxes. Each entry holds a newline, the number and the
        /// checkbox text. For the texts "a" and "b": "\nCheckbox-Nr. 1: a,\nCheckbox-Nr. 2: b".
        /// </summary>
        public string GetDisposableCertificateDisclaimerCheckboxesAsString()
        {
            string ret = null;
            // The null-conditional length lets a null array run zero iterations, so ret stays null
            // exactly as it does for an empty array.
            for (int i = 0; i < (CheckboxesTexts?.Length ?? 0); i++)
            {
                // Appending to a null string in C# treats it as empty, so the first entry needs no
                // special case. The comma is left off only after the last index.
                ret += $"\nCheckbox-Nr. {i+1}: {CheckboxesTexts[i]}" + (i != CheckboxesTexts.Length - 1 ? "," : string.Empty);
            }
            return ret;
        }

        /// <summary>
        /// All fields are read first, but an object is built only when DisclaimerText is non-empty.
        /// When the text is missing or empty, the title, checkboxes, language and legal info are
        /// dropped along with it.
        /// </summary>
        public static AuditTrailDisposableDisclaimerInfo FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            var disclaimerText = XmlUtils.GetValue(root, XmlDisclaimerText, null);

            var checboxesTexts = new List<string>();
            // A missing container yields an empty array rather than null. The texts keep document
            // order, and only direct CheckboxText children count.
            var checkboxesNode  = root.Element(XmlCheckboxesTexts);
            if (checkboxesNode != null)
            {
                var checkboxesTextsNodes = checkboxesNode.Elements(XmlCheckboxText);
                checboxesTexts.AddRange(checkboxesTextsNodes.Select(node => node.Value));
            }
         
            var checkBoxesTitle = XmlUtils.GetValue(root, XmlCheckboxesTitle, null);

            var language = XmlUtils.GetValue(root, XmlLanguageCode, null);

            var legalInfo = XmlUtils.GetValue(root, XmlAuditTrailConsentFormLegalInfo, null);


            if (!String.IsNullOrEmpty(disclaimerText))
            {
                return new AuditTrailDisposableDisclaimerInfo
                {
                    DisclaimerText = disclaimerText,
                    CheckboxesTitle = checkBoxesTitle,
                    CheckboxesTexts = checboxesTexts.ToArray(),
                    LanguageCode = language,
                    LegalInfo = legalInfo,
                };
            }

            return null;
        }

        /// <summary>
        /// Follows the same result rules as FromXElement, reading the alternative names for the
        /// text, the checkbox container, each checkbox entry and the title.
        /// </summary>
        public static AuditTrailDisposableDisclaimerInfo FromXElementDeprecatedFormat(XElement root)
        {
            var disclaimerText = XmlUtils.GetValue(root, "certificateDisclaimerText", null);
            var checboxesTexts = new List<string>();
            var checkboxesNode = root.Element("certificateDisclaimerCheckboxesTexts");
            if (checkboxesNode != null)
            {
                var checkboxesTextsNodes = checkboxesNode.Elements("certificateDisclaimerCheckboxesText");
                checboxesTexts.AddRange(checkboxesTextsNodes.Select(node => node.Value));
            }
            var checkBoxesTitle = XmlUtils.GetValue(root, "certificateDisclaimerCheckboxesTitle", null);

            var language = XmlUtils.GetValue(root, XmlLanguageCode, null);

            var legalInfo = XmlUtils.GetValue(root, XmlAuditTrailConsentFormLegalInfo, null);


            if (!String.IsNullOrEmpty(disclaimerText))
            {
                return new AuditTrailDisposableDisclaimerInfo
                {
                    DisclaimerText = disclaimerText,
                    CheckboxesTitle = checkBoxesTitle,
                    CheckboxesTexts = checboxesTexts.ToArray(),
                    LanguageCode = language,
                    LegalInfo = legalInfo,
                };
            }

            return null;
        }

        /// <summary>
        /// The root element is always written, even when every value is empty. Each child is
        /// omitted when its value is null or empty; the checkbox container is omitted when the
        /// array is null or has no entries. Children are written in this order: text, checkboxes,
        /// title, language, legal info.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Information about the disposable certificate request");
            }

            writer.WriteStartElement(XmlRoot);
            if (!string.IsNullOrEmpty(DisclaimerText))
                {
                    //This does not belong into the audit trail xml, but we do it anyway
                    //for the logging
                    if (outputDefinition.UsedForLogging)
                    {
                        // The text is cut to 100 characters before line breaks are removed, so the
                        // logged text can be shorter than 100 characters. For example, a
                        // 250-character text with one Environment.NewLine in its first 100
                        // characters yields 100 characters minus the length of that newline,
                        // followed by "...". The "..." is added even when the text was short
                        // enough not to be cut.
                        string disclaimerTextSubstring = DisclaimerText.Substring(0, Math.Min(100, DisclaimerText.Length));
                        disclaimerTextSubstring = disclaimerTextSubstring.Replace(Environment.NewLine, String.Empty);
                        XmlUtils.WriteElement(writer, XmlDisclaimerText, disclaimerTextSubstring + "...");
                    }
                    else
                    {

                        XmlUtils.WriteElement(writer, XmlDisclaimerText, DisclaimerText);

                    }
                }

                if ((CheckboxesTexts != null) && (CheckboxesTexts.Length > 0))
                {
                    writer.WriteStartElement(XmlCheckboxesTexts);
                    foreach (var item in CheckboxesTexts)
                    {
                        writer.WriteElementString(XmlCheckboxText, item);
                    }
                    writer.WriteEndElement();
                }

                if (!String.IsNullOrEmpty(CheckboxesTitle))
                {
                    XmlUtils.WriteElement(writer, XmlCheckboxesTitle, CheckboxesTitle);
                }

                if (!String.IsNullOrEmpty(LanguageCode))
                {
                    XmlUtils.WriteElement(writer, XmlLanguageCode, LanguageCode);
                }

                if (!String.IsNullOrEmpty(LegalInfo))
                {
                    XmlUtils.WriteElement(writer, XmlAuditTrailConsentFormLegalInfo, LegalInfo);
                }

                writer.WriteEndElement();
        }
    }
}
