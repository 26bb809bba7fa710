namespace quateza.WorkstepController.Types.SignAnywhere
{
    using System.Xml;
    using System.Xml.Linq;


    /// <summary>
    ///  Configuration regarding tools for auditing
    /// </summary>
    public class AuditingToolsConfiguration : ConfigElement
    {
        /// <summary>
        /// The XML root
        /// </summary>
        public const string XmlRoot = "AuditingToolsConfiguration";
        private const string XmlWriteAuditTrail = "WriteAuditTrail";

        /// <summary>
        /// External notification url
        /// </summary>
        public NotificationConfiguration NotificationConfiguration { get; set; }

        /// <summary>
        /// Configuration how the workstepId is stamped in the document
        /// </summary>
        public WorkstepIdStampConfiguration WorkstepIdStampConfiguration { get; set; }

        /// <summary>
        /// Flag indicating if an audit trail should be written.
        /// </summary>
        public bool WriteAuditTrail { get; set; }

        /// <inheritdoc />
        public AuditingToolsConfiguration()
        {
            // The audit trail is off unless the attribute enables it.
            WriteAuditTrail = false;
        }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Configuration regarding tools for auditing");
                writer.WriteComment($"Attribute '{XmlWriteAuditTrail}': Defines if an audit trail file should be written");
            }

            writer.WriteStartElement(XmlRoot);
            // The flag is written for every viewer; the child configurations are written only for
            // managers or creators.
            writer.WriteAttributeString(XmlWriteAuditTrail, WriteAuditTrail ? "1" : "0");

            if (NotificationConfiguration != null && outputDefinition.IsManagerOrCreator)
            {
                NotificationConfiguration.AppendToDocument(writer, outputDefinition);
            }

            if (WorkstepIdStampConfiguration != null && outputDefinition.IsManagerOrCreator)
            {
                WorkstepIdStampConfiguration.AppendToDocument(writer, outputDefinition);
            }

            writer.WriteEndElement();
        }
        /// <summary>
        /// Creates the api configuration from the passed XElement.
        /// </summary>
        /// <param name="root">The root XML element to parse.</param>
        /// <returns>
        /// The api onfiguration element or null if passed root was null.
        /// </returns>
        public static AuditingToolsConfiguration FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            // NotificationConfiguration.FromXElement never returns null, so a parsed configuration
            // always has notifications, even when the node is missing. The stamp configuration
            // stays null when its node is absent.
            var auditingToolsConfiguration = new AuditingToolsConfiguration
            {
                WriteAuditTrail = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlWriteAuditTrail, false),
                NotificationConfiguration = NotificationConfiguration.FromXElement(root.Element(NotificationConfiguration.XmlRoot)),
                WorkstepIdStampConfiguration = WorkstepIdStampConfiguration.FromXElement(root.Element(WorkstepIdStampConfigurationImplementation.XmlRoot))
            };

            return auditingToolsConfiguration;
        }
    }
}
