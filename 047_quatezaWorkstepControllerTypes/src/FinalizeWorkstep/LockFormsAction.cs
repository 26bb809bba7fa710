namespace quateza.WorkstepController.Types.FinalizeWorkstep
{
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Definition of a action the server should perform when finalizing the workstep - automatic locking of all fields and signing the doscument with a predefined signature
    /// </summary>
    /// <seealso cref="quateza.WorkstepController.Types.FinalizeWorkstep.AutomaticSignatureAction" />
    public class LockFormsAction : AutomaticSignatureAction
    {
        /// <summary>
        /// The XML root
        /// </summary>
        public new const string XmlRoot = "LockForms";

        /// <inheritdoc />
        public LockFormsAction()
            : base(nameof(LockFormsAction))
        {
        }

        /// <inheritdoc />
        public LockFormsAction(XElement root)
            : base(root, nameof(LockFormsAction))
        {
            // The base constructor has already parsed sigId, so this second parse reads the same
            // attribute again.
            ParseXElement(root);
            // This overrides the event type set by the base constructor.
            AuditTrailEventType = "FinalizeLockForms";
        }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (!outputDefinition.IsManagerOrCreator)
            {
                return;
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment($"The <{XmlRoot}> node allows you to lock given fields (all on referenced document) upon applying a signature upon finalizing the workstep.");
                writer.WriteComment($"Define {XmlSigId} to specify the signature.");
            }

            writer.WriteStartElement(XmlRoot);
            AppendAttributesToRootNode(writer, outputDefinition);
            writer.WriteEndElement();
        }
    }
}
