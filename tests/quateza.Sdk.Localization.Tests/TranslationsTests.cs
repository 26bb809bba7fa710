using System.IO;
using quateza.Sdk.Localization.MultiLanguage;
using quateza.Sdk.Localization.MultiLanguage.Exceptions;
using Xunit;

namespace quateza.Sdk.Localization.Tests
{
    public class TranslationsTests
    {
        [Fact]
        public void TextsComeFromTheXmlLanguageFilesOfAFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "de.xml"), "<language iso=\"DE\" name=\"Deutsch\" rtl=\"false\"><Menu><File><Items>" +
                "<Open>Öffnen [$?$]</Open><Recent>a[;]b[;]</Recent></Items></File></Menu></language>");
            File.WriteAllText(Path.Combine(dir, "other.xml"), "<settings iso=\"fr\"><a><b><c><d>x</d></c></b></a></settings>");
            try
            {
                var translations = new Translations();
                translations.AddTranslationsFromDirectory(new DirectoryInfo(dir));

                var language = Assert.Single(translations.Languages);
                Assert.Equal(new[] { "DE", "Deutsch" }, new[] { language.Iso, language.Name });
                Assert.Equal("Öffnen [$?$]", translations.GetTextEntry("de", "menu", "FILE", "items", "Open"));
                Assert.Equal("Öffnen x.txt", translations.GetTextEntry("de", "Menu", "File", "Items", "Open", new[] { "x.txt" }));
                Assert.Equal(new[] { "a", "b" }, translations.GetTextListEntry("de", "Menu", "File", "Items", "Recent"));
                Assert.Throws<TranslationNameKeyException>(() => translations.GetTextEntry("de", "Menu", "File", "Items", "Close"));
                Assert.Throws<MissingLanguageException>(() => translations.GetTextEntry("fr", "a", "b", "c", "d"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
