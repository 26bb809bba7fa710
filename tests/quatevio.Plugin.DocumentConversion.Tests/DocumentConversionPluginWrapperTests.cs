using System;
using System.Text;
using System.Threading.Tasks;
using quatevio.Plugin.DocumentConversion;
using Xunit;

namespace quatevio.Plugin.DocumentConversion.Tests
{
    public class DocumentConversionPluginWrapperTests
    {
        [Fact] // 011-01, and a plugin's refusal reaches the caller
        public async Task ConvertsADocumentToPdfThroughThePlugin()
        {
            var plugin = new DocumentConversionPluginWrapper("TestPlugins.DocumentConversion.dll", "TestPlugins.DocumentConversionPlugin");
            plugin.Init();

            byte[] pdf = await plugin.ConvertDocument(Encoding.ASCII.GetBytes("Hello"), ".txt");

            string text = Encoding.ASCII.GetString(pdf);
            Assert.StartsWith("%PDF-1.4", text);
            Assert.Contains("(Hello) Tj", text);
            await Assert.ThrowsAsync<NotSupportedException>(() => plugin.ConvertDocument(new byte[1], ".docx"));
        }
    }
}
