using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Auditing
{
    /// <summary>
    /// Container class to hold the result of the operation GetAuditTrail.
    /// </summary>
    public class GetAuditTrailXmlResult : ConfigElementRoot
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetAuditTrailXmlResult"/> class.
        /// </summary>
        public GetAuditTrailXmlResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetAuditTrailXmlResult"/> class.
        /// </summary>
        /// <param name="root">The root.</param>
        public GetAuditTrailXmlResult(XElement root)
        {
            AuditTrailXml = root;
        }

        /// <summary>
        /// Gets or sets the audit trail XML.
        /// </summary>
        /// <value>
        /// The audit trail XML.
        /// </value>
        public XElement AuditTrailXml { get; set; }

        /// <summary>
        /// Appends the audit trail xml an output definition.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="outputDefinition">The output.</param>
        public override void AppendToDocument(System.Xml.XmlWriter writer, OutputDefinition outputDefinition)
        {
            // The comment is written even when AuditTrailXml is null. In that case the output
            // holds a comment and nothing else.
            if (outputDefinition.AddXmlComments) writer.WriteComment("The xml that represents the audit trail for the current workstep");

            if (AuditTrailXml != null)
                AuditTrailXml.WriteTo(writer);
        }

    }
}
