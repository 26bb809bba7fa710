namespace TalriNix.Cert
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;

    class CertManager
    {

        public static string hostname = "localhost";
        public static string owner = "TeldaBex";

        // Find certificates by matching on hostname and owner in the subject
        private List<X509Certificate2> GetCertificates(X509Store store)
        {
            var foundItems = new List<X509Certificate2>();

            var matchingCertificateEnumerator = store.Certificates.GetEnumerator();
            while (matchingCertificateEnumerator.MoveNext())
            {
                X509Certificate2 item = matchingCertificateEnumerator.Current;

                // Only pick certificates we generated (hostname and owner in DN)
                if (item.Subject.Contains(hostname) && item.Subject.Contains(owner))
                {
                    foundItems.Add(item);
                }
            }

            return foundItems;
        }

        public void Setup(int port)
        {
            // Old bindings and certificates are cleared first so the port binding and stores hold
            // only the new certificate.
            RemoveCertificates(port);
            AddCertificate(port);
        }

        public void RemoveCertificates(int port)
        {
            // Fails harmlessly when no binding exists; the exit code is only printed, never
            // checked.
            var result = this.Execute("netsh", $"http delete sslcert ipport=0.0.0.0:{port}");
            Console.WriteLine($"Remove previous SSL cert: Result {result.exitCode}, Output: {result.output}");

            Console.WriteLine("Remove previous certificate(s) from computer Trusted Root Certificates...");
            X509Store store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadWrite);
            try
            {
                this.RemoveCertificates(store);
            }
            finally
            {
                store.Close();
            }

            Console.WriteLine("Remove previous certificate(s) from computer Personal Certificates...");
            X509Store personalStore = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            personalStore.Open(OpenFlags.ReadWrite);
            try
            {
                this.RemoveCertificates(personalStore);
            }
            finally
            {
                personalStore.Close();
            }
        }

        private void RemoveCertificates(X509Store store)
        {
            var foundItems = this.GetCertificates(store);
            Console.WriteLine($"Removing {foundItems.Count} certificates");
            foreach (X509Certificate2 rootGeneratedItem in foundItems)
            {
                store.Remove(rootGeneratedItem);
            }
        }

        public void AddCertificate(int port)
        {
            // Create in-memory certificate with private key as we need it for SSL
            var rawCert = CryptoUtil.BuildCert("CN=" + hostname + ", O=" + owner, DateTime.Now, new DateTime(2099, 12, 31), new string[] { hostname });
            // MachineKeySet with PersistKeySet keeps the private key in the machine store so the
            // HTTP binding can use it after this process exits.
            X509Certificate2 cert = new X509Certificate2(rawCert, "", X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);

            Console.WriteLine("Adding certificate to computer Trusted Root Certificates: '" + cert.Thumbprint + "'");
            X509Store store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadWrite);
            try
            {
                // The root store gets a copy built from RawData only, so the trusted root entry
                // carries no private key.
                store.Add(new X509Certificate2(cert.RawData));
            }
            finally
            {
                store.Close();
            }

            Console.WriteLine("Adding certificate to computer Personal Certificates: '" + cert.Thumbprint + "'");
            X509Store personalStore = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            personalStore.Open(OpenFlags.ReadWrite);
            try
            {
                personalStore.Add(cert);
            }
            finally
            {
                personalStore.Close();
            }

            {
                // Binds all IPv4 addresses on the port to the certificate by thumbprint; the
                // doubled braces produce literal braces around the app id.
                var result = this.Execute("netsh", $"http add sslcert ipport=0.0.0.0:{port} appid={{12345678-db90-4b66-8b01-88f7af2e36bf}} certhash={cert.Thumbprint}");
                Console.WriteLine($"Add SSL cert: Result {result.exitCode}, Output: {result.output}");
                if (result.exitCode != 0)
                {
                    throw new InvalidOperationException($"Adding SSL cert binding for port {port} failed with exit code {result.exitCode}: {result.output}");
                }
            }
        }

        private CommandResult Execute(string cmd, string args)
        {
            ProcessStartInfo info = new ProcessStartInfo(cmd)
            {
                Arguments = args,
                UseShellExecute = false,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                RedirectStandardOutput = true,
            };

            Process process = new Process
            {
                StartInfo = info
            };

            DataReceiver log = new DataReceiver();
            process.OutputDataReceived += log.Receive;
            process.Start();
            // Output is read asynchronously so a full stdout pipe cannot block netsh before
            // WaitForExit returns.
            process.BeginOutputReadLine();
            process.WaitForExit();

            return new CommandResult()
            {
                command = cmd,
                arguments = args,
                output = log.result.ToString(),
                exitCode = process.ExitCode,
            };
        }

        class DataReceiver
        {
            public StringBuilder result = new StringBuilder();

            public void Receive(object sender, DataReceivedEventArgs e)
            {
                // Lines are appended without separators, and the final null Data at end of stream
                // adds nothing.
                result.Append(e.Data);
            }
        }

        class CommandResult
        {
            public string command;
            public string arguments;
            public int exitCode;
            public string output;
        }
    }
}
