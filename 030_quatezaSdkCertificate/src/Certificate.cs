using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Utilities.Enumerations;

namespace quateza.Sdk.Certificate
{
    /// <summary>
    /// Describes one certificate for the signing toolkit: its identity, validity, key usages, PEM
    /// text, optional issuer chain and private key storage flags. Instances are built with
    /// FromX509Certificate, or filled in directly through the settable properties.
    /// </summary>
    public class Certificate
    {
        /// <summary>
        /// The supported hash algorithms to build the signature. Different card readers support different hash algorithms.
        /// </summary>
        private List<string> _supportedSigningHashAlgorithms = new List<string>();


        /// <summary>
        /// Constructs a new instance of the <see cref="Certificate"/> class.
        /// </summary>
        public Certificate()
        {

        }

        #region Properties

        /// <summary>
        /// The serial number of the certificate
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// The thumbprint of the certificate
        /// </summary>
        public string Thumbprint { get; set; }

        /// <summary>
        /// The subject name of the certificate
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// The subject of the certificate
        /// </summary>
        public string SubjectFull { get; set; }

        /// <summary>
        /// A boolean flag indicating whether the subject of this certificate is unique.
        /// </summary>
        /// <remarks>
        /// If set to `null` the value is undefined.
        /// </remarks>
        public bool? SubjectIsUnique { get; set; }

        /// <summary>
        /// The issuer name of the certificate
        /// </summary>
        public string Issuer { get; set; }

        /// <summary>
        /// The issuer of the certificate
        /// </summary>
        public string IssuerFull { get; set; }

        /// <summary>
        /// Certificate valid from timestamp in UTC
        /// </summary>
        public DateTime ValidFromUTC { get; set; }

        /// <summary>
        /// Certificate valid until timestamp in UTC
        /// </summary>
        public DateTime ValidUntilUTC { get; set; }

        /// <summary>
        /// A flag, whether this certificate contains a private key
        /// </summary>
        public bool HasPrivateKey { get; set; }

        /// <summary>
        /// A flag indicating, whether the private key is stored on a hardware security module (or smartcard ...)
        /// </summary>
        public bool FromHardwareDevice { get; set; }

        /// <summary>
        /// A flag indicating, whether the private key of the certificate is protected by a password
        /// </summary>
        public bool IsPasswordProtected { get; set; }

        /// <summary>
        /// Certificate representation in Base64 format (starts with -----BEGIN CERTIFICATE----- and ends with -----END CERTIFICATE-----)
        /// </summary>
        public string PemRepresentation { get; set; }

        /// <summary>
        /// The key usages flags
        /// </summary>
        public string KeyUsages { get; set; }

        /// <summary>
        /// The supported hash algorithms list, specifying the hash algorithms the certificate supports (might be empty)
        /// </summary>
        public List<string> SupportedSigningHashAlgorithms
        {
            // The backing list starts empty, so reads return an empty list rather than null unless
            // a caller assigns null.
            get => _supportedSigningHashAlgorithms;
            set => _supportedSigningHashAlgorithms = value;
        }

        /// <summary>
        /// The file path to the certificate on its local device (which might be workstation, mobile devices, or external crypto device)
        /// </summary>
        public string CertificateLocation { get; set; }

        /// <summary>
        /// If on a removable storage device, then the device name
        /// </summary>
        public string CardReaderName { get; set; }

        /// <summary>
        /// The chain of certificates leading to a trusted certificate authority.
        /// Might be empty, if there is no path to a CA or if it hasn't been determined yet.
        /// </summary>
        public List<Certificate> CertificateChain { get; set; }

        /// <summary>
        /// A boolean flag indicating whether the certificate is available for reading on the given media
        /// </summary>
        public bool Accessible { get; set; }

        /// <summary>
        /// Removable means for instance hardware devices like TPM or SmartCards
        /// </summary>
        public bool Removable { get; set; }

        /// <summary>
        /// Whether the certificates key is from the current machine key store (or from the user key store)
        /// </summary>
        public bool MachineKeyStore { get; set; }

