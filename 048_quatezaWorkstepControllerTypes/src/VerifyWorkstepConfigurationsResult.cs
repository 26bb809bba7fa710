/*
 * Wraps a list of VerifyWorkstepconfigurationResult elements in one container element. The
 * constructor creates an empty list, and FromXElement fills it with each correctly named child in
 * document order. AppendToDocument writes the items back in list order.
 */
using System.Collections.Generic;
using System.Xml.Linq;

using Quatevio.Ssp.Common.QuatevioException;

using quateza.WorkstepController.Types.Log;

namespace quateza.WorkstepController.Types
{
	public class VerifyWorkstepConfigurationsResult : ConfigElement
	{
		public List<VerifyWorkstepconfigurationResult> Results { get; set; }

		public const string XmlRoot = "VerifyWorkstepConfigurationsResult";
		public VerifyWorkstepConfigurationsResult()
		{
			// Starting with an empty list lets FromXElement call Add without a null check, and a
			// container with no children writes an empty element.
			this.Results = new List<VerifyWorkstepconfigurationResult>();
		}

		public static VerifyWorkstepConfigurationsResult FromXElement(XElement root)
		{
			if (root == null)
			{
				return null;
			}

			if (root.Name != XmlRoot)
			{
				throw new QuatevioArgumentException(
						WscTypesExceptionLogMessage.ErrorOnParsingConfigRootNodeInvalid(XmlRoot),
						XmlRoot
					);
			}

			var result = new VerifyWorkstepConfigurationsResult();
			foreach (var resultElement in root.Elements(VerifyWorkstepconfigurationResult.XmlRoot))
			{
				result.Results.Add(VerifyWorkstepconfigurationResult.FromXElement(resultElement));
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
			foreach (var resultElement in this.Results)
			{
				resultElement.AppendToDocument(writer, outputDefinition);
			}
			writer.WriteEndElement();
		}
	}
}
