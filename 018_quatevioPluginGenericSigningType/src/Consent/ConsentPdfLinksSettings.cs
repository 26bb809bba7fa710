/*
 * Reads and writes three settings for linked PDFs as child elements of one XML element, and the
 * XElement constructor and AppendToXmlWriter use the same child names, so values survive a round
 * trip. When a child element is missing, parsing falls back to false, 24 and 2000.
 */
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;
using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types.Consent
{
    public class ConsentPdfLinksSettings : XmlElement
    {
        public bool AllowUnreachableLinks { get; set; }
        public int DownloadCacheExpirationInHours { get; set; }
        public int DownloadTimeoutInMilliSeconds { get; set; }
        public ConsentPdfLinksSettings()
        {
        }

        /// <summary>
        /// A null root leaves every property at its C# default of false, 0 and 0, not at the 24 and
        /// 2000 fallbacks used when only a child element is missing.
        /// </summary>
        public ConsentPdfLinksSettings(XElement root)
        {
            if (root == null)
            {
                return;
            }
            
            AllowUnreachableLinks = XmlUtils.GetBoolValue(root, "AllowUnreachableLinks", false);
            DownloadCacheExpirationInHours = XmlUtils.GetIntValue(root, "DownloadCacheExpirationInHours", 24);
            DownloadTimeoutInMilliSeconds = XmlUtils.GetIntValue(root, "DownloadTimeoutInMilliSeconds", 2000);
        }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            AppendToXmlWriter(writer, "ConsentPdfLinksSettings");
        }

        /// <summary>
        /// A null or empty elementName falls back to ConsentPdfLinksSettings; ConsentSettings
        /// passes the name explicitly.
        /// </summary>
        public void AppendToXmlWriter(XmlWriter writer, string elementName)
        {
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
