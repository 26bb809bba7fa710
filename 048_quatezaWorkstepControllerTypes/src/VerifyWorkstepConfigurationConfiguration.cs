/*
 * Holds the input for verifying a workstep configuration: a set of document ids and the
 * configuration text. The XElement constructor reads the documents element and the configuration
 * child. AppendToDocument writes the documents first and then the configuration as CDATA, inside a
 * VerifyWorkstepConfigurationConfiguration element.
 */
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
	public class VerifyWorkstepConfigurationConfiguration : ConfigElementRoot
	{
		public DocumentIds Documents { get; set; } = new DocumentIds();
		public string Configuration { get; set; }

		public const string XmlRoot = "VerifyWorkstepConfigurationConfiguration";
		public VerifyWorkstepConfigurationConfiguration()
		{
		}

		public VerifyWorkstepConfigurationConfiguration(XElement root)
		{
			this.Documents = DocumentIds.FromXElement(root.Element(DocumentIds.XmlSignedDocuments));
			this.Configuration = XmlUtils.GetValue(root, VerifyWorkstepconfigurationResult.XmlConfiguration, string.Empty);
		}

		public override void AppendToDocument(System.Xml.XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("Verify Workstep Configuration Definition");
			}

			writer.WriteStartElement(XmlRoot);
			Documents?.AppendToDocument(writer, outputDefinition);

			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("WorkstepConfiguration - Workstep configuration (string)");
			}

			writer.WriteStartElement(VerifyWorkstepconfigurationResult.XmlConfiguration);
			// CDATA keeps any markup inside the configuration text from being escaped or read as
			// child elements.
			writer.WriteCData(this.Configuration);
			writer.WriteEndElement();

			writer.WriteEndElement();
		}
	}
}
