/*
 * Looks up certificates in an X509 store chosen by store name and location, matching them by
 * thumbprint, serial number or subject. Every public search goes through the private
 * FindCertificates, which opens the store read-only, skips certificates without a private key when
 * one is required, runs a filter callback on each remaining certificate, and closes the store in a
 * finally block. Most public methods collect their results inside that callback rather than
 * through its return value, so the bool it returns only decides what FindCertificates' own list
 * holds. Thumbprints and serial numbers are compared only after NormalizeThumbprint strips
 * separators and case.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Utilities.Certificate
{
    public static class CertificateStoreHelper
    {
        /// <summary>
        /// Trims, lowercases and removes colons, hyphens and spaces, so "AB:CD-ef 01" becomes
        /// "abcdef01". It throws on null, so HasThumbprint and HasSerialNumber also throw when
        /// either the certificate's value or the argument is null.
        /// </summary>
        public static string NormalizeThumbprint(string thumbprint)
        {
            if (thumbprint == null)
            {
                throw new ArgumentNullException("thumbprint");
            }

            return thumbprint.Trim().ToLower().
                    Replace(":", string.Empty).
                    Replace("-", string.Empty).
                    Replace(" ", string.Empty);
        }

        public static bool HasThumbprint(X509Certificate2 certificate, string thumbprint)
        {
            return NormalizeThumbprint(certificate.Thumbprint).Equals(NormalizeThumbprint(thumbprint));
        }

        /// <summary>
        /// Serial numbers reuse the thumbprint normalization, so differences in separators and
        /// letter case are ignored here as well.
        /// </summary>
        public static bool HasSerialNumber(X509Certificate2 certificate, string serialNumber)
        {
            return NormalizeThumbprint(certificate.SerialNumber).Equals(NormalizeThumbprint(serialNumber));
        }

        /// <summary>
        /// The private-key test runs before checkMethod, so when requiresPrivateKey is true the
        /// callback never sees a certificate without a key. Only certificates for which checkMethod
        /// returns true are added to the returned list.
        /// </summary>
        private static ICollection<X509Certificate2> FindCertificates(StoreName storeName, StoreLocation storeLocation, bool requiresPrivateKey, Func<X509Certificate2, bool> checkMethod)
        {
            var foundCertificates = new List<X509Certificate2>();

            var storeToUse = new X509Store(storeName, storeLocation);
            storeToUse.Open(OpenFlags.ReadOnly);
            try
            {
                foreach (var currentCertificate in storeToUse.Certificates)
                {
                    if (!requiresPrivateKey || currentCertificate.HasPrivateKey)
                    {
                        if (checkMethod(currentCertificate))
                        {
                            foundCertificates.Add(currentCertificate);
                        }
                    }
                }
            }
            finally
            {
                // Runs even when checkMethod throws, so the store is never left open.
                storeToUse.Close();
            }

            return foundCertificates;
        }

        public static ICollection<X509Certificate2> FindCertificates(StoreName storeName, StoreLocation storeLocation, bool requiresPrivateKey)
        {
            return FindCertificates(
                storeName,
                storeLocation,
                requiresPrivateKey,
                (x) => true
            );
        }


        public static X509Certificate2 FindNewestCertificateByThumbprint(StoreName storeName, StoreLocation storeLocation, string thumbprint, bool requiresPrivateKey)
        {
            if (thumbprint == null)
            {
                throw new ArgumentNullException("thumbprint");
            }

            // Holds the best match found so far; the callback replaces slot 0 as it walks the
            // store.
            var foundCerts = new X509Certificate2[1];

            FindCertificates(storeName, storeLocation, requiresPrivateKey, (certificate) =>
            {
                // The argument is normalized again for every certificate, so formatting
                // differences in the given thumbprint do not matter.
                if (NormalizeThumbprint(thumbprint).Equals(NormalizeThumbprint(certificate.Thumbprint)))
                {
                    // check newest
                    if (foundCerts[0] == null || certificate.NotAfter.CompareTo(foundCerts[0].NotAfter) > 0)
                    {
                        // The match is replaced only when its NotAfter is strictly later, so when
                        // two matches expire at the same moment the one enumerated first is kept.
                        foundCerts[0] = certificate;
                    }

                    return true;
                }

                return false;
            });

            if (foundCerts[0] == null)
            {
                return null;
            }

            return foundCerts[0];
        }


        public static X509Certificate2 FindNewestCertificateBySubject(StoreName storeName, StoreLocation storeLocation, string subject, bool compareSimpleNameOnly, bool requiresPrivateKey)
        {
            if (subject == null)
            {
                throw new ArgumentNullException("subject");
            }

            var foundCerts = new X509Certificate2[1];

            FindCertificates(storeName, storeLocation, requiresPrivateKey, (certificate) =>
            {
                // With compareSimpleNameOnly set, the match is made against the simple name from
                // GetNameInfo instead of the full Subject string. The comparison is exact and
                // case-sensitive, and unlike thumbprints the subject gets no normalization.
                var certSubject = compareSimpleNameOnly ? certificate.GetNameInfo(X509NameType.SimpleName, false) : certificate.Subject;

                if (subject.Equals(certSubject))
                {
                    // check newest
                    if (foundCerts[0] == null || certificate.NotAfter.CompareTo(foundCerts[0].NotAfter) > 0)
                    {
                        foundCerts[0] = certificate;
                    }

                    return true;
                }

                return false;
            });

            if (foundCerts[0] == null)
            {
                return null;
            }

            return foundCerts[0];
        }

        public static List<X509Certificate2> FindCertificatesBySubject(StoreName storeName, StoreLocation storeLocation, string subject, bool compareSimpleNameOnly, bool requiresPrivateKey)
        {
            if (subject == null)
            {
                throw new ArgumentNullException("subject");
            }

            var foundCerts = new List<X509Certificate2>();

            FindCertificates(storeName, storeLocation, requiresPrivateKey, (certificate) =>
            {
                var certSubject = compareSimpleNameOnly ? certificate.GetNameInfo(X509NameType.SimpleName, false) : certificate.Subject;

                if (subject.Equals(certSubject))
                {
                    foundCerts.Add(certificate);
                }

                // Returning false keeps FindCertificates' own list empty. The matches are gathered
                // in foundCerts instead, so the caller gets a List rather than the ICollection.
                return false;
            });

            return foundCerts;
        }

        public static List<X509Certificate2> GetCertificates(StoreName storeName, StoreLocation storeLocation, bool requiresPrivateKey)
        {
            var foundCerts = new List<X509Certificate2>();

            FindCertificates(storeName, storeLocation, requiresPrivateKey, (certificate) =>
            {
                foundCerts.Add(certificate);

                // The callback accepts every certificate that passes the private-key test, so the
                // result holds the same certificates as the public FindCertificates overload, but
                // as a List.
                return false;
            });

            return foundCerts;
        }

    }
}
