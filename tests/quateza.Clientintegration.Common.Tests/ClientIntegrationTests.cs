using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using Microsoft.Win32;
using quateza.Client.Office2007.Common;
using Xunit;

namespace quateza.Clientintegration.Common.Tests
{
    public class ClientIntegrationTests
    {
        static ClientIntegrationTests()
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

        // A client that records its arguments, one a line, in <exe>.args.
        private static string FakeClient(string dir)
        {
            string exe = Path.Combine(dir, ClientInfo.CLIENT_EXE_2);
            File.WriteAllText(exe, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$0.args\"\n");
            Process.Start("chmod", "+x \"" + exe + "\"").WaitForExit();
            return exe;
        }

        private static string[] ArgumentsOf(string exe, int count)
        {
            string[] lines = new string[0];
            for (int i = 0; i < 100 && lines.Length < count; i++, Thread.Sleep(100))
                if (File.Exists(exe + ".args")) lines = File.ReadAllLines(exe + ".args");
            return lines;
        }

        private static string Base64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        [Fact]
        public void InstalledClientIsFoundAndOpensThePdf()
        {
            string dir = NewDir();
            Registry.LocalMachine.CreateSubKey(ClientInfo.CLIENT_UNINSTALLREG).SetValue("UninstallString", Path.Combine(dir, "uninstall.exe"));
            try
            {
                string exe = FakeClient(dir);
                Assert.True(ClientInfo.Client_Installed);
                Assert.Equal(exe, ClientInfo.Client_ExePath);
                Assert.Equal(Path.Combine(dir, "license.xml"), ClientInfo.Client_LicensePath);

                OfficeUtils.OpenClient(Path.Combine(dir, "a b.pdf"));
                Assert.Equal(new[] { "-b64", Base64(Path.Combine(dir, "a b.pdf")) }, ArgumentsOf(exe, 2));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(ClientInfo.CLIENT_UNINSTALLREG);
            }
            Assert.False(ClientInfo.Client_Installed);
            Assert.Equal("", ClientInfo.Client_LicensePath);
            Assert.Equal("Client is not installed", Assert.Throws<Exception>(() => OfficeUtils.OpenClient("a.pdf")).Message);
        }

        [Fact]
        public void OpenClientAppendsTrimmedExtraArguments()
        {
            string exe = FakeClient(NewDir());
            CommonUtils.OpenClient(exe, "/x/ü.pdf", "  --x y  ");
            Assert.Equal(new[] { "-b64", Base64("/x/ü.pdf"), "--x", "y" }, ArgumentsOf(exe, 4));
        }

        [Theory]
        [InlineData("", "a.pdf", "No EXE path specified")]
        [InlineData("/nonexistent/client.exe", "a.pdf", "Client exe /nonexistent/client.exe does not exist")]
        [InlineData(null, "", "no pdf path given")]
        public void OpenClientRejectsMissingExeOrPdf(string exe, string pdf, string message)
        {
            exe = exe ?? FakeClient(NewDir());
            Assert.Equal(message, Assert.Throws<Exception>(() => CommonUtils.OpenClient(exe, pdf)).Message);
        }

        [Fact]
        public void PrinterTargetSetsTheDestinationFolder()
        {
            string documents = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            Assert.Equal(documents, Path.GetDirectoryName(OfficeUtils.DestinationDirectoryPath));

            string dir = NewDir();
            Registry.LocalMachine.CreateSubKey(ClientInfo.CLIENT_UNINSTALLREG2).SetValue("UninstallString", Path.Combine(dir, "uninstall.exe"));
            // The config path is written with backslashes: Mono finds it with MONO_IOMAP=all.
            Directory.CreateDirectory(Path.Combine(dir, "Utilities/convertps2pdf"));
            File.WriteAllText(Path.Combine(dir, "Utilities/convertps2pdf/ConvertPS2PDF.exe.config"),
                "<configuration><appSettings><add key=\"TargetDirectoryPath\" value=\"?UserMyDocuments?/Signed\"/></appSettings></configuration>");
            try
            {
                Assert.Equal(documents + "/Signed", OfficeUtils.DestinationDirectoryPath);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(ClientInfo.CLIENT_UNINSTALLREG2);
            }
        }

        [Fact]
        public void PdfPathGetsAGuidWhenTheNameIsTaken()
        {
            string dir = NewDir();
            File.WriteAllText(CommonUtils.GetPDFPath("Report.docx", dir), "");
            Assert.Matches("/Report_[0-9a-f-]{36}\\.pdf$", CommonUtils.GetPDFPath("Report.docx", dir));
            Assert.Throws<Exception>(() => CommonUtils.GetPDFPath(null, dir));
            Assert.Throws<Exception>(() => CommonUtils.GetPDFPath("Report", ""));
        }

        [Fact]
        public void AppConfigReadsCachedOrLiveValues()
        {
            var xml = new XmlDocument();
            xml.LoadXml("<configuration><appSettings><add key=\"a\" value=\"1\"/><add key=\"b\"/></appSettings></configuration>");
            var cached = new AppConfig(xml, true);
            var live = new AppConfig(xml, false);
            Assert.True(AppConfig.SetAppConfigValue(xml, "a", "2"));
            Assert.False(AppConfig.SetAppConfigValue(xml, "c", "2"));
            Assert.Equal("1", cached.Get("a"));
            Assert.Equal("2", live.Get("a"));
            Assert.Null(cached.Get("b"));
            xml.LoadXml("<configuration/>");
            Assert.Throws<AppConfig.AppConfigException>(() => AppConfig.ParseXML(xml));
        }

        [Fact]
        public void DirectoryThatCannotBeMadeGivesFailedCreateDirectory()
        {
            string file = Path.Combine(NewDir(), "file");
            File.WriteAllText(file, "");
            var e = Assert.Throws<OfficeUtilsException>(() => OfficeUtils.CreateDirectoryIfNotExisting(file + "/sub"));
            Assert.Equal(OfficeUtilsException.Error.FailedCreateDirectory, e.ErrorCode);
        }
    }
}
