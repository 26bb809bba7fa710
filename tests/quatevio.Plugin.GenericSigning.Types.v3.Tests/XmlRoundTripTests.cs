using System;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.v3.Types;
using quatevio.Plugin.GenericSigning.Types.v3.Types.Consent;
using quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields;
using Xunit;
using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;

namespace quatevio.Plugin.GenericSigning.Types.v3.Tests
{
    public class XmlRoundTripTests
    {
        private static string Write(XmlElement element)
        {
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                element.AppendToXmlWriter(writer);
            }
            return text.ToString();
        }

        [Theory] // 018-02, 018-05 (predefined sender fields)
        [InlineData(typeof(DataFieldsForSender), "<DataFieldsForSender><SenderDataField defaultValue=\"\" required=\"true\" key=\"Phone\" type=\"phonenumber\"><TranslatedLabel><de>Telefon</de></TranslatedLabel></SenderDataField><PredefinedSenderDataField type=\"recipientemail\" /></DataFieldsForSender>")]
        [InlineData(typeof(DataFieldsForPluginConfiguration), "<DataFieldsForPluginConfiguration><ConfigurationDataField key=\"ApiKey\" type=\"password\"><TranslatedLabel><en>API key</en></TranslatedLabel></ConfigurationDataField></DataFieldsForPluginConfiguration>")]
        [InlineData(typeof(MetaInformation), "<MetaInformation><Version>3.0</Version><AllowUserSigning>true</AllowUserSigning><AllowBatchUserSigning>false</AllowBatchUserSigning><AllowAutomaticSigning>false</AllowAutomaticSigning><SupportedHashAlgorithms><SupportedHashAlgorithm>Sha256</SupportedHashAlgorithm></SupportedHashAlgorithms><ConsentSettings><DownloadAndAttachPdfsLinkedInConsent>false</DownloadAndAttachPdfsLinkedInConsent></ConsentSettings></MetaInformation>")]
        [InlineData(typeof(ValidationResult), "<ValidationResult><Status>Ok</Status></ValidationResult>")]
        [InlineData(typeof(ConsentSettings), "<ConsentSettings><DownloadAndAttachPdfsLinkedInConsent>true</DownloadAndAttachPdfsLinkedInConsent><ConsentPdfLinksSettings><AllowUnreachableLinks>true</AllowUnreachableLinks><DownloadCacheExpirationInHours>5</DownloadCacheExpirationInHours><DownloadTimeoutInMilliSeconds>500</DownloadTimeoutInMilliSeconds></ConsentPdfLinksSettings></ConsentSettings>")]
        public void RoundTripsItsXml(Type type, string xml)
        {
            Assert.Equal(xml, Write((XmlElement)Activator.CreateInstance(type, XElement.Parse(xml))));
        }

        [Fact] // 018-04: the link settings are read beside the flag and written nested, missing ones get their defaults
        public void ReadsConsentSettingsWithDefaults()
        {
            var settings = new ConsentSettings(XElement.Parse("<ConsentSettings><DownloadAndAttachPdfsLinkedInConsent>true</DownloadAndAttachPdfsLinkedInConsent><DownloadTimeoutInMilliSeconds>500</DownloadTimeoutInMilliSeconds></ConsentSettings>"));

            Assert.Equal("<ConsentSettings><DownloadAndAttachPdfsLinkedInConsent>true</DownloadAndAttachPdfsLinkedInConsent><ConsentPdfLinksSettings><AllowUnreachableLinks>false</AllowUnreachableLinks>"
                + "<DownloadCacheExpirationInHours>24</DownloadCacheExpirationInHours><DownloadTimeoutInMilliSeconds>500</DownloadTimeoutInMilliSeconds></ConsentPdfLinksSettings></ConsentSettings>", Write(settings));
            Assert.Null(new ConsentSettings(XElement.Parse("<ConsentSettings />")).ConsentPdfLinksSettings);
            Assert.Throws<FormatException>(() => new ConsentSettings(XElement.Parse("<C><DownloadAndAttachPdfsLinkedInConsent>yes</DownloadAndAttachPdfsLinkedInConsent></C>")));
        }
    }
}
