/*
 * Requests a flattened PDF. It holds whether to sign, which document to use, and whether to
 * combine all documents. Writing always emits all three values, so a written instance reads back
 * with the same values.
 */
namespace quateza.WorkstepController.Types
{
	using System.Xml;
	using System.Xml.Linq;

	public class GetFlattenedDocumentConfiguration : ConfigElementRoot
	{

		#region ctor
		public GetFlattenedDocumentConfiguration()
			: base()
		{
			// A new instance targets document 1. An instance parsed from XML without DocRefNumber
			// gets -1 instead.
			this.DocRefNumber = 1;
		}

		public GetFlattenedDocumentConfiguration(XElement root)
			: base(root)
		{
			// The two-argument call gives no explicit default; SignDocument's value when the
			// element is missing depends on GetBoolValue.
			this.SignDocument = XmlUtils.GetBoolValue(root, "SignDocument");
			this.DocRefNumber = XmlUtils.GetIntValue(root, "DocRefNumber", -1);
			// Without the element, documents are not combined.
			this.CombineDocuments = XmlUtils.GetBoolValue(root, "CombineDocuments", false);
		}
        #endregion

        #region Properties 
        /// <summary>
        /// If true, the final pdf will be signed by using the SignByDocRefNumber element.
        /// </summary>
        public bool SignDocument { get; set; }
		/// <summary>
		/// Identifies the which document's flattened PDF should be created.
		/// </summary>
		public int DocRefNumber { get; set; }
		/// <summary>
		/// If true, all incoming pdf files will be combined into a single pdf file
		/// </summary>
		public bool CombineDocuments { get; set; }
		#endregion

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("This element (GetFlattenedDocumentConfiguration) defines if a signed PDF file should be returned or not using the SignDocument element. If so, the DocRefNumber element identifies the signed document. ");
			}
			// The element name is a literal here, because this class declares no XmlRoot constant
			// of its own.
			writer.WriteStartElement("GetFlattenedDocumentConfiguration");

			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("This element can be set to 'true' of the PDF document should be returned with an Quateza ESA signature in case of certified workstep configurations. Additional certification features such as e.g. time stamp signatures are not provided.");
			}
			// All three values are written even when they are defaults, so a reader never has to
			// fall back to -1 or false for a written instance.
			XmlUtils.WriteElement(writer, "SignDocument", this.SignDocument);

			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("Identifies the document that Flattened PDF should be received.");
			}
			XmlUtils.WriteElement(writer, "DocRefNumber", this.DocRefNumber);

			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("Identifies if all incoming pdf files should be combined into a single pdf file when it is true");
			}
			XmlUtils.WriteElement(writer, "CombineDocuments", this.CombineDocuments);

			writer.WriteEndElement();
		}
	}
}
