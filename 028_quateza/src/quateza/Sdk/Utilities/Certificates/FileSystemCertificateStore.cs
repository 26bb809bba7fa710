/*
 * Serves the certificates found in one directory's files, keyed by full path in a concurrent
 * dictionary, and keeps them current with a FileSystemWatcher. The constructor runs Initialize,
 * which wires the watcher events and then loads every top-level file. After that, created or
 * changed files are reloaded, deleted ones are removed, and renamed ones move to their new key.
 * The base store reads the current values through GetCertificatesFromStore, and Reload empties the
 * dictionary and rescans the directory.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk;

namespace quateza.Sdk.Certificate
{
    public class FileSystemCertificateStore : AbstractCertificateStore, ICache
    {
        private readonly DirectoryInfo directory;
        /// <summary>
        /// Keyed by each file's full path, the same path the watcher events carry, so a change,
        /// delete or rename maps back to the same entry.
        /// </summary>
        private ConcurrentDictionary<string, X509Certificate2> certs;

        public FileSystemCertificateStore(DirectoryInfo directory) : base(null, null)
        {
            this.directory = directory;
            Initialize();
        }

        private void Initialize()
        {
            // Returns early once the dictionary exists, so a second call cannot attach another
            // watcher or rescan.
            if (certs != null)
            {
                return;
            }
            // Add file watcher
            var watcher = new FileSystemWatcher(directory.FullName);
            watcher.Changed += (a, b) =>
            {
                SdkLogging.Log($"FileSystemCertificateStore for {directory.Name}: '{b.FullPath}' changed.");
                LoadCertificate(b.FullPath);
            };
            watcher.Created += (a, b) =>
            {
                SdkLogging.Log($"FileSystemCertificateStore for {directory.Name}: Found new file '{b.FullPath}'.");
                LoadCertificate(b.FullPath);
            };
            watcher.Deleted += (a, b) =>
            {
                // The lookup only serves the log line; for an unknown path deletedCert stays null
                // and the thumbprint logs empty.
                certs.TryGetValue(b.FullPath, out var deletedCert);
                SdkLogging.Log($"FileSystemCertificateStore for {directory.Name}: '{b.FullPath}' deleted ({deletedCert?.Thumbprint}).");
                certs.TryRemove(b.FullPath, out var removedCert);
            };
            watcher.Renamed += (a, b) =>
            {
                SdkLogging.Log($"FileSystemCertificateStore for {directory.Name}: '{b.OldFullPath}' renamed to '{b.FullPath}'.");
                certs.TryRemove(b.OldFullPath, out var renamedCert);
                LoadCertificate(b.FullPath);
            };
            watcher.Error += (s, e) => SdkLogging.Log($"Watcher obtained an error.", e.GetException());
            watcher.EnableRaisingEvents = true;

            certs = new ConcurrentDictionary<string, X509Certificate2>();
            LoadFiles();
        }

        private void LoadCertificate(string path)
        {
            try
            {
                // Events can arrive after the file is gone, so a missing path is skipped; a load
                // failure is logged and leaves any entry already held for that path unchanged.
                if (File.Exists(path))
                {
                    // EphemeralKeySet keeps any private key in memory only, not in a persisted key
                    // container.
                    var cert = new X509Certificate2(path, string.Empty, X509KeyStorageFlags.EphemeralKeySet);
                    certs.AddOrUpdate(path, cert, (a, b) => cert);
                    SdkLogging.Log($"{directory.Name} has loaded {path} with thumbprint {cert.Thumbprint}.");
                }
            }
            catch (System.Exception e)
            {
                SdkLogging.Log($"Unable to open cert file '{path}'.", e);
            }
        }

        protected override ICollection<X509Certificate2> GetCertificatesFromStore()
        {
            return certs.Values;
        }

        public void Reload()
        {
            // Between Clear and the rescan the store reports no certificates.
            certs.Clear();
            LoadFiles();
        }

        private void LoadFiles()
        {
            foreach (var file in directory.GetFiles())
            {
                LoadCertificate(file.FullName);
            }
        }
    }
}
