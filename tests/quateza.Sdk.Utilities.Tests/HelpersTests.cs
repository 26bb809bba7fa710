using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Encoding;
using quateza.Sdk.Utilities.Extensions;
using quateza.Sdk.Utilities.Soap;
using quateza.Sdk.Utilities.Xml;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.Exceptions;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.Generator;
using Xunit;

namespace quateza.Sdk.Utilities.Tests
{
    public class HelpersTests
    {
        [Fact]
        public void ConvertsMillimetresInchesPointsPixelsAndHex()
        {
            Assert.Equal(72, MetricConversion.MmToPdfUnit(25.4), 9);
            Assert.Equal(72, MetricConversion.ToPdfUnits(25.4, MetricUnits.Millimeters), 9);
            Assert.Equal(25.4, MetricConversion.FromPdfUnits(72, MetricUnits.Millimeters), 9);
            Assert.Equal(2, MetricConversion.FromPdfUnits(144, MetricUnits.Inches), 9);
            Assert.Equal(300, MetricConversion.PointsToPixels(72.0, 300), 9);
            Assert.Equal(144, MetricConversion.PixelsToPoints(300.0, 150), 9);
            Assert.Throws<NotSupportedException>(() => MetricConversion.ToPdfUnits(1, MetricUnits.Pixels));

            var bytes = new byte[] { 0x0A, 0xFF, 0x10 };
            Assert.Equal("0A-FF-10", HexEncoding.ToHexString(bytes, "-"));
            Assert.Equal(bytes, HexEncoding.GetBytes("0aff10", true));
            Assert.Equal(bytes, HexEncoding.HexStringToBytes(HexEncoding.ToHexString(bytes)));
            Assert.Equal(new byte[] { 4, 3, 2, 1, 5 }, HexEncoding.GetBytes("0102030405", false));
            Assert.Throws<ArgumentException>(() => HexEncoding.GetBytes("0G", true));
        }

        [Fact]
        public void DisplaysFollowTheXvfbScreenAndSystemInfoTheMonoRuntime()
        {
            DisplayInfo.ResetCache();
            var displays = DisplayInfo.AllScreens;
            Assert.Same(displays, DisplayInfo.AllScreens);
            var display = Assert.Single(displays);
            Assert.True(display.Primary);
            Assert.Equal(Screen.PrimaryScreen.Bounds, display.Bounds);
            Assert.Equal(display.Bounds, DisplayInfo.GetScreenRectangle());
            Assert.Same(display, DisplayInfo.FindMatchingDisplayInfo(Screen.PrimaryScreen));
            Assert.Same(display, DisplayInfo.ParseScreenIndex("primary"));
            Assert.Same(display, DisplayInfo.ParseScreenIndex("0"));
            Assert.Equal(new System.Drawing.Rectangle(10, 20, 800, 600), DisplayInfo.ParseScreenIndex("area:10:20:800:600").Bounds);
            Assert.Throws<ArgumentException>(() => DisplayInfo.ParseScreenIndex("1"));
            DisplayInfo.ResetCache();
            Assert.NotSame(displays, DisplayInfo.AllScreens);

            Assert.False(SystemInfo.IsWindowsNt());
            Assert.Equal(Environment.Is64BitProcess, SystemInfo.Is64Bit());
            Assert.Equal(-1, SystemInfo.GetNumberOfCpuCores());
            Assert.Empty(SystemInfo.GetMonitorInfo());
        }

        [Fact]
        public void XmlWithExternalEntitiesLoadsWithoutReadingThem()
        {
            var secret = "secret" + Guid.NewGuid().ToString("N");
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            File.WriteAllText(file + ".txt", secret);
            File.WriteAllText(file + ".dtd", "<!ATTLIST r b CDATA \"" + secret + "\">");
            var entity = "<!DOCTYPE r [<!ENTITY x SYSTEM \"" + new Uri(file + ".txt").AbsoluteUri + "\">]><r>&x;</r>";
            var dtd = "<!DOCTYPE r SYSTEM \"" + new Uri(file + ".dtd").AbsoluteUri + "\"><r/>";
            File.WriteAllText(file + ".xml", entity);
            var bytes = System.Text.Encoding.UTF8.GetBytes(entity);

            var docs = new[] { SafeXmlDocument.FromString(entity), SafeXmlDocument.FromBytes(bytes), SafeXmlDocument.FromStream(new MemoryStream(bytes)), SafeXmlDocument.FromFile(file + ".xml"), SafeXmlDocument.FromString(dtd) };
            Assert.All(docs, d => Assert.DoesNotContain(secret, d.DocumentElement.InnerText + d.DocumentElement.OuterXml));
            Assert.Throws<XmlException>(() => XmlUtils.LoadDtdSafeXElement(entity));
            Assert.Throws<XmlException>(() => XmlUtils.LoadDtdSafeXDocument(bytes));
            Assert.Equal("<r />", XmlUtils.LoadDtdSafeXElement(dtd).ToString());
            Assert.Equal("<r />", XmlUtils.LoadDtdSafeXDocument(System.Text.Encoding.UTF8.GetBytes(dtd)).Root.ToString());
            foreach (var extension in new[] { ".txt", ".dtd", ".xml" })
                File.Delete(file + extension);
        }

