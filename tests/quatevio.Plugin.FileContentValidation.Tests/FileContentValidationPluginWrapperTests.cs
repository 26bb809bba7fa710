using System;
using System.IO;
using System.Threading.Tasks;
using quatevio.Plugin.FileContentValidation;
using Xunit;

namespace quatevio.Plugin.FileContentValidation.Tests
{
    public class FileContentValidationPluginWrapperTests
    {
        private static readonly FileContentValidationPluginWrapper Plugin = Load();

        private static FileContentValidationPluginWrapper Load()
        {
            var plugin = new FileContentValidationPluginWrapper("TestPlugins.FileContentValidation.dll", "TestPlugins.FileContentValidationPlugin");
            plugin.Init();
            return plugin;
        }

        [Theory] // 014-01: sync and async, one file and several; a rejected file throws
        [InlineData("a.pdf", "%PDF", true)]
        [InlineData("a.exe", "%PDF", false)]
        [InlineData("a.pdf", "MZ..", false)]
        public async Task ValidatesFileContentThroughThePlugin(string name, string content, bool accepted)
        {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(content);
            var files = new[] { Tuple.Create("b.txt", new byte[0], true), Tuple.Create(name, bytes, false) };
            Func<Task>[] calls =
            {
                () => Task.Run(() => Plugin.Validate(name, bytes, false)),
                () => Task.Run(() => Plugin.ValidateMultiple(files)),
                () => Plugin.ValidateAsync(name, bytes, false),
                () => Plugin.ValidateMultipleAsync(files)
            };

            foreach (Func<Task> call in calls)
            {
                if (accepted) await call(); else await Assert.ThrowsAsync<InvalidDataException>(call);
            }
        }
    }
}
