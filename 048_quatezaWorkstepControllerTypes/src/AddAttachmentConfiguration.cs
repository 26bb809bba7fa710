/*
 * Holds the settings for adding an attachment to a step, read from an XML element and written back
 * out as XML. The XElement constructor fills each property from values named attachmentName,
 * attachmentId, docRefNumber and localTimeInUtc, falling back to null or a document reference of
 * 1. AppendToDocument emits those same names in the same order, each optionally preceded by a
 * descriptive comment. The parameterless constructor sets the same document reference default for
 * instances built in code.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class AddAttachmentConfiguration : ConfigElementRoot
    {
        private string attachmentName;
        private string attachmentId;
        private int docRefNumber;
        /// <summary>
        /// Null means no time was configured; it stays null when the source value is missing or
        /// empty, and then it is not written out.
        /// </summary>
        private DateTime? localTimeInUtc;

        public AddAttachmentConfiguration()
        {
            this.DocRefNumber = 1;
        }

        public AddAttachmentConfiguration(XElement root)
            : base(root)
        {
            this.AttachmentName = XmlUtils.GetValue(root, "attachmentName", null);
            this.AttachmentId = XmlUtils.GetValue(root, "attachmentId", null);
            this.DocRefNumber = XmlUtils.GetIntValue(root, "docRefNumber", 1);
            string localTimeString = XmlUtils.GetValue(root, "localTimeInUtc", null);
            // An absent or empty value leaves LocalTimeInUtc null instead of reaching the parse.
            if (!string.IsNullOrEmpty(localTimeString))
            {
                // Utc mode returns a DateTime in UTC, so text carrying an offset is shifted to
                // UTC.
                this.LocalTimeInUtc = XmlConvert.ToDateTime(localTimeString, XmlDateTimeSerializationMode.Utc);
            }
        }

        public string AttachmentName
        {
            get
            {
                return this.attachmentName;
            }
            set
            {
                this.attachmentName = value;
            }
        }


        public string AttachmentId
        {
            get
            {
                return this.attachmentId;
            }
            set
            {
                this.attachmentId = value;
            }
        }


        public int DocRefNumber
        {
            get
            {
                return this.docRefNumber;
            }
            set
            {
                this.docRefNumber = value;
            }
        }


        public DateTime? LocalTimeInUtc
        {
            get
            {
                return this.localTimeInUtc;
            }
            set
            {
                this.localTimeInUtc = value;
            }
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("documentKey - type: string - required: no");
            }
            // The element name comes from the shared type-to-name map, so this type must have an
            // entry there.
            writer.WriteStartElement(ConfigElementRoot.DefaultElementNames[typeof(AddAttachmentConfiguration)]);
            this.WriteElement(writer, outputDefinition.AddXmlComments, "attachmentName", this.AttachmentName, 
                "name displayed to user in task attachments (string). for error message purposes only; has to be set.");
            this.WriteElement(writer, outputDefinition.AddXmlComments, "attachmentId", this.AttachmentId, 
                "id of attachment to be added. unique per step.");
            this.WriteElement(writer, outputDefinition.AddXmlComments, "docRefNumber", this.DocRefNumber, "default: 1");
            // Skipped when null, so reading the output back yields null again.
            if (this.LocalTimeInUtc.HasValue)
            {
                this.WriteElement(writer, outputDefinition.AddXmlComments, "localTimeInUtc", this.LocalTimeInUtc.Value, 
                    "if not specified, current utc time is used.");
            }
            writer.WriteEndElement();
        }
    }
}
