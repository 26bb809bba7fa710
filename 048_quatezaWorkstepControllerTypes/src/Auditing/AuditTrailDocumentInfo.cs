/*
 * Describes one document in the audit trail by reference number, file name, page count and an
 * optional hash with its type, and reads and writes it as a Document element. The XML name
 * constants used here are declared in another part of this partial class.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Auditing
{
    public partial class AuditTrailDocumentInfo : ConfigElement
	{
		public const string XmlRoot = "Document";

		#region ctor

		/// <summary>
		/// New instances start with DocRefNumber 1.
		/// </summary>
		public AuditTrailDocumentInfo()
        {
            DocRefNumber = 1;
        }

        /// <summary>
        /// This constructor does not chain to the parameterless one, so a null element leaves
        /// DocRefNumber at 0 rather than 1. Hash and HashType stay null when the hash child element
        /// is absent.
        /// </summary>
        public AuditTrailDocumentInfo(XElement xmlRoot)
		{
			if (xmlRoot != null)
			{
				DocRefNumber = XmlUtils.GetAttributeIntValue(xmlRoot, AuditTrailDocumentInfo.XmlAttributeDocRefNumber, 1);

				FileName = XmlUtils.GetValue(xmlRoot, AuditTrailDocumentInfo.XmlElementFileName, false);
				NumberOfPages = XmlUtils.GetIntValue(xmlRoot, AuditTrailDocumentInfo.XmlElementNumberOfPages, null);

				XElement hashElement = xmlRoot.Element(XmlElementHash);
				if (hashElement != null)
				{
					Hash = hashElement.Value;
					HashType = XmlUtils.GetAttributeValue(hashElement, AuditTrailDocumentInfo.XmlAttributeType);
				}
			}
		}

		#endregion

		#region properties

		private int docRefNumber;

        public int DocRefNumber
        {
            get => docRefNumber;
            set => docRefNumber = value;
        }
		
		private string fileName;

        public string FileName
        {
            get => fileName;
            set => fileName = value;
        }
		
		private int numberOfPages;

        public int NumberOfPages
        {
            get => numberOfPages;
            set => numberOfPages = value;
        }
		
		private string hash;

        public string Hash
        {
            get => hash;
            set => hash = value;
        }
		
		private string hashType;

        public  string HashType
        {
            get => hashType;
            set => hashType = value;
        }

        #endregion

        /// <summary>
        /// NumberOfPages is always written. The hash element appears only when Hash has
        /// non-whitespace text, and its type attribute comes from HashType.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			writer.WriteStartElement(XmlRoot);

			XmlUtils.WriteAttribute(writer, AuditTrailDocumentInfo.XmlAttributeDocRefNumber, DocRefNumber);

            WriteElement(writer, outputDefinition.AddXmlComments, AuditTrailDocumentInfo.XmlElementFileName, FileName);
			WriteElement(writer, outputDefinition.AddXmlComments, AuditTrailDocumentInfo.XmlElementNumberOfPages, NumberOfPages);

			if (!String.IsNullOrWhiteSpace(Hash))
			{
				writer.WriteStartElement(AuditTrailDocumentInfo.XmlElementHash);
				writer.WriteAttributeString(AuditTrailDocumentInfo.XmlAttributeType, HashType);
				writer.WriteValue(Hash);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
    }
}
