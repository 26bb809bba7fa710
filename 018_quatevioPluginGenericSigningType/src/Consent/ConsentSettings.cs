/*
 * Holds one flag and, only when that flag is set, a nested ConsentPdfLinksSettings. Parsing builds
 * the nested object from the XML, and writing emits it only when it is not null, so a false flag
 * produces an element holding the flag alone.
 */
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;
using quatevio.Plugin.GenericSigning.Types.v3.Types.Consent;
using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types.Consent
{
    public class ConsentSettings : XmlElement
    {
        public bool DownloadAndAttachPdfsLinkedInConsent { get; set; }

        /// <summary>
        /// Optional Settings for linked PDFs in Consent Pdf
        /// Only used if 'DownloadAndAttachPdfsLinkedInConsent' is 'true'
        /// </summary>
        public ConsentPdfLinksSettings ConsentPdfLinksSettings { get; set; }

        public ConsentSettings()
        {
        }

        /// <summary>
        /// The link settings are read from the nested ConsentPdfLinksSettings element when present.
        /// </summary>
        public ConsentSettings(XElement root)
        {
            if (root == null)
            {
                return;
            }
            
            DownloadAndAttachPdfsLinkedInConsent = XmlUtils.GetBoolValue(root, "DownloadAndAttachPdfsLinkedInConsent", false);
            if (DownloadAndAttachPdfsLinkedInConsent)
            {
                // If no nested ConsentPdfLinksSettings child exists, the link values are read from
                // this same root, next to the flag; for example, a root holding only the flag set
                // to true yields false, 24 and 2000.
                ConsentPdfLinksSettings = new ConsentPdfLinksSettings(root.Element("ConsentPdfLinksSettings") ?? root);
            }
        }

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
            // Null when the flag was false at parse time or the object was never given link
            // settings, in which case nothing is written for them.
            ConsentPdfLinksSettings?.AppendToXmlWriter(writer, "ConsentPdfLinksSettings");
            writer.WriteEndElement();
        }
    }
}
