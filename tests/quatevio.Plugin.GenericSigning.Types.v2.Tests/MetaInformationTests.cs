using System.Text;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.v2.Types;
using Xunit;

namespace quatevio.Plugin.GenericSigning.Types.v2.Tests
{
    public class MetaInformationTests
    {
        [Fact] // 017-01: the v2 types keep the v1 XML form
        public void ReadsAndWritesTheV1Form()
        {
            string xml = "<MetaInformation><Version>2.0</Version><AllowUserSigning>true</AllowUserSigning><AllowBatchUserSigning>false</AllowBatchUserSigning><AllowAutomaticSigning>false</AllowAutomaticSigning><SupportedHashAlgorithms><SupportedHashAlgorithm>Sha1</SupportedHashAlgorithm></SupportedHashAlgorithms></MetaInformation>";
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                new MetaInformation(XElement.Parse(xml)).AppendToXmlWriter(writer);
            }

            Assert.Equal(xml, text.ToString());
        }
    }
}
