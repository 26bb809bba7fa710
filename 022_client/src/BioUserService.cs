/*
 * Lazily builds two SOAP clients, one for user profiles and one for biometrics, and keeps them in
 * static fields guarded by one shared lock. Every public wrapper fetches its client through a
 * getter, makes a single remote call, logs the outcome and returns the server result unchanged.
 * Callers need no setup call first, because each getter creates its client on first use. Each
 * getter checks the configured protocol before looking at the cached client, so that check runs on
 * every call and not only the first.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using bsut = quateza.client.BioServerUserProfile;
using bsbm = quateza.client.BioServerBiometric;

/// <summary>
/// Wrapper for the biometric server user profile and biometric web services.
/// </summary>
static partial class BioUserService
{
    #region member variables

    /// <summary>
    /// Enrollment service.
    /// </summary>
    private static BiometricSoapClient biometricService;
    
    /// <summary>
    /// User service.
    /// </summary>
    private static BioServerUserProfileClient userProfileService;

    /// <summary>
    /// One lock serves both getters, so creating or fetching either client is serialised against
    /// the other.
    /// </summary>
    private static readonly object syncLock = new object();
    /// <summary>
    /// The logger is named after the declaring type, which is found through reflection when the
    /// type initialises.
    /// </summary>
    private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    #endregion

    #region various service getter

    /// <summary>
    /// Enrollment service.
    /// </summary>
    /// <exception cref="System.ApplicationException">Web service connection protocol type WS-* is not supported.</exception>
    private static BiometricSoapClient GetBiometricService()
    {
        // The null check and the assignment both sit inside the lock, so concurrent first calls
        // end up creating only one client.
        lock (syncLock)
        {
            // This check comes before the cached-client check, so it can throw even after a client
            // already exists.
            if (!AppConfiguration.GlobalConfig.IsWebServiceProtocolSupported())
            {
                throw new System.ApplicationException("Web service connection protocol type WS-* is not supported.");
            }

            if (biometricService == null)
            {
                // The same handle supplies the endpoint URL and later receives the new client for
                // monitoring.
                ServiceLocator.ServiceHandle handle = ServiceLocator.GetService(ServiceLocator.ServiceKind.BioBiometricPart);
            
                biometricService = new BiometricSoapClient(handle.GetUrl());
                // The proxy is looked up by the same service kind as the URL, so both refer to the
                // biometric part.
                biometricService.Proxy = ServiceLocator.GetProxy(ServiceLocator.ServiceKind.BioBiometricPart);

                // The client is registered for monitoring only once, when it is created, because
                // later calls return the cached instance.
                handle.AddToMonitor(biometricService);
            }

            return biometricService;
        }
    }

    /// <summary>
    /// User service.
    /// </summary>
    /// <exception cref="System.ApplicationException">Web service connection protocol type WS-* is not supported.</exception>
    private static BioServerUserProfileClient GetUserProfileService()
    {
        // Same lock, protocol check and create-once pattern as GetBiometricService, here keyed to
        // the user-handling service kind.
        lock (syncLock)
        {
            if (!AppConfiguration.GlobalConfig.IsWebServiceProtocolSupported())
            {
                throw new System.ApplicationException("Web service connection protocol type WS-* is not supported.");
            }

            if (userProfileService == null)
            {
                ServiceLocator.ServiceHandle handle = ServiceLocator.GetService(ServiceLocator.ServiceKind.BioUserHandling);

                userProfileService = new BioServerUserProfileClient(handle.GetUrl());
                userProfileService.Proxy = ServiceLocator.GetProxy(ServiceLocator.ServiceKind.BioUserHandling);

                handle.AddToMonitor(userProfileService);
            }

            return userProfileService;
        }
    }
    #endregion

    #region service wrapper

    /// <summary>
    /// The user is always registered with status Inactive. The result is returned whether or not it
    /// is ok, so callers must check baseResult themselves.
    /// </summary>
    public static bsut.ResultBase AddUser(string userId, string description)
    {
        log.InfoFormat("Full Web service request uri - userId: {0}", userId);

        bsut.ResultBase result = GetUserProfileService().User_Add_v1(userId, description, bsut.BioUserStatus.Inactive);

        if (result.baseResult == bsut.BaseResultEnum.ok)
        {
            log.InfoFormat("Result ok - userId: {0}", userId);
        }
        else
        {
            // Any result other than ok logs the error code and message from errorInfo, then falls
            // through to return the same object.
            log.InfoFormat("error result handling - userId : {0} - error code {1} - error message {2}", userId, result.errorInfo.error, result.errorInfo.errorMsg);
        }

        return result;
    }

    public static bsut.ResultBase ResumeUser(string userId)
    {
        log.InfoFormat("Full Web service request uri - userId: {0}", userId);

        // The call passes only the user id. The outcome is logged and returned exactly as AddUser
        // does.
        bsut.ResultBase result = GetUserProfileService().User_Resume_v1(userId);

        if (result.baseResult == bsut.BaseResultEnum.ok)
        {
            log.InfoFormat("Resume User ok - userId: {0}", userId);

        }
        else
        {
            log.InfoFormat("error result handling - userId : {0} - error code {1} - error message {2}", userId, result.errorInfo.error, result.errorInfo.errorMsg);
        }

        return result;
    }

    public static bsut.ProfileInfosResult_v1 GetAllProfileInfos(string userId)
    {
        log.InfoFormat("Full Web service request uri - userId: {0}", userId);
        
        // The call fetches information for every profile of the user in one request. Logging
        // follows the same ok-or-error split as the other wrappers.
        bsut.ProfileInfosResult_v1 result = GetUserProfileService().User_GetInfosFromAllProfiles_v1(userId);

        if (result.baseResult == bsut.BaseResultEnum.ok)
        {
            log.InfoFormat("Resume User ok - userId: {0}", userId);
        }
        else
        {
            log.InfoFormat("error result handling - userId : {0} - error code {1} - error message {2}", userId, result.errorInfo.error, result.errorInfo.errorMsg);
        }

        return result;
    }

    public static bsut.UserInfoResult_v1 GetUserInfo(string userId)
    {
        log.InfoFormat("Full Web service request uri - userId: {0}", userId);
        
        // The call returns the user info result as received. Only baseResult decides which log
        // line is written.
        bsut.UserInfoResult_v1 result = GetUserProfileService().User_GetInfo_v1(userId);

        if (result.baseResult == bsut.BaseResultEnum.ok)
        {
            log.InfoFormat("Delete User ok - userId: {0}", userId);
        }
        else
        {
            log.InfoFormat("error result handling - userId : {0} - error code {1} - error message {2}", userId, result.errorInfo.error, result.errorInfo.errorMsg);
        }

        return result;
    }

    public static bsut.ProfileInfoResult_v1 AddDynamicProfile(string userId)
    {
        // The profile id is read from the BioServerData instance each time it is used, rather than
        // stored once. The logged id and the id sent are therefore whatever that instance returns
        // at each read.
        log.InfoFormat("Full Web service request uri - userId: {0}, profileId: {1}", userId, BioServerData.GetInstance().GetBioUserProfileId());

        // create a profile
        bsut.ProfileInfoResult_v1 result = GetUserProfileService().Profile_Add_v1(userId, BioServerData.GetInstance().GetBioUserProfileId(), bsut.ProfileType.Dynamic);

        if (result.baseResult == bsut.BaseResultEnum.ok)
        {
            log.InfoFormat("Add new profile ok - userId: {0}, profileId: {1}", userId, BioServerData.GetInstance().GetBioUserProfileId());
        }
        else
        {
            log.InfoFormat("error result handling - userId : {0} profileId: {1} - error code {2} - error message {3}", userId, BioServerData.GetInstance().GetBioUserProfileId(), result.errorInfo.error, result.errorInfo.errorMsg);
        }

        return result;
    }

    /// <summary>
    /// Each signature is turned into an XML string through ToXmlDocument().OuterXml, keeping the
    /// array order, so signatures must not be null. A null certificate is sent as an empty string.
    /// </summary>
    public static bsbm.EnrollResultInfo_v1 EnrollDynamicProfile(string userId, string certificate, quateza.Sdk.Biometric.Signature.Types.Signature.ISignatureDataContainer[] signatures)
    {
        // transform data
        string[] xmlSigs = new string[signatures.Length];

        for (int i = 0; i < signatures.Length; i++)
        {
            xmlSigs[i] = signatures[i].ToXmlDocument().OuterXml;
        }

        bsbm.EnrollResultInfo_v1 retVal;

        // call web service
        retVal = GetBiometricService().EnrollDynamicProfile_v3(userId, (certificate ?? string.Empty), xmlSigs, false);

        // The server request id is logged, or the text NA when it is null.
        log.InfoFormat("RequestId: {0}", (retVal.requestID ?? "NA"));

        return retVal;
    }

    /// <summary>
    /// Sets the profile active.
    /// </summary>
    /// <param name="userId">Id of the user.</param>
    /// <returns></returns>
    public static bsut.ResultBase ResumeProfile(string userId)
    {
        // The call is passed straight through with no logging, unlike the other profile wrappers.
        return GetUserProfileService().Profile_Resume_v1(userId);
    }
    #endregion
    
    /// <summary>
    /// Verify signatures.
    /// Returns the result from web service, the result can be null.
    /// </summary>
    public static KeyValuePair<bsbm.VerifyResultInfo_v1, XmlDocument> VerifyUser(string userId, XmlDocument sig)
    {
        // The pair comes from RequestVerification, and its Key may be null. A request id is logged
        // only when the Key is present, and the pair is returned unchanged either way.
        KeyValuePair<bsbm.VerifyResultInfo_v1, XmlDocument> retVal = RequestVerification(userId, sig);

        // Verification request is finished
        if (retVal.Key != null)
        {
            log.InfoFormat("RequestId: {0}", (retVal.Key.requestID ?? "NA"));
        }

        return retVal;
    }
}
