using System.Diagnostics;
using System.IO;
using Xunit;

namespace BundleHelper.Tests
{
    public class ProgramTests
    {
        private static readonly string Exe = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "BundleHelper.exe");

        private static int Run(string args)
        {
            var p = Process.Start(new ProcessStartInfo("mono", "\"" + Exe + "\" " + args) { UseShellExecute = false });
            p.WaitForExit(60000);
            return p.ExitCode;
        }

        [Fact]
        public void KillProcessesEndsTheRunningDeviceServiceAndExitsZero()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string fake = Path.Combine(dir, "quateza.DeviceService");
            File.Copy("/bin/sleep", fake);
            var service = Process.Start(new ProcessStartInfo(fake, "120") { UseShellExecute = false });
            try
            {
                Assert.Equal(0, Run("/killProcesses"));
                Assert.True(service.WaitForExit(10000));
            }
            finally
            {
                if (!service.HasExited) service.Kill();
                Directory.Delete(dir, true);
            }
        }

        [Theory]
        [InlineData("")]
        [InlineData("/KillProcesses")]
        public void MissingOrUnknownArgumentExitsMinusOne(string args)
        {
            // POSIX keeps the low byte of the exit code: -1 arrives as 255.
            Assert.Equal(-1 & 0xFF, Run(args));
        }
    }
}
