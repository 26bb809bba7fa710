using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using quateza.Sdk.Utilities.Xml;
using quateza.Sdk.Licensing.ProductLicense.Exceptions;
using quateza.Sdk.Licensing.ProductLicense.Internal;

namespace quateza.Sdk.Licensing.ProductLicense
{
    /// <summary>
    /// Defines a license for a product which can be build in any application
    /// </summary>
    public abstract class AbstractLicense
    {
        // Element names of the licence document. The names of the shipped licence format are not
        // part of the sources; each name stands in as its own text.
        internal const string ROOT_NODE_NAME = "ROOT_NODE_NAME";
        internal const string CHALLENGE_NODE_NAME = "CHALLENGE_NODE_NAME";
        internal const string ISSUED_TO_NODE_NAME = "ISSUED_TO_NODE_NAME";
        internal const string EXPIRATION_NODE_NAME = "EXPIRATION_NODE_NAME";
        internal const string IS_DEMO_NODE_NAME = "IS_DEMO_NODE_NAME";
        internal const string SIGNATURE_NODE_NAME = "SIGNATURE_NODE_NAME";

        /// <summary>
        /// Creates a xml document representation of the license
        /// </summary>
        public XmlDocument ToXmlDocument()
        {
            // The XML layout is owned by ProductLicenseXml, so ToXmlDocument and LoadXmlDocument
            // stay symmetric only while that class reads back what it writes.
            return LicenseXmlSerializer.ToXmlDocument(this);
        }

        /// <summary>
        /// Loading a xml dom representation
        /// </summary>
        public void LoadXmlDocument(XmlDocument xmlDocument)
        {
            // Fills this instance in place, so fields absent from the document may keep their
            // previous values.
            LicenseXmlSerializer.LoadFromXml(this, xmlDocument);
        }

        /// <summary>
        /// Checks a challenge with a specific context binding
        /// </summary>
        public abstract bool CheckChallenge(string binding);

        /// <summary>
        /// Checks the signature of the license, i.e. returns true if the license has not been modified since it was signed
        /// </summary>
        /// <returns>True if the license has not been modified and the signature is valid</returns>
        public abstract bool CheckSignature();

        /// <summary>
        /// Gets or sets whether the license is a demo license for one the specified products.
        /// </summary>
        public bool IsDemoLicense
        {
            get
            {
                return this.demoLicense;
            }
            set
            {
                this.demoLicense = value;
            }
        }

        /// <summary>
        /// Gets or sets a challenge of the license
        /// </summary>
        public string Challenge
        {
            get
            {
                return this.challenge;
            }
            set
            {
                this.challenge = value;
            }
        }

        /// <summary>
        /// Gets the product information provided by the license
        /// </summary>
        public List<Product> Products
        {
            get
            {
                return this.products;
            }
            set
            {
                this.products = value;
            }
        }

        /// <summary>
        /// Gets or sets the license recipient
        /// </summary>
        public string IssuedTo
        {
            get
            {
                return this.issuedTo;
            }
            set
            {
                this.issuedTo = value;
            }
        }

        /// <summary>
        /// Gets or sets the expiry date of the license in YYYY-MM-DD format
        /// </summary>
        public string Expiration
        {
            get
            {
                return this.expiration;
            }
            set
            {
                this.expiration = value;
            }
        }

        /// <summary>
        /// Gets or sets the license signature
        /// </summary>
        public string Signature
        {
            get
            {
                return signature;
            }
            set
            {
                signature = value;
            }
        }

        /// <summary>
        /// Checks if the license is expired.
        /// </summary>
        /// <returns>true if the license is expired, otherwise false.</returns>
        public bool IsExpired()
        {
            // Only the calendar day of the current local time counts, so a license expiring on a
            // given date is still valid for that whole day.
            return LicDateParser.IsExpired(this.Expiration, DateTime.Now);
        }

        /// <summary>
        /// Checks if the license is expired. The remaining days are returned also.
        /// </summary>
        /// <param name="remainingDays">The number of remaining days.</param>
        /// <returns>true if expired, otherwise false.</returns>
        public bool IsExpired(out double remainingDays)
        {
            // For an "unlimited" expiry remainingDays is Double.MaxValue; a past date gives a
            // negative count, e.g. "2020-01-10" checked on 2020-01-12 gives -2.
            return LicDateParser.IsExpired(this.Expiration, DateTime.Now, out remainingDays);
        }

