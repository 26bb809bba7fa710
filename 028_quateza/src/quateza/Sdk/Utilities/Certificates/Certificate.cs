using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.X509;
using quateza.Sdk.Utilities.Enumerations;

namespace quateza.Sdk.Utilities.Certificates
{
	/// <summary>
	/// Plain descriptive record of a stored certificate; dates are kept as UTC text and the chain
	/// holds issuers only, never the certificate itself.
	/// </summary>
	public class Certificate
	{
		/// <summary>
		/// Gets or sets serial number.
		/// </summary>
		public string SerialNumber { get; set; }

		/// <summary>
		/// Gets or sets thumbprint.
		/// </summary>
		public string Thumbprint { get; set; }

		/// <summary>
		/// Gets or sets subject.
		/// </summary>
		public string Subject { get; set; }

		/// <summary>
		/// Gets or sets subject full.
		/// </summary>
		public string SubjectFull { get; set; }

		/// <summary>
		/// Gets or sets subject is unique.
		/// </summary>
		public bool? SubjectIsUnique { get; set; }
		
		/// <summary>
		/// Gets or sets issuer.
		/// </summary>
		public string Issuer { get; set; }

		/// <summary>
		/// Gets or sets issuer full.
		/// </summary>
		public string IssuerFull { get; set; }
		
		/// <summary>
		/// Gets or sets valid from UTC.
		/// </summary>
		public string ValidFromUTC { get; set; }
		
		/// <summary>
		/// Gets or sets valid until UTC.
		/// </summary>
		public string ValidUntilUTC { get; set; }
		
		/// <summary>
		/// Gets or sets has private key.
		/// </summary>
		public bool HasPrivateKey { get; set; }
		
		/// <summary>
		/// Gets or sets from hardware device.
		/// </summary>
		public bool FromHardwareDevice { get; set; }
		
		/// <summary>
		/// Gets or sets is password protected.
		/// </summary>
		public bool IsPasswordProtected { get; set; }
		
		/// <summary>
		/// Gets or sets PEM representation.
		/// </summary>
		public string PemRepresentation { get; set; }
		
		/// <summary>
		/// Gets or sets key usages.
		/// </summary>
		public string KeyUsages { get; set; }

		/// <summary>
		/// Gets or sets supported signing hash algorithms.
		/// </summary>
		public List<string> SupportedSigningHashAlgorithms { get; set; } = new List<string>();

		/// <summary>
		/// Gets or sets certificate location.
		/// </summary>
		public string CertificateLocation { get; set; }

		/// <summary>
		/// Gets or sets card reader name.
		/// </summary>
		public string CardReaderName { get; set; }

		/// <summary>
		/// Gets or sets certificate chain.
		/// </summary>
		public List<Certificate> CertificateChain { get; set; }

		/// <summary>
		/// Returns the flags of the first key usage extension joined with ";", or null when the
		/// certificate has none, which is logged but not treated as an error.
		/// </summary>
		protected static string GetKeyUsage(X509Certificate2 x509Certificate, string thumbprint)
		{
			X509KeyUsageExtension kue = null;
			string keyUsage = null;

			foreach (var extension in x509Certificate.Extensions.Cast<X509Extension>())

			{
				if (extension is X509KeyUsageExtension e)
				{
					kue = e;
					break;
				}
			}

			if (kue != null)
			{
				keyUsage = string.Join(";", kue.KeyUsages.GetIndividualFlags());
			}

			if (keyUsage == null)
			{
				SdkLogging.Log("could not extract key usages from certificate: " + thumbprint);
			}

			return keyUsage;
		}

