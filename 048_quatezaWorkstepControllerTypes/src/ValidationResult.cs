/*
 * Base for validation result elements: it parses and writes the Status child and an optional
 * error-information child that every subclass shares. Subclasses call this constructor before they
 * validate their own element name. They call AppendToDocument after opening their own element, so
 * Status and the error block become children of that element.
 */
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
	public abstract class ValidationResult : ConfigElement
	{
		protected const string XmlStatus = "Status";
		protected const string XmlErrorElementKey = "ErrorElementKey";

		protected ValidationResult()
		{

		}

		protected ValidationResult(XElement root)
		{
			if (root == null)
			{
				return;
			}

			// Enum.Parse without an ignore-case flag is case-sensitive, so the text must match the
			// names that Status.ToString writes, such as Ok or Failed.
			this.Status = (ValidationStatus) System.Enum.Parse(typeof(ValidationStatus), XmlUtils.GetValue(root, XmlStatus, false));
			var errorInformationNode = root.Element(ErrorInfo.XmlRoot);
			if (errorInformationNode != null)
			{
				this.ValidationErrorInfo = new ValidationErrorInfo
				{
					ErrorID = XmlUtils.GetValue(errorInformationNode, ErrorInfo.XmlErrorId, string.Empty),
					ErrorMessage = XmlUtils.GetValue(errorInformationNode, ErrorInfo.XmlErrorMessage, string.Empty),
					ErrorElementKey = XmlUtils.GetValue(errorInformationNode, XmlErrorElementKey, string.Empty),
				};
			}
		}

		public enum ValidationStatus
		{
			Ok,
			Failed
		}

		public ValidationStatus Status { get; set; }
		public ValidationErrorInfo ValidationErrorInfo { get; set; }

		public override void AppendToDocument(System.Xml.XmlWriter writer, OutputDefinition outputDefinition)
		{
			WriteElement(writer, outputDefinition.AddXmlComments, XmlStatus, this.Status.ToString(), "Status (enum (Ok, Failed))");

			// Status is always written, but the error block is written only when
			// ValidationErrorInfo is set, so a parsed result without an error element round-trips
			// without one.
			if (this.ValidationErrorInfo != null)
			{
				if (outputDefinition.AddXmlComments)
				{
					writer.WriteComment("Error Information");
				}
				writer.WriteStartElement(ErrorInfo.XmlRoot);
				WriteElement(writer, outputDefinition.AddXmlComments, ErrorInfo.XmlErrorId, this.ValidationErrorInfo.ErrorID, "ErrorID (string)");
				WriteElement(writer, outputDefinition.AddXmlComments, ErrorInfo.XmlErrorMessage, this.ValidationErrorInfo.ErrorMessage, "ErrorMessage (string)");
				WriteElement(writer, outputDefinition.AddXmlComments, XmlErrorElementKey, this.ValidationErrorInfo.ErrorElementKey, "ErrorElementKey (string)");
				writer.WriteEndElement();
			}
		}
	}
}
