using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace InstallerCA
{
    internal static class SslConfigurator
    {
        public delegate void LogMethod(string message);

        /// <summary>
        /// Two ports joined by a colon; nothing in this class reads it.
        /// </summary>
        public const string DefaultPortString = "4242:4243";

        public const string ProcessName = "quateza.DeviceService";

        public const string CertSubjectCn = "CN=localhost";
        public const string CertSubjectO = "O=SIGNificant Device Driver";

        /// <summary>
        /// Matching is a case-insensitive substring test on the whole Subject string.
        /// "CN=localhost, O=..., C=US" therefore still matches, and so would a CN such as
        /// "localhost2".
        /// </summary>
        public static List<X509Certificate2> FindCertsToRemove(X509Store store)
        {
            var foundCerts = new List<X509Certificate2>();
            foreach (X509Certificate2 cert in store.Certificates)
            {
                if (cert.Subject.ToLower().Contains(CertSubjectCn.ToLower()) && cert.Subject.ToLower().Contains(CertSubjectO.ToLower()))
                {
                    foundCerts.Add(cert);
                }
            }
            return foundCerts;
        }

        public static void CleanupNetSh(LogMethod logMethod, int httpsPort)
        {
            // A failed delete is only logged, so cleanup goes on when the port has no binding.
            var delResult = RunTool("netsh", string.Format("http delete sslcert ipport=0.0.0.0:{0}", httpsPort));
            logMethod(string.Format("Remove previous SSL cert: Result {0}, Output: {1}", delResult.ResultCode, delResult.ConsoleOutput));
        }

        class ToolResult
        {
            public string ToolPath;
            public string ToolArguments;
            public int ResultCode;
            public string ConsoleOutput;
            public byte[] ResultFile;
        }


        /// <summary>
        /// The same find-and-remove pass runs on Root and then on My, and each store is closed in
        /// finally even if Remove throws.
        /// </summary>
        public static void CleanupCertStore(LogMethod logMethod)
        { // Cleanup previous certs from store
            logMethod("Remove previous certificate(s) from computer Trusted Root Certificates...");
            X509Store store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadWrite);
            try
            {
                var foundCerts = FindCertsToRemove(store);
                logMethod(string.Format("Removing {0} certificates", foundCerts.Count));
                foreach (X509Certificate2 cert in foundCerts)
                {
                    store.Remove(cert);
                }
            }
            finally
            {
                store.Close();
            }

            logMethod("Remove previous certificate(s) from computer Personal Certificates...");
            store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadWrite);
            try
            {
                var foundCerts = FindCertsToRemove(store);
                logMethod(string.Format("Removing {0} certificates", foundCerts.Count));
                foreach (X509Certificate2 cert in foundCerts)
                {
                    store.Remove(cert);
                }
            }
            finally
            {
                store.Close();
            }
        }


        public static void ConfigureCertStore(LogMethod logMethod, int httpsPort, byte[] pfxBytes, string pfxPasssword)
        {
            // MachineKeySet plus PersistKeySet keeps the private key in the machine key container
            // after this object is released, where the Personal-store entry can reach it.
            X509Certificate2 pfx = new X509Certificate2(pfxBytes, pfxPasssword,
                X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
            logMethod("Adding certificate to computer Trusted Root Certificates: '" + pfx.Thumbprint + "'");
            X509Store store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);

            store.Open(OpenFlags.ReadWrite);
            try
            {
                // Root gets a certificate rebuilt from RawData, so the trusted entry holds only
                // the public certificate and no private key.
                store.Add(new X509Certificate2(pfx.RawData));
            }
            finally
            {
                store.Close();
            }


            logMethod("Adding certificate to computer Personal Certificates: '" + pfx.Thumbprint + "'");
            store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadWrite);
            try
            {
                // Personal gets the full PFX object, including its persisted private key.
                store.Add(pfx);
            }
            finally
            {
                store.Close();
            }
        }

        public static void ConfigureNetSh(LogMethod logMethod, int httpsPort, byte[] pfxBytes, string pfxPasssword)
        {
            X509Certificate2 pfx = new X509Certificate2(pfxBytes, pfxPasssword, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
            // certhash has to be the bare lowercase hex thumbprint, and the doubled braces in the
            // format string produce literal braces around the appid.
            var addResult = RunTool(@"netsh", string.Format("http add sslcert ipport=0.0.0.0:{0} appid={{0FCFE91F-5465-4F4E-A709-6D96DE43BD12}} certhash={1}", httpsPort, NormalizeThumbprint(pfx.Thumbprint).ToLower()));
            logMethod(string.Format("Add SSL cert: Result {0}, Output: {1}", addResult.ResultCode, addResult.ConsoleOutput));
            // A non-zero netsh exit code aborts the configuration, and the exception message
            // carries the captured output.
            if (addResult.ResultCode != 0)
                throw new ApplicationException(string.Format("Failed to set SSL cert: {0}: {1}",
                    addResult.ResultCode, addResult.ConsoleOutput));
        }

        private static ToolResult RunTool(string toolPath, string arguments)
        {
            ProcessStartInfo processInfo = new ProcessStartInfo(toolPath);
            processInfo.Arguments = arguments;
            processInfo.UseShellExecute = false;
            processInfo.CreateNoWindow = true;
            processInfo.WindowStyle = ProcessWindowStyle.Hidden;
            processInfo.RedirectStandardOutput = true;

            Process proc = new Process();
            proc.StartInfo = processInfo;

            StringBuilder bld = new StringBuilder();
            // Lines are appended with no separator, so multi-line output runs together. Data is
            // null at the end of the stream, and Append ignores null.
            proc.OutputDataReceived += (sender, args) => { bld.Append(args.Data); };

            proc.Start();

            // Asynchronous reading may only begin after Start. WaitForExit without a timeout also
            // waits for the redirected output to finish, so bld is complete when the result is
            // built.
            proc.BeginOutputReadLine();
            proc.WaitForExit();

            return new ToolResult
            {
                ToolPath = toolPath,
                ToolArguments = arguments,
                ConsoleOutput = bld.ToString(),
                ResultCode = proc.ExitCode
            };
        }

        public static string NormalizeThumbprint(string thumbprint)
        {
            if (thumbprint == null)
                throw new ArgumentNullException("thumbprint");
            // Example: " AB:cd-EF " becomes "abcdef".
            thumbprint = thumbprint.Trim().ToLower().Replace(" ", "").Replace(":", "").Replace("-", "");
            // A leading character with code 8206 is dropped only when another character follows
            // it, so a one-character string comes back unchanged.
            if (thumbprint.Length > 1 && (int)thumbprint[0] == 8206)
                thumbprint = thumbprint.Substring(1);
            return thumbprint;
        }

    }
}
