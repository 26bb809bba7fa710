/*
 * Holds whether PDFs linked in consent text are downloaded and attached, plus their download
 * options. After reading XML, the options object exists only when that flag is true. Writing emits
 * the flag and, if the options object is set, a nested options element.
 */
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.Consent
{
    public class ConsentSettings : quatevio.Plugin.GenericSigning.Types.Common.XmlElement
    {
        public ConsentSettings() { }

        public ConsentSettings(XElement root)
        {
            if (root == null)
            {
                return;
            }

            // Linked-PDF settings are read from the ConsentPdfLinksSettings child when present.
            DownloadAndAttachPdfsLinkedInConsent =
                XmlUtils.GetBoolValue(root, "DownloadAndAttachPdfsLinkedInConsent", false);

            // When the flag is false, the options stay null and AppendToXmlWriter omits them, so
            // reading that output back also yields null options.
            if (DownloadAndAttachPdfsLinkedInConsent)
            {
                // If no such child exists, the element itself is passed, so a flat layout with the
                // three option elements beside the flag is also accepted.
                ConsentPdfLinksSettings = new ConsentPdfLinksSettings(root.Element("ConsentPdfLinksSettings") ?? root);
            }
        }

        public bool DownloadAndAttachPdfsLinkedInConsent { get; set; }

        public ConsentPdfLinksSettings ConsentPdfLinksSettings { get; set; }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            AppendToXmlWriter(writer, "ConsentSettings");
        }

        public void AppendToXmlWriter(XmlWriter writer, string elementName)
        {
            if (string.IsNullOrEmpty(elementName))
            {
                elementName = "ConsentSettings";
            }

            writer.WriteStartElement(elementName);
            XmlUtils.WriteElement(writer, "DownloadAndAttachPdfsLinkedInConsent", DownloadAndAttachPdfsLinkedInConsent);

            // Written as a child element, which reading takes its fields from.
            ConsentPdfLinksSettings?.AppendToXmlWriter(writer, "ConsentPdfLinksSettings");

            writer.WriteEndElement();
        }
    }
}
