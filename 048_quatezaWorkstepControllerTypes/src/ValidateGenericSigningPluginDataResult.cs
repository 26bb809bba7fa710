/*
 * Maps one XML result element that holds a pluginId attribute plus the Status and error data
 * handled by ValidationResult. Parsing runs the base constructor first, then checks the element
 * name and reads the attribute.
 */
using System.Xml.Linq;

using Quatevio.Ssp.Common.QuatevioException;

using quateza.WorkstepController.Types.Log;

namespace quateza.WorkstepController.Types
{
	public class ValidateGenericSigningPluginDataResult : ValidationResult
	{
		public string PluginId { get; set; }

		public const string XmlRoot = "ValidateGenericSigningPluginDataResult";
		public ValidateGenericSigningPluginDataResult()
		{
		}

		public ValidateGenericSigningPluginDataResult(XElement root)
			: base(root)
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

			PluginId = XmlUtils.GetAttributeValue(
						root,
						"pluginId");
		}

		public override void AppendToDocument(System.Xml.XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("ValidateGenericSigningPluginDataResults");
			}

			writer.WriteStartElement(XmlRoot);
			// The attribute has to be written before base.AppendToDocument adds child elements,
			// because XmlWriter rejects attributes once element content has started.
			writer.WriteAttributeString("pluginId", PluginId);
			base.AppendToDocument(writer, outputDefinition);
			writer.WriteEndElement();
		}
	}
}
