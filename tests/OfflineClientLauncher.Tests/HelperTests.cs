using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace OfflineClientLauncher.Tests
{
    // The helpers of ApplicationHelper/ProcessLauncher (no caller in the launcher); their texts are the
    // resolver's placeholders (the ids).
    public class HelperTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public HelperTests() => Directory.CreateDirectory(dir);

        public void Dispose() => Directory.Delete(dir, true);

        private static void OpenInDomain() => ApplicationHelper.OpenDocument((string)AppDomain.CurrentDomain.GetData("pdf"));

        [Fact]
        public void OpenDocumentStartsConfiguredClientWithBase64Path()
        {
            string client = Path.Combine(dir, "client"), config = Path.Combine(dir, "launcher.config");
            File.WriteAllText(client, "#!/bin/sh\necho \"$*\" > \"$0.args\"\n");
            Process.Start("chmod", "+x \"" + client + "\"").WaitForExit();
            File.WriteAllText(config, "<configuration><appSettings><add key=\"ClientFilename\" value=\"" + client + "\"/></appSettings></configuration>");
            var domain = AppDomain.CreateDomain("client", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            domain.SetData("pdf", "/tmp/a b.pdf");
            domain.DoCallBack(OpenInDomain);
            AppDomain.Unload(domain);
            for (int i = 0; i < 100 && !File.Exists(client + ".args"); i++) Thread.Sleep(100);
            Assert.Equal("-703109884" + Convert.ToBase64String(Encoding.UTF8.GetBytes("/tmp/a b.pdf")) + "-703109833", File.ReadAllText(client + ".args").Trim());
        }

        [Fact]
        public void OpenDocumentWithoutConfiguredClientThrows()
        {
            Assert.Equal("-703111058", Assert.Throws<Exception>(() => ApplicationHelper.OpenDocument("a.pdf")).Message);
        }

        [Theory]
        [InlineData("", "b.pdf", "-703109798")]
        [InlineData("/nonexistent/a.pdf", "b.pdf", "-703109762/nonexistent/a.pdf-703109663")]
        [InlineData("/bin/sh", "", "-703109780")]
        public void RunProcessChecksItsArguments(string output, string fullOutput, string message)
        {
            Assert.Equal(message, Assert.Throws<Exception>(() => ProcessLauncher.RunProcess(output, fullOutput)).Message);
        }

        [Fact]
        public void UniqueFileNameGetsGuidWhenTaken()
        {
            string first = ApplicationHelper.GenerateUniqueFileName("doc.docx", dir);
            Assert.Equal(Path.Combine(dir, "doc") + "-703110403", first);
            File.WriteAllText(first, "");
            Assert.Matches("^doc-703110430[0-9a-f-]{36}-703110403$", Path.GetFileName(ApplicationHelper.GenerateUniqueFileName("doc.docx", dir)));
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "-703111095"), ApplicationHelper.GetDataPath());
        }

        [Theory]
        [InlineData(null, "d", "-703109849")]
        [InlineData("doc", "", "-703110436")]
        public void UniqueFileNameNeedsNameAndFolder(string name, string folder, string message)
        {
            Assert.Equal(message, Assert.Throws<Exception>(() => ApplicationHelper.GenerateUniqueFileName(name, folder)).Message);
        }

        [Fact]
        public void EnsureDirectoryUnderAFileThrowsAppException()
        {
            File.WriteAllText(Path.Combine(dir, "f"), "");
            Assert.Equal("FailedCreateDirectory", Assert.Throws<AppException>(() => ApplicationHelper.EnsureDirectory(Path.Combine(dir, "f", "sub"))).Message);
        }
    }
}
