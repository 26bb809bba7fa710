/*
 * Wraps a list of VerifySignaturePluginConfigurationResult elements in one container element.
 * FromXElement checks the container name and parses each matching child in document order,
 * ignoring children with other names. AppendToDocument writes the items back in list order.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
	public class VerifySignaturePluginConfigurationsResult : ConfigElement
	{
		public const string XmlRoot = "VerifySignaturePluginConfigurationsResult";
		public VerifySignaturePluginConfigurationsResult()
		{
			
		}

		public List<VerifySignaturePluginConfigurationResult> Results { get; set; } = new List<VerifySignaturePluginConfigurationResult>();

		public static VerifySignaturePluginConfigurationsResult FromXElement(XElement root)
		{
			if (root == null)
			{
				return null;
			}

			if (root.Name != XmlRoot)
			{
				throw new Quatevio.Ssp.Common.QuatevioException.QuatevioArgumentException(quateza.WorkstepController.Types.Log.WscTypesExceptionLogMessage.ErrorOnParsingConfigRootNodeInvalid(XmlRoot), XmlRoot);
			}

			var result = new VerifySignaturePluginConfigurationsResult();
			foreach (var resultNode in root.Elements(VerifySignaturePluginConfigurationResult.XmlRoot))
			{
				// Elements already filters by XmlRoot, so the name check inside the child's
				// FromXElement cannot fail here.
				result.Results.Add(VerifySignaturePluginConfigurationResult.FromXElement(resultNode));
			}

			return result;
		}

		public override void AppendToDocument(System.Xml.XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("VerifySignaturePluginConfigurationsResult");
			}

			writer.WriteStartElement(XmlRoot);
			foreach (var resultElement in this.Results)
			{
				// Null entries are skipped, so they drop out of the output.
				resultElement?.AppendToDocument(writer, outputDefinition);
			}

			writer.WriteEndElement();
		}
	}
}
