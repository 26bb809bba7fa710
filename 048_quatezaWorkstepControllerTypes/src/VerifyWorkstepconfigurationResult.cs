/*
 * Maps the outcome of one workstep configuration verification: a success flag stored as an
 * attribute and an optional error block. FromXElement checks the element name, reads the flag, and
 * reads ErrorID and ErrorMessage only when the error element exists. AppendToDocument writes the
 * flag attribute first, then the error block if VerificationException is set.
 */
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
	public partial class VerifyWorkstepconfigurationResult : ConfigElement
	{
		/// <summary>
		/// The reader and writer both use the attribute name verificationSuccessfull, spelled
		/// exactly so, and they must keep the same spelling for a round trip to work.
		/// </summary>
		public bool VerificationSuccessfull { get; set; }
		public ErrorInfo VerificationException { get; set; }

		public const string XmlRoot = "VerifyWorkstepconfigurationResult";
		public VerifyWorkstepconfigurationResult()
		{
		}

		public static VerifyWorkstepconfigurationResult FromXElement(XElement root)
		{
			if (root == null)
			{
				return null;
			}

			if (root.Name != XmlRoot)
			{
				throw new Quatevio.Ssp.Common.QuatevioException.QuatevioArgumentException(quateza.WorkstepController.Types.Log.WscTypesExceptionLogMessage.ErrorOnParsingConfigRootNodeInvalid(XmlRoot), XmlRoot);
			}

			VerifyWorkstepconfigurationResult result = new VerifyWorkstepconfigurationResult()
			{
				VerificationSuccessfull = XmlUtils.GetAttributeBoolValue(root, "verificationSuccessfull")
			};

			var verificationExceptionElement = root.Element(ErrorInfo.XmlRoot);
			if (verificationExceptionElement != null)
			{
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
				writer.WriteComment("Verify Document Results");
			}

			writer.WriteStartElement(XmlRoot);
			// XmlConvert writes the lowercase XML Schema form, true or false, whereas
			// bool.ToString writes True or False.
			writer.WriteAttributeString("verificationSuccessfull", System.Xml.XmlConvert.ToString(this.VerificationSuccessfull));
			// If no error element was present when parsing, VerificationException stays null and
			// no error block is written back.
			if(VerificationException != null)
			{
				if (outputDefinition.AddXmlComments)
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
