/*
 * Wraps base64-encoded audit trail data in a BinaryAuditTrailXmlResult element. One constructor
 * reads the data from XML, and AppendToDocument writes it back.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Auditing
{
    /// <summary>
    /// quateza.WorkstepController.Types.Auditing.BinaryAuditTrailXmlResult
    /// </summary>
    public partial class BinaryAuditTrailXmlResult : ConfigElementRoot
    {
        public const string XmlRoot = "BinaryAuditTrailXmlResult";

        public BinaryAuditTrailXmlResult()
        {
        }

        public BinaryAuditTrailXmlResult(XElement root)
        {
            Base64EncodedAudittrailData = XmlUtils.GetValue(root, XmlElementBase64encodedaudittraildata, false);
        }

        private string base64EncodedAudittrailData;

        public string Base64EncodedAudittrailData
        {
            get { return base64EncodedAudittrailData; }
            set { base64EncodedAudittrailData = value; }
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment(@"Base64 encoded external audit trail data in binary format");
            }

            // Only null suppresses the child element; an empty string is still written. The
            // optional XML comment is written even when the data is absent.
            if (Base64EncodedAudittrailData != null)
            {
                XmlUtils.WriteElement(writer, XmlElementBase64encodedaudittraildata, Base64EncodedAudittrailData);
            }

            writer.WriteEndElement();
        }
    }
}
