/*
 * Reads X.509 certificates from the Windows certificate stores and finds one by thumbprint, trying
 * the current user's store before the local machine's. Thumbprints on both sides are passed
 * through FormatThumb before comparing. GetSigningCertificates narrows the current user's My store
 * to certificates that are valid now and have a private key. Store and search failures are logged
 * and turned into an empty collection or null. GetDefaultSigningCertificate, which loads a PFX
 * embedded in the assembly, lets its errors propagate.
 */
#region Using-Directives

using System;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using log4net;

#endregion

namespace quateza.client.Classes.Utils
{
	public static class CertificateManager
	{
		private static readonly ILog m_Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);


		/// <summary>
		/// Opens the store read-only and returns its certificates. The finally block closes the
		/// store whether or not opening succeeded. Any failure yields an empty collection, so the
		/// result is never null.
		/// </summary>
		public static X509Certificate2Collection GetCertificatesFromStore(StoreName storeName, StoreLocation storeLocation)
		{
            X509Certificate2Collection certs;

	        X509Store store = null;
			try
			{
				store = new X509Store(storeName, storeLocation);
			    store.Open(OpenFlags.ReadOnly);

				certs = store.Certificates;
			}
			catch (Exception ex)
			{
			    certs = new X509Certificate2Collection();
				m_Log.Error("Error getting Certificates from Certificate store: " + storeName + "/" + storeLocation, ex);
            }
			finally
			{
				try
				{
					store?.Close();
				}
				catch (Exception ex)
				{
                    m_Log.Error("Error closing Certificate store.", ex);
				}
			}

			return certs;
		}

		public static X509Certificate2 FindCertificateFromStore(string thumbprint, StoreName storeName, StoreLocation storeLocation)
		{
			return FindCertificateFromStore(thumbprint, storeName, storeLocation, true);
		}

		/// <summary>
		/// Example: "AB:cd-EF 12" becomes "abcdef12". A null argument throws, so callers replace
		/// null with an empty string first.
		/// </summary>
		public static string FormatThumb(string thumbprint)
		{
			return thumbprint.Trim().ToLower().Replace(":", string.Empty).Replace("-", string.Empty).Replace(" ", string.Empty);
		}

        /// <summary>
        /// Tries to find a certificate from the given name and location.
        /// If loading the certificate failed, null is returned.
        /// </summary>
        public static X509Certificate2 FindCertificateFromStore(string thumbprint, StoreName storeName, StoreLocation storeLocation, bool logErrorIfNotFound)
        {
            var certs = GetCertificatesFromStore(storeName, storeLocation);
            try
            {
                var thumb = thumbprint ?? string.Empty;
                thumb = FormatThumb(thumb);

                var enumerator = certs.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    X509Certificate2 cert = enumerator.Current;
                    if (FormatThumb(cert.Thumbprint).Equals(thumb))
                    {
                        return cert;
                    }
                }

                if (logErrorIfNotFound)
                {
                    m_Log.Error("Certificate \"" + thumb + "\" not found in: " + storeName + "/" + storeLocation);
                }
                return null;
            }
            catch (Exception ex)
            {
                m_Log.Error("Error searching certificate", ex);
                return null;
            }
        }

        /// <summary>
        /// Tries CurrentUser and then LocalMachine, with per-store logging turned off so a miss
        /// produces one combined error. successLocation stays CurrentUser when nothing is found, so
        /// callers must check the returned certificate for null, not the location.
        /// </summary>
        public static X509Certificate2 FindCertificateFromStore(string thumbprint, StoreName storeName, out StoreLocation successLocation)
        {
            successLocation = StoreLocation.CurrentUser;
            try
            {
                thumbprint = thumbprint ?? string.Empty;

                var success = false;
                var cert = FindCertificateFromStore(thumbprint, storeName, StoreLocation.CurrentUser, false);
                if (cert == null)
                {
                    cert = FindCertificateFromStore(thumbprint, storeName, StoreLocation.LocalMachine, false);
                    if (cert != null)
                    {
                        success = true;
                        successLocation = StoreLocation.LocalMachine;
                    }
                }
                else
                {
                    success = true;
                    successLocation = StoreLocation.CurrentUser;
                }

                if (success)
                {
                    m_Log.Info("Certificate \"" + thumbprint + "\" found from: " + storeName + "/" + successLocation);

                    return cert;
                }
                m_Log.Error("Certificate \"" + thumbprint + "\" not found in: " + storeName + "/" + StoreLocation.CurrentUser + " or " + StoreLocation.LocalMachine);

                return null;
            }
            catch (Exception ex)
            {
                m_Log.Error("Error searching certificate with Thumbprint " + thumbprint, ex);
                return null;
            }
        }

        public static X509Certificate2 FindCertificateFromMyStore(string thumbprint, out StoreLocation successLocation)
        {
            return FindCertificateFromStore(thumbprint, StoreName.My, out successLocation);
        }

        /// <summary>
        /// Loads the embedded PFX with an exportable private key held in memory (EphemeralKeySet).
        /// A missing resource makes EmbeddedResources throw ArgumentException, which is not caught
        /// here.
        /// </summary>
        public static X509Certificate2 GetDefaultSigningCertificate()
        {
            return new X509Certificate2(EmbeddedResources.GetResourceBytes("client.quateza.pfx"), "<PFX_PASSWORD>", X509KeyStorageFlags.Exportable | X509KeyStorageFlags.EphemeralKeySet);
        }

        public static X509Certificate2Collection GetSigningCertificates()
        {
            try
            {
                X509Certificate2Collection collection = GetCertificatesFromStore(StoreName.My, StoreLocation.CurrentUser);
                // Keeps certificates whose validity period includes the current local time.
                // Passing false for validOnly means chain trust is not checked.
                X509Certificate2Collection validCertificates = collection.Find(X509FindType.FindByTimeValid, DateTime.Now, false);
                // This loop only logs exclusions. The filtering itself comes from validCertificates.
                var collectionEnumerator = collection.GetEnumerator();
                while (collectionEnumerator.MoveNext())
                {
                    X509Certificate2 certificate = collectionEnumerator.Current;
                    if (!validCertificates.Contains(certificate))
                    {
                        m_Log.Warn("Excluding invalid certificate: " + certificate.GetNameInfo(X509NameType.SimpleName, false) + " Thumbprint: " + certificate.Thumbprint);
                    }
                }

                X509Certificate2Collection result = new X509Certificate2Collection();
                var validCertificatesEnumerator = validCertificates.GetEnumerator();
                while (validCertificatesEnumerator.MoveNext())
                {
                    X509Certificate2 certificate = validCertificatesEnumerator.Current;
                    // Certificates without an accessible private key cannot sign, so they are
                    // logged and dropped.
                    if (certificate.HasPrivateKey)
                    {
                        result.Add(certificate);
                    }
                    else
                    {
                        m_Log.Warn("Excluding certificate with unavailable private key: " + certificate.GetNameInfo(X509NameType.SimpleName, false) + " Thumbprint: " + certificate.Thumbprint);
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                m_Log.Error("Error getting Signing Certificates.", ex);
                return new X509Certificate2Collection();
            }
        }
	}
}
