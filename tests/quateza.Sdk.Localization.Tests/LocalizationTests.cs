using System;
using System.IO;
using System.Linq;
using Xunit;

namespace quateza.Sdk.Localization.Tests
{
    public class LocalizationTests
    {
        private const string Xliff =
            "<xliff version=\"1.1\" xmlns=\"urn:oasis:names:tc:xliff:document:1.1\"><file><body>" +
            "<group id=\"Dialog\"><trans-unit id=\"Title\"><source>Title</source><target>Titel {0}</target></trans-unit></group>" +
            "</body></file></xliff>";

        [Fact]
        public void TextsComeFromTheLanguageFilesWithFallbackAndMissingMarker()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "de.xlf"), Xliff);
            try
            {
                using (var localization = new Localization(dir))
                {
                    Assert.True(localization.HasLanguage("de"));
                    Assert.Equal("Titel 7", localization.T("de-AT", "dialog", "title", 7));
                    Assert.Equal("__QUATEZA_MISSING_TRANSLATION___dialog.other___QUATEZA_MISSING_TRANSLATION__",
                        localization.T("de", "Dialog", "Other"));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void MarkersInTextTranslateAndMalformedOnesStayAsTheyAre()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "de.xlf"), Xliff);
            try
            {
                using (var localization = new Localization(dir))
                {
                    var parser = new TranslationParser(localization);
                    Assert.Equal("[jet-tx[Dialog:Title||7|]tj]", parser.GetTranslationMarker("Dialog", "Title", "7"));
                    Assert.Equal("[jet-tx[ngxl:Title|]tj]", parser.GetWorkstepControllerTranslationMarker("Title"));
                    Assert.Equal("[jet-sf[{0}!||x|]tj]", parser.GetStringFormatMarker("{0}!", "x"));

                    var item = parser.ParseTranslationItem("[jet-sf[{0}!|||[jet-tx[Dialog|Title|||7|]tj]|]fs]");
                    var inner = Assert.IsType<TranslationMarker>(Assert.IsType<StringFormatMarker>(item).Parameters[0]);
                    Assert.Equal(new[] { "Dialog", "Title" }, new[] { inner.GroupIdentifier, inner.TransUnitIdentifier });
                    Assert.Equal("Titel 7!", parser.GetLocalization(item, "de-AT"));

                    var malformed = parser.ParseTranslationItem("[jet-tx[Dialog]tj]");
                    Assert.Equal("[jet-tx[Dialog]tj]", parser.GetLocalization(Assert.IsType<SimpleMarker>(malformed), "de"));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void AMarkerWithTwoParametersParsesBoth()
        {
            var marker = Assert.IsType<TranslationMarker>(new TranslationParser().ParseTranslationItem("[jet-tx[Dialog|Title|||a|b|]tj]"));
            Assert.Equal(new[] { "a", "b" }, marker.Parameters.Select(p => Assert.IsType<SimpleMarker>(p).Value));
        }

        [Fact]
        public void AMissingFolderIsRefused()
        {
            Assert.Throws<DirectoryNotFoundException>(() => new Localization(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())));
        }

        [Theory]
        [InlineData("de-AT", new[] { "de-AT", "de" })]
        [InlineData("en-us-x", new[] { "en-us-x", "en-us", "en" })]
        [InlineData("fr", new[] { "fr" })]
        public void LocalesFallBackToBroaderOnes(string locale, string[] expected)
        {
            Assert.Equal(expected, Localization.SplitLocaleKey(locale));
        }
    }
}
