using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;
using quateza.Sdk;
using quateza.Sdk.Licensing.Components;
using TeldaBex.SignatureHandlers;

namespace TeldaBex
{
    /// <summary>
    /// Version, licence id and signing certificates of the driver.
    /// </summary>
    public static class DriverUtil
    {
        public static string BaseDir => AppDomain.CurrentDomain.BaseDirectory;

        public static string Version()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public static string LicenceId()
        {
            return LicenceId(false);
        }

        /// <summary>
        /// The licence binding of this machine for the biometric SDK; with envelope, the challenge
        /// that carries it.
        /// </summary>
        public static string LicenceId(bool envelope)
        {
            if (envelope)
            {
                return SdkLicense.CreateChallenge(LicensedComponent.SdkBiometricSignature);
            }
            return SdkLicense.CreateLicenseBinding(LicensedComponent.SdkBiometricSignature);
        }

        public static List<CertificateInfo> SigningCertificates()
        {
            return SigningCertificates(null, null);
        }

        /// <summary>
        /// The valid certificates with a private key in the user's store. With an eSignature URL,
        /// only those that the certificate filter of the workstep permits.
        /// </summary>
        public static List<CertificateInfo> SigningCertificates(string eSigUrl, string workstepId)
        {
            IEnumerable<X509Certificate2> certificates = StoreCertificates().Where(x => x.HasPrivateKey && x.NotBefore <= DateTime.Now && x.NotAfter >= DateTime.Now);
            if (eSigUrl != null)
            {
                XElement info = SspConnection.Call(eSigUrl, client => client.GetWorkstepInformation_v2(workstepId, SspConnection.TransactionInformation));
                XElement filter = info.Descendants("CertificateFilter").FirstOrDefault();
                if (filter != null)
                {
                    string[] thumbprints = ((string)filter.Element("PermittedCertificateThumbprints") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    certificates = certificates.Where(x => thumbprints.Length == 0 || thumbprints.Contains(x.Thumbprint, StringComparer.OrdinalIgnoreCase));
                }
            }
            return certificates.Select(x => new CertificateInfo
            {
                Subject = x.Subject,
                Issuer = x.Issuer,
                Thumbprint = x.Thumbprint,
                Description = x.FriendlyName,
                IssuedTo = x.GetNameInfo(X509NameType.SimpleName, false),
                IssuedBy = x.GetNameInfo(X509NameType.SimpleName, true),
                ValidFrom = x.NotBefore,
                ValidTo = x.NotAfter
            }).ToList();
        }

        internal static X509Certificate2[] StoreCertificates()
        {
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                return store.Certificates.Cast<X509Certificate2>().ToArray();
            }
            finally
            {
                store.Close();
            }
        }
    }
}
