/*
 * Maps the result of verifying one signature plugin configuration: a status and an spcId stored as
 * attributes, a duration child, and an optional error block. FromXElement checks the element name,
 * parses the attributes and the duration, and reads the error block only if it is present.
 * AppendToDocument writes the same shape in the same order, so its output can be parsed back.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
	public class VerifySignaturePluginConfigurationResult : ConfigElement
	{
		public enum VerificationStatus
		{
			Ok,
			Failed,
			OkWithWarning
		}

		public const string XmlRoot = "VerifySignaturePluginConfigurationResult";
		public VerifySignaturePluginConfigurationResult()
		{

		}

		public VerificationStatus Status { get; set; }
		public TimeSpan Duration { get; set; }
		public ErrorInfo VerificationException { get; set; }
		public string SpcId { get; set; }

		public static VerifySignaturePluginConfigurationResult FromXElement(XElement root)
		{
			if (root == null)
			{
				return null;
			}

			if (root.Name != XmlRoot)
			{
				throw new Quatevio.Ssp.Common.QuatevioException.QuatevioArgumentException(quateza.WorkstepController.Types.Log.WscTypesExceptionLogMessage.ErrorOnParsingConfigRootNodeInvalid(XmlRoot), XmlRoot);
			}

			VerifySignaturePluginConfigurationResult result = new VerifySignaturePluginConfigurationResult()
			{
				Status = (VerificationStatus)Enum.Parse(typeof(VerificationStatus), XmlUtils.GetAttributeValue(root, "status")),
				SpcId = XmlUtils.GetAttributeValue(root, "spcId"),
				Duration = TimeSpan.ParseExact(XmlUtils.GetValue(root, "duration", false), "c", CultureInfo.InvariantCulture)
			};

			var verificationExceptionElement = root.Element(ErrorInfo.XmlRoot);
			if (verificationExceptionElement != null)
			{
				// Only ErrorID and ErrorMessage are read for this element; SupportId and
				// additional parameters are left unset.
				result.VerificationException = new ErrorInfo()
				{
					ErrorID = XmlUtils.GetValue(verificationExceptionElement, ErrorInfo.XmlErrorId, string.Empty),
					ErrorMessage = XmlUtils.GetValue(verificationExceptionElement, ErrorInfo.XmlErrorMessage, string.Empty),
				};
			}

			return result;
		}

		public override void AppendToDocument(System.Xml.XmlWriter writer, OutputDefinition outputDefinition)
		{

			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("VerifySignaturePluginConfigurationResult");
			}

			writer.WriteStartElement(XmlRoot);
			// Both attributes are written before the duration element, because XmlWriter allows
			// attributes only before any child content.
			writer.WriteAttributeString("status", Enum.GetName(typeof(VerificationStatus), this.Status));
			writer.WriteAttributeString("spcId", this.SpcId);

			WriteElement(
					writer,
					outputDefinition.AddXmlComments,
					"duration",
					Duration.ToString("c", CultureInfo.InvariantCulture),
					"Duration (string)");

			if (VerificationException != null)
			{
				if(outputDefinition.AddXmlComments)
				{
					writer.WriteComment("Error Information");
				}
				writer.WriteStartElement(ErrorInfo.XmlRoot);
				WriteElement(writer, outputDefinition.AddXmlComments, ErrorInfo.XmlErrorId, VerificationException.ErrorID, "ErrorID (string)");
				WriteElement(writer, outputDefinition.AddXmlComments, ErrorInfo.XmlErrorMessage, VerificationException.ErrorMessage, "ErrorMessage (string)");
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
	}
}