        /// <summary>
        /// Get the key usage
        /// </summary>
        /// <param name="x509Certificate">Microsoft .NET 2.0 certificate class</param>
        protected static string GetKeyUsage(X509Certificate2 x509Certificate, string thumbprint)
        {
            X509KeyUsageExtension extension = null;
            string result = null;

            foreach (var extent in x509Certificate.Extensions.Cast<X509Extension>())
            {
                // Only the first key-usage extension is used. The loop stops at the first match.
                if (!(extent is X509KeyUsageExtension ex)) continue;
                extension = ex;
                if (extension != null)
                    result = string.Join("; ", extension.KeyUsages.GetIndividualFlags());
                break;
            }

            // A null result means the certificate has no key-usage extension. KeyUsages is then
            // stored as null, not as an empty string.
            if (result == null)
            {
                SdkLogging.Log("No KeyUsages found in certificate " + thumbprint + ". Expected, if this certificate is a CA certificate.");
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Constructs a new <see cref="Certificate"/> from a .NET <see cref="X509Certificate2"/>
        /// </summary>
        /// <param name="x509Certificate">certificate, where we from which we get the information</param>
        /// <param name="certificateLocation">The location of the certificate. Empty string or <c>null</c>, if it's from the local store.</param>
        /// <param name="getCertificateChain">Whether to build the certificate chain or not.</param>
        /// <param name="trustedCertificates">An optional list of trusted certificates, in case the building of the certificate chain is required and it cannot be build otherwise.</param>
        /// <returns>a new <see cref="Certificate"/> instance based on <paramref name="x509Certificate"/></returns>
        public static Certificate FromX509Certificate(
            X509Certificate2 x509Certificate, 
            string certificateLocation = null, 
            bool getCertificateChain = true,
            IList<X509Certificate2> trustedCertificates = null
        )
        {
            List<Certificate> certificateChain = null;

            // The normalized thumbprint is used both for the stored value and for every log line
            // below, so messages match the Thumbprint property.
            var thumbprint = CertificateHelper.NormalizeThumbprint(x509Certificate.Thumbprint);

            var keyUsage = GetKeyUsage(x509Certificate, thumbprint);

            if (getCertificateChain)
            {
                SdkLogging.Log("Building chain of certificates for certificate " + thumbprint + " ...");
                // When chain building is requested, the list is created before any attempt, so the
                // result is empty rather than null if nothing is found. When it is not requested,
                // CertificateChain stays null.
                certificateChain = new List<Certificate>();
                try
                {
                    // Revocation is checked online, so building can reach the network. The return
                    // value of Build is ignored, so elements are collected even when the chain
                    // does not validate.
                    var chain = new X509Chain { ChainPolicy = { RevocationMode = X509RevocationMode.Online } };
                    chain.Build(x509Certificate);
                    // A chain of one element is only the certificate itself (for example a
                    // self-signed root or an unresolved issuer), so nothing is added and the
                    // result counts as "no chain".
                    if (chain.ChainElements.Count > 1)
                    {
                        foreach (X509ChainElement certificate in chain.ChainElements)
                        {
                            // The leaf is skipped so that CertificateChain holds only the
                            // certificates above it. For a leaf, intermediate and root, two
                            // entries are added.
                            if (!certificate.Certificate.Equals(x509Certificate))
                            {
                                // Chain members are converted with chain building switched off, so
                                // each nested Certificate carries a null CertificateChain and the
                                // recursion stops at one level.
                                certificateChain.Add(FromX509Certificate(certificate.Certificate, certificateLocation, false));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    SdkLogging.Log("Error while building chain for certificate " + thumbprint + " ...", ex);
                }

                // The fallback runs only when the platform chain produced nothing, either because
                // Build threw or because it returned the certificate alone. Trusted anchors are
                // then combined with the certificate into one pool for the helper.
                if (!certificateChain.Any() && trustedCertificates != null)
                {//No certificate chain could be built via the built-in methods, so check if we can build the chain to one of our trusted anchors.
                    var certificatePool = new List<X509Certificate2>() { x509Certificate };
                    certificatePool.AddRange(trustedCertificates);

                    var chains = CertificateHelper.BuildCertificateChain(certificatePool);

                    // The pool started with the input certificate, so the helper's result can
                    // contain it; it is taken out here so the chain lists only the issuers.
                    chains.Remove(x509Certificate); //remove certificate we got as parameter from the chains, we only need its chain
                    // Each anchor-derived certificate is converted with the default arguments, so
                    // chain building runs again for it, and the trusted list is not passed on to
                    // that call.
                    certificateChain.AddRange(chains.Select(c => FromX509Certificate(c, certificateLocation))); //Add all the certificates in the chains to the certificate chain of the original certificate, except of its own certificate itself.
                }

                if (!certificateChain.Any())
                {
                    SdkLogging.Log("Could not build chain for certificate " + thumbprint + " ...");
                }
            }

            var result = new Certificate
            {
                HasPrivateKey = x509Certificate.HasPrivateKey,
                PemRepresentation = CertificateHelper.ExportToPem(x509Certificate),
                SerialNumber = x509Certificate.SerialNumber,
                Thumbprint = thumbprint,
                Subject = GetCertificateSubject(x509Certificate),
                SubjectFull = x509Certificate.Subject,
                Issuer = GetCertificateIssuer(x509Certificate),
                IssuerFull = x509Certificate.Issuer,
                ValidFromUTC = x509Certificate.NotBefore.ToUniversalTime(),
                ValidUntilUTC = x509Certificate.NotAfter.ToUniversalTime(),
                KeyUsages = keyUsage,
                CertificateLocation = certificateLocation,
                CertificateChain = certificateChain
            };

            // Private key details are read only when GetPrivateKeyInfo returns something.
            // Otherwise MachineKeyStore, Accessible, Removable, FromHardwareDevice and
            // IsPasswordProtected keep their default of false.
            var pkFields = x509Certificate.GetPrivateKeyInfo();
            if (pkFields != null)
            {
                result.MachineKeyStore = pkFields.MachineKeyStore;
                // Each key attribute is read in its own try block, so one failing provider query
                // leaves the others intact and falls back to false.
                try
                {
                    result.Accessible = pkFields.Accessible;
                }
                catch (NotSupportedException ex)
                {
                    SdkLogging.Log("Error getting Accessible values", ex);
                    result.Accessible = false;
                }
                try
                {
                    result.Removable = pkFields.Removable;
                }
                catch (CryptographicException ex)
                {
                    SdkLogging.Log("Error getting Removable values", ex);
                    result.Removable = false;
                }
                try
                {
                    result.FromHardwareDevice = pkFields.HardwareDevice;
                }
                catch (CryptographicException ex)
                {
                    SdkLogging.Log("Error getting HardwareDevice values", ex);
                    result.FromHardwareDevice = false;
                }
                try
                {
                    result.IsPasswordProtected = pkFields.Protected;
                }
                catch (CryptographicException ex)
                {
                    SdkLogging.Log("Error getting Protected values", ex);
                    result.IsPasswordProtected = false;
                }
            }

            return result;
        }


        /// <summary>
        /// Picks a display name for the subject, trying the simple name, then the DNS name, then
        /// the e-mail name. It falls back to the full distinguished name, so it returns text
        /// whenever Subject is set.
        /// </summary>
        public static string GetCertificateSubject(X509Certificate2 certificate)
        {
            var subject = certificate.GetNameInfo(X509NameType.SimpleName, false);
            // A blank or whitespace-only result counts as missing, so the next name type is tried.
            if (string.IsNullOrWhiteSpace(subject))
            {
                subject = certificate.GetNameInfo(X509NameType.DnsName, false);
            }

            if (string.IsNullOrWhiteSpace(subject))
            {
                subject = certificate.GetNameInfo(X509NameType.EmailName, false);
            }

            if (string.IsNullOrWhiteSpace(subject))
            {
                subject = certificate.Subject;
            }
            return subject;
        }

        /// <summary>
        /// Mirrors GetCertificateSubject for the issuer. It passes true to GetNameInfo so the
        /// issuer fields are read, and it falls back to the full Issuer string.
        /// </summary>
        public static string GetCertificateIssuer(X509Certificate2 certificate)
        {
            var issuer = certificate.GetNameInfo(X509NameType.SimpleName, true);
            if (string.IsNullOrWhiteSpace(issuer))
            {
                issuer = certificate.GetNameInfo(X509NameType.DnsName, true);
            }

            if (string.IsNullOrWhiteSpace(issuer))
            {
                issuer = certificate.GetNameInfo(X509NameType.EmailName, true);
            }

            if (string.IsNullOrWhiteSpace(issuer))
            {
                issuer = certificate.Issuer;
            }
            return issuer;
        }

    }
}
