/*
 * Holds the name of the signature field that revocation data is attached to. The name is read from
 * a signatureFieldName child of an XML element and written back inside an
 * addRevocationInformationConfiguration element.
 */
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

using quateza.WorkstepController.Types.Extensions;

namespace quateza.WorkstepController.Types.Pades
{
	public class AddRevocationInformationConfiguration : ConfigElementRoot
	{
		public AddRevocationInformationConfiguration()
		{
		}

		public AddRevocationInformationConfiguration(XElement root)
			:base (root)
		{
			this.SignatureFieldName = XmlUtils.GetValue(root, "signatureFieldName");
		}

		public string SignatureFieldName { get; set; }

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("The configuration to add CRLs and OCSPResponses");
			}

			writer.WriteStartElement("addRevocationInformationConfiguration");

			// The name is written under the same signatureFieldName element that the constructor
			// reads, so it survives a round trip.
			WriteElement(writer, outputDefinition.AddXmlComments, 
				"signatureFieldName", SignatureFieldName, 
				"The Name of the signature timestamp-signature to which the DSS is attached.");

			writer.WriteEndElement();
		}
	}
}
