/*
 * Loads certificates through the subclass's GetCertificatesFromStore and filters them for callers.
 * When a MemoryCache is supplied, the whole loaded collection is cached under one key with an
 * absolute expiry. Every finder goes through InnerFindCertificates, which applies the private-key
 * check, then a caller-supplied filter, then an optional validity-date check. The thumbprint and
 * subject finders use that filter for its side effect, recording matches in a captured array or
 * list during the scan. ResetCache drops the cached collection so the next search reloads from the
 * store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Certificate
{
    public abstract class AbstractCertificateStore : ICertificateStore
    {
        private readonly MemoryCache _optionalMemoryCache;
        private readonly string _cacheName;
        private readonly int _cacheTtlInSeconds;

        /// <summary>
        /// A cache requires a non-blank cacheName and a TTL above zero, so a TTL of 0 or null
        /// throws. Without a cache, both arguments are ignored and the fields keep their defaults.
        /// </summary>
        protected AbstractCertificateStore(MemoryCache optionalMemoryCache = null, string cacheName = null, int? cacheTtlInSeconds = null)
        {
            _optionalMemoryCache = optionalMemoryCache;
            if (_optionalMemoryCache != null)
            {
                if (string.IsNullOrWhiteSpace(cacheName))
                {
                    throw new ArgumentException("cacheName may not be null or empty when using optionalMemoryCache");
                }
                _cacheName = cacheName;

                var ttlInSeconds = cacheTtlInSeconds;
                if (!ttlInSeconds.HasValue)
                {
                    throw new ArgumentException("cacheTtlInSeconds may not be null when using optionalMemoryCache");
                }
                _cacheTtlInSeconds = ttlInSeconds.GetValueOrDefault();
                if (_cacheTtlInSeconds <= 0)
                {
                    throw new ArgumentException("cacheTtlInSeconds must have value greater than 0");
                }
            }
        }

        /// <summary>
        /// Returns quietly when no cache is configured. Removing the single key makes the next
        /// search call GetCertificatesFromStore again.
        /// </summary>
        public void ResetCache()
        {
            if (_optionalMemoryCache == null
                || string.IsNullOrEmpty(_cacheName))
            {
                return;
            }

            _optionalMemoryCache.Remove(_cacheName);
        }

        private ICollection<X509Certificate2> InnerFindCertificates(bool requiresPrivateKey, bool requiresValidDate, CertificateFilter additionalEvaluator)
        {
            ICollection<X509Certificate2> certificates = null;
            if (_optionalMemoryCache != null)
            {
                // The as-cast yields null both on a cache miss and when the key holds another
                // type, and either case triggers a reload.
                certificates = _optionalMemoryCache.Get(_cacheName) as ICollection<X509Certificate2>;
                if (certificates == null)
                {
                    certificates = GetCertificatesFromStore();
                    // The expiry is absolute: the entry goes TTL seconds after it is set, however
                    // often it is read. Every caller shares the same cached collection until then.
                    _optionalMemoryCache.Set(_cacheName, certificates, DateTimeOffset.UtcNow.AddSeconds(_cacheTtlInSeconds));
                }
            }
            else
            {
                certificates = GetCertificatesFromStore();
            }

            // Only a null collection from the store reaches this point, because a cache hit is
            // never null.
            if (certificates == null)
            {
                throw new ApplicationException("Certificate search took unexpectedly long or generally failed");
            }

            var resultCertificates = new List<X509Certificate2>();
            foreach (var certificate in certificates)
            {
                if (requiresPrivateKey && !certificate.HasPrivateKey)
                {
                    continue;
                }
                // The filter runs only on certificates that passed the private-key check, so the
                // finder callbacks never see certificates without a key when one is required.
                if (!additionalEvaluator(certificate))
                {
                    continue;
                }

                resultCertificates.Add(certificate);
            }

            // The date check runs after the filter, so callbacks also see expired or not-yet-valid
            // certificates. The current time is read again for each element.
            if (requiresValidDate)
            {
                resultCertificates = resultCertificates.Where(x => x.NotBefore <= DateTime.Now && x.NotAfter >= DateTime.Now).ToList();
            }

            return resultCertificates;
        }

        /// <summary>
        /// Each certificate found is wrapped as a Certificate. Hash algorithms are probed only if
        /// the certificate is not from a hardware device or is accessible. An inaccessible hardware
        /// certificate is still returned and logged, with an empty algorithm list.
        /// </summary>
        public ICollection<Certificate> FindCertificatesWithSupportedAlgorithms(bool requiresPrivateKey, bool requiresValidDate, string certificateLocation)
        {
            return
                FindCertificates(requiresPrivateKey, requiresValidDate)
                    .Select(
                        x =>
                        {
                            var result = Certificate.FromX509Certificate(x, certificateLocation, true, null);
                            if (!result.FromHardwareDevice || result.Accessible)
                            {
                                if (x.SupportsAlgorithm(HashAlgorithmName.SHA1))
                                {
                                    result.SupportedSigningHashAlgorithms.Add(HashAlgorithmName.SHA1.Name);
                                }
                                if (x.SupportsAlgorithm(HashAlgorithmName.SHA256))
                                {
                                    result.SupportedSigningHashAlgorithms.Add(HashAlgorithmName.SHA256.Name);
                                }
                                if (x.SupportsAlgorithm(HashAlgorithmName.SHA384))
                                {
                                    result.SupportedSigningHashAlgorithms.Add(HashAlgorithmName.SHA384.Name);
                                }
                                if (x.SupportsAlgorithm(HashAlgorithmName.SHA512))
                                {
                                    result.SupportedSigningHashAlgorithms.Add(HashAlgorithmName.SHA512.Name);
                                }
                            }

                            SdkLogging.Log(
                                "Certificate '" + x.FriendlyName + "' (" + x.Thumbprint + ") supports signing hash algorithms: [" +
                                string.Join(", ", result.SupportedSigningHashAlgorithms) + "]",
                                null);
                            return result;
                        }
                    ).ToList();
        }

        /// <summary>
        /// The subclass supplies the full certificate set. Returning null makes every search throw
        /// ApplicationException.
        /// </summary>
        protected abstract ICollection<X509Certificate2> GetCertificatesFromStore();

        public ICollection<X509Certificate2> FindCertificates(bool requiresPrivateKey)
        {
            return FindCertificates(requiresPrivateKey, false);
        }

        public ICollection<X509Certificate2> FindCertificates(bool requiresPrivateKey, bool requiresValidDate)
        {
            return InnerFindCertificates(requiresPrivateKey, requiresValidDate, x => true);
        }

        /// <summary>
        /// The collection returned by InnerFindCertificates is ignored, and the answer comes from
        /// what the filter stored. Returns null when no thumbprint matches. Both thumbprints are
        /// normalized before comparing, so the input format need not match the store's.
        /// </summary>
        public X509Certificate2 FindNewestCertificateByThumbprint(string thumbprint, bool requiresPrivateKey)
        {
            if (thumbprint == null)
            {
                throw new ArgumentNullException(nameof(thumbprint));
            }

            // A one-element array lets the lambda replace the current best match from inside the
            // callback.
            X509Certificate2[] cert = new X509Certificate2[1];

            InnerFindCertificates(
                requiresPrivateKey,
                false,
                x =>
                {
                    if (CertificateHelper.NormalizeThumbprint(thumbprint)
                        .Equals(CertificateHelper.NormalizeThumbprint(x.Thumbprint)))
                    {
                        // Only a strictly later NotAfter replaces the stored match. For example,
                        // with two matches both expiring on the same day, the first one seen is
                        // kept.
                        if (cert[0] == null || x.NotAfter.CompareTo(cert[0].NotAfter) > 0)
                        {
                            cert[0] = x;
                        }
                        return true;
                    }
                    return false;
                });

            return cert[0];
        }

        /// <summary>
        /// Matching uses string.Equals, an exact ordinal and case-sensitive comparison. It compares
        /// against either the full distinguished Subject or only the simple name from GetNameInfo.
        /// </summary>
        public X509Certificate2 FindNewestCertificateBySubject(string subject, bool compareSimpleNameOnly, bool requiresPrivateKey)
        {
            if (subject == null)
            {
                throw new ArgumentNullException(nameof(subject));
            }

            X509Certificate2[] cert = new X509Certificate2[1];

            InnerFindCertificates(
                requiresPrivateKey,
                false,
                x =>
                {
                    var subjectToCompare = compareSimpleNameOnly
                        ? x.GetNameInfo(X509NameType.SimpleName, false)
                        : x.Subject;
                    if (subject.Equals(subjectToCompare))
                    {
                        if (cert[0] == null || x.NotAfter.CompareTo(cert[0].NotAfter) > 0)
                        {
                            cert[0] = x;
                        }
                        return true;
                    }
                    return false;
                });

            return cert[0];
        }

        /// <summary>
        /// The filter always returns false, so InnerFindCertificates returns an empty list. Matches
        /// are instead collected into certs in the order the store yields them, and an empty list
        /// means none matched.
        /// </summary>
        public List<X509Certificate2> FindCertificatesBySubject(string subject, bool compareSimpleNameOnly, bool requiresPrivateKey)
        {
            if (subject == null)
            {
                throw new ArgumentNullException(nameof(subject));
            }

            var certs = new List<X509Certificate2>();

            InnerFindCertificates(
                requiresPrivateKey,
                false,
                x =>
                {
                    var subjectToCompare = compareSimpleNameOnly
                        ? x.GetNameInfo(X509NameType.SimpleName, false)
                        : x.Subject;
                    if (subject.Equals(subjectToCompare))
                    {
                        certs.Add(x);
                    }
                    return false;
                });

            return certs;
        }

        /// <summary>
        /// Returning true keeps a certificate in the result of InnerFindCertificates. The finders
        /// also rely on the callback being invoked once per certificate that passed the key check.
        /// </summary>
        private delegate bool CertificateFilter(X509Certificate2 certificate);
    }
}
