using System;
using System.IO;
using SslConfigurator = InstallerCA.SslConfigurator;

namespace Examples
{
    // The installer's part of InstallerCA: HTTPS certificate for the device service ports (4242:4243) into the
    // LocalMachine stores and bound with netsh (needs the netsh stand-in on PATH; machine stores need root).
    // `InstallerCA [<pfx file> <password>]` installs (without a PFX, a new self-signed one is made by TalriNix's
    // CryptoUtil); `InstallerCA remove` only removes the bindings and certificates.
    public static class InstallerCA
    {
        public static int Run(string[] args)
        {
            SslConfigurator.LogMethod log = Console.WriteLine;
            string[] ports = SslConfigurator.DefaultPortString.Split(':');
            foreach (string port in ports)
                SslConfigurator.CleanupNetSh(log, int.Parse(port));
            SslConfigurator.CleanupCertStore(log);
            if (args.Length > 0 && args[0] == "remove")
                return 0;

            byte[] pfx = args.Length > 0 ? File.ReadAllBytes(args[0]) : (byte[])Type.GetType("TalriNix.Cert.CryptoUtil, TalriNix").GetMethod("BuildCert")
                .Invoke(null, new object[] { SslConfigurator.CertSubjectCn + ", " + SslConfigurator.CertSubjectO, DateTime.Now, DateTime.Now.AddYears(10), new[] { "localhost" } });
            string password = args.Length > 1 ? args[1] : "";
            SslConfigurator.ConfigureCertStore(log, int.Parse(ports[0]), pfx, password);
            foreach (string port in ports)
                SslConfigurator.ConfigureNetSh(log, int.Parse(port), pfx, password);
            return 0;
        }
    }
}
