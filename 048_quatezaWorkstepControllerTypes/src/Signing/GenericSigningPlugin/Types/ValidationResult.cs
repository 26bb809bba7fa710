/*
 * Validation outcome that can be read from and written to XML. The XElement constructor parses the
 * status value and, when present, an error-info child; AppendToXmlWriter writes a ValidationResult
 * element containing the status name and any error info.
 */
using System.Diagnostics.Contracts;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types
{
    public class ValidationResult : quatevio.Plugin.GenericSigning.Types.Common.XmlElement
    {
        public enum ValidationStatus
        {
            Ok = 1,
            Failed = 2,
        }

        public ValidationResult()
        {
        }

        public ValidationResult(XElement root)
        {
            // A null root leaves Status at 0, which is neither Ok nor Failed, and leaves
            // ValidationErrorInfo null.
            if (root == null)
            {
                return;
            }

            Status = XmlUtils.EnumParse<ValidationStatus>(XmlUtils.GetValue(root, WorkstepConfig.C_XmlName_ValidationStatus, false), true);

            XElement errorInfoElement = root.Element(WorkstepConfig.C_XmlName_ValidationErrorInfo);
            if (errorInfoElement != null)
            {
                ValidationErrorInfo = new ErrorInfo(errorInfoElement);
            }
        }

        public ValidationStatus Status { get; set; }

        public ErrorInfo ValidationErrorInfo { get; set; }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement(WorkstepConfig.C_XmlName_ValidationResult);
            XmlUtils.WriteElement(writer, WorkstepConfig.C_XmlName_ValidationStatus, Status.ToString());
            // With no error info set, the written element holds only the status.
            ValidationErrorInfo?.AppendToXmlWriter(writer);
            writer.WriteEndElement();
        }
    }
}
