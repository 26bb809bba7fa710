using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;
using Xunit;

namespace quatevio.Plugin.GenericSigning.Types.Common.Tests
{
    public class XmlUtilsTests
    {
        [Fact] // 050-01
        public void ReadsValuesWithDefaultsAndWritesThemBack()
        {
            XElement root = XElement.Parse("<f key=\"k\" on=\"1\"><Count>3</Count><Kind>LINK</Kind><AdditionalPluginInformation><Item key=\"a b\">1</Item></AdditionalPluginInformation></f>");

            Assert.Equal(("k", "d", true, false), (XmlUtils.GetAttributeValue(root, "key"), XmlUtils.GetAttributeValue(root, "x", "d"), XmlUtils.GetAttributeBoolValue(root, "on"), XmlUtils.GetAttributeBoolValue(root, "off", false)));
            Assert.Equal((3, 9, ""), (XmlUtils.GetIntValue(root, "Count"), XmlUtils.GetIntValue(root, "Size", 9), XmlUtils.GetValue(root, "Name", "")));
            Assert.Equal(UriKind.Absolute, XmlUtils.EnumParse<UriKind>("ABSOLUTE", true));
            Assert.Throws<XmlException>(() => XmlUtils.GetBoolValue(root, "Enabled"));
            Assert.Equal((true, false, true), (XmlUtils.HasNode(root, "Count"), XmlUtils.HasNode(root, "Enabled"), XmlUtils.GetBoolValue(new XElement("b", " TRUE "))));
            Assert.Throws<XmlException>(() => XmlUtils.GetAttributeValue(root, "id"));
            Assert.Equal(new Dictionary<string, string> { ["a b"] = "1" }, AdditionalPluginInformationHelper.CreateAdditionalPluginInformation(root));

            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment }))
            {
                XmlUtils.WriteElement(writer, "On", true);
                XmlUtils.WriteElement(writer, "Count", 3);
                AdditionalPluginInformationHelper.AppendToXmlWriter(new Dictionary<string, string> { ["a b"] = "1" }, writer);
                AdditionalPluginInformationHelper.AppendToXmlWriter(new Dictionary<string, string>(), writer);
            }
            Assert.Equal("<On>true</On><Count>3</Count><AdditionalPluginInformation><Item key=\"a b\">1</Item></AdditionalPluginInformation>", text.ToString());
        }
    }
}
