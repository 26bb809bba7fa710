using System.Collections.Generic;
using System.Xml;
using static quateza.WorkstepController.Types.Enums;

namespace quateza.WorkstepController.Types.Transaction
{
    /// <summary>
    /// Configurable entity for transaction code settings.
    /// </summary>
    public class TransactionCodeConfiguration : ConfigElement
    {
        /// <summary>
        /// Placeholder for transaction id. Used in message, textBody and htmlBody.
        /// </summary>
        public const string TransactionIdPlaceholder = "{tId}";

        /// <summary>
        /// Placeholder for token. Used in message, textBody and htmlBody. 
        /// </summary>
        public const string TokenPlaceholder = "{Token}";

        /// <summary>
        /// Xml root element of this XmlElement.
        /// </summary>
        public const string XmlRoot = "TransactionCodeConfiguration";

        /// <summary>
        /// Name of the xml attribute that identifies the transaction configuration.
        /// </summary>
        private const string XmlAttrTrConfId = "trConfId";

        /// <summary>
        /// Name of the xml attribute that specifies the language of the transaction configuration.
        /// </summary>
        private const string XmlAttrTrLanguage = "language";

        /// <summary>
        /// Comments to be used in the document according to the Elements they have.
        /// </summary>
        private static readonly Dictionary<string, string> s_Xmlcomments = new Dictionary<string, string>()
        {
            { "Message",            "[SMS]Message used to send a transaction code to the client. The message has to contain the placeholder \'{tId}\' for the transactionId and the placeholder \'{Token}\' for the token."},
            { "Subject",            "[Mail]Subject of the mail to be sent for verification."},
            { "FromAddress",        "[Mail]E-Mail address to be used in the From-Field. This allows the recipient to reply to the e-mail."},
            { "TextBody",           "[Mail]Body of the email for text only e-mail clients. This text has to contain the placeholder \'{tId}\' for the transactionId and the placeholder \'{Token}\' for the token."},
            { "Htmlbody",           "[Mail]Body of the email for e-mail Clients displaying HTML content. This has to contain the placeholder \'{tId}\' for the transactionId and the placeholder \'{Token}\' for the token."}
        };

        /// <summary>
        /// Backing field so that Language holds either null or a non-blank value, never an empty or
        /// whitespace-only string.
        /// </summary>
        private string _language;

        /// <summary>
        /// The id of this transaction configuration element.
        /// If set, this configuration can be referenced by a 'sig' or 'authentication' element;
        /// if empty, this configuration is used as default configuration.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Language of the transaction code configuration, if this configuration should only be used for a certain language.
        /// If only one configuration is specified and a language is set, this configuration will be used as default
        /// If multiple configurations are specified and one configuration has a language specified the other configuration can then be used as default. 
        /// </summary>
        public string Language 
        {
            get => _language;
            // Blank or whitespace input collapses to null, so a missing attribute and an empty one
            // read back the same, and the writer then omits the attribute.
            set => _language = string.IsNullOrWhiteSpace(value) ? null : value;
        }

        /// <summary>
        /// Content of the message/mail to be sent is stored in a dictionary of (xmlNodeName, message).
        /// </summary>
        public Dictionary<string, string> MessageParts = new Dictionary<string, string>();

        /// <summary>
        /// Hash algorithm used for document binding.
        /// </summary>
        public HashAlgorithms? HashAlgorithm { get; set; }

        /// <summary>
        /// Appends the content of this class to the given XmlWriter-document.
        /// </summary>
        /// <param name="writer">The writer to be used for writing the document.</param>
        /// <param name="outputDefinition">Outputdefinition which specifies whether xmlcomments are added.</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // The comments go before the start element, so they land in the parent element and not
            // inside this one.
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Single TransactionCodeConfiguration.");
                writer.WriteComment("Attribute 'trConfId': If set this configuration can be referenced by a 'sig' or 'authentication' element, if empty this configuration is used as default configuration. Multiple ids must use different language attributes!");
                writer.WriteComment("Attribute 'language': If the language attribute is set, the WSC tries to determine the correct language using TransactionInformation.UsedLanguage. If only one configuration is applied with a language attribute, this configuration will be the default. If multiple configurations are applied, one must have an empty/non existing language attribute to act as default configuration");
            }

            writer.WriteStartElement(TransactionCodeConfiguration.XmlRoot);
            // Id is written even when null or empty; an empty trConfId marks the default
            // configuration, so the attribute is always present on output.
            writer.WriteAttributeString(XmlAttrTrConfId, this.Id);
            if (!string.IsNullOrWhiteSpace(Language))
            {
                writer.WriteAttributeString(XmlAttrTrLanguage, this.Language);
            }

            // Elements come out in dictionary enumeration order, and each key becomes an element
            // name, so a key has to be a valid XML name or the writer fails.
            foreach (var key in this.MessageParts.Keys)
            {
                // Keys without an entry in s_Xmlcomments get an empty comment string.
                string comment = (outputDefinition.AddXmlComments && s_Xmlcomments.ContainsKey(key)) ? s_Xmlcomments[key] : "";
                WriteElement(writer, outputDefinition.AddXmlComments, key, this.MessageParts[key], comment);
            }

            if (HashAlgorithm.HasValue)
            {
                // The enum member name is written, which is the form FromXElement parses back
                // case-insensitively.
                WriteElement(writer, outputDefinition.AddXmlComments, "hashAlgorithmIdentifier", System.Enum.GetName(typeof(HashAlgorithms), HashAlgorithm), "Hash algorithm used for document binding.");                
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Initializes with the XElement of transactionCodeConfiguration.
        /// </summary>
        public static TransactionCodeConfiguration FromXElement(System.Xml.Linq.XElement root)
        {
            if (root != null)
            {
                TransactionCodeConfiguration instance = new TransactionCodeConfiguration();
                instance.Id = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrTrConfId);
                instance.Language = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrTrLanguage);
                // The default of "" lets an absent element leave HashAlgorithm null rather than
                // forcing a value.
                var hashAlgorithmString = WorkstepConfigurationParser.GetValue(root, "hashAlgorithmIdentifier", "");
                if(!string.IsNullOrEmpty(hashAlgorithmString))
                {
                    instance.HashAlgorithm = (HashAlgorithms)WorkstepConfigurationParser.EnumParse(typeof(HashAlgorithms), hashAlgorithmString, true);
                }
                // Every child except hashAlgorithmIdentifier becomes a message part, including
                // element names not listed in s_Xmlcomments.
                foreach (var item in root.Elements())
                {
                    if(item.Name.LocalName != "hashAlgorithmIdentifier")
                    {
                        // Dictionary.Add throws on a duplicate key, so two children with the same
                        // local name make the whole parse fail.
                        instance.MessageParts.Add(item.Name.LocalName, item.Value);
                    }
                }
                return instance;
            }
            else
            {
                // A null root yields null; the container constructor skips null results.
                return null;
            }
        }
    }
}
