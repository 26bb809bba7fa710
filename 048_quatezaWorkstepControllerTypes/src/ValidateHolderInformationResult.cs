/*
 * Maps a holder result element with optional holderId, firstName and lastName children, on top of
 * the Status and error data handled by ValidationResult. The XElement constructor lets the base
 * parse first and then rejects a wrongly named element. AppendToDocument writes the three fields
 * and then the base children, all inside one element.
 */
using System.Xml.Linq;

using Quatevio.Ssp.Common.QuatevioException;

using quateza.WorkstepController.Types.Log;

namespace quateza.WorkstepController.Types
{
	public class ValidateHolderInformationResult : ValidationResult
	{
		public int? HolderId { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }

		public const string XmlRoot = "ValidateHolderInformationResult";
		public ValidateHolderInformationResult(XElement root) : base(root)
		{
			// A null root leaves every field at its default, and the base constructor returns
			// early in the same way.
			if (root == null)
			{
				return;
			}

			if (root.Name != XmlRoot)
			{
				throw new QuatevioArgumentException(
						WscTypesExceptionLogMessage.ErrorOnParsingConfigRootNodeInvalid(XmlRoot),
						XmlRoot
					);
			}
			HolderId = XmlUtils.GetNullableIntValue(root, "holderId", null, true);
			this.FirstName = XmlUtils.GetValue(root, "firstName", true);
			this.LastName = XmlUtils.GetValue(root, "lastName", true);
		}

		public ValidateHolderInformationResult()
		{
		}

		public override void AppendToDocument(System.Xml.XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("ValidateHolderInformationResult");
			}

			writer.WriteStartElement(XmlRoot);
			// A null field produces no element at all, so the output carries no empty placeholder
			// for it.
			if (HolderId != null)
				WriteElement(writer, outputDefinition.AddXmlComments, "holderId", HolderId.Value, "Id (int)");
			if (FirstName != null)
				WriteElement(writer, outputDefinition.AddXmlComments, "firstName", FirstName, "First name (string)");
			if (LastName != null)
				WriteElement(writer, outputDefinition.AddXmlComments, "lastName", LastName, "Last name (string)");
			base.AppendToDocument(writer, outputDefinition);
			writer.WriteEndElement();
		}
	}
}
