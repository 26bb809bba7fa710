/*
 * A status with an optional ErrorInfo, read from and written to a ValidationResult element. The
 * Status child holds the enum name, for example Failed, and the ErrorInfo child is present only
 * when ValidationErrorInfo is set.
 */
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;
using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types
{
    public class ValidationResult : XmlElement
    {
        /// <summary>
        /// Numbering starts at 1, so Failed is 2 and the default 0 matches no named member.
        /// </summary>
        public enum ValidationStatus
        {
            Ok = 1,
            Failed
        }

        public ValidationStatus Status { get; set; }

        public ErrorInfo ValidationErrorInfo { get; set; }

        public ValidationResult()
        {
        }

        public ValidationResult(XElement root)
        {
            if (root == null)
            {
                return;
            }

            Status = XmlUtils.EnumParse<ValidationStatus>(XmlUtils.GetValue(root, "Status", false), true);
            XElement errorInfo = root.Element("ErrorInfo");
            if (errorInfo != null)
            {
                ValidationErrorInfo = new ErrorInfo(errorInfo);
            }
        }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("ValidationResult");
            XmlUtils.WriteElement(writer, "Status", Status.ToString());
            // Skipped when null, leaving only the Status child.
            ValidationErrorInfo?.AppendToXmlWriter(writer);
            writer.WriteEndElement();
        }
    }
}
