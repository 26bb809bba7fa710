/*
 * Holds the settings of an ad-hoc workstep, reads them from an XML element and writes them back
 * through an XmlWriter. The XElement constructor lets the base class read the shared settings
 * first. It then requires either a SigTemplate element or DefaultWidth/DefaultHeight, but not
 * both, and reads each sub-configuration through its own FromXElement. AppendToDocument writes the
 * base's inner elements under a public scope, then every sub-configuration that is set. Signature
 * plugin and transaction code configurations are written only for manager output. The
 * GeneralPolicies and ViewerPreferences setters both apply the same rule, so whichever is assigned
 * second forces the signature-log preference to "false" when reloading finished worksteps is
 * disallowed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Quatevio.Ssp.Common;
using quateza.WorkstepConfigurationTypes;
using quateza.WorkstepController.Types.ChangeStatus;
using quateza.WorkstepController.Types.Exceptions;
using quateza.WorkstepController.Types.FinalizeWorkstep;
using quateza.WorkstepController.Types.Log;
using quateza.WorkstepController.Types.SignAnywhere;
using quateza.WorkstepController.Types.Transaction;

namespace quateza.WorkstepController.Types
{
    public partial class AdhocWorkstepConfiguration : WorkstepSettings
    {
        #region W8
        /// <summary>
        /// Read with a default of false and written only when true, so a false value leaves no
        /// element in the output.
        /// </summary>
        public bool EnforceBiometricAuthentication { get; set; }

        /// <summary>
        /// Unlike EnforceBiometricAuthentication, this is always written, even when false.
        /// </summary>
        public bool NoSequenceEnforced { get; set; }

        public ParseFormFields ParseForFormFields { get; set; }

        public AdhocPolicy AdhocPolicy { get; set; }

        public PictureAnnotationConfigurationBase PictureAnnotationsDefaults { get; set; }

        /// <summary>
        /// Set to an empty list by either constructor when a root is given; on output the entries
        /// are written only for manager output.
        /// </summary>
        public List<SignaturePluginConfiguration> SignaturePluginConfigurations { get; set; }

        /// <summary>
        /// Written only when the output definition is for the manager; engine output omits it.
        /// </summary>
        public TransactionCodeConfigurations TransactionCodeConfigurations { get; set; }

        public SigStringParsingConfiguration SigStringParsingConfiguration { get; set; }

        public LinkParsingConfiguration LinkParsingConfiguration { get; set; }
        public const string XmlRoot = "AdhocWorkstepConfiguration";
        /// <summary>
        /// DefaultWidth and DefaultHeight are only read, as an alternative to a SigTemplate
        /// element; on output the size is carried by the SigTemplate instead.
        /// </summary>
        public const string XmlDefaultWidth = "DefaultWidth";
        public const string XmlDefaultHeight = "DefaultHeight";

        private GeneralPolicies _generalPolicies;
        public GeneralPolicies GeneralPolicies
        {
            get { return _generalPolicies; }
            set
            {
                _generalPolicies = value;
                // When ViewerPreferences is still null, the null-conditional call does nothing;
                // the ViewerPreferences setter repeats the check, so the rule holds whichever
                // property is assigned first.
                if (_generalPolicies != null && !_generalPolicies.AllowReloadOfFinishedWorkstep.Value)
                {
                    //if reload is not allowed we need to disable the log functionality which is contained in the viewer preferences
                    ViewerPreferences?.Preferences?.AddOrUpdate(ViewerPreferences.XmlPreferenceSaveSignatureLog, "false");
                }
            }
        }

        public FinalizeActions FinalizeActions { get; set; }


        private ViewerPreferences _viewerPreferences;
        public ViewerPreferences ViewerPreferences
        {
            get { return _viewerPreferences; }
            set
            {
                _viewerPreferences = value;
                // Mirror of the GeneralPolicies setter: a preferences object assigned after
                // restrictive policies gets the signature-log preference overwritten to "false".
                if (GeneralPolicies != null
                    && !GeneralPolicies.AllowReloadOfFinishedWorkstep.Value)
                {
                    //if reload is not allowed we need to disable the log functionality which is contained in the viewer preferences
                    _viewerPreferences?.Preferences?.AddOrUpdate(ViewerPreferences.XmlPreferenceSaveSignatureLog, "false");
                }
            }
        }

        public SigTemplate SigTemplate { get; set; }

        /// <summary>
        /// Only this constructor creates a default SigTemplate; every other property stays null.
        /// </summary>
        public AdhocWorkstepConfiguration()
        {
            SignaturePluginConfigurations = new List<SignaturePluginConfiguration>();
            SigTemplate = new SigTemplate();
        }
        /// <summary>
        /// With a null root, nothing is assigned, so SigTemplate and SignaturePluginConfigurations
        /// stay null; AppendToDocument tolerates both.
        /// </summary>
        public AdhocWorkstepConfiguration(XElement root)
            : base(root)
        {
            if (root != null)
            {
                //now read the values from XML

                base.ReadFromXml(root);

                var sigTemplateElement = root.Element(SigTemplate.XmlRoot);
                var defaultHeightElement = root.Element(XmlDefaultHeight);
                var defaultWidthElement = root.Element(XmlDefaultWidth);

                // Size source: a SigTemplate element alone is used as is. DefaultWidth and/or
                // DefaultHeight alone build a new SigTemplate. Both kinds together, or neither,
                // throw WorkstepConfigurationException.
                if (sigTemplateElement != null)
                {
                    if (defaultHeightElement != null || defaultWidthElement != null)
                    {
                        throw new WorkstepConfigurationException(WscTypesExceptionLogMessage.AdhocWorkstepConfigurationCannotContainSigTemplateAndDefaultWidthHeight);
                    }

                    SigTemplate = SigTemplate.FromXElement(sigTemplateElement);
                }
                else
                {
                    if (defaultHeightElement == null && defaultWidthElement == null)
                    {
                        throw new WorkstepConfigurationException(WscTypesExceptionLogMessage.AdhocWorkstepConfigurationRootRequiresSigTemplateRoot);
                    }

                    // One of the two size elements is enough; the missing one is read with a null
                    // default, e.g. only DefaultWidth gives a template with a width and a null
                    // height.
                    SigTemplate = new SigTemplate
                    {
                        Width = XmlUtils.GetFloatValue(root, XmlDefaultWidth, null),
                        Height = XmlUtils.GetFloatValue(root, XmlDefaultHeight, null)
                    };
                }

                EnforceBiometricAuthentication = XmlUtils.GetBoolValue(root, XmlEnforceBiometricAuthentication, false);

                // Defaults to false when the element is absent.
                NoSequenceEnforced = XmlUtils.GetBoolValue(root.Element(XmlNoSequenceEnforced), false);

                ParseForFormFields = ParseFormFields.FromXElement(root.Element(ParseFormFields.XmlRoot));

                PictureAnnotationsDefaults = PictureAnnotationConfigurationBase.FromXElement(root.Element(PictureAnnotationConfigurationBase.XmlRoot));

                AdhocPolicy = AdhocPolicy.FromXElement(root.Element(AdhocPolicy.XmlRoot));

                SignaturePluginConfigurations = new List<SignaturePluginConfiguration>();

                TransactionCodeConfigurations = TransactionCodeConfigurations.FromXElement(root.Element(TransactionCodeConfigurations.XmlRoot), false);

                AbsoluteExpiryDate = AbsoluteExpiryDateHelper.GetAbsoluteExpiryDateFromXml(root);

                // Every matching node is parsed; any whose parse returns null is skipped rather
                // than added.
                var signaturePluginConfigurationElements = XmlUtils.GetNodes(root, SignaturePluginConfiguration.XmlSignaturePluginConfiguration);
                foreach (var element in signaturePluginConfigurationElements)
                {
                    var signaturePluginConfiguration = SignaturePluginConfiguration.FromXElement(element, false);
                    if (signaturePluginConfiguration != null)
                    {
                        SignaturePluginConfigurations.Add(signaturePluginConfiguration);
                    }
                }

                SigStringParsingConfiguration = SigStringParsingConfiguration.FromXElement(root.Element(SigStringParsingConfiguration.XmlRoot));
                LinkParsingConfiguration = LinkParsingConfiguration.FromXElement(root.Element(LinkParsingConfiguration.XmlRoot));
                // ViewerPreferences is assigned before GeneralPolicies, so the signature-log
                // override is applied by the GeneralPolicies setter on the next line.
                ViewerPreferences = ViewerPreferences.FromXElement(root.Element(ViewerPreferences.XmlRoot), false);
                GeneralPolicies = GeneralPolicies.FromXElement(root.Element(GeneralPolicies.XmlRoot));
                FinalizeActions = FinalizeActions.FromXElement(root.Element(FinalizeActions.XmlRoot));
            }
        }

        /// <summary>
        /// Writes the root element, then the base's inner elements, then this class's own settings
        /// in a fixed order; the optional XML comments are emitted only when AddXmlComments is set.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Warning: do not remove Comment! If needed open the XML in Visual Studio");
            }

            writer.WriteStartElement("AdhocWorkstepConfiguration");

            // The base's inner elements are written with a new OutputDefinition built from the
            // given one with Scope set to ManagerAndEnginePublic. Everything after this uses the
            // caller's definition unchanged.
            AppendInnerElementsToDocument(writer, new OutputDefinition(outputDefinition) { Scope = WorkstepConfigurationScope.ManagerAndEnginePublic });

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Warning: do not remove Comment! If needed open the XML in Visual Studio");
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("W8");
            }

            #region W8
            if (EnforceBiometricAuthentication)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Default is false - so if its false the setting does not need to be in the xml");
                }
                XmlUtils.WriteElement(writer, XmlEnforceBiometricAuthentication, EnforceBiometricAuthentication);
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Warning: do not remove Comment! If needed open the XML in Visual Studio");
            }
            XmlUtils.WriteElement(writer, XmlNoSequenceEnforced, NoSequenceEnforced);

            // A configuration read from DefaultWidth/DefaultHeight is written back as a
            // SigTemplate element, not as the two size elements.
            SigTemplate?.AppendToDocument(writer, outputDefinition);

            ParseForFormFields?.AppendToDocument(writer, outputDefinition);

            AdhocPolicy?.AppendToDocument(writer, outputDefinition);

            PictureAnnotationsDefaults?.AppendToDocument(writer, outputDefinition);

            // The helper decides whether AbsoluteExpiryDate is written at all.
            AbsoluteExpiryDateHelper.AppendAbsoluteExpiryToXmlIfValid(writer, AbsoluteExpiryDate);

            // Requires both a non-null list and manager output; for the engine the plugin
            // configurations are left out entirely.
            if (SignaturePluginConfigurations != null && outputDefinition.IsManager)
            {
                foreach (var signaturePluginConfiguration in SignaturePluginConfigurations)
                {
                    signaturePluginConfiguration.AppendToDocument(writer, outputDefinition);
                }
            }

            if (TransactionCodeConfigurations != null && outputDefinition.IsManager)
            {
                TransactionCodeConfigurations.AppendToDocument(writer, outputDefinition);
            }

            SigStringParsingConfiguration?.AppendToDocument(writer, outputDefinition);
            LinkParsingConfiguration?.AppendToDocument(writer, outputDefinition);
            GeneralPolicies?.AppendToDocument(writer, outputDefinition);
            ViewerPreferences?.AppendToDocument(writer, outputDefinition);
            FinalizeActions?.AppendToDocument(writer, outputDefinition);

            #endregion

            // Closes the AdhocWorkstepConfiguration element opened at the start of this method.
            writer.WriteEndElement();
        }
        #endregion
    }
}
