using System;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.v1.Types;
using quatevio.Plugin.GenericSigning.Types.v1.Types.DataFields;
using Xunit;
using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;

namespace quatevio.Plugin.GenericSigning.Types.v1.Tests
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

        private static XmlElement Read(Type type, string xml)
        {
            try
            {
                return (XmlElement)Activator.CreateInstance(type, XElement.Parse(xml));
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Theory] // 016-02, 016-04, 016-05
        [InlineData(typeof(DataFieldsForSender), "<DataFieldsForSender><SenderDataField required=\"true\" defaultValue=\"+43\" key=\"Phone\" type=\"phonenumber\"><Item key=\"m\">Mobile</Item><TranslatedLabel><de>Telefon</de></TranslatedLabel></SenderDataField><PredefinedSenderDataField type=\"recipientemail\" /></DataFieldsForSender>")]
        [InlineData(typeof(DataFieldsForSigner), "<DataFieldsForSigner><SignerDataField editable=\"false\" label=\"Code\" defaultValue=\"\" key=\"Otp\" type=\"number\" /><AdditionalPluginInformation><Item key=\"session id\">42</Item></AdditionalPluginInformation></DataFieldsForSigner>")]
        [InlineData(typeof(DataFieldsForPluginConfiguration), "<DataFieldsForPluginConfiguration><ConfigurationDataField key=\"ApiKey\" type=\"password\"><TranslatedLabel><en>API key</en></TranslatedLabel></ConfigurationDataField></DataFieldsForPluginConfiguration>")]
        [InlineData(typeof(MetaInformation), "<MetaInformation><Version>1.2</Version><AllowUserSigning>true</AllowUserSigning><AllowBatchUserSigning>false</AllowBatchUserSigning><AllowAutomaticSigning>true</AllowAutomaticSigning><SupportedHashAlgorithms><SupportedHashAlgorithm>Sha256</SupportedHashAlgorithm></SupportedHashAlgorithms><SignatureFriendlyName><de>Fernsignatur</de></SignatureFriendlyName></MetaInformation>")]
        [InlineData(typeof(ValidationResult), "<ValidationResult><Status>Failed</Status><ErrorInfo><ErrorCode>E1</ErrorCode><ErrorMessage>no phone</ErrorMessage><DataFieldKey>Phone</DataFieldKey></ErrorInfo></ValidationResult>")]
        public void RoundTripsItsXml(Type type, string xml)
        {
            Assert.Equal(xml, Write(Read(type, xml)));
        }

        [Theory] // the readers' defaults and the values they refuse
        [InlineData(typeof(DataFieldsForSigner), "<DataFieldsForSigner><SignerDataField label=\"L\" key=\"K\" type=\"Text\" /></DataFieldsForSigner>", "<DataFieldsForSigner><SignerDataField editable=\"true\" label=\"L\" defaultValue=\"\" key=\"K\" type=\"text\" /></DataFieldsForSigner>")]
        [InlineData(typeof(MetaInformation), "<MetaInformation><AllowUserSigning>1</AllowUserSigning><AllowBatchUserSigning>0</AllowBatchUserSigning><AllowAutomaticSigning>False</AllowAutomaticSigning></MetaInformation>", "<MetaInformation><Version /><AllowUserSigning>true</AllowUserSigning><AllowBatchUserSigning>false</AllowBatchUserSigning><AllowAutomaticSigning>false</AllowAutomaticSigning><SupportedHashAlgorithms /></MetaInformation>")]
        [InlineData(typeof(MetaInformation), "<MetaInformation><Version>1</Version></MetaInformation>", "XmlException")]
        [InlineData(typeof(ValidationResult), "<ValidationResult />", "XmlException")]
        [InlineData(typeof(ValidationResult), "<ValidationResult><Status>Maybe</Status></ValidationResult>", "ArgumentException")]
        [InlineData(typeof(DataFieldsForSigner), "<DataFieldsForSigner><SignerDataField label=\"L\" type=\"text\" /></DataFieldsForSigner>", "XmlException")]
        public void FillsDefaultsAndRefusesMissingOrInvalidValues(Type type, string xml, string expected)
        {
            if (expected.EndsWith("Exception"))
            {
                Assert.Equal(expected, Assert.ThrowsAny<Exception>(() => Read(type, xml)).GetType().Name);
            }
            else
            {
                Assert.Equal(expected, Write(Read(type, xml)));
            }
        }

        [Fact] // 016-03
        public void GivesTheLabelOfALanguage()
        {
            var label = new TranslatedLabel(XElement.Parse("<Label><de>Name</de></Label>"));
            label.SetLabelForLanguage("en", "Name (en)");

            Assert.Equal(("Name", "Name (en)", null), (label.GetLabelForLanguage("de"), label.GetLabelForLanguage("en"), label.GetLabelForLanguage("fr")));
            label.SetLabelForLanguage("de", "again");
            Assert.Equal("again", label.GetLabelForLanguage("de"));
        }
    }
}
