using System;
using System.Xml;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Utilities.Encoding;
using quateza.Sdk.Utilities.Xml;
using quateza.Sdk.Utilities.Extensions;
using System.IO;
using Microsoft.Win32;
using System.Security.AccessControl;

namespace quateza.Sdk.Licensing.ProductLicense
{
    /// <summary>
    /// License intended for enterprise products. Has no challenge specified.
    /// </summary>
	public class EnterpriseLicense : AbstractLicense
	{
        /// <summary>
        /// Registry key path under which enterprise licenses are stored
        /// </summary>
        public const string RegistryKeyPath = @"SOFTWARE\Quatevio\EnterpriseLicenses";

        /// <summary>
        /// This method does always return true! It was implemented because the base class has this method already.
        /// </summary>
        public override bool CheckChallenge(string binding)
		{
			// Enterprise licenses carry no challenge, so any binding, including null, is accepted.
			return true;
		}

        /// <summary>
        /// Checks the signature of the license, i.e. returns true if the license has not been modified since it was signed
        /// </summary>
        /// <returns>True if the license has not been modified and the signature is valid</returns>
        public override bool CheckSignature()
		{
			// Passing null leaves the choice of verification certificate to LicenseSigner.
			return this.CheckSignature(null);
		}

        public bool CheckSignature(X509Certificate2 certificate)
        {
            return LicenseSigner.VerifyCertificateSignature(this, certificate);
        }

        /// <summary>
        /// Signing changes the license content, so it belongs after all other fields are set; later
        /// edits make CheckSignature fail.
        /// </summary>
        public void CreateSignature(X509Certificate2 certificate)
        {
            LicenseSigner.SignWithCertificate(this, certificate);
        }

        /// <summary>
        /// The stored value is the serialized XML document encoded as Base64, which is what
        /// TryReadFromRegistry expects back.
        /// </summary>
        public string ToRegistryFormat()
        {
            string base64EncodedLicense;
            XmlDocument licenseDoc = this.ToXmlDocument();
            using (MemoryStream licenseBytes = new MemoryStream())
            {
                licenseDoc.Save(licenseBytes);
                base64EncodedLicense = Convert.ToBase64String(licenseBytes.ToArray());
            }
            return base64EncodedLicense;
        }

        public static bool TryReadFromRegistry(string valueName, out EnterpriseLicense license, RegistryHive hive = RegistryHive.LocalMachine)
        {
            // The 64-bit view is forced, so a 32-bit process reads and writes the same key as a
            // 64-bit one instead of a redirected copy.
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64))
            {
                // A missing key is not an error; the caller only gets false.
                RegistryKey licRoot = baseKey.OpenSubKey(RegistryKeyPath, RegistryKeyPermissionCheck.ReadSubTree);
                if (licRoot == null)
                {
                    license = null;
                    return false;
                }

                using (licRoot)
                {
                    var base64EncodedLicense = licRoot.GetValue(valueName) as string;
                    // Missing, non-string or blank values all count as "no license stored".
                    if (string.IsNullOrWhiteSpace(base64EncodedLicense))
                    {
                        license = null;
                        return false;
                    }

                    license = new EnterpriseLicense();
                    // Malformed Base64 or XML throws here instead of returning false, so callers
                    // must still handle exceptions.
                    XmlDocument licenseDoc = SafeXmlDocument.FromBytes(System.Convert.FromBase64String(base64EncodedLicense), false);
                    // Loading does not check the signature or expiry; the caller does that.
                    license.LoadXmlDocument(licenseDoc);
                    return true;
                }
            }
        }

        public static void WriteToRegistry(string valueName, EnterpriseLicense license, RegistryHive hive = RegistryHive.LocalMachine)
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64))
            {
                // CreateSubKey opens the key if it exists and creates it if not, and needs write
                // access to the chosen hive.
                RegistryKey licRoot = baseKey.CreateSubKey(RegistryKeyPath);
                if (licRoot == null)
                {
                    throw new ApplicationException(string.Format("Unable to create registry key '{0}' in Local Machine hive.", RegistryKeyPath, hive));
                }
                // An existing value with the same name is replaced.
                licRoot.SetValue(valueName, license.ToRegistryFormat());
            }
        }
	}
}
