using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Utilities.Certificates
{
    public static class X509Certificate2Extension
    {
        public static bool HasThumbprint(this X509Certificate2 certificate, string thumbprint)
        {
            // Both sides are normalized the same way, so format differences in the given string do
            // not break the match.
            return CertificateHelper.NormalizeThumbprint(certificate.Thumbprint)
                    .Equals(CertificateHelper.NormalizeThumbprint(thumbprint));
        }
        public static bool HasSerialNumber(this X509Certificate2 certificate, string serialNumber)
        {
            // Serial numbers use the same normalizer as thumbprints.
            return CertificateHelper.NormalizeThumbprint(certificate.SerialNumber)
                    .Equals(CertificateHelper.NormalizeThumbprint(serialNumber));
        }

        /// <summary>
        /// Checks if the private key can provide the specific hasing algorithm and if the public key is able to validate this hashing algorithm on the private keys hash.
        /// </summary>
        /// <param name="cert">the x509 certificate to check</param>
        /// <param name="hashAlgorithm">the hash algorithm of the private key</param>
        /// <returns>true if the certificate supports the algorithm</returns>
        public static bool SupportsAlgorithm(this X509Certificate2 cert, HashAlgorithmName hashAlgorithm)
        {
            try
            {
                // Get private key
                RSA privateKey = cert.GetRSAPrivateKey();

                // Without an RSA private key, the test runs against the public key; the cast
                // assumes a CAPI RSA key.
                if (privateKey == null)
                {
                    ((RSACryptoServiceProvider)cert.PublicKey.Key)
                        .VerifyHash(new byte[0], CryptoConfig.MapNameToOID(hashAlgorithm.ToString()), new byte[0]);
                    return true;
                }
                else
                {
                    // The zero-length hash and signature are not expected to verify; the call only
                    // shows whether the algorithm is accepted.
                    privateKey.VerifyHash(new byte[0], new byte[0], hashAlgorithm, RSASignaturePadding.Pkcs1);
                    return true;
                }
            }
            catch (Exception e)
            {
                // NTE_BAD_ALGID = 0x80090008 = -2146893816
                if (e.HResult == unchecked((int)0x80090008)
                    || Marshal.GetLastWin32Error() == unchecked((int)0x80090008))
                {
                    SdkLogging.Log($"Current system does not support hash algorithm {hashAlgorithm.Name} for signing.");
                    // An unsupported-algorithm error still counts as supported; it is only logged.
                    return true;
                }
                SdkLogging.Log($"An error occured while checking the hash algorithm '{hashAlgorithm.Name}' for a certificate.", e);
                // Any other error, such as a public key that is no CAPI RSA key, means the
                // certificate is treated as not supporting the algorithm.
                return false;
            }
        }

        /// <summary>
        /// If the private key is a capi key, a CspKeyContainerInfo is returned, otherwise null.
        /// </summary>
        /// <param name="cert"></param>
        /// <returns>the csp container info or null</returns>
        public static CspKeyContainerInfo GetPrivateKeyInfo(this X509Certificate2 cert)
        {
            try
            {
                // A null certificate or one with no private key gives null without touching native
                // code.
                if (cert == null || !cert.HasPrivateKey) return null;

                using (var keyHandle = CryptoApi.DuplicateCertificateContext(cert.Handle))
                {
                    // Query the size of the key provider info property
                    var pointer = Kernel32.SafeLocalAllocHandle.CreateInvalid();
                    uint pcbResult = 0;
                    // The first call passes no buffer, so it only returns the size the property
                    // needs in pcbResult.
                    if (!CryptoApi.GetCertificateContextProperty(keyHandle, 2, pointer, ref pcbResult))
                    {
                        // CRYPT_E_NOT_FOUND
                        if (Marshal.GetLastWin32Error() == unchecked((int)(0x80092004)))
                        {
                            // Not-found means the key has no CAPI provider info, so there is no
                            // container to report.
                            SdkLogging.Log($"Private key for cert {cert.Thumbprint} is not of NCRYPT type. (Just a complete waste of time...)");
                            return null;
                        }

                        throw new CryptographicException(Marshal.GetLastWin32Error());
                    }

                    // Get the key property
                    pointer = Kernel32.LocalAlloc(0, new IntPtr(pcbResult));
                    // The second call fills a buffer of exactly the size reported by the first
                    // call.
                    if (!CryptoApi.GetCertificateContextProperty(keyHandle, 2, pointer, ref pcbResult))
                    {
                        if (Marshal.GetLastWin32Error() == unchecked((int)(0x80092004)))
                        {
                            SdkLogging.Log($"Private key for cert {cert.Thumbprint} is not of NCRYPT type. (Just a complete waste of time...)");
                            return null;
                        }

                        throw new CryptographicException(Marshal.GetLastWin32Error());
                    }

                    // Get the struct.
                    CspParameters csp = new CspParameters();
                    var nativeParameters = (CspKeyInfoStruct)Marshal.PtrToStructure(pointer.DangerousGetHandle(), typeof(CspKeyInfoStruct));

                    csp.ProviderName = nativeParameters.ProviderName;
                    csp.KeyContainerName = nativeParameters.ContainerName;
                    csp.ProviderType = (int)nativeParameters.ProviderType;
                    csp.KeyNumber = (int)nativeParameters.KeySpec;
                    // Flag 0x20 in the native struct is mapped to the machine key store; every
                    // other flag is dropped.
                    csp.Flags = ((nativeParameters.Flags & 0x00000020) == 0x00000020) ? CspProviderFlags.UseMachineKeyStore : 0;

                    var cspInfo = new CspKeyContainerInfo(csp);
                    pointer.Dispose();
                    return cspInfo;
                }
            }
            catch (Exception e)
            {
                // Any failure is logged, and the method then returns null like the no-key case.
                SdkLogging.Log($"An error occured while checking for a csp name on the loaded certificate {cert?.Thumbprint}", e);
            }

            return null;
        }
    }
}