        [Fact]
        public void GeneratesAConfigWrapperClassFromXml()
        {
            var xml = SafeXmlDocument.FromString("<config><server port=\"1\"><host>h</host><host>h2</host></server><title>t</title></config>");
            var source = Generator.WrapXmlToCS(xml, "/config", "AppConfig", "My.Space").CodeToCSString();
            Assert.Contains("namespace My.Space", source);
            Assert.Contains("public class AppConfig : quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes.ConfigFile", source);
            Assert.Contains("base(xmlSourceDocument, \"/config\")", source);
            Assert.Contains("this.m_server = new Configserver(this, \"server\", this.XmlSourceDocument);", source);
            Assert.Contains("public class Configserver : quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes.ConfigBase", source);
            Assert.Contains("ConfigNode title {", source);
            Assert.Equal(source.IndexOf("ConfigNode host {"), source.LastIndexOf("ConfigNode host {"));
            Assert.DoesNotContain("port", source);
            Assert.Throws<ConfigWrapperGeneratorException>(() => Generator.WrapXmlToCS(xml, "/missing", "AppConfig", "My.Space"));
        }

        [Fact]
        public void MiscHelpersDrawReadAndMergeAndOldTypeNamesStopAtTheHiddenNames()
        {
            for (var i = 0; i < 200; i++)
                Assert.InRange(RandomNumber.GetNext(-3, 3), -3, 2);
            Assert.InRange(RandomNumber.GetNext(int.MinValue, int.MaxValue), int.MinValue, int.MaxValue - 1);
            Assert.Throws<ArgumentException>(() => RandomNumber.GetNext(0));

            var dictionary = new Dictionary<string, string> { { "a", "1" }, { "n", null } };
            dictionary.AddOrUpdate("a", "2");
            dictionary.AddRange(new Dictionary<string, string> { { "a", "3" }, { "b", "4" } }, false);
            Assert.Equal("2", dictionary["a"]);
            Assert.Equal("4", dictionary.GetValueOrDefault("b"));
            Assert.Equal("d", dictionary.GetValueOrDefault("n", "d"));

            var buffer = new byte[6];
            Assert.Equal(5, new TrickleStream(new byte[] { 1, 2, 3, 4, 5 }).NetCompatibleRead(ref buffer));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 0 }, buffer);

            var binder = new CompatibilitySerializationBinder();
            Assert.Null(binder.BindToType("mscorlib", "System.String"));
            Assert.Throws<ArgumentOutOfRangeException>(() => binder.BindToType("$$old", "short"));
            // the separators between the old and the current name are hidden strings: with their placeholders no type resolves
            Assert.Null(binder.BindToType("$$old", "0123456789" + typeof(RandomNumber).FullName));
        }

        [Fact]
        public void SoapFaultsCarryTheirCodeAndTheErrorAsDetail()
        {
            var client = SoapFault.Client("urn:source", "urn:service", "bad <input>", "42", "Parser");
            var server = SoapFault.Server("urn:source", "urn:service", "failed", "7", "Engine");
            Assert.Equal(SoapException.ClientFaultCode, client.Code);
            Assert.Equal(SoapException.ServerFaultCode, server.Code);
            Assert.Equal("bad <input>", client.Message);
            Assert.Equal("urn:source", client.Actor);
            Assert.Equal(SoapException.DetailElementName, new XmlQualifiedName(client.Detail.LocalName, client.Detail.NamespaceURI));
            Assert.Equal("<DocSignerError xmlns=\"urn:service\"><ErrorNumber>42</ErrorNumber><ErrorDescription>bad &lt;input&gt;</ErrorDescription><ErrorSource>Parser</ErrorSource></DocSignerError>", client.Detail.InnerXml);
            Assert.Equal("7failedEngine", server.Detail.InnerText);
        }

        private class TrickleStream : MemoryStream
        {
            public TrickleStream(byte[] data) : base(data) { }
            public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 2));
        }
    }
}
