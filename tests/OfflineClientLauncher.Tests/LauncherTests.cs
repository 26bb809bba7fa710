using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace OfflineClientLauncher.Tests
{
    // Runs OfflineClientLauncher.exe as a child (it kills itself at the end) with HOME in a temp folder and
    // the browser stand-in from stubs/browser as the only thing on PATH.
    public class LauncherTests : IDisposable
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly string StandIns = Path.GetFullPath(Path.Combine(Bin, "../../../../stubs/browser"));
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private string Url => Path.Combine(root, "url.txt");
        private string Download => Path.Combine(root, "dl", "package.zip");
        private string Manifest => Path.Combine(root, "manifest.xml");

        public LauncherTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "dl"));
            Directory.CreateDirectory(Path.Combine(root, "home"));
            File.WriteAllText(Download, "data");
            File.WriteAllText(Manifest, "<Manifest><DocFolder>{{MY_DOCUMENTS}}/Docs</DocFolder><RelativeLauncher>app/index.html</RelativeLauncher></Manifest>");
        }

        public void Dispose() => Directory.Delete(root, true);

        private static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));

        // Returns the log at exit or once `expected` shows; a launcher still running then (hidden form) is ended.
        private string Run(string args, string expected, string path)
        {
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "OfflineClientLauncher.exe") + "\" " + args)
                { UseShellExecute = false, RedirectStandardOutput = true };
            psi.EnvironmentVariables["HOME"] = Path.Combine(root, "home");
            psi.EnvironmentVariables["PATH"] = path;
            psi.EnvironmentVariables["BROWSER_STANDIN_LOG"] = Url;
            var log = new StringBuilder();
            var p = Process.Start(psi);
            p.OutputDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            p.BeginOutputReadLine();
            for (int i = 0; i < 600 && !p.HasExited && (expected == null || !Text(log).Contains(expected)); i++) Thread.Sleep(100);
            if (!p.HasExited) p.Kill();
            p.WaitForExit();
            return Text(log);
        }

        private static string Text(StringBuilder log)
        {
            lock (log) return log.ToString();
        }

        [Fact]
        public void PackageIsImportedIntoDocumentsAndBrowserOpened()
        {
            string log = Run(B64(Download) + " " + B64(Manifest) + " x", null, StandIns);
            string copy = Path.Combine(root, "home", "Docs", "package.zip");
            Assert.Contains("-703110422OfflineClientLauncher.exe", log);
            Assert.Equal("data", File.ReadAllText(copy));
            Assert.False(Directory.Exists(Path.Combine(root, "dl")));
            for (int i = 0; i < 100 && !File.Exists(Url); i++) Thread.Sleep(100);
            Assert.Equal(new Uri(Path.Combine(root, "home", "Docs", "app", "index.html")).AbsoluteUri + "?data="
                + Uri.EscapeDataString(new Uri(copy).AbsoluteUri), File.ReadAllText(Url).Trim());
        }

        [Theory]
        [InlineData("args", "missing required arguments")]
        [InlineData("manifest", "can't access")]
        [InlineData("docfolder", "unable to parse 'DocFolder'")]
        [InlineData("package", "Failed to find the downloaded file")]
        [InlineData("taken", "Error resolving the download-file content")]
        [InlineData("browser", "do not seem to be a Chrome-based")]
        public void FaultIsLoggedAndNoBrowserStarted(string fault, string expected)
        {
            string manifest = fault == "manifest" ? Manifest + ".missing" : Manifest;
            if (fault == "docfolder") File.WriteAllText(Manifest, "<Manifest/>");
            if (fault == "package") File.Delete(Download);
            if (fault == "taken") Directory.CreateDirectory(Path.Combine(root, "home", "Docs"));
            if (fault == "taken") File.WriteAllText(Path.Combine(root, "home", "Docs", "package.zip"), "older");
            string args = B64(Download) + (fault == "args" ? "" : " " + B64(manifest) + " x");
            Assert.Contains(expected, Run(args, expected, fault == "browser" ? root : StandIns));
            Assert.False(File.Exists(Url));
        }
    }
}
