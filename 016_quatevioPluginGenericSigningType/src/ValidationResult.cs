namespace quatevio.Plugin.GenericSigning.Types.v1.Types
{
    using quatevio.Plugin.GenericSigning.Types.Common;
    using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Result of the Validation for the Configuration and SenderDataFields provided by the:
    /// <see cref="IGenericSigningPlugin.ValidateSenderDataFieldValuesAsync"/> and <see cref="IGenericSigningPlugin.ValidateAutomaticESealingConfigurationDataFieldValuesAsync"/>
    /// </summary>
    public class ValidationResult : XmlElement
    {
        /// <summary>
        /// Is the current Info valid or not
        /// </summary>
        public ValidationStatus Status { get; set; }

        /// <summary>
        /// Error Details
        /// </summary>
        public ErrorInfo ValidationErrorInfo { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ValidationResult()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">XML Element</param>
        public ValidationResult(XElement root)
        {
            if (root == null)
            {
                return;
            }

            // Status is parsed case-insensitively from its element, matching the ToString output
            // the writer produces.
            Status = XmlUtils.EnumParse<ValidationStatus>(XmlUtils.GetValue(root, "Status", false), true);
            var errorNode = root.Element("ErrorInfo");

            // If no ErrorInfo child is present, ValidationErrorInfo stays null, which the writer
            // also tolerates.
            if (errorNode != null)
            {
                ValidationErrorInfo = new ErrorInfo(errorNode);
            }
        }

        /// <inheritdoc />
        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("ValidationResult");

            XmlUtils.WriteElement(writer, "Status", Status.ToString());

            // The error element is only written when one is set, so a result of Ok normally
            // carries none.
            ValidationErrorInfo?.AppendToXmlWriter(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Status of the Validation
        /// </summary>
        public enum ValidationStatus
        {
            Ok = 1,
            Failed = 2,
        }
    }
}
