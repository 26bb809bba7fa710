namespace quateza.WorkstepController.Types.FinalizeWorkstep
{
    using System.Xml.Linq;

    /// <summary>
    /// Definition of the base properties for an action to execute, when a workstep will be finalized
    /// </summary>
    /// <seealso cref="quateza.WorkstepController.Types.ConfigElement" />
    public abstract class AbstractFinalizeAction : ConfigElement
    {
        /// <inheritdoc />
        protected AbstractFinalizeAction()
        {
        }

        /// <inheritdoc />
        protected AbstractFinalizeAction(string finalizeActionName)
        {
            // The name is fixed at construction and has no setter, so subclasses choose it by the
            // constructor they chain to.
            FinalizeActionName = finalizeActionName;
        }

        /// <inheritdoc />
        protected AbstractFinalizeAction(XElement root, string finalizeActionName)
            : this(finalizeActionName)
        {
            // This check runs after the name is assigned; subclasses read the root after this, so
            // a null root fails here first.
            if (root == null)
            {
                throw WorkstepConfigurationParser.Exceptions.ConfigMustNotBeNull("AbstractFinalizeAction");
            }
        }

        /// <summary>
        /// Gets the name of the finalize action.
        /// </summary>
        /// <value>
        /// The name of the finalize action.
        /// </value>
        public string FinalizeActionName { get;}

        /// <summary>
        /// Gets the name of the audit trail event to be written in the finalize workstep action.
        /// </summary>
        /// <value>
        /// The name of the audit trail event.
        /// </value>
        public string AuditTrailEventType { get; protected set; }

        /// <summary>
        /// Gets or sets the audit trail description to be written in the finalize workstep action.
        /// </summary>
        /// <value>
        /// The audit trail description.
        /// </value>
        public string AuditTrailDescription { get; set; }

        /// <summary>
        /// Gets or sets the audit trail signature image to be written in the finalize workstep action.
        /// </summary>
        /// <value>
        /// The audit trail signature image.
        /// </value>
        public string AuditTrailSignatureImage { get; set; }

        /// <summary>
        /// Gets or sets the audit trail custom signer to be written in the finalize workstep action.
        /// </summary>
        /// <value>
        /// The audit trail custom signer name.
        /// </value>
        public string AuditTrailCustomSigner { get; set; }

        /// <summary>
        /// Creates a new instance of a AbstractFinalizeAction depending on the configuration in the XElement
        /// </summary>
        /// <param name="root">The root.</param>
        /// <returns>A new {SubInstance} of an AbstractFinalizeAction</returns>
        public static AbstractFinalizeAction FromXElement(XElement root)
        {
            // The element name selects the subclass, and the comparison is case sensitive. An
            // unknown name throws instead of being skipped, so one bad entry rejects the whole
            // list. A null root throws before the switch.
            switch (root.Name.LocalName)
            {
                case TimestampAction.XmlRoot:
                    return new TimestampAction(root);
                case AutomaticSignatureAction.XmlRoot:
                    return new AutomaticSignatureAction(root);
                case LockFormsAction.XmlRoot:
                    return new LockFormsAction(root);
                default:
                    throw WorkstepConfigurationParser.Exceptions.UnknownFinalizeAction(root.Name.LocalName);
            }
        }
    }
}
