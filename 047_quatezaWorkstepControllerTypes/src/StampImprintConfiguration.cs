/*
 * Describes which details a signature stamp imprint shows and which font it uses, and converts
 * that setting to and from XML. FromXElement reads each flag from a child element with its own
 * fallback argument and parses the optional font size. It also accepts an alternative element name
 * for the transaction token flag. AppendToDocument writes every flag under its primary name, then
 * the font family, and the font size only when one is set.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types {

    public partial class StampImprintConfiguration : ConfigElement {
        public const String XmlRoot = "StampImprintConfiguration";
        private const String XmlDisplayExtraInformation = "DisplayExtraInformation";
        private const String XmlDisplayEmail = "DisplayEmail";
        private const String XmlDisplayTransactionId = "DisplayTransactionId";
        private const String XmlDisplayTransactionTokenFallback = "DisplayTransaktionToken"; // Typo in schema. Seems to be hardly used.
        private const String XmlDisplayTransactionToken = "DisplayTransactionToken";
        private const String XmlDisplayPhoneNumber = "DisplayPhoneNumber";
        private const String XmlOverrideLegacyStampImprint = "OverrideLegacyStampImprint";
        private const String XmlDisplayIp = "DisplayIp";
        private const String XmlDisplayName = "DisplayName";
        private const String XmlDisplaySignatureDate = "DisplaySignatureDate";
        private const String XmlFontFamily = "FontFamily";
        private const String XmlFontSize = "FontSize";

        /// <summary>
        /// Flags declared here have no initializer and start false; the three declared at the end
        /// of the class start true.
        /// </summary>
        public Boolean DisplayExtraInformation { get; set; }
        public Boolean DisplayEmail { get; set; }
        public Boolean OverrideLegacyStampImprint { get; set; }
        public Boolean DisplayIp { get; set; }
        public Boolean DisplayName { get; set; }
        public Boolean DisplaySignatureDate { get; set; }

        public string FontFamily { get; set; }
        /// <summary>
        /// Nullable, so an absent size stays distinct from any real size and can be skipped on
        /// output.
        /// </summary>
        public float? FontSize { get; set; }

        /// <summary>
        /// Creates a new Instance of StampImprintConfiguration using an XML structure
        /// </summary>
        public static StampImprintConfiguration FromXElement(XElement root) {
            // return null if null is transmitted
            if (root == null) {
                // Null input yields null rather than a default configuration.
                return null;

            }
            else {
                float? fontSize = null;
                // Blank or whitespace text leaves the size null. Otherwise XmlConvert.ToSingle
                // parses it in XML number format, so 10.5 becomes 10.5f, while 10,5 throws a
                // FormatException.
                string xmlFontSize = WorkstepConfigurationParser.GetValue(root, XmlFontSize, true);
                if (!String.IsNullOrWhiteSpace(xmlFontSize))
                    fontSize = XmlConvert.ToSingle(xmlFontSize); 

                // The token flag is read first under its primary name, and the alternative name is
                // consulted only when that text is null; both paths pass true as the fallback.
                // Example: if the primary read is null and the alternative element holds false,
                // the flag comes out false.
                string displayTransactionToken = WorkstepConfigurationParser.GetValue(root, XmlDisplayTransactionToken, true);

                bool displayTransactionTokenBool = displayTransactionToken == null ? 
                    WorkstepConfigurationParser.GetBoolValue(root, XmlDisplayTransactionTokenFallback, true) :
                    WorkstepConfigurationParser.GetBoolValue(displayTransactionToken, true);

                // Fallback arguments differ per flag: null for the extra information, email, IP,
                // name and date flags, false for OverrideLegacyStampImprint, and true for
                // transaction id and phone number. FontFamily is trimmed, and ?. keeps a null
                // result null.
                return new StampImprintConfiguration {
                    DisplayExtraInformation = WorkstepConfigurationParser.GetBoolValue(root, XmlDisplayExtraInformation, null),
                    OverrideLegacyStampImprint = WorkstepConfigurationParser.GetBoolValue(root, XmlOverrideLegacyStampImprint, false),
                    DisplayTransactionId = WorkstepConfigurationParser.GetBoolValue(root, XmlDisplayTransactionId, true),
                    DisplayTransactionToken = displayTransactionTokenBool,
                    DisplayPhoneNumber = WorkstepConfigurationParser.GetBoolValue(root, XmlDisplayPhoneNumber, true),
                    DisplayEmail = WorkstepConfigurationParser.GetBoolValue(root, XmlDisplayEmail, null),
                    DisplayIp = WorkstepConfigurationParser.GetBoolValue(root, XmlDisplayIp, null),
                    DisplayName = WorkstepConfigurationParser.GetBoolValue(root, XmlDisplayName, null),
                    DisplaySignatureDate = WorkstepConfigurationParser.GetBoolValue(root, XmlDisplaySignatureDate, null),
                    FontFamily = WorkstepConfigurationParser.GetValue(root, XmlFontFamily, true)?.Trim(),
                    FontSize = fontSize,
                };
            }
        }

        /// <summary>
        /// No leading explanatory comment is written for this element; each flag instead passes
        /// AddXmlComments to WriteElement with its own description.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition) {
            writer.WriteStartElement(XmlRoot);
            {
                WriteElement(writer, outputDefinition.AddXmlComments,
                    XmlDisplayExtraInformation,
                    DisplayExtraInformation,
                    "Defines if extra information should be added to the stamp.");
                WriteElement(writer, outputDefinition.AddXmlComments,
                    XmlOverrideLegacyStampImprint,
                    OverrideLegacyStampImprint,
                    "Defines if the standard stamp for a specific signature type should be rendered or if a signature independent stamp should be rendered.");
                WriteElement(writer, outputDefinition.AddXmlComments,
                    XmlDisplayTransactionId,
                    DisplayTransactionId,
                    "Defines if the transactionId should be displayed. Only useful for transactionCode signatures.");
                // The token flag is always written under the primary name, so the alternative
                // spelling accepted by FromXElement is never produced on output.
                WriteElement(writer, outputDefinition.AddXmlComments,
                    XmlDisplayTransactionToken,
                    DisplayTransactionToken,
                    "Defines if the transactionToken should be displayed. Only useful for transactionCode signatures.");
                WriteElement(writer, outputDefinition.AddXmlComments,
                    XmlDisplayPhoneNumber,
                    DisplayPhoneNumber,
                    "Defines if the phone number should be displayed. Only useful for transactionCode signatures.");
                WriteElement(writer, outputDefinition.AddXmlComments,
                    XmlDisplayEmail,
                    DisplayEmail,
                    "Defines if the email adress should be displayed.");
                WriteElement(writer, outputDefinition.AddXmlComments,
                    XmlDisplayIp,
                    DisplayIp,
                    "Defines if the IP adress should be displayed.");
                WriteElement(writer, outputDefinition.AddXmlComments,
                    XmlDisplayName,
                    DisplayName,
                    "Defines if the name should be displayed.");
                WriteElement(writer, outputDefinition.AddXmlComments,
                    XmlDisplaySignatureDate,
                    DisplaySignatureDate,
                    "Defines if if the signature date should be displayed.");

                // FontFamily is passed to WriteElement on every call, trimmed, even when null,
                // while FontSize is guarded so a null size emits nothing.
                WriteElement(writer, outputDefinition.AddXmlComments, XmlFontFamily, FontFamily?.Trim(),"Defines the font family for the stamp imprint.");
                if (FontSize.HasValue)
                    WriteElement(writer, outputDefinition.AddXmlComments, XmlFontSize, FontSize.Value ,"Defines the font size for the stamp imprint.");
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// The body is empty, so instances rely on the property initializers: the transaction id,
        /// token and phone number flags start true and the rest start false.
        /// </summary>
        public StampImprintConfiguration() {
        }

        /// <summary>
        /// These true initializers match the true fallbacks that FromXElement passes for the same
        /// three flags.
        /// </summary>
        public Boolean DisplayTransactionId { get; set; } = true;
        public Boolean DisplayTransactionToken { get; set; } = true;
        public Boolean DisplayPhoneNumber { get; set; } = true;
    }
}
