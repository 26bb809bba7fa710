/*
 * Holds the options for PDFs linked from consent text: whether unreachable links are tolerated,
 * how many hours downloads stay cached, and the download timeout in milliseconds. Each option is
 * read from a child element of the given element and written back as a child element of one
 * wrapper element, whose name the caller may choose.
 */
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.Consent
{
    public class ConsentPdfLinksSettings : quatevio.Plugin.GenericSigning.Types.Common.XmlElement
    {
        public ConsentPdfLinksSettings() { }

        public ConsentPdfLinksSettings(XElement root)
        {
            if (root == null)
            {
                return;
            }

            AllowUnreachableLinks = XmlUtils.GetBoolValue(root, "AllowUnreachableLinks", false);
            // The fallbacks passed here are 24 and 2000. The parameterless constructor or a null
            // root instead leaves both integer properties at 0.
            DownloadCacheExpirationInHours = XmlUtils.GetIntValue(root, "DownloadCacheExpirationInHours", 24);
            DownloadTimeoutInMilliSeconds = XmlUtils.GetIntValue(root, "DownloadTimeoutInMilliSeconds", 2000);
        }

        public bool AllowUnreachableLinks { get; set; }

        public int DownloadCacheExpirationInHours { get; set; }

        public int DownloadTimeoutInMilliSeconds { get; set; }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            AppendToXmlWriter(writer, "ConsentPdfLinksSettings");
        }

        public void AppendToXmlWriter(XmlWriter writer, string elementName)
        {
            // A null or empty name falls back to the default element name, so the output always
            // has a named wrapper element.
            if (string.IsNullOrEmpty(elementName))
            {
                elementName = "ConsentPdfLinksSettings";
            }

            writer.WriteStartElement(elementName);
            XmlUtils.WriteElement(writer, "AllowUnreachableLinks", AllowUnreachableLinks);
            XmlUtils.WriteElement(writer, "DownloadCacheExpirationInHours", DownloadCacheExpirationInHours);
            XmlUtils.WriteElement(writer, "DownloadTimeoutInMilliSeconds", DownloadTimeoutInMilliSeconds);
            writer.WriteEndElement();
        }
    }
}
