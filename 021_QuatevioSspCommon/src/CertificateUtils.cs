using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using Quatevio.Ssp.Common.Log;
using quateza.Sdk.Certificate;
using FileInfo = System.IO.FileInfo;
using FileSystemAccessRule = System.Security.AccessControl.FileSystemAccessRule;

namespace Quatevio.Ssp.Common
{
    /// <summary>
    /// A collection of helper methods for working with SspServices windows certificate store 
    /// </summary>
    public class CertificateUtils
    {
        /// <summary>
        /// Adds the given certificates to the SspServices windows certificate store
        /// </summary>
        /// <param name="certificates">The certificates to add</param>
        public static void AddCertificates(List<X509Certificate2> certificates, StoreLocation? storeLocation = null)
        {
             // MaxAllowed opens the store with whatever access the process has (Mono opens it
             // read-only unless ReadWrite is given too); Add and Remove below fail if that is read-only.
             var store = new X509Store(StoreName.My, storeLocation ?? GetStoreLocation());
            store.Open(OpenFlags.ReadWrite | OpenFlags.MaxAllowed);

            try
            {
                foreach (var certificate in certificates)
                {
                    // When a certificate is already present and has a private key, it is removed
                    // and added again so the key is stored and FixPermissions runs once more. The
                    // one thumbprint excluded here is left untouched.
                    if (store.Certificates.Contains(certificate))
                    {
                        if (certificate.Thumbprint != null && certificate.HasPrivateKey &&
                            !CertificateHelper.NormalizeThumbprint(certificate.Thumbprint).Equals(
                                "2dcf2de7f7fd3bc17036aa73b48c3accfa1be459", System.StringComparison.CurrentCultureIgnoreCase))
                        {
                            store.Remove(certificate);
                            store.Add(certificate);
                            FixPermissions(certificate);
                        }
                    }
                    else
                    {
                        store.Add(certificate);
                        FixPermissions(certificate);
                    }
                }
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// Removes the given certificates from the SspServices windows certificate store
        /// </summary>
        /// <param name="certificates">The certificates to remove</param>
        public static void RemoveCertificates(List<X509Certificate2> certificates, StoreLocation? storeLocation = null)
        {
            var store = new X509Store(StoreName.My, storeLocation ?? GetStoreLocation());
            store.Open(OpenFlags.ReadWrite);

            try
            {
                // Certificates matched by IsTestCertificate are skipped, so they stay in the
                // store even when listed for removal.
                foreach (var certificateToRemove in certificates.Where(p => !IsTestCertificate(p.Thumbprint)))
                    store.Remove(certificateToRemove);
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// Installs test certificates while running action
        /// </summary>
        /// <param name="certificates">Test certificates</param>
        /// <param name="test">Testing action</param>
        public static void RunCertificateTest(IEnumerable<X509Certificate2> certificates, Action test)
        {
            var store = new X509Store(StoreName.My, GetStoreLocation());
            store.Open(OpenFlags.ReadWrite);
            try
            {
                // The sequence is materialized once so the same certificates that were installed
                // are the ones removed in the finally block.
                var certificateArray = certificates as X509Certificate2[] ?? certificates.ToArray();
                foreach (var certificateToInstall in certificateArray)
                {
                    store.Add(certificateToInstall);
                    // If setting permissions fails, the certificate just added is taken out again
                    // before the exception propagates. Certificates added earlier in the loop are
                    // not removed on this path.
                    try
                    {
                        FixPermissions(certificateToInstall);
                    }
                    catch
                    {
                        store.Remove(certificateToInstall);
                        throw;
                    }
                }

                try
                {
                    test();
                }
                finally
                {
                    // Test certificates are removed whether the test passes or throws.
                    foreach (var certificateToInstall in certificateArray) store.Remove(certificateToInstall);
                }
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// Returns true if the given thumbprint should be nullified, that means
        /// certificates identified by those Thumbprints should not be installed or removed by
        /// automated tests and services, as they are installed manually for testing only.
        /// <para/>
        /// In general The Internal Attachment SAP, EncryptionService certificates should not be installed or removed by
        /// automated procedures, as they are manually installed for testing.
        /// </summary>
        /// <param name="thumbprint">The thumbprint to validate.</param>
        private static bool IsTestCertificate(string thumbprint)
            => CertificateHelper.NormalizeThumbprint(thumbprint).ToLowerInvariant().Equals(
                   "cbe332104e4931a0e1de0fe78989c52e12dbc2f3", System.StringComparison.CurrentCultureIgnoreCase) ||
               CertificateHelper.NormalizeThumbprint(thumbprint).ToLowerInvariant().Equals(
                   "70911f40e7187c9cb000ce7f5ff3a78217cb0283", System.StringComparison.CurrentCultureIgnoreCase) ||
               CertificateHelper.NormalizeThumbprint(thumbprint).ToLowerInvariant().Equals(
                   "2dcf2de7f7fd3bc17036aa73b48c3accfa1be459", System.StringComparison.CurrentCultureIgnoreCase);

        /// <summary>
        /// Under the listed test runners the CurrentUser store is used, so tests need no
        /// machine-wide rights; every other host uses LocalMachine.
        /// </summary>
        public static StoreLocation GetStoreLocation() =>
            Environment.GetCommandLineArgs()[0].Contains("nunit-console") ||
            Environment.GetCommandLineArgs()[0].Contains("jetbrains.resharper.testrunner")
                ? StoreLocation.CurrentUser
                : StoreLocation.LocalMachine;

        /// <summary>
        /// Looks for the key file first in the machine key folder and then in each per-user RSA
        /// subfolder. Returns an empty string when no file is found.
        /// </summary>
        private static string GetContainerFolderPath(string uniqueKeyContainerName)
        {
            var machineKeyFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                                   @"\Microsoft\Crypto\RSA\MachineKeys";

            var files = Directory.GetFiles(machineKeyFolder, uniqueKeyContainerName);
            if (files.Length > 0) return machineKeyFolder;

            var directories = Directory.GetDirectories(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                                                       @"\Microsoft\Crypto\RSA");
            if (directories.Length > 0)
            {
                foreach (var directory in directories)
                {
                    files = Directory.GetFiles(directory, uniqueKeyContainerName);
                    if (files.Length > 0) return directory;
                }
            }

            Trace.WriteLine($">>> {uniqueKeyContainerName} <<< Unique key name not found in ProgramData .. skipping");
            return string.Empty;
        }

        private static void FixPermissions(X509Certificate2 certificate)
        {
            // Only CSP-backed RSA keys have a key container file here; other key types are left
            // alone.
            if (!(certificate.PrivateKey is RSACryptoServiceProvider provider)) return;

            var containerFolder = GetContainerFolderPath(provider.CspKeyContainerInfo.UniqueKeyContainerName);

            // With an empty folder the path becomes a bare backslash plus the file name, which
            // resolves from the current drive root.
            var filePath = containerFolder + @"\" + provider.CspKeyContainerInfo.UniqueKeyContainerName;

            var fileInfo = new FileInfo(filePath);

            // Get a FileSecurity object that represents the current security settings.
            var fSecurity = fileInfo.GetAccessControl();
            // The Everyone group is resolved by SID instead of by name, so the lookup works on any
            // system language.
            var account = (NTAccount) new SecurityIdentifier(WellKnownSidType.WorldSid, null)
                .Translate(typeof(NTAccount));
            // Add the FileSystemAccessRule to the security settings.
            fSecurity.AddAccessRule(new FileSystemAccessRule(
                account,
                FileSystemRights.Read, AccessControlType.Allow));
            // Grants Everyone read access to the private key file so other process identities can
            // use the key.
            fileInfo.SetAccessControl(fSecurity);

            Trace.WriteLine($">>>  {certificate.Thumbprint}  ( for '{certificate.Subject}' )" +
                            $" FOUND USING FULL FILE SEARCH!!! DELETE PRIVATE KEY FROM MANUALLY!!! <<< {fileInfo.FullName}  <<<<");
        }
    }
}
