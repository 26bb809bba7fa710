using System;
using System.Net;
using System.Reflection;
using quateza.Sdk.Licensing.ChallengeResponse;
using quateza.Sdk.Licensing.ProductLicense;
using quateza.Sdk.Utilities;

internal abstract class LicenseGuard
{
    /// <summary>
    ///  licensing
    /// </summary>
    private bool mIsLicensed;

    private static string mProductVersion;

    private static string mProductBuildDate;

    private string mProductName;

    private byte mLicenseFeature;

    private object mLicenseLock;

    /// <summary>
    ///  tests whether the given license information is the demo license
    /// </summary>
    /// <param name="licenseInformation">license information to test</param>
    /// <param name="demoLicenseInformation">demo license information</param>
    /// <returns>returns true, if the license information is the demo license</returns>
    protected abstract bool ValidateCredentials(string licenseInformation, string demoLicenseInformation);

    /// <summary>
    ///  static constructor to retrieve product version and link time (product build date)
    /// </summary>
    static LicenseGuard()
    {
        // Runs once per process, before first use. Version and BuildDate are shared by all
        // instances and are matched in FindProduct and the server request.
        LicenseGuard.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        LicenseGuard.BuildDate = AssemblyHelpers.RetrieveExecutingAssemblyLinkDateTime().ToString(StringResourceCache.GetCachedString(-1440435859));
    }

    /// <summary>
    ///  constructor
    /// </summary>
    /// <remarks>constructor to initialize the licensing test</remarks>
    /// <param name="productName">product name to test a license for</param>
    /// <param name="licenseFeature">an integer defining the license feature</param>
    /// <param name="syncObj">an object that should be used for critical section handling</param>
    protected LicenseGuard(string productName, byte licenseFeature, object syncObj)
    {
        // Instances may share this lock object. A null syncObj makes the lock statement throw
        // ArgumentNullException.
        this.SyncRoot = syncObj;
        lock (syncObj)
        {
            this.ProductName = productName;
            this.ProductCode = licenseFeature;
            this.mIsLicensed = false;
        }
    }

    /// <summary>
    ///  test if product is licensed
    /// </summary>
    /// <seealso cref="mIsLicensed"/>
    public bool IsLicensed
    {
        get
        {
            // Reading under the same lock makes the value written by Activate or Reset visible
            // here.
            lock (this.SyncRoot)
            {
                return this.mIsLicensed;
            }
        }
    }


    /// <summary>
    /// products version string
    /// </summary>
    /// <remarks>This string should be increased version by version.</remarks>
    public static string Version
    {
        get
        {
            return mProductVersion;
        }
        private set
        {
            mProductVersion = value;
        }
    }

    /// <summary>
    ///  build date string
    /// </summary>
    /// <remarks>This is the time of link (sealing) the .net assembly, which is teh best product build date</remarks>
    public static string BuildDate
    {
        get
        {
            return mProductBuildDate;
        }
        private set
        {
            mProductBuildDate = value;
        }
    }

    /// <summary>
    ///  name of the product
    /// </summary>
    /// <seealso cref="mProductName"/>
    public string ProductName
    {
        get
        {
            return this.mProductName;
        }
        private set
        {
            mProductName = value;
        }
    }

    /// <summary>
    ///  license feature to test for 
    /// </summary>
    /// <remarks> product license bit mask to test for a certain license feature</remarks>
    /// <seealso cref="mLicenseFeature"/>
    public byte ProductCode
    {
        get
        {
            return this.mLicenseFeature;
        }
        private set
        {
            mLicenseFeature = value;
        }
    }

    /// <summary>
    /// object for synchronizing critical sections
    /// </summary>
    /// <seealso cref="mLicenseLock"/>
    public object SyncRoot
    {
        get
        {
            return this.mLicenseLock;
        }
        private set
        {
            mLicenseLock = value;
        }
    }

    /// <summary>
    /// retrieve challenge from product license
    /// </summary>
    /// <returns>returns challenge of product license</returns>
    public string GetChallenge()
    {
        // This challenge is derived from the product code. GetMachineChallenge derives its
        // challenge from the machine name instead.
        return ChallengeResponseLicense.CreateChallenge(this.ProductCode);
    }

    public string GetMachineChallenge()
    {
        License license = new License();
        license.CreateChallenge(ChallengeResponseLicense.GetMachineName());
        return license.Challenge;
    }

    /// <summary>
    ///  remove license and set IsLicensed to false afterwards
    /// </summary>
    public void Reset()
    {
        lock (this.SyncRoot)
        {
            this.mIsLicensed = false;
        }
    }

