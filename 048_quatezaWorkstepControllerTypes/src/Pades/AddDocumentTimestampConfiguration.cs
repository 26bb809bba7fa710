/*
 * Holds the settings for adding a document timestamp: a signature hash algorithm and an optional
 * timestamp configuration. An instance can be created empty or read from an XML element.
 * AppendToDocument writes it back as an addDocumentTimestampConfiguration element.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

using quateza.WorkstepController.Types.Extensions;

namespace quateza.WorkstepController.Types.Pades
{
	public class AddDocumentTimestampConfiguration : ConfigElementRoot
	{
		public AddDocumentTimestampConfiguration()
		{
			// A new instance uses SHA256. An instance read from XML uses the value of
			// signatureHashAlgorithm instead.
			this.SignatureHashAlgorithm = Enums.HashAlgorithms.Sha256;
		}

		public AddDocumentTimestampConfiguration(XElement root)
			:base (root)
		{
			// The value is read from the same signatureHashAlgorithm element name that
			// AppendToDocument writes, so a written configuration can be read back.
			this.SignatureHashAlgorithm = (Enums.HashAlgorithms)XmlUtils.EnumParse(
				typeof(Enums.HashAlgorithms), 
				XmlUtils.GetValue(root, "signatureHashAlgorithm"),
				true);
			this.TimestampConfiguration = Types.TimestampConfiguration.FromXElement(root.Element("timestampConfiguration"));
		}

		public Enums.HashAlgorithms SignatureHashAlgorithm { get; set; }
		public TimestampConfiguration TimestampConfiguration { get; set; }

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("The configuration to add a DocumentTimestamp");
			}

			writer.WriteStartElement("addDocumentTimestampConfiguration");

			// Enum.GetName writes the algorithm by its name, which is the text form the XML
			// constructor parses.
			WriteElement(writer, outputDefinition.AddXmlComments,
				"signatureHashAlgorithm", Enum.GetName(typeof(Enums.HashAlgorithms), this.SignatureHashAlgorithm), 
				"The hash algorithm to use for the DocumentTimestamp (must be supported by the TSA provider).");

			// When no TimestampConfiguration is set, the null-conditional call skips it, and the
			// element holds only signatureHashAlgorithm.
			this.TimestampConfiguration?.AppendToDocument(writer, outputDefinition);

			writer.WriteEndElement();
		}
	}
}
