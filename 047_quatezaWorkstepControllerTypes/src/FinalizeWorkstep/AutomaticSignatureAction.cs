namespace quateza.WorkstepController.Types.FinalizeWorkstep
{
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Definition of a action the server should perform when finalizing the workstep - automatic signing a document with a predefined signature
    /// </summary>
    /// <seealso cref="quateza.WorkstepController.Types.FinalizeWorkstep.AbstractFinalizeAction" />
    public class AutomaticSignatureAction : AbstractFinalizeAction
    {
        /// <summary>
        /// The XML root
        /// </summary>
        public const string XmlRoot = "AutomaticSignature";

        /// <summary>
        /// The XML signature identifier
        /// </summary>
        protected const string XmlSigId = "sigId";

        /// <summary>
        /// Gets or sets the signature identifier of the signature to use.
        /// </summary>
        /// <value>
        /// The signature identifier.
        /// </value>
        public string SigId { get; set; }

        /// <inheritdoc />
        public AutomaticSignatureAction()
            : this(nameof(AutomaticSignatureAction))
        {
        }

        /// <inheritdoc />
        protected AutomaticSignatureAction(string finalizeActionName)
            : base(finalizeActionName)
        {
        }

        /// <inheritdoc />
        public AutomaticSignatureAction(XElement root)
            : this(root, nameof(AutomaticSignatureAction))
        {
        }

        /// <inheritdoc />
        public AutomaticSignatureAction(XElement root, string finalizeActionName)
            : base(root, finalizeActionName)
        {
            // LockFormsAction chains here and then sets its own event type after this one, so the
            // subclass value wins.
            ParseXElement(root);
            AuditTrailEventType = "FinalizeActionAutomaticSignature";
        }

        /// <summary>
        /// Parse data from xml.
        /// </summary>
        /// <param name="root">configuration to be parsed (not null)</param>
        protected void ParseXElement(XElement root)
        {
            // A missing sigId leaves SigId unset; output then leaves the attribute out rather than
            // writing an empty value.
            SigId = WorkstepConfigurationParser.GetAttributeValue(root, XmlSigId);
        }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // Actions are written only for manager or creator output; other readers get no element
            // at all.
            if (!outputDefinition.IsManagerOrCreator)
            {
                return;
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment($"The <{XmlRoot}> node allows you to add a visible or invisible signature to a document in the workstep when finishing the workstep.");
                writer.WriteComment($"Define {XmlSigId} to specify the signature.");
            }

            writer.WriteStartElement(XmlRoot);
            AppendAttributesToRootNode(writer, outputDefinition);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Appends additional attributes to root node.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="outputDefinition"></param>
        protected void AppendAttributesToRootNode(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // The manager check is repeated because LockFormsAction also calls this method.
            if (!outputDefinition.IsManagerOrCreator || string.IsNullOrWhiteSpace(SigId))
            {
                return;
            }

            writer.WriteAttributeString(XmlSigId, SigId);
        }
    }
}
