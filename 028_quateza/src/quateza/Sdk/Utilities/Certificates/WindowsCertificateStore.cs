/*
 * Reads certificates from one Windows certificate store, chosen by store name and location. It
 * passes the base store an optional MemoryCache, a key built from the type name, store name and
 * location, and an optional TTL. Two shared, uncached default instances cover the personal (My)
 * store of the current user and of the local machine.
 */
using System.Collections.Generic;
using System.Runtime.Caching;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Certificate
{
    public class WindowsCertificateStore : AbstractCertificateStore
    {
        private static readonly WindowsCertificateStore[] defaultWindowsCertificateStores =
        {
            new WindowsCertificateStore(StoreName.My, StoreLocation.CurrentUser),
            new WindowsCertificateStore(StoreName.My, StoreLocation.LocalMachine),
        };

        private readonly StoreName storeName;
        private readonly StoreLocation storeLocation;

        /// <summary>
        /// For StoreName.My and CurrentUser the key is
        /// quateza.Sdk.Certificate.WindowsCertificateStore-My-CurrentUser.
        /// </summary>
        public WindowsCertificateStore(StoreName storeName, StoreLocation storeLocation, MemoryCache optionalMemoryCache = null, int? cacheTtlInSeconds = null) : base(optionalMemoryCache, $"{typeof(WindowsCertificateStore).FullName}-{storeName}-{storeLocation}", cacheTtlInSeconds)
        {
            this.storeName = storeName;
            this.storeLocation = storeLocation;
        }

        public static WindowsCertificateStore[] DefaultWindowsCertificateStores => defaultWindowsCertificateStores;

        protected override ICollection<X509Certificate2> GetCertificatesFromStore()
        {
            List<X509Certificate2> foundCertificates = new List<X509Certificate2>();
            var store = new X509Store(storeName, storeLocation);
            // Opened read-only; the finally block closes the store even when enumeration throws,
            // and the certificates are copied into a new list that is returned after the close.
            store.Open(OpenFlags.ReadOnly);
            try
            {
                foreach (var x509Certificate2 in store.Certificates)
                    foundCertificates.Add(x509Certificate2);
            }
            finally
            {
                store.Close();
            }
            return foundCertificates;
        }
    }
}
