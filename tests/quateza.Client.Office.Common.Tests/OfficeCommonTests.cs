using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using Microsoft.Win32;
using Xunit;

namespace quateza.Client.Office.Common.Tests
{
    public class OfficeCommonTests
    {
        static OfficeCommonTests()
        {
            // Mono's machine registry of this test process goes to a fresh folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", NewDir());
        }

        private static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        // An install folder registered under the uninstall key, with a client that records its arguments.
        private static string Install(string key)
        {
            string dir = NewDir();
            Registry.LocalMachine.CreateSubKey(key).SetValue("UninstallString", Path.Combine(dir, "uninstall.exe"));
            string exe = Path.Combine(dir, ClientInfo.ClientExe2);
            File.WriteAllText(exe, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$0.args\"\n");
            Process.Start("chmod", "+x \"" + exe + "\"").WaitForExit();
            return dir;
        }

        [Theory]
        [InlineData(ClientInfo.ClientUninstallreg)]
        [InlineData(ClientInfo.ClientUninstallreg2)]
        public void InstalledClientIsFoundAndStartedWithBase64Path(string key)
        {
            string dir = Install(key);
            try
            {
                Assert.True(ClientInfo.ClientInstalled);
                Assert.Equal(Path.Combine(dir, ClientInfo.ClientExe2), ClientInfo.ClientExePath);

                string pdf = Path.Combine(dir, "Bericht Ä.pdf");
                OfficeUtils.OpenClient(pdf);
                string args = Path.Combine(dir, ClientInfo.ClientExe2 + ".args");
                string[] lines = new string[0];
                for (int i = 0; i < 100 && lines.Length < 2; i++, Thread.Sleep(100))
                    if (File.Exists(args)) lines = File.ReadAllLines(args);
                Assert.Equal("-b64", lines[0]);
                Assert.Equal(pdf, Encoding.UTF8.GetString(Convert.FromBase64String(lines[1])));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(key);
            }
        }

        [Fact]
        public void MissingInstallOrExeStopsOpenClient()
        {
            Assert.False(ClientInfo.ClientInstalled);
            Assert.Equal("Client is not installed", Assert.Throws<Exception>(() => OfficeUtils.OpenClient("a.pdf")).Message);

            string dir = Install(ClientInfo.ClientUninstallreg);
            try
            {
                File.Delete(Path.Combine(dir, ClientInfo.ClientExe2));
                // Without the online client exe the offline client's path is given, even when missing.
                Assert.Equal(Path.Combine(dir, ClientInfo.ClientExe1), ClientInfo.ClientExePath);
                Assert.Contains("does not exist", Assert.Throws<Exception>(() => OfficeUtils.OpenClient("a.pdf")).Message);
                Directory.Delete(dir, true);
                Assert.False(ClientInfo.ClientInstalled);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(ClientInfo.ClientUninstallreg);
            }
        }

        [Fact]
        public void PrinterTargetSetsTheDestinationFolder()
        {
            string documents = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            Assert.Equal(documents, Path.GetDirectoryName(OfficeUtils.DestinationDirectoryPath));

            // The config path is written with backslashes: Mono finds it with MONO_IOMAP=all.
            string config = Path.Combine(Install(ClientInfo.ClientUninstallreg), "Utilities/convertps2pdf/ConvertPS2PDF.exe.config");
            Directory.CreateDirectory(Path.GetDirectoryName(config));
            File.WriteAllText(config, "<configuration><appSettings><add key=\"TargetDirectoryPath\" value=\"?UserMyDocuments?/Signed\"/></appSettings></configuration>");
            try
            {
                Assert.Equal(documents + "/Signed", OfficeUtils.DestinationDirectoryPath);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(ClientInfo.ClientUninstallreg);
            }
        }

        [Fact]
        public void PdfPathGetsAGuidWhenTheNameIsTaken()
        {
            string dir = NewDir();
            string first = OfficeUtils.GetPdfPath("Report.docx", dir);
            Assert.Equal(Path.Combine(dir, "Report.pdf"), first);
            File.WriteAllText(first, "");
            Assert.Matches("/Report_[0-9a-f-]{36}\\.pdf$", OfficeUtils.GetPdfPath("Report.docx", dir));
            Assert.Throws<Exception>(() => OfficeUtils.GetPdfPath("", dir));
            Assert.Throws<Exception>(() => OfficeUtils.GetPdfPath("Report", null));
        }

        [Fact]
        public void AppConfigReadsCachedOrLiveValues()
        {
            var xml = new XmlDocument();
            xml.LoadXml("<configuration><appSettings><add key=\"a\" value=\"1\"/><add key=\"a\" value=\"2\"/><add key=\"b\"/></appSettings></configuration>");
            var cached = new AppConfig(xml, true);
            var live = new AppConfig(xml, false);
            Assert.True(AppConfig.SetAppConfigValue(xml, "a", "3"));
            Assert.False(AppConfig.SetAppConfigValue(xml, "c", "3"));
            Assert.Equal("1", cached.Get("a"));
            Assert.Equal("3", live.Get("a"));
            Assert.Null(cached.Get("b"));
            xml.LoadXml("<configuration/>");
            Assert.Null(AppConfig.GetAppConfigValue(xml, "a"));
            Assert.Throws<ApplicationException>(() => AppConfig.ParseXml(xml));
        }

        [Fact]
        public void DirectoryThatCannotBeMadeGivesFailedCreateDirectory()
        {
            string file = Path.Combine(NewDir(), "file");
            File.WriteAllText(file, "");
            OfficeUtils.CreateDirectoryIfNotExisting(file + "-dir/sub");
            Assert.True(Directory.Exists(file + "-dir/sub"));
            var e = Assert.Throws<OfficeUtilsException>(() => OfficeUtils.CreateDirectoryIfNotExisting(file + "/sub"));
            Assert.Equal(OfficeUtilsException.Error.FailedCreateDirectory, e.ErrorCode);
        }
    }
}
