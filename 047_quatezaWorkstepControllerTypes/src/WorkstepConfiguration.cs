/*
 * Extends the generic workstep configuration with third-party-check skipping, signature plugin
 * configurations, auditing tools, transaction code configurations and optional documents. Each of
 * these is parsed from its own child element and written back after the inherited inner elements.
 * The skipThirdPartyChecks attribute and these extra parts are written only when the output is for
 * a manager or creator.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.SignAnywhere;
using quateza.WorkstepController.Types.Transaction;

namespace quateza.WorkstepController.Types
{
    public class WorkstepConfiguration : GenericWorkstepConfiguration
    {
        public const string XmlRoot = "workstepConfiguration";
        private const string XmlSkipThirdPartyChecks = "skipThirdPartyChecks";

        /// <summary>
        /// Starts with an empty plugin list and checks enabled. The XElement constructors do not
        /// chain to this one.
        /// </summary>
        public WorkstepConfiguration()
        {
            SignaturePluginConfigurations = new List<SignaturePluginConfiguration>();
            SkipThirdPartyChecks = false;
        }

        /// <summary>
        /// Wraps the flag into a new ParsingDefinition with AllowUpdatingFromDocumentFields set,
        /// then delegates to the main parsing constructor.
        /// </summary>
        public WorkstepConfiguration(XElement root, bool allowUpdatingFromDocumentFields = false) : this(root, new ParsingDefinition() { AllowUpdatingFromDocumentFields = allowUpdatingFromDocumentFields })
        {
        }

        /// <summary>
        /// The base constructor parses first. With a null root this constructor returns at once, so
        /// every property declared here keeps its language default. SignaturePluginConfigurations
        /// then stays null, which the writer checks for. A null parsingDefinition is replaced by a
        /// new one.
        /// </summary>
        public WorkstepConfiguration(XElement root, ParsingDefinition parsingDefinition) : base(root)
        {
            if (root == null)
            {
                return;
            }
            if (parsingDefinition == null)
            {
                parsingDefinition = new ParsingDefinition();
            }

            SkipThirdPartyChecks = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlSkipThirdPartyChecks, false);
            ReadFromXml(root, parsingDefinition);
            AuditingToolsConfiguration = SignAnywhere.AuditingToolsConfiguration.FromXElement(root.Element("AuditingToolsConfiguration"));
            SignaturePluginConfigurations = new List<SignaturePluginConfiguration>();
            TransactionCodeConfigurations = Transaction.TransactionCodeConfigurations.FromXElement(root.Element("TransactionCodeConfigurations"), false);
            // GetNodes may return null. Plugin entries for which FromXElement returns null are
            // skipped rather than added.
            var signaturePluginConfigurationNodes = WorkstepConfigurationParser.GetNodes(root, "signaturePluginConfiguration", parsingDefinition.AllowStructuralProblems);
            if (signaturePluginConfigurationNodes != null)
            {
                foreach (var signaturePluginConfigurationNode in signaturePluginConfigurationNodes)
                {
                    var signaturePluginConfiguration = SignaturePluginConfiguration.FromXElement(signaturePluginConfigurationNode, false);
                    if (signaturePluginConfiguration != null)
                    {
                        SignaturePluginConfigurations.Add(signaturePluginConfiguration);
                    }
                }
            }
            OptionalDocuments = Types.OptionalDocuments.FromXElement(root.Element("OptionalDocuments"));
        }

        public bool SkipThirdPartyChecks { get; set; }
        public List<SignaturePluginConfiguration> SignaturePluginConfigurations { get; set; }
        public AuditingToolsConfiguration AuditingToolsConfiguration { get; set; }
        public TransactionCodeConfigurations TransactionCodeConfigurations { get; set; }
        public OptionalDocuments OptionalDocuments { get; set; }

        #region GenericWorkstepConfiguration members
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The workstep configuration used to create the workstep.");
                writer.WriteComment("Optional attribute '" + XmlSkipThirdPartyChecks + "': If set to 1, no third party checks are performed to speed up workstep creation. If set to 0 all validity checks to third parties are done.");
            }

            // The XML comments are written before the start element. The attribute must be written
            // before AppendInnerElementsToDocument, because XmlWriter accepts attributes only
            // before an element's child content.
            writer.WriteStartElement(XmlRoot);

            if (outputDefinition.IsManagerOrCreator)
            {
                WorkstepConfigurationParser.WriteAttribute(writer, XmlSkipThirdPartyChecks, SkipThirdPartyChecks);
            }
            AppendInnerElementsToDocument(writer, outputDefinition);

            writer.WriteEndElement();
        }

        protected override void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            base.AppendInnerElementsToDocument(writer, outputDefinition);
            // The inherited elements are written for every output. Everything after this check is
            // written only for manager or creator output, in the order plugins, auditing tools,
            // transaction codes, optional documents.
            if (!outputDefinition.IsManagerOrCreator)
            {
                return;
            }

            if (SignaturePluginConfigurations != null)
            {
                foreach (SignaturePluginConfiguration signaturePluginConfiguration in SignaturePluginConfigurations)
                {
                    signaturePluginConfiguration.AppendToDocument(writer, outputDefinition);
                }
            }

            AuditingToolsConfiguration?.AppendToDocument(writer, outputDefinition);
            TransactionCodeConfigurations?.AppendToDocument(writer, outputDefinition);
            OptionalDocuments?.AppendToDocument(writer, outputDefinition);
        }
        #endregion
    }
}
