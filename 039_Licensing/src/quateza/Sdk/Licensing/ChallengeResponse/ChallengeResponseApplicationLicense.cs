/*
 * Loads an application license from an XML file and reports its status. Read checks that the file
 * exists and parses it through SafeXmlDocument. It requires a type node whose trimmed text equals
 * an expected value, plus two further nodes, and stores their inner texts with the product code.
 * CheckLicense passes these to ChallengeResponseLicense.Check and turns the returned expiry date
 * into a LicenseResult, so Read must succeed before it is called.
 */
using System;
using System.IO;
using quateza.Sdk.Licensing.ChallengeResponse.Exceptions;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Licensing.ChallengeResponse
{
    public class ChallengeResponseApplicationLicense
    {
        private string licenseText;
        private byte productCode;
        private string licenseData;

        /// <summary>
        /// Reads and parses the challenge response application license file, which is necessary to use this library.
        /// </summary>
        public void Read(byte productCode, string pathToLicenseFile)
        {
            // Checked first, so a missing path raises FileNotFoundException naming the path before
            // any parsing.
            if (!File.Exists(pathToLicenseFile))
            {
                throw new FileNotFoundException(ResourceStringLoader.GetString(1916037487) + pathToLicenseFile + ResourceStringLoader.GetString(1916037494));
            }
           
            // Stored before validation, so the new product code stays set even if a later check
            // throws.
            this.productCode = productCode;
            
            var licenseXml = SafeXmlDocument.FromFile(pathToLicenseFile, false);

            var quatezaDotSdkLicensingElement = licenseXml.SelectSingleNode(ResourceStringLoader.GetString(1916037466));
            if (quatezaDotSdkLicensingElement == null)
            {
                throw new LicenseFileIsInvalid(pathToLicenseFile + ResourceStringLoader.GetString(1916037384));
            }

            string applicationLicenseType = quatezaDotSdkLicensingElement.InnerText.Trim();

            if (applicationLicenseType != ResourceStringLoader.GetString(1916037602))
            {
                throw new LicenseFileIsInvalid(pathToLicenseFile + ResourceStringLoader.GetString(1916037628));
            }

            // parse out license information
            if (licenseXml.SelectSingleNode(ResourceStringLoader.GetString(1916037542)) == null)
            {
                throw new LicenseFileIsInvalid(pathToLicenseFile + ResourceStringLoader.GetString(1916037245));
            }

            if (licenseXml.SelectSingleNode(ResourceStringLoader.GetString(1916037205)) == null)
            {
                throw new LicenseFileIsInvalid(pathToLicenseFile + ResourceStringLoader.GetString(1916037357));
            }

            // Both nodes were checked above. Empty text is accepted here, but it makes
            // IsLicenseConfigured return false.
            licenseText = licenseXml.SelectSingleNode(ResourceStringLoader.GetString(1916037542)).InnerText;
            licenseData = licenseXml.SelectSingleNode(ResourceStringLoader.GetString(1916037205)).InnerText;
        }

        public bool IsLicenseConfigured()
        {
            // False before Read, or if either stored text is empty.
            return !string.IsNullOrEmpty(licenseText) && !string.IsNullOrEmpty(licenseData);
        }
        
        /// <summary>
        /// Returns information about the license, including: if it's time-unlimited and the days remaining.
        /// </summary>
        public LicenseResult CheckLicense()
        {
            var dateExpires = ChallengeResponseLicense.Check(licenseText, licenseData, productCode);
            var isTimeUnlimited = ChallengeResponseLicense.ExpirationDateIsTimeUnlimited(dateExpires);
            // Uses local time and TimeSpan.Days, which truncates toward zero: 2.7 days left gives
            // 2, up to a day past expiry still gives 0, and later expiries give negative values.
            // Unlimited licenses report 0.
            var daysRemaining = isTimeUnlimited ? 0 : dateExpires.Subtract(DateTime.Now).Days;
            
            var licenseStatus = new LicenseResult();
            licenseStatus.SetLicenseText(licenseText);
            licenseStatus.SetLicenseData(licenseData);
            licenseStatus.SetTimeUnlimited(isTimeUnlimited);
            licenseStatus.SetDaysRemaining(daysRemaining);
            
            return licenseStatus;
        }
    }
}