    /// <summary>
    ///  verify the license provided in the licenseInformation parameter (challenge-response license)
    /// </summary>
    /// <param name="licenseInformation">challenge response license as arbitrary string ;)</param>
    /// <param name="demoLicenseInformation">the demo license information; must not be null or empty</param>
    /// <param name="demoLicenseDevelopment">if true, the demo license is accepted</param>
    /// <exception cref="T:System.Exception">Throws the exception, if any error occurs (eg. encoding, verification, expiration)</exception>
    public void Activate(string licenseInformation, string demoLicenseInformation, bool demoLicenseDevelopment)
    {
        DateTime dateTimeValue;
        lock (this.SyncRoot)
        {
            // These argument checks sit outside the try block, so they propagate as
            // ArgumentNullException rather than being wrapped in ApplicationException.
            if (string.IsNullOrEmpty(licenseInformation))
            {
                throw new ArgumentNullException(StringResourceCache.GetCachedString(-1440435844));
            }
            else
            {
                if (string.IsNullOrEmpty(demoLicenseInformation))
                {
                    throw new ArgumentNullException(StringResourceCache.GetCachedString(-1440435895));
                }
            }
            // The flag is cleared first, so any failure below, including a rejected demo license,
            // leaves the product unlicensed.
            this.mIsLicensed = false;
            try
            {
                // When the credentials are recognised as the demo license, they are accepted only
                // if demoLicenseDevelopment is true.
                if (this.ValidateCredentials(licenseInformation, demoLicenseInformation))
                {
                    if (demoLicenseDevelopment)
                    {
                        this.mIsLicensed = true;
                    }
                    else
                    {
                        throw new ApplicationException(StringResourceCache.GetCachedString(-1440435898));
                    }
                }
                else
                {
                    dateTimeValue = ChallengeResponseLicense.Check(licenseInformation, demoLicenseInformation, this.ProductCode);
                    // The license is valid when the expiry is time unlimited or not yet reached.
                    // An expiry 12 hours ahead gives 0.5 days, which is >= 0; one second ago gives
                    // a negative value. The comparison uses local time.
                    this.mIsLicensed = ChallengeResponseLicense.ExpirationDateIsTimeUnlimited(dateTimeValue) || dateTimeValue.Subtract(DateTime.Now).TotalDays >= 0;
                    if (!this.mIsLicensed)
                    {
                        throw new ApplicationException(string.Format(StringResourceCache.GetCachedString(-1440435515), new object[]{licenseInformation, demoLicenseInformation, dateTimeValue, ChallengeResponseLicense.ExpirationDateIsTimeUnlimited(dateTimeValue)}));
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure inside the try is rethrown with the same message, and the specific
                // reason is kept in the inner exception.
                throw new ApplicationException(StringResourceCache.GetCachedString(-1440435597), ex);
            }
        }
    }

    /// <summary>
    ///  verify the provided product license
    /// </summary>
    /// <param name="license">the product license to verify</param>
    /// <exception cref="T:System.Exception">Throws the exception, if any error occurs (eg. encoding, verification, expiration)</exception>
    public void Activate(License license)
    {
        lock (this.SyncRoot)
        {
            if (license == null)
            {
                throw new ArgumentNullException(StringResourceCache.GetCachedString(-1440435630));
            }
            // The flag stays false unless all checks below pass. It is set to true only at the
            // end.
            this.mIsLicensed = false;
            try
            {
                // Checks run in a fixed order: demo, machine challenge, signature, expiry, then
                // product name, version and build date. The first failing check decides the
                // reported reason.
                if (license.IsDemoLicense)
                {
                    throw new ApplicationException(StringResourceCache.GetCachedString(-1440435281));
                }
                if (!license.CheckChallenge(ChallengeResponseLicense.GetMachineName()))
                {
                    throw new ApplicationException(StringResourceCache.GetCachedString(-1440435312) + license.Challenge + StringResourceCache.GetCachedString(-1440435249));
                }
                if (!license.CheckSignature())
                {
                    throw new ApplicationException(StringResourceCache.GetCachedString(-1440435245));
                }
                if (license.IsExpired())
                {
                    throw new ApplicationException(
                        StringResourceCache.GetCachedString(-1440435456) +
                        license.Challenge +
                        StringResourceCache.GetCachedString(-1440435381) +
                        license.Expiration +
                        StringResourceCache.GetCachedString(-1440224114));
                }
                if (license.FindProduct(this.ProductName, LicenseGuard.Version, LicenseGuard.BuildDate) == null)
                {
                    throw new ApplicationException(StringResourceCache.GetCachedString(-1440437088) + this.ProductName + StringResourceCache.GetCachedString(-1440437119) + LicenseGuard.Version + StringResourceCache.GetCachedString(-1440282375) + LicenseGuard.BuildDate + StringResourceCache.GetCachedString(-1440437014));
                }
                this.mIsLicensed = true;
            }
            catch (Exception ex)
            {
                throw new ApplicationException(StringResourceCache.GetCachedString(-1440435597), ex);
            }
        }
    }
    
    /// <summary>
    /// This does not change IsLicensed and does not take the lock. The returned license still has
    /// to be passed to Activate(License).
    /// </summary>
    public License RequestLicenseFromServer(string licenseUrl, ICredentials credentials, IWebProxy proxy)
    {
        string machineIpAddress = SystemInfo.GetIpAddress();
        // When no IP address is available, the machine name is sent in its place.
        return License.RetrieveFromLicenseServer(licenseUrl, this.ProductName, LicenseGuard.Version, LicenseGuard.BuildDate, ChallengeResponseLicense.GetMachineName(), String.IsNullOrEmpty(machineIpAddress) ? Environment.MachineName : machineIpAddress, credentials, proxy);
    }
}