		/// <summary>
		/// Create a Certificate from a X509Certificate. This method can optionally retrieve additional data
		/// from the certificate which requires network connectivity.
		/// </summary>
		/// <param name="x509Certificate"></param>
		/// <param name="certificateLocation"></param>
		/// <param name="getCertificateChain">Should the certificate chain of this certificate be included</param>
		/// <param name="trustedCertificates">An optional list of additional certificates that can be included in the certificate chain.</param>
		/// <returns></returns>
		public static Certificate FromX509Certificate(X509Certificate2 x509Certificate, string certificateLocation = null, bool getCertificateChain = true, IList<X509Certificate2> trustedCertificates = null)
		{
			List<Certificate> certificateChain = null;
			string normalizedThumbprint = CertificateHelper.NormalizeThumbprint(x509Certificate.Thumbprint);

			string keyUsage = GetKeyUsage(x509Certificate, normalizedThumbprint);

			// The platform chain is tried first; the issuers found in trustedCertificates are used
			// only when it yields nothing.
			if (getCertificateChain)
			{
				SdkLogging.Log("building certificate chain from AIA for " + normalizedThumbprint);
				certificateChain = new List<Certificate>();
				try
				{
					var chain = new X509Chain { ChainPolicy = { RevocationMode = X509RevocationMode.Online } };

					chain.Build(x509Certificate);

					// A single element means only the certificate itself came back, so there are
					// no issuers to add.
					if (chain.ChainElements.Count > 1)
					{
						foreach (var c in chain.ChainElements)
						{
							// Chain members are converted without their own chains, so the
							// recursion stops after one level.
							if (!c.Certificate.Equals(x509Certificate))
							{
								certificateChain.Add(FromX509Certificate(c.Certificate, certificateLocation, getCertificateChain: false));
							}
						}
					}
				}
				catch (Exception e)
				{
					SdkLogging.Log("could not fetch certificate chain for certificate " + normalizedThumbprint, e);
					// There are documented examples, that building a certificate chain will fail for obscuring reasons, even when all certificates are
					// valid and complete. For this, there are multiple trade offs, like skipping some revocation checks or allowing incomplete chains, in addition to
					// using a custom certificate cache, that improves performance of the building as well. However, none of these is implemented here yet.
					// Therefore, if the building fails, we leave the certificate list empty.
				}

				// Reached both when building threw and when it produced only the certificate
				// itself.
				if (!certificateChain.Any())
				{
					if (trustedCertificates != null)
					{
						// The certificate goes first so BuildCertificateChain can start from it;
						// it is removed again so the chain lists only its issuers.
						var certificates = new List<X509Certificate2> { x509Certificate };
						certificates.AddRange(trustedCertificates);

						var certificateList = CertificateHelper.BuildCertificateChain(certificates);
						certificateList.Remove(x509Certificate);
						// These issuers are converted with getCertificateChain set to true, so
						// each one may build its own chain in turn, online included.
						certificateChain.AddRange(certificateList.Select(c => FromX509Certificate(c, certificateLocation, getCertificateChain: true)));
					}
					if (!certificateChain.Any())
					{
						SdkLogging.Log("could not fetch certificate chain for certificate " + normalizedThumbprint);
					}
				}
			}

			var returnTemp = new Certificate
			{
				HasPrivateKey = x509Certificate.HasPrivateKey,
				PemRepresentation = CertificateHelper.ExportToPem(x509Certificate),
				SerialNumber = x509Certificate.SerialNumber,
				Thumbprint = normalizedThumbprint,
				Subject = x509Certificate.GetNameInfo(X509NameType.SimpleName, false),
				SubjectFull = x509Certificate.Subject,
				Issuer = x509Certificate.GetNameInfo(X509NameType.SimpleName, true),
				IssuerFull = x509Certificate.Issuer,
				ValidFromUTC = x509Certificate.NotBefore.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"),
				ValidUntilUTC = x509Certificate.NotAfter.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"),
				KeyUsages = keyUsage,
				CertificateLocation = certificateLocation,
				CertificateChain = certificateChain
			};
			
			var returnCertificate = returnTemp;

			// Hardware and password flags are left false when there is no private key information.
			var privateKeyInfo = x509Certificate.GetPrivateKeyInfo();

			if (privateKeyInfo != null)
			{
				try
				{
					// Reading the key container can throw for some providers; that is logged and
					// the flag is treated as false rather than failing the whole conversion.
					returnCertificate.FromHardwareDevice = privateKeyInfo.HardwareDevice;
				}
				catch (CryptographicException e)
				{
					SdkLogging.Log("CspKeyContainerInfo.HardwareDevice cause cryptographic exception", e);
					returnCertificate.FromHardwareDevice = false;
				}

				try
				{
					// Same fallback as above: a container that cannot be read counts as not
					// password protected.
					returnCertificate.IsPasswordProtected = privateKeyInfo.Protected;
				}
				catch (CryptographicException e)
				{
					SdkLogging.Log("for some reason the CspKeyContainerInfo of the container that originates the given certificate cannot be read", e);
					returnCertificate.IsPasswordProtected = false;
				}
			}

			return returnCertificate;
		}
	}
}
