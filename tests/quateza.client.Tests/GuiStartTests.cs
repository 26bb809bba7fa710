using System;
using System.Diagnostics;
using System.IO;
using System.Xml.XPath;
using log4net;
using log4net.Config;
using Xunit;

public class GuiStartTests : ClientTest
{
    // Job 022-01, tried from behind each stop in the order ApplicationStarter.Main takes: the part of
    // ConfigureLogging after InitPdfNet, the SDK licence, the user's home, then Initialize, which stops
    // at the hidden language folder and, given that, at the first setting read (its root is hidden).
    [Fact]
    public void StartBehindTheGateStopsAtTheHiddenConfigRoot()
    {
        GlobalContext.Properties[StringResolver.GetString(-378140379)] = Process.GetCurrentProcess().Id;
        XmlConfigurator.ConfigureAndWatch(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StringResolver.GetString(-378140147))));

        // The SDK licence check refuses the build's placeholder licence; Main ends in its catch here.
        var refused = Assert.Throws<ApplicationException>(() => LicenseSetup.ConfigureLicenses(false));
        Assert.StartsWith("License verification failed", refused.Message);

        LicenseSetup.EnsureUserHomeDirectory();
        Assert.True(Directory.Exists(Path.Combine(Home, "quateza client")));

        string cwd = Environment.CurrentDirectory;
        Environment.CurrentDirectory = Home;
        try
        {
            // The language folder's name is hidden: its placeholder is looked for in the working folder.
            var noLanguages = Assert.Throws<DirectoryNotFoundException>(() => LicenseSetup.Initialize(new string[0]));
            Assert.EndsWith(StringResolver.GetString(-378118554), noLanguages.Message);
            Directory.CreateDirectory(StringResolver.GetString(-378118554));
            // Every setting's XPath starts at the hidden root name, which is no node-set as a placeholder.
            Assert.Throws<XPathException>(() => LicenseSetup.Initialize(new string[0]));
        }
        finally
        {
            Environment.CurrentDirectory = cwd;
        }
    }
}
