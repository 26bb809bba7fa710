using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class StartTests
{
    // Job "start the signing client": the unsigned build stops at the PDF engine's licence check,
    // the first step of the start, before the user's home folder is made or a window opens.
    [Fact]
    public void StartStopsAtThePdfLicenceCheck()
    {
        string home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        var start = new ProcessStartInfo("mono", "--trace=E:System.ApplicationException quateza.client.exe")
        {
            WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.EnvironmentVariables["MONO_IOMAP"] = "all";
        start.EnvironmentVariables["XDG_CONFIG_HOME"] = home;
        using (Process process = Process.Start(start))
        {
            string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            Assert.True(process.WaitForExit(60000));
            Assert.Equal(0, process.ExitCode);
            Assert.Contains("quateza.Sdk.Pdf.ThirdPartyLicenses.InitPdfNet", output);
            Assert.Contains("LicenseSetup.ConfigureLogging", output);
        }
        Assert.False(Directory.Exists(Path.Combine(home, "quateza client")));
    }
}
