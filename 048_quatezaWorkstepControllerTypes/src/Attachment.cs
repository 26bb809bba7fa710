/*
 * Maps an attachment element to and from XML. FromXElement builds an Attachment from a parsed
 * element, and AppendToDocument writes the same shape back through an XmlWriter. Element and
 * attribute names come from constants declared on other types, so renaming one of those constants
 * also changes this element's XML. When the output definition asks for it, explanatory XML
 * comments are written before the element and before several of its children.
 */
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Auditing;

namespace quateza.WorkstepController.Types
{
    public class Attachment : ConfigElement
    {
        /// <summary>
        /// Name of the wrapping element written by AppendToDocument. FromXElement does not check
        /// the element name, so callers must pass the right element.
        /// </summary>
        public const string XmlRoot = "attachment";

        #region ctor

        public Attachment()
        {
        }

        #endregion

        #region properties

        private int docRefNumber;

        public int DocRefNumber
        {
            get { return docRefNumber; }
            set { docRefNumber = value; }
        }

        private string fileName;

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        private string docId;

        public string DocId
        {
            get { return docId; }
            set { docId = value; }
        }

        private string id;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        private string description;

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        #endregion

        /// <summary>
        /// Returns null for a null element. A missing child element reads as string.Empty. The
        /// doc-ref-number attribute is read with 1 passed, which is the same number
        /// AuditTrailDocumentInfo's parameterless constructor assigns.
        /// </summary>
        internal static Attachment FromXElement(XElement element)
        {
            if (element != null)
            {
                return new Attachment()
                {
                    DocRefNumber = XmlUtils.GetAttributeIntValue(element, AuditTrailDocumentInfo.XmlAttributeDocRefNumber, 1),
                    FileName = XmlUtils.GetValue(element, AuditTrailSigningResponseInfo.XmlNodeFilename, string.Empty),
                    DocId = XmlUtils.GetValue(element, AuditTrailSigningResponseInfo.XmlNodeDocumentId, string.Empty),
                    Id = XmlUtils.GetValue(element, RetrieveOriginalDocumentProfile.XmlElementId, string.Empty),
                    Description = XmlUtils.GetValue(element, PermissionResponse.XmlNodeDescription, string.Empty),
                };
            }

            return null;
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Important: if this element is set and the element 'attachments' as well, the attachment should be handed over directly attached to the email");
                writer.WriteComment("NOTE: Ids are either for RetrieveBinaryDocumentProfile ('UniqueID') or RetrieveXmlDocumentProfile ('Id')");
            }
            writer.WriteStartElement(XmlRoot);
            // XmlConvert writes the number independent of culture, so 12 is written as "12"
            // whatever the thread culture is.
            writer.WriteAttributeString(AuditTrailDocumentInfo.XmlAttributeDocRefNumber, XmlConvert.ToString(DocRefNumber));

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("unique ID when the attachment is a document that should be attached");
            }
            // FileName and DocId are always written. Description and Id are written only when
            // non-empty, and FromXElement reads an absent child back as string.Empty, so an empty
            // value survives a round trip.
            XmlUtils.WriteElement(writer, AuditTrailSigningResponseInfo.XmlNodeFilename, FileName);
            if (!string.IsNullOrEmpty(Description))
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("If the attachment is an attachment, it has a filename and a description");
                }
                XmlUtils.WriteElement(writer, PermissionResponse.XmlNodeDescription, Description);
            }
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("content is internal hex-encoded");
            }
            XmlUtils.WriteElement(writer, AuditTrailSigningResponseInfo.XmlNodeDocumentId, DocId);
            if (!string.IsNullOrEmpty(Id))
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("filename of the original document if applicable, eg. <my_bank_document.pdf>");
                }
                XmlUtils.WriteElement(writer, RetrieveOriginalDocumentProfile.XmlElementId, Id);
            }
            writer.WriteEndElement();
        }
    }
}
