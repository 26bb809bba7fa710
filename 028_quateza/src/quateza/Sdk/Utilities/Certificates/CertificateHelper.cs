using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace quateza.Sdk.Certificate
{
	/// <summary>
	/// Small helper class that handles most of the bouncy castle related buisness.
	/// </summary>
	public partial class CertificateHelper
	{
		private readonly X509CertificateParser _parser;
		private readonly X509Certificate2 _certificate;
		private readonly X509Certificate _certificateBc;

		public CertificateHelper(X509CertificateParser parser, X509Certificate2 certificate)
		{
			_parser = parser;
			_certificate = certificate;
			// The certificate is parsed into the Bouncy Castle form once here so later signature
			// checks can reuse it.
			_certificateBc = _parser.ReadCertificate(certificate.RawData);
		}

		/// <summary>
		/// Throws on null. Otherwise it lower-cases the thumbprint and strips spaces and the listed
		/// invisible characters, so that copied thumbprints compare equal to exported ones.
		/// </summary>
		public static string NormalizeThumbprint(string thumbprint)
		{
			if (thumbprint == null)
			{
				throw new ArgumentNullException(nameof(thumbprint));
			}

			// remove all whitespaces and non-printable Unicode characters like LEFT-TO-RIGHT MARK
			thumbprint = thumbprint.Trim().ToLower().Replace(" ", string.Empty).Replace(((char)0xC200).ToString(), string.Empty).Replace(((char)0x200E).ToString(), string.Empty);

			// Kept as a second guard for a leading mark, although the Replace call above already
			// removes every occurrence.
			if (thumbprint.Length > 1)
			{
				if (thumbprint[0] == (char)0x200E)
				{
					thumbprint = thumbprint.Substring(1);
				}
			}

			return thumbprint;
		}

		public static string ExportToPem(X509Certificate2 cert)
		{
			var builder = new StringBuilder("-----BEGIN CERTIFICATE-----");
			builder.AppendLine();
			// InsertLineBreaks wraps the Base64 text at 76 characters, giving multi-line PEM
			// content.
			builder.AppendLine(Convert.ToBase64String(cert.Export(X509ContentType.Cert), Base64FormattingOptions.InsertLineBreaks));
			builder.AppendLine("-----END CERTIFICATE-----");
			return builder.ToString();
		}

		/// <summary>
		/// Create an x509 Certificate from a array of bytes and an optional password and flags
		/// </summary>
		/// <param name="bytes"></param>
		/// <param name="password"></param>
		/// <param name="flags"></param>
		public static X509Certificate2 ParseCertificate(byte[] bytes, string password = null, X509KeyStorageFlags flags = X509KeyStorageFlags.EphemeralKeySet)
		{
			// The bytes are tried first as binary certificate or PKCS#12 data, then as ASCII
			// Base64 text; if both fail, the first exception is rethrown.
			X509Certificate2 parsedCertificate;

			try
			{
				parsedCertificate = new X509Certificate2(bytes, password ?? string.Empty, flags);
			}
			catch (CryptographicException e)
			{
				try
				{
					parsedCertificate = new X509Certificate2(Convert.FromBase64String(Encoding.ASCII.GetString(bytes)), password ?? string.Empty, flags);
				}
				catch
				{
					throw e;
				}
			}

			return parsedCertificate;
		}

		public string ExportToPem()
		{
			return ExportToPem(_certificate);
		}

		/// <summary>Gets the X.509 v.3 certificate contained in a X509Certificate2 object</summary>
		public X509Certificate2 X509Certificate => _certificate;
		/// <summary>Gets the X.509 v.3 certificate contained in a X509Certificate2 object</summary>
		public X509Certificate X509CertificateBc => _certificateBc;

		public bool HasThumbprint(string thumbprint)
		{
			return NormalizeThumbprint(_certificate.Thumbprint).Equals(NormalizeThumbprint(thumbprint));
		}

		public bool IsSelfSigned()
		{
			return IsSelfSigned(_certificateBc, _certificateBc);
		}

		/// <summary>
		/// True when a's signature verifies with b's public key. Passing the same certificate twice
		/// tests self-signing; passing different ones tests whether b issued a. Only the listed
		/// exceptions map to false; any other exception propagates.
		/// </summary>
		private static bool IsSelfSigned(X509Certificate a, X509Certificate b)
		{
			try
			{
				var signer = b.GetPublicKey();
				a.Verify(signer);
				return true;
			}
			catch (SignatureException)
			{
				return false;
			}
			catch (InvalidKeyException)
			{
				return false;
			}
			catch (Org.BouncyCastle.Security.SecurityUtilityException)
			{
				return false;
			}
			catch (DataLengthException)
			{
				return false;
			}
		}


		public bool HasOcspNoCheckFlagSet()
		{
			return _certificateBc.GetExtensionValue(OcspObjectIdentifiers.PkixOcspNocheck) != null;
		}

		private bool IsSelfSigned(X509Certificate a, X509Certificate2 b)
		{
			return IsSelfSigned(a, _parser.ReadCertificate(b.RawData));
		}

		/// <summary>
		/// Recursively appends each issuer after the previous certificate. The Contains check stops
		/// loops when issuers point back at each other, and a self-signed certificate ends the
		/// walk.
		/// </summary>
		private static void ContinueChainBuilding(LinkedList<X509Certificate2> result, X509Certificate2 previousCertificate, List<X509Certificate2> possibleRootCertificates)
		{
			var certificateHelper = new CertificateHelper(previousCertificate);
			if (!certificateHelper.IsSelfSigned())
			{
				var newRoot = certificateHelper.FindRootCertificate(possibleRootCertificates);
				if (newRoot != null && !result.Contains(newRoot))
				{
					result.AddAfter(result.Find(previousCertificate), newRoot);
					ContinueChainBuilding(result, newRoot, possibleRootCertificates);
				}
			}
		}

		/// <summary>
		/// Receives a linked list of the complete certification path for certificate
		/// List first certificate of certificateList should not be a root
		/// </summary>
		/// <param name="certificateList"></param>
		public static LinkedList<X509Certificate2> BuildCertificateChain(List<X509Certificate2> certificateList)
		{
			var certificateChain = new LinkedList<X509Certificate2>();

			// Each non-self-signed certificate that is not already in the chain is pushed to the
			// front and its issuers are appended behind it. Self-signed entries are therefore only
			// ever added as issuers.
			foreach (var potentiallyNotRoot in certificateList)
			{
				var ch = new CertificateHelper(potentiallyNotRoot);
				if (!ch.IsSelfSigned())
				{
					if (!certificateChain.Contains(potentiallyNotRoot))
					{
						certificateChain.AddFirst(potentiallyNotRoot);
						ContinueChainBuilding(certificateChain, potentiallyNotRoot, certificateList);
					}
				}

				// Stops early once every input certificate has been placed.
				if (certificateChain.Count == certificateList.Count)
				{
					// This will be reached, when a complete chain has been built, that included all of the trustedCerts list.
					// When the trusted Cert is a partial cert, and thus not included into building the chain, those certs may still be in the trustedCerts list. E.g.
					// in the case of multiple partial certs coming from the same authorative cert.
					return certificateChain;
				}
			}

			return certificateChain;
		}

		public List<X509Certificate2> FindRelevantRoots(List<X509Certificate2> possibleRootCerts)
		{
			// Whether the chain is complete is ignored here, so a partial chain still returns
			// whatever issuers were found.
			var completeChain = GetCompleteCertificateChain(possibleRootCerts, out var success);

			// Start with index 1, 0 should be the signing certificate, not the root.
			return completeChain.Skip(1).Select(c => c.X509Certificate).ToList();
		}

		/// <summary>
		/// Starting with this instance certificate, this method finds the complete certification chain to the root certificate using either the authority key identifier extension or the issuer name of the specified certificates.
		/// </summary>
		/// <returns>List of <see cref="CertificateHelper"/> including all parent certificates up to the root certificate.</returns>
		public List<CertificateHelper> GetCompleteCertificateChain(List<X509Certificate2> possibleRootCerts, out bool isComplete)
		{
			var result = new List<CertificateHelper> { this };
			var currentCertificate = this;

			// Ends at a self-signed certificate or when no issuer can be found. An issuer already
			// in the chain also ends the walk, so a loop among the candidates stops.
			while (!currentCertificate.IsSelfSigned())
			{
				var root = currentCertificate.FindRootCertificate(possibleRootCerts);

				if (root == null || result.Any(c => c.X509Certificate.Equals(root)))
				{
					isComplete = false;
					return result;
				}

				currentCertificate = new CertificateHelper(root);
				result.Add(currentCertificate);
			}

			isComplete = true;
			return result;
		}

		/// <summary>
		/// Searches the specified certificates for the root certificate that issued the certificate.
		/// </summary>
		/// <param name="rootCertificates"></param>
		/// <returns>The root certificate that issued the certificate.</returns>
		public X509Certificate2 FindRootCertificate(ICollection<X509Certificate2> rootCertificates)
		{
			// A self-signed certificate has no other issuer to find.
			if (IsSelfSigned())
			{
				return null;
			}

			var authorityKeyIdentifier = string.Empty;

			var subjectKeyIdentifier = string.Empty;

			var rootSerialNumber = string.Empty;

			X509Certificate2 foundRootCertificate;

			var extenumerator = _certificate.Extensions.GetEnumerator();
			while (extenumerator.MoveNext())
			{
				var ext = extenumerator.Current;
				
				if (ext != null && ext.Oid.Value.Equals("2.5.29.35", StringComparison.Ordinal))
				{
					rootSerialNumber = ext.Format(true);
					break;
				}
			}

			rootSerialNumber = rootSerialNumber.Replace(" ", string.Empty);
			//remove all serialnumber informations which are not requested
			var startNr = rootSerialNumber.IndexOf("=");
			if (startNr > -1)
			{
				rootSerialNumber = rootSerialNumber.Substring(startNr + 1, rootSerialNumber.Length - (startNr + 1));
			}
			rootSerialNumber = rootSerialNumber.Trim();
			
			foundRootCertificate = null;
			foreach (var certificate in rootCertificates)
			{
				var serial = certificate.GetSerialNumberString();
				// Every match also requires the candidate's key to verify this certificate's
				// signature, so a name or identifier match alone is never enough.
				if (rootSerialNumber.Equals(serial, StringComparison.CurrentCultureIgnoreCase) && IsSelfSigned(_certificateBc, certificate))
				{
					foundRootCertificate = certificate;
					break;
				}
			}

			//if not found try with other method
			if (foundRootCertificate == null)
			{
				authorityKeyIdentifier = string.Empty;
				extenumerator = this._certificate.Extensions.GetEnumerator();
				while (extenumerator.MoveNext())
				{
					var ext1 = extenumerator.Current;
					
					if (ext1 != null && ext1.Oid.Value.Equals("2.5.29.35", StringComparison.Ordinal))
					{
						authorityKeyIdentifier = ext1.Format(true);
						break;
					}
				}

				authorityKeyIdentifier = authorityKeyIdentifier.Replace(" ", string.Empty);
				if (!authorityKeyIdentifier.Equals(string.Empty))
				{
					foreach (var certificate in rootCertificates)
					{
						extenumerator = certificate.Extensions.GetEnumerator();
						while (extenumerator.MoveNext())
						{
							var ext = extenumerator.Current;
							
							if (ext != null && ext.Oid.Value.Equals("2.5.29.14", StringComparison.Ordinal))
							{
								subjectKeyIdentifier = ((X509SubjectKeyIdentifierExtension)ext).SubjectKeyIdentifier;
								break;
							}
						}

						// subjectKeyIdentifier is not reset per candidate, so a candidate without
						// the extension is compared using the previous candidate's value.
						authorityKeyIdentifier = authorityKeyIdentifier.ToLower();
						subjectKeyIdentifier = subjectKeyIdentifier.ToLower();
						if (!string.IsNullOrEmpty(subjectKeyIdentifier) && authorityKeyIdentifier.IndexOf(subjectKeyIdentifier) > -1 && IsSelfSigned(_certificateBc, certificate))
						{
							foundRootCertificate = certificate;
							break;
						}
					}
				}

				//if not found try with other method
				if (foundRootCertificate == null)
				{
					// Third attempt: the value taken from the authority key identifier is compared
					// with the whole subject name, ignoring case.
					rootSerialNumber = rootSerialNumber.ToLower();
					foreach (var certificate in rootCertificates)
					{
						if (rootSerialNumber.Equals(certificate.Subject.ToLower()) && IsSelfSigned(_certificateBc, certificate))
						{
							foundRootCertificate = certificate;
							break;
						}
					}
				}

				//if not found try with other method
				if (foundRootCertificate == null)
				{
					// Last attempt: this certificate's issuer name is compared with the
					// candidate's subject name, ignoring case.
					var issuer = _certificate.Issuer;
					foreach (var certificate in rootCertificates)
					{
						var subject = certificate.Subject;
						if (issuer.Equals(subject, StringComparison.InvariantCultureIgnoreCase) && IsSelfSigned(_certificateBc, certificate))
						{
							foundRootCertificate = certificate;
							break;
						}
					}
				}
			}

			return foundRootCertificate;
		}

		/// <summary>
		/// Checks whether a ocsp response is for this certificate.
		/// </summary>
		/// <param name="ocsp"></param>
		/// <returns></returns>
		public bool IsOcspResponseForThisCertificate(OcspResp ocsp)
		{
			if (ocsp.Status != OCSPRespGenerator.Successful)
			{
				return false;
			}

			var rsp = (BasicOcspResp)ocsp.GetResponseObject();

			// Only responses holding exactly one status entry are accepted; multi-entry responses
			// are rejected even if they include this certificate.
			if (rsp.Responses.Length != 1)
			{
				return false;
			}

			// Only the serial number is compared; the issuer hashes in the CertID are not checked.
			if (rsp.Responses[0].GetCertID().SerialNumber.Equals(X509CertificateBc.SerialNumber))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns true when the list verifies with root's key and does not revoke this
		/// certificate, so a revoked certificate gives false just like an unrelated list.
		/// </summary>
		public bool IsCrlForThisCertificate(X509Crl crl, CertificateHelper root)
		{
			try
			{
				// Any verification failure, including a list from another issuer, means the list
				// does not apply.
				crl.Verify(root.X509CertificateBc.GetPublicKey());
			}
			catch
			{
				return false;
			}

			if (crl.IsRevoked(this.X509CertificateBc))
			{
				return false;
			}

			return true;
		}
	}
}
