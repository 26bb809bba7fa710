/*
 * Base for certificate sources: subclasses supply the raw collection through
 * GetCertificatesFromStore, and the public finders filter it. Every lookup goes through the
 * private FindCertificates. That method can serve the collection from a MemoryCache entry stored
 * under a fixed name with an absolute TTL, drops certificates without a private key when one is
 * required, and applies a filter delegate. The Newest* finders keep the match with the latest
 * NotAfter, while FindCertificatesBySubject returns all matches.
 */
using System;
using JetBrains.Annotations;

namespace quateza.Sdk.Utilities.Certificates
{
    using System.Collections.Generic;
    using System.Runtime.Caching;
    using System.Security.Cryptography.X509Certificates;


    [PublicAPI]
    public abstract class AbstractCertificateStore : ICertificateStore
    {
        /// <summary>
        /// When this is null, no caching is done and the name and TTL fields stay at their
        /// defaults.
        /// </summary>
        private readonly MemoryCache _optionalMemoryCache;

        private readonly string _optionalCacheName;

        private readonly int _optionalCacheTtlInSeconds;

        [NotNull]
        public ICollection<X509Certificate2> FindCertificates(bool requiresPrivateKey)
        {
            return FindCertificates(
                requiresPrivateKey,
                _ => true
            );
        }

        /// <summary>
        /// Thumbprints are compared after CertificateHelper.NormalizeThumbprint is applied to both
        /// sides. Among matches, the one with the latest NotAfter wins, and on an equal NotAfter
        /// the first one seen is kept; returns null when nothing matches.
        /// </summary>
        [CanBeNull]
        public X509Certificate2 FindNewestCertificateByThumbprint(
            [NotNull] string thumbprint,
            bool requiresPrivateKey)
        {
            if (thumbprint == null) throw new ArgumentNullException(nameof(thumbprint));

            // Single-element array that holds the best match so far and is updated from inside the
            // filter.
            X509Certificate2[] resultHolder = new X509Certificate2[1];

            // search certs
            FindCertificates(
                requiresPrivateKey,
                cert =>
                {
                    if (CertificateHelper.NormalizeThumbprint(thumbprint)
                                .Equals(CertificateHelper.NormalizeThumbprint(cert.Thumbprint)))
                    {
                        if (resultHolder[0] == null
                            || cert.NotAfter.CompareTo(resultHolder[0].NotAfter) > 0)
                        {
                            resultHolder[0] = cert;
                        }
                        return true;
                    }

                    return false;
                });

            return resultHolder[0];
        }

        /// <summary>
        /// Uses ordinal, case-sensitive string.Equals against either the full Subject or the simple
        /// name from GetNameInfo. Matches are ranked by the same newest-NotAfter rule as the
        /// thumbprint search.
        /// </summary>
        [CanBeNull]
        public X509Certificate2 FindNewestCertificateBySubject(
            [NotNull] string subject,
            bool compareSimpleNameOnly,
            bool requiresPrivateKey)
        {
            if (subject == null) throw new ArgumentNullException(nameof(subject));

            X509Certificate2[] resultHolder = new X509Certificate2[1];

            // search certs
            FindCertificates(
                requiresPrivateKey,
                cert =>
                {
                    var name = compareSimpleNameOnly
                                   ? cert.GetNameInfo(X509NameType.SimpleName, false)
                                   : cert.Subject;

                    if (subject.Equals(name))
                    {
                        // For example, with one match expiring after one year and another after
                        // three years, the three-year certificate stays in the holder whatever the
                        // order in which they are seen.
                        if (resultHolder[0] == null
                            || cert.NotAfter.CompareTo(resultHolder[0].NotAfter) > 0)
                        {
                            resultHolder[0] = cert;
                        }
                        return true;
                    }

                    return false;
                });

            return resultHolder[0];
        }

        /// <summary>
        /// Returns every match in store order, or an empty list when there is none.
        /// </summary>
        [NotNull]
        public List<X509Certificate2> FindCertificatesBySubject(
            [NotNull] string subject,
            bool compareSimpleNameOnly,
            bool requiresPrivateKey)
        {
            if (subject == null) throw new ArgumentNullException(nameof(subject));

            var result = new List<X509Certificate2>();

            // search certs
            FindCertificates(
                requiresPrivateKey,
                cert =>
                {
                    string name;
                    if (compareSimpleNameOnly)
                    {
                        name = cert.GetNameInfo(X509NameType.SimpleName, false);
                    }
                    else
                    {
                        name = cert.Subject;
                    }

                    if (subject.Equals(name))
                    {
                        result.Add(cert);
                    }
                    // Matches are added to result directly, so the filter reports false and the
                    // list built by FindCertificates stays empty.
                    return false;
                }
            );

            return result;
        }

        /// <summary>
        /// A cache is optional, but once one is given it requires a non-blank name and a positive
        /// TTL, otherwise ArgumentException is thrown. Without a cache, the name and TTL arguments
        /// are ignored.
        /// </summary>
        protected AbstractCertificateStore(
            MemoryCache optionalMemoryCache = null,
            string cacheName = null,
            int? cacheTtlInSeconds = null)
        {
            _optionalMemoryCache = optionalMemoryCache;
            if (_optionalMemoryCache != null)
            {
                if (string.IsNullOrWhiteSpace(cacheName))
                {
                    throw new ArgumentException(@"No cache name provided.");
                }

                _optionalCacheName = cacheName;

                if (!cacheTtlInSeconds.HasValue)
                {
                    throw new ArgumentException(@"No cache ttl value provided.");
                }

                _optionalCacheTtlInSeconds = cacheTtlInSeconds.GetValueOrDefault();

                if (_optionalCacheTtlInSeconds <= 0)
                {
                    throw new ArgumentException(@"Provided cache ttl too low.");
                }
            }
        }

        [NotNull]
        protected abstract ICollection<X509Certificate2> GetCertificatesFromStore();

        [NotNull]
        private ICollection<X509Certificate2> FindCertificates(
            bool requiresPrivateKey,
            CertificateFilter findCert)
        {
            ICollection<X509Certificate2> certs;
            // The entry is shared by name across every instance using the same MemoryCache. An
            // entry of another type counts as a miss and is overwritten.
            if (_optionalMemoryCache != null)
            {
                certs = _optionalMemoryCache.Get(_optionalCacheName) as ICollection<X509Certificate2>;
                if (certs == null)
                {
                    certs = GetCertificatesFromStore();
                    // Expiry is absolute. With a TTL of 300, the store is queried again only on
                    // the first lookup at least 300 seconds after loading, and every lookup until
                    // then gets the same collection instance.
                    _optionalMemoryCache.Set(_optionalCacheName,
                                             certs,
                                             DateTimeOffset.UtcNow.AddSeconds(_optionalCacheTtlInSeconds));
                }
            }
            else
            {
                certs = GetCertificatesFromStore();
            }

            if (certs == null)
            {
                throw new ApplicationException("No certificate store available.");
            }

            var result = new List<X509Certificate2>();

            foreach (var cert in certs)
            {
                // The private-key check runs before the filter, so filters only ever see eligible
                // certificates.
                if (requiresPrivateKey
                    && !cert.HasPrivateKey) continue;

                if (findCert.Invoke(cert)) result.Add(cert);
            }

            return result;
        }

        private delegate bool CertificateFilter(X509Certificate2 cert);
    }
}
