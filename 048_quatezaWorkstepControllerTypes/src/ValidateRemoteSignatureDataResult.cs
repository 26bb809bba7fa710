/*
 * Maps a remote signature result element that carries only the Status and error data parsed and
 * written by ValidationResult. Its own code checks the element name on read and wraps the base
 * output in a ValidateRemoteSignatureDataResult element on write.
 */
using System.Xml.Linq;
using Quatevio.Ssp.Common.QuatevioException;
using quateza.WorkstepController.Types.Log;

namespace quateza.WorkstepController.Types
{
	public class ValidateRemoteSignatureDataResult : ValidationResult
	{
		public const string XmlRoot = "ValidateRemoteSignatureDataResult";
		public ValidateRemoteSignatureDataResult(XElement root) : base(root)
		{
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
		}

		public ValidateRemoteSignatureDataResult()
		{
		}

		public override void AppendToDocument(System.Xml.XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("ValidateRemoteSignatureDataResult");
			}

			writer.WriteStartElement(XmlRoot);
			base.AppendToDocument(writer, outputDefinition);
			writer.WriteEndElement();
		}
	}
}
