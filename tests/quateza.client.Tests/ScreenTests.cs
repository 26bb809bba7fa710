using System;
using System.Reflection;
using System.Text;
using System.Xml.XPath;
using Xunit;

public class ScreenTests : ClientTest
{
    // Jobs 022-01 (the main window) and 022-30 (settings dialog), from behind the start's stops: each
    // lays out its controls, and stops at its first setting, whose XPath starts at the hidden root.
    [Fact]
    public void MainWindowAndSettingsDialogStopAtTheirFirstSetting()
    {
        AppConfiguration.LoadGlobalConfig();
        AppConfiguration.LoadUserConfig();
        var mainStop = Assert.Throws<XPathException>(() => new MainForm2(new PendingRequest(), "a.pdf", new[] { "a.pdf" }));
        Assert.Contains("ApplyToolbarState", mainStop.StackTrace);
        var settingsStop = Assert.Throws<XPathException>(() => new SettingsDialog(new PendingRequest()));
        Assert.Contains("LoadSettingsToControls", settingsStop.StackTrace);
    }

    // Job 022-02: the file from the start's arguments, plain or as "-b64" and a Base64 path.
    [Theory]
    [InlineData(new string[0], null)]
    [InlineData(new[] { "a.pdf", "x" }, "a.pdf")]
    [InlineData(new[] { "-b64" }, null)]
    [InlineData(new[] { "-b64", "L3RtcC/DpC5wZGY=" }, "/tmp/ä.pdf")]
    public void FileComesFromTheFirstArgument(string[] args, string expected)
    {
        Assert.Equal(expected, typeof(LicenseBootstrap).GetMethod("GetFilePath", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args }));
    }
}
