using System;
using System.Linq;
using System.Xml.Linq;
using quatevio.Common.Xml;
using quatevio.Common.Xml.Parsing;
using quatevio.Common.Xml.String;
using Xunit;

namespace quatevio.Common.Xml.Tests
{
    public class XmlTests
    {
        private static readonly XElement Root = XElement.Parse("<r><a><b id=\"1\">x<i>y</i></b></a><b>top</b></r>");

        [Fact] // 009-01
        public void FindsAndCreatesElementsAndAttributesByPath()
        {
            IXmlUtilities xml = new XmlUtils();
            XElement root = new XElement(Root);

            Assert.Equal("1", xml.GetAttribute(xml.GetNode(root, "a/b"), "id", false).Value);
            Assert.Equal("top", xml.GetNode(root, "./b").Value);
            Assert.Null(xml.GetNode(root, "./a/i"));
            Assert.Throws<ApplicationException>(() => xml.GetNode(root, "./c", false));
            Assert.Throws<ApplicationException>(() => xml.GetAttribute(root, "id", false));
            Assert.Equal(2, xml.GetNodes(root, "b").Count());
            Assert.Equal("x<i>y</i>", xml.InnerXml(xml.GetNode(root, "a/b")));

            Assert.Null(xml.CloneNode(root, "a", false).Parent);
            xml.GetOrCreateNode(root, "c");
            xml.GetOrCreateAttribute(root, "v").Value = "2";
            Assert.Equal("<r v=\"2\"><a><b id=\"1\">x<i>y</i></b></a><b>top</b><c /></r>", root.ToString(SaveOptions.DisableFormatting));
            Assert.Throws<ArgumentException>(() => xml.GetOrCreateNode(root, "./d"));
        }

        [Theory] // 009-02
        [InlineData("2", true, true)]
        [InlineData("-1", false, true)]
        [InlineData("TRUE", true, true)]
        [InlineData("yes", false, false)]
        public void ParsesBooleans(string text, bool result, bool success)
        {
            ParseResult<bool> parsed = new StringParser().GetParsedBool(text);

            Assert.Equal((result, success), (parsed.Result, parsed.ParseSuccess));
        }

        [Fact] // 009-02
        public void ParsesNumbersDatesEnumsAndReportsFailures()
        {
            var parser = new StringParser();

            Assert.Equal(42, parser.GetParsedInt("42").Result);
            Assert.False(parser.GetParsedNullableInt("4x").ParseSuccess);
            Assert.Equal(1234.5, parser.GetParsedDouble("1,234.5").Result);
            Assert.False(parser.GetParsedDouble("1e3").ParseSuccess);
            Assert.Equal(DayOfWeek.Friday, parser.GetParsedEnum<DayOfWeek>("friday").Result);
            Assert.Equal(new DateTime(2024, 1, 5, 10, 0, 0, DateTimeKind.Utc), parser.GetParsedDateTimeUtc("\"2024-01-05T10:00:00Z\"").Result);
            Assert.Equal(DateTimeKind.Utc, parser.GetParsedNullableDateTimeUtc("05.01.2024 10:00", "dd.MM.yyyy HH:mm").Result.Value.Kind);
            Assert.False(parser.GetParsedDateTimeUtc("2024-01-05").ParseSuccess);
        }

        [Fact] // 009-03
        public void ReadsTypedValuesAndReportsMissingOrInvalidOnes()
        {
            IXElementParser parser = new ParseXElement(new StringParser());
            XElement number = new XElement("n", "7"), text = new XElement("t", "seven");

            Assert.Equal(7, parser.GetInt(number));
            Assert.Equal(3, parser.GetInt(null, 3));
            Assert.Null(parser.GetNullableDoubleOrDefault(null));
            Assert.Equal("seven", parser.GetStringOrDefault(text, false));
            Assert.Equal(DayOfWeek.Monday, parser.GetEnum<DayOfWeek>(null, DayOfWeek.Monday));
            Assert.Equal(new DateTime(2024, 1, 5, 0, 0, 0, DateTimeKind.Utc), parser.GetDateTimeUtc(new XElement("d", "2024-01-05"), "yyyy-MM-dd"));
            Assert.Contains("Invalid value 'seven' in tag 't'", Assert.Throws<ApplicationException>(() => parser.GetInt(text, 3)).Message);
            Assert.Throws<ApplicationException>(() => parser.GetBool(null));
            Assert.Throws<ApplicationException>(() => parser.GetStringOrDefault(null, false));
        }
    }
}
