/*
 * Polling configuration naming one signature field, built on the abstract PollingConfig base,
 * which holds the transaction ID shared by polling configurations. Each subclass opens its own
 * XML_ROOT element, writes its fields, calls the base to add the transaction ID, and closes the
 * element. Reading follows the same split, with the base constructor reading the transaction ID
 * from the same root.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnyWhere.PollingConfigs
{
    public partial class GetPushResultConfiguration : PollingConfig
    {
        public GetPushResultConfiguration(XElement root) : base(root)
        {
            if (root != null)
            {
                SigFieldId = XmlUtils.GetValue(root, quateza.WorkstepController.Types.SignAnyWhere.PollingConfigs.GetPushResultConfiguration.EL_SIG_FIELD_ID, true);
            }
        }

        public GetPushResultConfiguration()
        {
        }

        public string SigFieldId { get; set; }

        public static GetPushResultConfiguration FromXElement(XElement root)
        {
            if (root != null)
                return new GetPushResultConfiguration(root);
            return null;
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(quateza.WorkstepController.Types.SignAnyWhere.PollingConfigs.GetPushResultConfiguration.XML_ROOT);
            // The field ID element and its comment are written only for a non-blank value, so an
            // empty or whitespace ID reads back as absent.
            if(string.IsNullOrWhiteSpace(SigFieldId) == false)
            {
                if (outputDefinition.AddXmlComments)
                    writer.WriteComment(
                    "The ID or SignatureFieldName of the signature field, for which the web signature should be retrieved.");
                XmlUtils.WriteElement(writer, quateza.WorkstepController.Types.SignAnyWhere.PollingConfigs.GetPushResultConfiguration.EL_SIG_FIELD_ID, SigFieldId);
            }
            base.AppendToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }
    }

    public abstract partial class PollingConfig : ConfigElementRoot
    {
        protected const string XmlWscTransactionId = "WscTransactionId";
        public PollingConfig()
        {
        }
        /// <summary>
        /// Called by each subclass's XML constructor before it reads its own fields; a null root
        /// leaves WscTransactionId null.
        /// </summary>
        protected PollingConfig(XElement root)
        {
            if (root != null)
            {
                WscTransactionId = XmlUtils.GetValue(root, quateza.WorkstepController.Types.SignAnyWhere.PollingConfigs.PollingConfig.EL_WORKSTEP_CONTROLLER_TRANSACTION_ID, true);
            }
        }

        public string WscTransactionId { get; set; }

        /// <summary>
        /// Writes no enclosing element, only the transaction ID child, and nothing at all when the
        /// ID is blank; subclasses must call it between opening and closing their own root element.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (!string.IsNullOrWhiteSpace(WscTransactionId))
            {
                if (outputDefinition.AddXmlComments)
                    writer.WriteComment(
                    "The worksteps controller transaction ID is used for creating/distributing signature transactions");
                XmlUtils.WriteElement(writer, quateza.WorkstepController.Types.SignAnyWhere.PollingConfigs.PollingConfig.EL_WORKSTEP_CONTROLLER_TRANSACTION_ID, WscTransactionId);
            }
        }
    }
}
