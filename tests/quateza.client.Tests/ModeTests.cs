using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.XPath;
using log4net.Appender;
using log4net.Config;
using quateza.Sdk.Licensing.ProductLicense;
using Xunit;

public class ModeTests : ClientTest
{
    // Main dispatches none of these modes, and each ends the process: a child process (Mono's C# shell)
    // calls the mode's own entry with the log on the console, the client's global config and layouts in
    // dir, and closes any window left open.
    private static int RunEntry(string dir, string type, string method, out string output, params string[] args)
    {
        string script = Path.Combine(dir, "run.cs");
        File.WriteAllText(script, "log4net.Config.BasicConfigurator.Configure();\n"
            + "quateza.client.Classes.Utils.ClientConstants.FileGlobalConfig = @\"" + Path.Combine(dir, "global.config") + "\";\n"
            + "quateza.client.Classes.Utils.ClientConstants.FileGlobalLayouts = @\"" + Path.Combine(dir, "layouts") + "\";\n"
            + "var t = new System.Windows.Forms.Timer { Interval = 500 };\n"
            + "t.Tick += (s, e) => { foreach (System.Windows.Forms.Form f in new System.Collections.ArrayList(System.Windows.Forms.Application.OpenForms)) f.Close(); };\n"
            + "t.Start();\n"
            + "System.Reflection.Assembly.LoadFrom(\"quateza.client.exe\").GetType(\"" + type + "\").GetMethod(\"" + method + "\").Invoke(null, new object[] { new string[] { "
            + string.Join(", ", args.Select(a => "@\"" + a + "\"")) + " } });\n");
        var start = new ProcessStartInfo("csharp", "-r:log4net.dll -r:quateza.client.Classes.dll -r:System.Windows.Forms.dll \"" + script + "\"")
        {
            WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        using (Process process = Process.Start(start))
        {
            process.StandardInput.Close();
            output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            Assert.True(process.WaitForExit(60000));
            return (sbyte)process.ExitCode;
        }
    }

    private static string NewDir()
    {
        return Directory.CreateDirectory(Path.Combine(Home, Guid.NewGuid().ToString("N"))).FullName;
    }

    // Jobs 022-03 (the full start, which would close other client instances), 022-05 (licence request)
    // and 022-07 (self-test), each from its own entry: all stop at the PDF engine's licence check, the
    // first step; the licence request ends with -1 (its -2 and 0 lie behind the check), the others log
    // the failure and end the application.
    [Theory]
    [InlineData("LicenseBootstrap", "Start", new[] { "a.pdf" }, 0)]
    [InlineData("LicenseActivator", "ActivateLicense", new[] { "-378128562", "-378128606=http://127.0.0.1:1/licence/" }, -1)]
    [InlineData("AppRunner", "RunApplication", new[] { "-378141458" }, 0)]
    public void ModeStopsAtThePdfLicenceCheck(string type, string method, string[] args, int exitCode)
    {
        Assert.Equal(exitCode, RunEntry(NewDir(), type, method, out string output, args));
        Assert.Contains("at quateza.Sdk.Pdf.ThirdPartyLicenses.InitPdfNet", output);
        Assert.Contains("at " + type + "." + method, output);
    }

    // Job 022-06 (config upgrade), from its own entry: the global config kind carries the old file's
    // values into global.config when the old file's version node is at the placeholder XPath, and stops
    // there (exit 1) for any other file; the layouts kind stops at the hidden tablet version; an unknown
    // kind or a missing argument ends with 1.
    [Theory]
    [InlineData("-378129761", "<NODE_PATH_VERSION><a>old</a></NODE_PATH_VERSION>", 0, "<a>old</a>")]
    [InlineData("-378129761", "<config><a>old</a></config>", 1, "at ConfigFileMerger.UpgradeFrom")]
    [InlineData("-378129747", "<DEFAULT_CONFIG_NAME>1.0.0.0</DEFAULT_CONFIG_NAME>", 1, "IsVersionAtMost")]
    [InlineData("other", "<x/>", 1, "-378129757other")]
    [InlineData(null, "<x/>", 1, "IndexOutOfRangeException")]
    public void ConfigUpgradeMergesTheGlobalConfig(string kind, string oldXml, int exitCode, string seen)
    {
        string dir = NewDir();
        File.WriteAllText(Path.Combine(dir, "old"), oldXml);
        File.WriteAllText(Path.Combine(dir, "global.config"), "<NODE_PATH_VERSION><a>new</a></NODE_PATH_VERSION>");
        File.WriteAllText(Path.Combine(dir, "layouts"), "<DEFAULT_CONFIG_NAME>2.0.0.0</DEFAULT_CONFIG_NAME>");
        string[] args = kind == null ? new[] { "-378129603" } : new[] { "-378129603", kind, Path.Combine(dir, "old") };
        Assert.Equal(exitCode, RunEntry(dir, "Program2", "RunCommand", out string output, args));
        Assert.Contains(seen, output + File.ReadAllText(Path.Combine(dir, "global.config")));
    }

    // The merge rules of the global config upgrade: leaf values come from the old file by the same
    // path, structure is followed down, values the old file lacks stay, what only the old file has is
    // not added, attributes stay; the file before the merge is kept as ".back".
    [Fact]
    public void MergeCarriesOldLeafValuesByPath()
    {
        string dir = NewDir(), current = Path.Combine(dir, "global.config"), old = Path.Combine(dir, "old");
        string before = "<NODE_PATH_VERSION><a>new</a><b>keep</b><s k=\"cur\"><x>new</x></s></NODE_PATH_VERSION>";
        File.WriteAllText(current, before);
        File.WriteAllText(old, "<NODE_PATH_VERSION><a>old</a><s k=\"old\"><x>old</x></s><gone>1</gone></NODE_PATH_VERSION>");
        new XmlConfigMerger(current).UpgradeFrom(old);
        var merged = new System.Xml.XmlDocument();
        merged.Load(current);
        Assert.Equal("<NODE_PATH_VERSION><a>old</a><b>keep</b><s k=\"cur\"><x>old</x></s></NODE_PATH_VERSION>", merged.OuterXml);
        Assert.Equal(before, File.ReadAllText(current + ".back"));
    }

    // The version rule of the layouts upgrade (numeric, part by part; equal counts as "at most").
    [Theory]
    [InlineData("1.2.3.4", "1.2.3.4", true)]
    [InlineData("1.9.9.9", "1.10.0.0", true)]
    [InlineData("2.0.0.0", "1.10.0.0", false)]
    public void VersionIsComparedPartByPart(string version, string maximum, bool atMost)
    {
        MethodInfo isVersionAtMost = typeof(ConfigFileMerger).GetMethod("IsVersionAtMost", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal(atMost, isVersionAtMost.Invoke(new XmlNodeReplacer(null), new object[] { version, maximum }));
    }

    // How each mode is told from the arguments: the licence request and the upgrade by the first
    // argument only; the self-test anywhere, trimmed and in any case.
    [Theory]
    [InlineData(typeof(LicenseActivator), "IsLicenseRequest", new[] { "-378128562", "x" }, true)]
    [InlineData(typeof(LicenseActivator), "IsLicenseRequest", new[] { "x", "-378128562" }, false)]
    [InlineData(typeof(Program2), "HasCommandFlag", new string[0], false)]
    [InlineData(typeof(AppRunner), "HasTestArgument", new[] { "a.pdf", null, " -378141458 " }, true)]
    public void ModeIsToldFromTheArguments(Type type, string method, string[] args, bool found)
    {
        Assert.Equal(found, type.GetMethod(method).Invoke(null, new object[] { args }));
    }

    // Behind the licence checks, the licence request (022-05) asks the server at the address given in
    // its argument: the request stops at the hidden suffix of the service's address, before anything is
    // sent, so no licence server (SspServer's refusing licence service) is reached.
    [Fact]
    public void LicenceRequestStopsAtTheHiddenServiceAddress()
    {
        var stop = Assert.Throws<NullReferenceException>(() => License.RetrieveFromLicenseServer("http://127.0.0.1:1/licence/",
            "quateza client", "1.0.0.0", StringResolver.GetString(-378128394), Environment.MachineName, "127.0.0.1", null, null));
        Assert.Contains("StringResourceCache.GetCachedString", stop.StackTrace);
    }

    // Behind the licence checks, the self-test (022-07) stops at its first setting (the config root is
    // hidden); its signing run stops at the PDF engine (the shipped test PDF is no PDF to it) and only
    // logs the failure.
    [Fact]
    public void SelfTestStopsAtItsSettingsAndAtThePdfEngine()
    {
        AppConfiguration.LoadGlobalConfig();
        var settingsStop = Assert.Throws<TargetInvocationException>(() => typeof(AppRunner).GetMethod("ApplyTestSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
        Assert.IsType<XPathException>(settingsStop.InnerException);
        var memory = new MemoryAppender();
        BasicConfigurator.Configure(memory);
        typeof(AppRunner).GetMethod("RunStampSelfTest", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        Assert.Contains(memory.GetEvents(), e => e.RenderedMessage == StringResolver.GetString(-378128670) && e.ExceptionObject.Message == "NoPdf");
    }
}
