/*
 * Reads and writes license documents as XML, and holds the per-product activation state that says
 * whether a license is currently verified. LicenseXmlSerializer maps the challenge, issued-to,
 * expiration, demo flag, product list and signature of an AbstractLicense to child elements of one
 * root node and back, using the same element names both ways. LicenseBase keeps a verified flag
 * guarded by a lock object that the caller supplies. Both activation methods clear the flag first,
 * set it only after every check passes, and wrap any failure in an ApplicationException. The
 * version and link date of the executing assembly are captured once per type and used both to
 * match a license's products and to request a license from a server.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using System.Xml;
using System.Globalization;
using quateza.Sdk.Licensing.ChallengeResponse;
using quateza.Sdk.Licensing.ProductLicense;
using quateza.Sdk.Licensing.ProductLicense.Exceptions;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Xml;
using quateza.Sdk.Web.Utilities;

internal static class LicenseXmlSerializer
{
    /// <summary>
    /// Fills the passed-in license in place and returns that same instance. A missing child element
    /// yields a null value rather than an error, except for the demo flag: bool.Parse throws when
    /// that element is absent or its text is not "true" or "false" in some casing.
    /// </summary>
    public static AbstractLicense LoadFromXml(AbstractLicense abs, XmlDocument licenseXml)
    {
        if (licenseXml == null)
        {
            throw new ProductLicenseException("License document was null.");
        }

        // Name.Equals is ordinal and case-sensitive, so a root element that differs only in case
        // is rejected.
        if (licenseXml.DocumentElement == null || !licenseXml.DocumentElement.Name.Equals(AbstractLicense.ROOT_NODE_NAME))
        {
            throw new ProductLicenseException("Root node does not exist or does not carry the correct name value.");
        }

        abs.Challenge = GetNodeValue(licenseXml.DocumentElement, AbstractLicense.CHALLENGE_NODE_NAME);
        abs.IssuedTo = GetNodeValue(licenseXml.DocumentElement, AbstractLicense.ISSUED_TO_NODE_NAME);
        abs.Expiration = GetNodeValue(licenseXml.DocumentElement, AbstractLicense.EXPIRATION_NODE_NAME);
        abs.IsDemoLicense =
            bool.Parse(GetNodeValue(licenseXml.DocumentElement, AbstractLicense.IS_DEMO_NODE_NAME));

        // Products is always replaced with a fresh list, so products from an earlier load into the
        // same instance do not survive.
        abs.Products = new System.Collections.Generic.List<Product>();
        // The relative XPath reads only product elements under a products element directly below
        // the root, in document order. That order matters because LicenseSigner hashes products in
        // list order.
        var nodes = licenseXml.DocumentElement.SelectNodes("products/product");
        if (nodes != null)
        {
            foreach (XmlNode node in nodes)
            {
                abs.Products.Add(new Product
                {
                    NameString = GetNodeValue(node, "name"),
                    VersionString = GetNodeValue(node, "version"),
                    Features = GetNodeValue(node, "features"),
                    MaxReleaseDate = GetNodeValue(node, "expiration"),
                });
            }
        }

        abs.Signature = GetNodeValue(licenseXml.DocumentElement, AbstractLicense.SIGNATURE_NODE_NAME);
        return abs;
    }

    /// <summary>
    /// Elements are written in a fixed order. The products element is always written, even when
    /// Products is null, so loading the result back gives an empty list rather than null.
    /// </summary>
    public static XmlDocument ToXmlDocument(AbstractLicense abs)
    {
        if (abs == null)
        {
            throw new ProductLicenseException("License was null.");
        }

        var licenseXml = SafeXmlDocument.NewInstance(false);
        licenseXml.AppendChild(licenseXml.CreateElement(AbstractLicense.ROOT_NODE_NAME));

        AppendNode(licenseXml, licenseXml.DocumentElement, AbstractLicense.CHALLENGE_NODE_NAME, abs.Challenge);
        AppendNode(licenseXml, licenseXml.DocumentElement, AbstractLicense.ISSUED_TO_NODE_NAME, abs.IssuedTo);
        AppendNode(licenseXml, licenseXml.DocumentElement, AbstractLicense.EXPIRATION_NODE_NAME, abs.Expiration);
        // The invariant ToString yields "True" or "False", which bool.Parse in LoadFromXml
        // accepts, so the demo flag survives a round trip.
        AppendNode(licenseXml, licenseXml.DocumentElement, AbstractLicense.IS_DEMO_NODE_NAME, abs.IsDemoLicense.ToString(CultureInfo.InvariantCulture));

        XmlNode productsNode = AppendNode(licenseXml, licenseXml.DocumentElement, "products");
        if (abs.Products != null)
        {
            foreach (Product p in abs.Products)
            {
                XmlNode productNode = AppendNode(licenseXml, productsNode, "product");
                AppendNode(licenseXml, productNode, "name", p.NameString);
                AppendNode(licenseXml, productNode, "version", p.VersionString);
                AppendNode(licenseXml, productNode, "features", p.Features);
                AppendNode(licenseXml, productNode, "expiration", p.MaxReleaseDate);
            }
        }

        AppendNode(licenseXml, licenseXml.DocumentElement, AbstractLicense.SIGNATURE_NODE_NAME, abs.Signature);
        return licenseXml;
    }

    #region SAFE XML Helper

    /// <summary>
    /// Returns null for a null node, an empty name or a missing child. Otherwise it returns
    /// InnerText, which joins the text of all descendants. The name is evaluated as an XPath
    /// expression relative to node.
    /// </summary>
    private static string GetNodeValue(XmlNode node, string name)
    {
        if (node == null || string.IsNullOrEmpty(name))
        {
            return null;
        }

        var subnode = node.SelectSingleNode(name);
        if (subnode == null)
        {
            return null;
        }

        return subnode.InnerText;
    }

    /// <summary>
    /// The element is created by the owning document before it is attached, because AppendChild
    /// rejects nodes that belong to another document.
    /// </summary>
    private static XmlNode AppendNode(XmlDocument document, XmlNode parent, string name)
    {
        XmlElement child = document.CreateElement(name);
        parent.AppendChild(child);
        return child;
    }

    private static void AppendNode(XmlDocument document, XmlNode parent, string name, string value)
    {
        AppendNode(document, parent, name).InnerText = value;
    }

    #endregion SAFE XML Helper
}

/// <summary>
/// Base for per-product license checks; derived classes supply the two hashes used by
/// MatchesExpectedHashes. Every method that reads or writes the verified flag locks on
/// GetSyncRoot(), so instances built with the same lock object serialize their checks against each
/// other.
/// </summary>
internal abstract class LicenseBase
{
    // keep in mind: these functions do not do a null-check for the license

    private bool mIsVerified;
    /// <summary>
    /// Set once by the static constructor and shared by all instances.
    /// </summary>
    private static string sAssemblyVersion;
    private static string sBuildDate;
    private string mProductId;
    private byte mLicenseVerificationMode;
    /// <summary>
    /// Must not be null: the constructor and every locking method lock on it, and locking on null
    /// throws.
    /// </summary>
    private object mLicenseLockObject;

    protected internal abstract string GetChallengeHash();
    protected internal abstract string GetResponseHash();

    static LicenseBase()
    {
        SetAssemblyVersion(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
        // Formatted with the pattern yyyy-MM-dd HH:mm:ss, which is the same pattern LicenseSigner
        // demands for expiration values. The result is passed to FindProduct and to the license
        // server.
        SetBuildDate(AssemblyHelpers.RetrieveExecutingAssemblyLinkDateTime().ToString("yyyy-MM-dd HH:mm:ss"));
    }

    protected LicenseBase(string productId, byte licenseVerificationMode, object licenseLockObject)
    {
        // Stored before the lock statement below, because that statement locks on this object.
        SetLicenseLockObject(licenseLockObject);

        lock (GetSyncRoot())
        {
            SetProductName(productId);
            SetLicenseVerificationMode(licenseVerificationMode);
            mIsVerified = false;
        }
    }

    public static string GetAssemblyVersion()
    {
        return sAssemblyVersion;
    }

    private static void SetAssemblyVersion(string value)
    {
        sAssemblyVersion = value;
    }

    public static string GetBuildDate()
    {
        return sBuildDate;
    }

    private static void SetBuildDate(string value)
    {
        sBuildDate = value;
    }

    public string GetProductName()
    {
        return mProductId;
    }

    private void SetProductName(string value)
    {
        mProductId = value;
    }

    /// <summary>
    /// Returns the byte passed to the constructor as licenseVerificationMode. BuildChallenge and
    /// ActivateWithKey pass it to ChallengeResponseLicense as the product id.
    /// </summary>
    public byte GetProductId()
    {
        return mLicenseVerificationMode;
    }

    private void SetLicenseVerificationMode(byte value)
    {
        mLicenseVerificationMode = value;
    }

    public object GetSyncRoot()
    {
        return mLicenseLockObject;
    }

    private void SetLicenseLockObject(object value)
    {
        mLicenseLockObject = value;
    }

    /// <summary>
    /// Reading under the lock lets a caller on another thread see the outcome of the last completed
    /// activation.
    /// </summary>
    public bool IsValidLocked()
    {
        lock (GetSyncRoot())
        {
            return mIsVerified;
        }
    }

    /// <summary>
    /// Retrieves the challenge.
    /// </summary>
    /// <returns>The challenge.</returns>
    public string BuildChallenge()
    {
        return ChallengeResponseLicense.CreateChallenge(GetProductId());
    }

    /// <summary>
    /// Builds a throwaway License only to compute a challenge from the machine name.
    /// ActivateFromLicense checks incoming licenses against that same machine name.
    /// </summary>
    public string GetMachineChallenge()
    {
        License newLicense = new License();
        newLicense.CreateChallenge(ChallengeResponseLicense.GetMachineName());
        return newLicense.Challenge;
    }

    /// <summary>
    /// Each string's ASCII bytes are hashed with SHA-1 and rendered as lowercase, dash-separated
    /// hex pairs; for "abc" the result starts with "a9-99-3e". The hashes from derived classes must
    /// use that dashed form to match, and non-ASCII characters are encoded as '?'. Both hashes must
    /// match for a true result.
    /// </summary>
    protected bool MatchesExpectedHashes(string keyData1, string keyData2)
    {
        using (SHA1Managed sha1Managed = new SHA1Managed())
        {
            string hashForKeyData1 = BitConverter.ToString(sha1Managed.ComputeHash(System.Text.Encoding.ASCII.GetBytes(keyData1))).ToLower();
            string key3 = BitConverter.ToString(sha1Managed.ComputeHash(System.Text.Encoding.ASCII.GetBytes(keyData2))).ToLower();
            return hashForKeyData1.Equals(GetChallengeHash().ToLower()) && key3.Equals(GetResponseHash().ToLower());
        }
    }

    public void ResetValidity()
    {
        lock (GetSyncRoot())
        {
            mIsVerified = false;
        }
    }

    /// <summary>
    /// Argument checks run before the try block, so callers receive them as unwrapped
    /// ArgumentNullException. After that, a key pair matching the fixed hashes is accepted only
    /// when allowCustomLicenses is set. Any other pair must pass ChallengeResponseLicense.Check and
    /// the expiry test.
    /// </summary>
    public void ActivateWithKey(string challenge, string newLicenseShortVersion, bool allowCustomLicenses)
    {
        lock (GetSyncRoot())
        {
            if (string.IsNullOrEmpty(challenge))
            {
                throw new ArgumentNullException("challenge");
            }

            if (string.IsNullOrEmpty(newLicenseShortVersion))
            {
                throw new ArgumentNullException("newLicenseShortVersion");
            }

            // Cleared before any check, so every failure path leaves the instance unverified.
            mIsVerified = false;
            DateTime licenseExpirationDate;

            try
            {
                if (MatchesExpectedHashes(challenge, newLicenseShortVersion))
                {
                    if (allowCustomLicenses)
                    {
                        mIsVerified = true;
                    }
                    else
                    {
                        // Thrown inside the try block, so it reaches the caller as the inner
                        // exception of the wrapper below.
                        throw new ApplicationException("Short version license is not supported. Please use the XML version of your license.");
                    }

                    return;
                }

                licenseExpirationDate = ChallengeResponseLicense.Check(challenge, newLicenseShortVersion, GetProductId());
                // Accepted when the date counts as time-unlimited, or when it is not yet past. An
                // expiration one hour from now gives about 0.04 days, which is at least 0 and so
                // verified. An expiration one minute ago gives a negative value and is rejected.
                mIsVerified =
                    (ChallengeResponseLicense.ExpirationDateIsTimeUnlimited(licenseExpirationDate)) || // time unlimited license?
                    (licenseExpirationDate.Subtract(DateTime.Now).TotalDays >= 0);

                if (mIsVerified == false)
                {
                    throw new ApplicationException(string.Format("The challenge verification failed. Please make sure you have valid product, SDK, and trial licenses." +
                                                                 " This error could also occur if your product license or SDK license had been replaced by a trial" +
                                                                 " license by a newer version of quateza SDK or by a configuration product. Further analysis of this" +
                                                                 " problem is possible via the license viewer application." +
                                                                 " Abort information: challengeKey: '{0}', licenseKey: '{1}', expirationDate: '{2}', timeUnlimited: '{3}'.",
                                                                 challenge,
                                                                 newLicenseShortVersion,
                                                                 licenseExpirationDate,
                                                                 ChallengeResponseLicense.ExpirationDateIsTimeUnlimited(licenseExpirationDate)));
                }
            }
            catch (Exception e)
            {
                // Every failure, including the exceptions thrown above in this block, reaches the
                // caller as an ApplicationException wrapping the original, and the flag stays
                // false.
                throw new ApplicationException("License verification failed: ", e);
            }
        }
    }

    /// <summary>
    /// Runs its checks in this order: demo flag, challenge against the machine name, signature,
    /// expiry, and product match. The first failure throws and the flag stays false; the null check
    /// sits outside the try block and is not wrapped.
    /// </summary>
    public void ActivateFromLicense(License license)
    {
        lock (GetSyncRoot())
        {
            if (license == null)
            {
                throw new ArgumentNullException("licenseXml");
            }

            mIsVerified = false;

            try
            {
                if (license.IsDemoLicense)
                {
                    throw new ApplicationException("Only product licenses can be activated, demo licenses cannot.");
                }

                if (!license.CheckChallenge(ChallengeResponseLicense.GetMachineName()))
                {
                    throw new ApplicationException("The challenge inside your product license differs with:" + license.Challenge + " The license verification failed.");
                }

                if (!license.CheckSignature())
                {
                    throw new ApplicationException("Incorrect license signature detected. Please update your license file.");
                }

                if (license.IsExpired())
                {
                    throw new ApplicationException("The challenge " + license.Challenge + " is expired as of " + license.Expiration + ".");
                }

                // A null result means none of the license's products matches this product name,
                // assembly version and build date.
                if (license.FindProduct(GetProductName(), GetAssemblyVersion(), GetBuildDate()) == null)
                {
                    throw new ApplicationException("The license provided is not a matching" +
                                                   " license for the specified product (" + GetProductName() + ")" +
                                                   " version(s) (" + GetAssemblyVersion() + ") and" +
                                                   " linktime(s) (" + GetBuildDate() + ")" +
                                                   ".");
                }

                // Reached only after every check above has passed.
                mIsVerified = true;
            }
            catch (Exception e)
            {
                throw new ApplicationException("License verification failed: ", e);
            }
        }
    }

    /// <summary>
    /// Leaves the verified flag untouched. The returned license still has to go through
    /// ActivateFromLicense to mark this instance verified.
    /// </summary>
    public License RetrieveLicenseFromServer(string licenseServerAddress,
                                             ICredentials credentials,
                                             IWebProxy webproxy)
    {
        // The machine name is sent in place of the address when no IP address is found.
        string ipAddress = NetworkUtilities.GetIpAddress();
        return License.RetrieveFromLicenseServer(licenseServerAddress, GetProductName(),
                                                 GetAssemblyVersion(), GetBuildDate(),
                                                 ChallengeResponseLicense.GetMachineName(),
                                                 string.IsNullOrEmpty(ipAddress) ? Environment.MachineName : ipAddress,
                                                 credentials, webproxy);
    }
}