        /// <summary>
        /// Tries to find a product compatible with the given version string from the given version release date
        /// </summary>
        /// <exception cref="ProductLicenseException">Will throw if <paramref name="versionReleaseDateString"/> is not a valid date string in the form YYYY-MM-DD</exception>
        /// <param name="productString">The name of the product to find</param>
        /// <param name="versionString">The version of the product</param>
        /// <param name="versionReleaseDateString">The date when this version of the product has been released in YYYY-MM-DD format</param>
        /// <returns>The found product or <c>null</c> if not found or expired</returns>
        public Product FindProduct(string productString, string versionString, string versionReleaseDateString)
        {
            // A null or empty release date is rejected here rather than passed on, because the
            // date parser would throw its own less specific message.
            if (string.IsNullOrEmpty(versionReleaseDateString))
            {
                throw new ProductLicenseException(ProductLicenseException.ErrorCode.General, "Version release date must not be empty");
            }
            DateTime versionReleaseDate;
            if (!LicDateParser.IsDate(versionReleaseDateString, out versionReleaseDate))
            {
                throw new ProductLicenseException(ProductLicenseException.ErrorCode.General, "Version release date is not in YYYY-MM-DD format");
            }
            return this.FindProduct(productString, versionString, versionReleaseDate);
        }

        /// <summary>
        /// Tries to find a product compatible with the given version string from the given version release date
        /// </summary>
        /// <exception cref="ProductLicenseException">Will throw if <paramref name="productString"/> or <paramref name="versionString"/> are null</exception>
        /// <param name="productString">The name of the product to find</param>
        /// <param name="versionString">The version of the product</param>
        /// <param name="versionReleaseDate">The date when this version of the product has been released</param>
        /// <returns>The found product or <c>null</c> if not found or expired</returns>
        public Product FindProduct(string productString, string versionString, DateTime versionReleaseDate)
        {
            if (string.IsNullOrEmpty(productString))
            {
                throw new ProductLicenseException(ProductLicenseException.ErrorCode.General, "No product string set");
            }
            if (string.IsNullOrEmpty(versionString))
            {
                throw new ProductLicenseException(ProductLicenseException.ErrorCode.General, "No version string set");
            }
            // An empty or null product list is not an error: the lookup simply yields null.
            if (this.Products == null || this.Products.Count <= 0)
            {
                return null;
            }

            // Holds a name match whose entry has no version string; it is only a fallback, because
            // an entry with a matching version prefix returns at once and wins.
            Product foundProduct = null;

            foreach (Product product in this.Products)
            {
                // Names compare trimmed and case-insensitively, so " Viewer " matches "viewer";
                // entries without a name are skipped.
                if (string.IsNullOrEmpty(product.NameString)
                    || !productString.Trim().Equals(product.NameString.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                // license does not specify a version string => we assume that the license is valid for this product
                if (string.IsNullOrEmpty(product.VersionString))
                {
                    // MaxReleaseDate is required on every matching entry: an empty value throws,
                    // and "unlimited" never limits the release date.
                    if (LicDateParser.IsExpired(product.MaxReleaseDate, versionReleaseDate))
                    {
                        continue;
                    }
                    // A later version-less entry with the same name overwrites an earlier one, so
                    // the last qualifying one is returned if no versioned entry matches.
                    foundProduct = product;
                    continue;
                }

                // A prefix match, so a licensed version "2" accepts "2.1" but also "20.0"; the
                // requested version is not trimmed, only the licensed one.
                if (!versionString.StartsWith(product.VersionString.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }
                // A product released after MaxReleaseDate is refused even if its version matches,
                // e.g. max "2021-06-30" rejects a release dated 2021-07-01.
                if (LicDateParser.IsExpired(product.MaxReleaseDate, versionReleaseDate))
                {
                    continue;
                }
                return product;
            }
            return foundProduct;
        }

        // member variables
        private bool demoLicense;
        private string challenge;
        private List<Product> products;
        private string issuedTo;
        private string expiration;
        private string signature;
    }
}
