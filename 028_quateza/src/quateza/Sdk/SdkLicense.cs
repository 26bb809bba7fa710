using System.Collections.Generic;
using System.Net;
using quateza.Sdk.AssemblySignature;
using quateza.Sdk.Licensing.Components;
using quateza.Sdk.Licensing.ProductLicense;

namespace quateza.Sdk
{
    /// <summary>
    /// Provides SDK licensing information
    /// </summary>
    public static class SdkLicense
    {
        private static readonly object SdkLock;
        private static readonly Dictionary<LicensedComponent, LicenseBase> Licensing;

        /// <summary>
        /// Static constructor
        /// </summary>
        static SdkLicense()
        {
            SdkLock = new object();
            Licensing = new Dictionary<LicensedComponent, LicenseBase>();
            // Both guards get the same lock object, so licence checks for the two components are
            // serialized against each other.
            lock (SdkLock)
            {
                Licensing.Add(LicensedComponent.ClientSdk, new DefaultStringSet(SdkLock));
                Licensing.Add(LicensedComponent.DeviceSdk, new DeviceSdkLicenseHandler(SdkLock));
            }
        }

        /// <summary>
        /// Returns the validation status of the license
        /// </summary>
        /// <param name="component">Component this license gives access to</param>
        /// <returns>Returns true if the license is valid, returns false if it could not be validated (maybe invalid, maybe not activated)</returns>
        public static bool IsLicensed(LicensedComponent component)
        {
            // A valid ClientSdk licence also covers DeviceSdk, so either guard being licensed is
            // enough.
            if (component == LicensedComponent.DeviceSdk)
                return Licensing[LicensedComponent.ClientSdk].IsValidLocked() || Licensing[LicensedComponent.DeviceSdk].IsValidLocked();
            // Only ClientSdk and DeviceSdk are registered; any other component throws
            // KeyNotFoundException.
            return Licensing[component].IsValidLocked();
        }

        /// <summary>
        /// Creates a challenge that can be passed to SigPlus Licensing to acquire a license response and validate the license
        /// </summary>
        /// <param name="component">Component this license gives access to</param>
        /// <returns>The challenge that was generated</returns>
        public static string CreateChallenge(LicensedComponent component)
        {
            return Licensing[component].BuildChallenge();
        }

        /// <summary>
        /// Creates a license binding (hardware fingerprint) that can be passed to SigPlus Licensing to acquire a license response.
        /// </summary>
        /// <param name="component">Component this license gives access to</param>
        /// <returns>The license binding that was generated</returns>
        public static string CreateLicenseBinding(LicensedComponent component)
        {
            return Licensing[component].GetMachineChallenge();
        }

        /// <summary>
        /// Sets an SDK activation from a challenge/response pair (may also be a "null"/challenge only "license" used for time limited license evaluation)
        /// </summary>
        /// <param name="component">Component this license gives access to</param>
        /// <param name="challenge">Prior to the run-time deployment, the run-time provisioning was used to create a challenge data set with this challenge</param>
        /// <param name="response">Prior to the run-time deployment, the run-time provisioning was used to create a license response data set from a challenge data set with this response data value</param>
        public static void SetLicense(LicensedComponent component, string challenge, string response)
        {
            // Whether the caller's assembly has the corporate strong name is passed to Activate
            // along with the challenge and response.
            Licensing[component].ActivateWithKey(challenge, response, AssemblySignatureCheck.MethodCallerAssemblyHasCorporateStrongName());
        }

        /// <summary>
        /// Sets an SDK activation from a signed license string
        /// </summary>
        /// <param name="component">Component this license gives access to</param>
        /// <param name="license">License to load</param>
        public static void SetLicense(LicensedComponent component, License license)
        {
            Licensing[component].ActivateFromLicense(license);
        }

        /// <summary>
        /// Resets all licenses back to the initial state.
        /// 
        /// Can be used to clean up licenses if the license service client was used to loaded and restore previous licenses.
        /// </summary>
        public static void ResetLicenses()
        {
            // Resets every registered guard, including those never activated.
            foreach (KeyValuePair<LicensedComponent, LicenseBase> i in Licensing)
            {
                i.Value.ResetValidity();
            }
        }

        /// <summary>
        /// Initiates loading a license from the license service using the client.
        /// 
        /// Loaded license has to be registered into SDK component using one of the `SetLicense` functions.
        /// </summary>
        /// <param name="component">Component this license gives access to</param>
        /// <param name="licenseServiceUrl">URL to the license service endpoint</param>
        /// <param name="credentials">Credentials to use for accessing the service</param>
        /// <param name="proxy">Proxy to use for accessing the server (Or null)</param>
        /// <returns>The license loaded from server</returns>
        public static License RetrieveFromLicenseServer(LicensedComponent component, string licenseServiceUrl, ICredentials credentials = null, IWebProxy proxy = null)
        {
            // This only fetches the licence; it still has to be passed to SetLicense to take
            // effect.
            return Licensing[component].RetrieveLicenseFromServer(licenseServiceUrl, credentials, proxy);
        }
    }
}
