/*
 * Holds a list of attachment fields, fills it from the attachmentField child elements of an XML
 * element, and writes it back out as one attachmentFields element in which each entry writes its
 * own XML.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class AttachmentFieldsImplementation : LazyConfigElement
    {
        public const string XmlRoot = "attachmentFields";
        public const string XmlAttachmentField = "attachmentField";
        public List<AttachmentField> AttachmentList { get; set; }

        private void Init()
        {
            this.AttachmentList = new List<AttachmentField>();
        }

        public AttachmentFieldsImplementation()
        {
            Init();
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Information about attachment fields");
            }
            writer.WriteStartElement(XmlRoot);

            // Entries are written in list order, and an empty list still produces an empty root
            // element.
            foreach (AttachmentField f in this.AttachmentList)
            {
                f.AppendToDocument(writer, outputDefinition);
            }

            writer.WriteEndElement();
        }

        public AttachmentFieldsImplementation(XElement root) : base(root)
        {
            // Init must run first so the list exists before parsing adds to it.
            Init();
            // A null root leaves the list empty instead of failing.
            if (root != null)
            {
                foreach (XElement f in root.Elements(XmlAttachmentField))
                {
                    AttachmentField field = new AttachmentField(f);
                    this.AttachmentList.Add(field);
                }
            }
        }

    }
}
