using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using quateza.client.Classes.Pdf.TemplateXml;
using quateza.client.Classes.Utils;
using Xunit;

namespace quateza.client.Classes.Tests
{
    public class ClientClassesTests
    {
        static ClientClassesTests()
        {
            // Mono's machine registry of this test process goes to a fresh folder (no enterprise licence).
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", dir);
        }

        // 024-05: no licence file is the demo state; a file that is no licence is an error.
        [Theory]
        [InlineData(null, LicenseCheck.LicenseState.Demo)]
        [InlineData("no licence", LicenseCheck.LicenseState.Error)]
        public void LicenseCheckGivesTheStateOfTheFile(string content, LicenseCheck.LicenseState expected)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            if (content != null)
                File.WriteAllText(file, content);
            Assert.Equal(expected, LicenseCheck.Perform(file, true).State);
        }

        private static TemplateXmlParseResult Parse(string doctype, string units, string field)
        {
            var xml = new XmlDocument();
            xml.LoadXml("<documentholder><doctype>" + doctype + "</doctype><pageBreakUnits>" + units + "</pageBreakUnits><documentSettings><signatureFields>"
                + field + "</signatureFields></documentSettings></documentholder>");
            var sizes = new List<KeyValuePair<string, SizeF>> { new KeyValuePair<string, SizeF>("Default.xroute", new SizeF(150, 50)) };
            return TemplateXmlParser.ParseXml(xml, sizes);
        }

        // 024-04: a placed field gets page, position and the layout's default size.
        [Fact]
        public void TemplateFieldIsPlacedWithTheLayoutSize()
        {
            var field = Parse("template", "pu", "<signatureField><xpos>10</xpos><ypos>20</ypos><page>2</page></signatureField>").SignatureFields[0];
            Assert.Equal(2, field.PositionPage);
            Assert.Equal(10, field.PositionLowerLeft.X, 3);
            Assert.Equal(70, field.PositionUpperRight.Y, 3);
            Assert.Equal(160, field.PositionUpperRight.X, 3);
        }

        // 024-04: a placed field's own width and height are in the template's units, like its position.
        [Fact]
        public void TemplateFieldSizeIsConvertedLikeItsPosition()
        {
            var field = Parse("template", "in", "<signatureField><xpos>1</xpos><ypos>2</ypos><page>1</page><width>2</width><height>1</height></signatureField>").SignatureFields[0];
            Assert.Equal(216, field.PositionUpperRight.X, 3);
            Assert.Equal(216, field.PositionUpperRight.Y, 3);
        }

        [Theory]
        [InlineData("other", "pu", "<signatureField><xpos>1</xpos><ypos>1</ypos><page>1</page></signatureField>")]
        [InlineData("template", "cm", "<signatureField><xpos>1</xpos><ypos>1</ypos><page>1</page></signatureField>")]
        [InlineData("template", "pu", "<signatureField><xpos>1</xpos><page>1</page></signatureField>")]
        public void InvalidTemplateIsRejected(string doctype, string units, string field)
        {
            Assert.ThrowsAny<Exception>(() => Parse(doctype, units, field));
        }
    }
}
