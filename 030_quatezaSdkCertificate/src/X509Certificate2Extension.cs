/*
 * Extension methods for X509Certificate2 that compare thumbprints and serial numbers, extract an
 * RSA or ECDsa private key, probe whether a hash algorithm works with a certificate's keys, read
 * CSP key container details, and sign hashes. GetPrivateKey is the shared entry point:
 * SupportsAlgorithm and SignHash call it and then dispose the key it returns. Failures are mostly
 * logged through SdkLogging and turned into a null, false or empty result rather than thrown,
 * except in SignHash.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

using SafeLocalAllocHandle = quateza.Sdk.Utilities.Native.Kernel32.SafeLocalAllocHandle;
using Kernel32 = quateza.Sdk.Utilities.Native.Kernel32;

using quateza.Sdk.Certificate.Utilities.Native;
using Crypt32 = quateza.Sdk.Certificate.Utilities.Native.Crypt32;

namespace quateza.Sdk.Certificate
{
	public static class X509Certificate2Extension
	{
		// CERT_KEY_PROV_INFO_PROP_ID
		private const uint KeyProvInfoPropertyId = 2U;

		/// <summary>
		/// Both sides pass through CertificateHelper.NormalizeThumbprint before the ordinal Equals,
		/// so the input may differ in whatever formatting that helper removes.
		/// </summary>
		public static bool HasThumbprint(this X509Certificate2 certificate, string thumbprint)
			=> CertificateHelper.NormalizeThumbprint(certificate.Thumbprint).Equals(
				CertificateHelper.NormalizeThumbprint(thumbprint));

		/// <summary>
		/// Reuses the thumbprint normalizer for serial numbers, so the same formatting tolerance
		/// applies.
		/// </summary>
		public static bool HasSerialNumber(this X509Certificate2 certificate, string serialNumber)
			=> CertificateHelper.NormalizeThumbprint(certificate.SerialNumber).Equals(
				CertificateHelper.NormalizeThumbprint(serialNumber));

		/// <summary>
		/// RSA is tried before ECDsa, and the out flags report which one was returned. Exceptions
		/// from either attempt are logged and skipped. The result is null when the certificate is
		/// null, has no private key, or neither key type is available. The caller must dispose the
		/// returned key.
		/// </summary>
		public static AsymmetricAlgorithm GetPrivateKey(this X509Certificate2 certificate, out bool isRSA, out bool isECDsa)
		{
			isRSA = false;
			isECDsa = false;

			if (certificate != null && certificate.HasPrivateKey)
			{
				try
				{
					var rsa = certificate.GetRSAPrivateKey();
					if (rsa != null)
					{
						isRSA = true;
						return rsa;
					}
				}
				catch (Exception exception)
				{
					SdkLogging.Log("No or inaccessible RSA private key for certificate " +
					               certificate.Thumbprint + ".", exception);
				}

				try
				{
					var ecdsa = certificate.GetECDsaPrivateKey();
					if (ecdsa != null)
					{
						isECDsa = true;
						return ecdsa;
					}
				}
				catch (Exception exception)
				{
					SdkLogging.Log("No or inaccessible ECDsa private key for certificate " +
					               certificate.Thumbprint + ".", exception);
				}
			}

			return null;
		}

		public static bool SupportsAlgorithm(this X509Certificate2 cert, HashAlgorithmName hashAlgorithm)
		{
			try
			{
				int hashLength;

				// Maps the algorithm to its digest size in bytes for the RSA probe. An
				// unrecognised algorithm falls back to the SHA-1 size of 20.
				if (hashAlgorithm == HashAlgorithmName.SHA1)
					hashLength = 20;
				else if (hashAlgorithm == HashAlgorithmName.SHA256)
					hashLength = 32;
				else if (hashAlgorithm == HashAlgorithmName.SHA384)
					hashLength = 48;
				else if (hashAlgorithm == HashAlgorithmName.SHA512)
					hashLength = 64;
				else if (hashAlgorithm == HashAlgorithmName.MD5)
					hashLength = 16;
				else
					hashLength = 20;

				var privateKey = cert.GetPrivateKey(out var privateKeyIsRsa, out var privateKeyIsECDsa);
				try
				{
					// Verification results are ignored in every branch. Only an exception signals
					// lack of support, so any call that returns normally yields true.
					if (privateKeyIsECDsa && privateKey is ECDsa ecdsa)
					{
						ecdsa.VerifyData(new byte[0], new byte[0], hashAlgorithm);
						return true;
					}

					// When no RSA private key was found, the ECDsa public key is tried next and
					// disposed after the probe.
					if (!privateKeyIsRsa && cert.GetECDsaPublicKey() is ECDsa ecdsaPublicKey)
					{
						using (ecdsaPublicKey)
						{
							ecdsaPublicKey.VerifyData(new byte[0], new byte[0], hashAlgorithm);
						}
						return true;
					}

					// The signature buffer size equals the modulus length, for example a 2048-bit
					// key gives 256 zero bytes.
					var signatureLength = RSACertificateExtensions.GetRSAPublicKey(cert).KeySize / 8;

					if (privateKeyIsRsa && privateKey is RSA rsaProvider)
					{
						// Verifies an all-zero hash of the expected size against an all-zero
						// signature, purely to see whether the provider accepts the algorithm.
						rsaProvider.VerifyHash(new byte[hashLength], new byte[signatureLength], hashAlgorithm,
							RSASignaturePadding.Pkcs1);
						return true;
					}

					((RSA)cert.PublicKey.Key).VerifyHash(new byte[hashLength], new byte[signatureLength], hashAlgorithm,
						RSASignaturePadding.Pkcs1);
					return true;
				}
				finally
				{
					// Disposes the key obtained from GetPrivateKey whichever branch returned.
					privateKey?.Dispose();
				}
			}
			catch (Exception exception)
			{
				if (exception is CryptographicException)
				{
					// 0x80090008 == NTE_BAD_ALGID
					if (exception.HResult == -2146893816 || Marshal.GetLastWin32Error() == -2146893816)
					{
						SdkLogging.Log("Hash algorithm " + hashAlgorithm.Name +
						               " is not supported by this certificate. Assuming a potential algorithm agility issue.",
							null);
						// A bad-algorithm error is deliberately treated as supported, logged as
						// possible algorithm agility, so the caller is not blocked.
						return true;
					}
				}

				SdkLogging.Log("Hash algorithm " + hashAlgorithm.Name + " is not supported by this certificate.",
					exception);
				// Any other exception, including a missing RSA public key, reports the algorithm
				// as unsupported.
				return false;
			}
		}

		public static CspKeyContainerInfo GetPrivateKeyInfo(this X509Certificate2 cert)
		{
			try
			{
				// Returns null for a null certificate or one without a private key before any
				// native calls are made.
				if (cert == null || !cert.HasPrivateKey)
				{
					return null;
				}

				// Works on a duplicated native context that the using statement releases.
				using var certificateContext = Crypt32.CertDuplicateCertificateContext(cert.Handle);

				// First call passes an invalid buffer so that the API only writes the required
				// size into num.
				SafeLocalAllocHandle bufferSafeHandle = SafeLocalAllocHandle.InvalidHandle;
				uint num = 0U;

				// Request the capacity needed in the buffers.
				if (!Crypt32.CertGetCertificateContextProperty(certificateContext,
					    KeyProvInfoPropertyId, bufferSafeHandle, ref num))
				{
					// A not-found error means the certificate has no key provider property, which
					// is logged and returns null. Any other error is thrown and then caught below.
					if (Marshal.GetLastWin32Error() == -2146885628)
					{
						// CRYPT_E_NOT_FOUND
						SdkLogging.Log("No private key info available for certificate '" + cert.Thumbprint + "'.",
							null);
						return null;
					}

					throw new CryptographicException(Marshal.GetLastWin32Error());
				}

				// Allocates exactly the size reported by the first call, then repeats the query to
				// fill the buffer.
				bufferSafeHandle = Kernel32.LocalAlloc(0, new IntPtr(num));

				if (!Crypt32.CertGetCertificateContextProperty(certificateContext, KeyProvInfoPropertyId,
					    bufferSafeHandle, ref num))
				{
					if (Marshal.GetLastWin32Error() == -2146885628)
					{
						// CRYPT_E_NOT_FOUND
						SdkLogging.Log("No private key info available for certificate '" + cert.Thumbprint + "'.",
							null);
						return null;
					}

					throw new CryptographicException(Marshal.GetLastWin32Error());
				}

				CspParameters csp = new CspParameters();
				CRYPT_KEY_PROV_INFO pKeyProvInfo = (CRYPT_KEY_PROV_INFO)Marshal.PtrToStructure(
					bufferSafeHandle.DangerousGetHandle(), typeof(CRYPT_KEY_PROV_INFO));
				csp.ProviderName = pKeyProvInfo.pwszProvName;
				csp.KeyContainerName = pKeyProvInfo.pwszContainerName;
				csp.ProviderType = (int)pKeyProvInfo.dwProvType;
				csp.KeyNumber = (int)pKeyProvInfo.dwKeySpec;
				// When the 32 bit is set in dwFlags, the container is opened from the machine key
				// store; otherwise no CSP flags are used.
				csp.Flags = (pKeyProvInfo.dwFlags & 32U) == 32U
					? CspProviderFlags.UseMachineKeyStore
					: CspProviderFlags.NoFlags;

				var keyInfo = new CspKeyContainerInfo(csp);

				bufferSafeHandle.Dispose();

				return keyInfo;
			}
			catch (Exception exception)
			{
				// Any failure, including the thrown CryptographicExceptions above, is logged and
				// ends in null.
				SdkLogging.Log("No private key info available for certificate '" + cert?.Thumbprint + "'.", exception);
			}

			return null;
		}

		public static byte[] SignHash(this X509Certificate2 certificate, byte[] hash,
			HashAlgorithmName hashAlgorithmName, string pin = null)
		{
			// A null certificate or one without a private key yields an empty array instead of an
			// exception.
			if (certificate != null && certificate.HasPrivateKey)
			{
				AsymmetricAlgorithm privateKey = certificate.GetPrivateKey(out var privateKeyIsRsa,
					out var privateKeyIsECDsa);

				try
				{
					if (privateKeyIsRsa)
					{
						var rsa = privateKey as RSA;
						if (rsa != null)
						{
							// A non-blank PIN is applied only to CNG-backed RSA keys, as the
							// SmartCardPin property encoded as UTF-16 with a terminating null
							// character. Other key types ignore it.
							if (!string.IsNullOrWhiteSpace(pin))
							{
								var cngKey = rsa as RSACng;
								if (cngKey != null)
								{
									var property = new CngProperty("SmartCardPin",
										System.Text.Encoding.Unicode.GetBytes(pin + '\0'),
										CngPropertyOptions.None);
									cngKey.Key.SetProperty(property);
								}
							}

							// RSA signing always uses PKCS#1 v1.5 padding.
							return rsa.SignHash(hash, hashAlgorithmName, RSASignaturePadding.Pkcs1);
						}
					}

					if (privateKeyIsECDsa)
					{
						var ecdsa = privateKey as ECDsa;
						if (ecdsa != null)
						{
							// ECDsa signs the given hash bytes directly, so hashAlgorithmName has
							// no effect on this path.
							return ecdsa.SignHash(hash);
						}
					}

					// Reached when a private key is reported but neither an RSA nor an ECDsa key
					// could be obtained.
					throw new Exception("No private key provider found to sign the certificate " +
					                    certificate.Thumbprint + ". Potential solution: If you have a smart card or USB token, " +
					                    "make sure the token CSP is installed (e.g with the Token Administrator Utilities).");
				}
				finally
				{
					privateKey?.Dispose();
				}
			}

			return new byte[0];
		}
	}
}
