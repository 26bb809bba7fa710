using System;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using quateza.DeviceService.DataTypes.EventParameters;
using quateza.DeviceService.DataTypes.Parameters;
using quateza.DeviceService.DataTypes.Results;
using quateza.DeviceService.HubLogic;
using quateza.Sdk.Fcx;

namespace quateza.DeviceService.Hubs
{
    public class LocalResourcesHub : AbstractHub
    {
        /// <summary>
        /// SignalR builds a new hub per call, so this static flag makes only the first instance
        /// subscribe to the static logic event.
        /// </summary>
        private static bool _ctorRunOnce = false;
        public LocalResourcesHub()
            : base(SignatureLog.LocalResourcesLogicName)
        {
            // Later instances skip subscribing, so each event is handled once instead of once per
            // hub ever built.
            if (_ctorRunOnce)
            {
                return;
            }
            _ctorRunOnce = true;
            LocalResourcesLogic.Event += LocalResourcesLogicEvent;
        }

        public override Task OnDisconnected(bool stopCalled)
        {
            // The PIN cache and last signing session are cleared only when both settings hold;
            // otherwise they outlive a client disconnect.
            if (AppSettings.IsAutoUpdateEnabled() && AppSettings.GetDeviceFlag(true))
            {
                LogInfo("Destroying Quatevio PIN cache");
                QuatevioFcxServiceWrapper.Instance.InvalidateLastPin();
                // This session is static, so any client disconnecting clears it for every client.
                LocalResourcesLogic.LastFcxCertificateSigningSession = null;
            }
            return base.OnDisconnected(stopCalled);
        }

        /// <summary>
        /// Runs on the first hub instance for every event; an event without a receiver connection
        /// ID is logged and dropped, never broadcast.
        /// </summary>
        private void LocalResourcesLogicEvent(BaseEventParameter_v1 eventParameter)
        {
            try
            {
                // A null parameter throws here and lands in the catch, which guards against null
                // when logging.
                LogInfo("Event '" + eventParameter.EventName, nameof(LocalResourcesLogicEvent));
                if (string.IsNullOrWhiteSpace(eventParameter.ReceiverConnectionId))
                {
                    LogWarn("Received event '" + eventParameter.EventName + "' to send to client, but no connection ID was set", nameof(LocalResourcesLogicEvent));
                    return;
                }

                // Sends to that single connection; a failure is logged and not rethrown, so the
                // code raising the event is not affected.
                Clients.Client(eventParameter.ReceiverConnectionId).CallClientEvent(eventParameter);
            }
            catch (Exception ex)
            {
                LogError("Event '" + (eventParameter == null ? string.Empty : eventParameter.EventName) + "' could not be sent to client", nameof(LocalResourcesLogicEvent), ex);
            }
        }

        #region methods

        /// <summary>
        /// Each method passes its own name to RunMethod, so renaming a method changes what is
        /// dispatched.
        /// </summary>
        public FindSigningCertificatesResult_v1 FindSigningCertificates_v1(AccessTokenParameter_v1 parameter)
        {
            return RunMethod<FindSigningCertificatesResult_v1>(nameof(FindSigningCertificates_v1), parameter);
        }

        public FindSigningCertificatesResult_v2 FindSigningCertificates_v2(AccessTokenParameter_v1 parameter)
        {
            return RunMethod<FindSigningCertificatesResult_v2>(nameof(FindSigningCertificates_v2), parameter);
        }

        public FindSigningCertificatesResult_v3 FindSigningCertificates_v3(AccessTokenParameter_v1 parameter)
        {
            return RunMethod<FindSigningCertificatesResult_v3>(nameof(FindSigningCertificates_v3), parameter);
        }

        /// <summary>
        /// Sign a hash with a certificate, using a given hash algorithm to generate a CMS signature (SignedData)
        /// </summary>
        public StringResult_v1 SignHash_v1(SignHashParameter_v1 parameter)
        {
            return RunMethod<StringResult_v1>(nameof(SignHash_v1), parameter);
        }

        /// <summary>
        /// Sign a hash with a certificate that was retrieved previously by calling "FindSigningCertificates", 
        /// using a given hash algorithm to generate a CMS signature (SignedData)
        /// </summary>
        public StringResult_v1 SignHash_v2(SignHashParameter_v2 parameter)
        {
            return RunMethod<StringResult_v1>(nameof(SignHash_v2), parameter);
        }

        /// <summary>
        /// Sign a hash with a certificate that was retrieved previously by calling "FindSigningCertificates", using KC-Cryptoapi, 
        /// using a given hash algorithm to generate a CMS signature (SignedData)
        /// </summary>
        public StringResult_v1 SignHash_v3(SignHashParameter_v3 parameter)
        {
            return RunMethod<StringResult_v1>(nameof(SignHash_v3), parameter);
        }

        /// <summary>
        /// Do any required clean-up work, such as closing a certificate provider (smart card session or KC-Cryptoapi session)
        /// </summary>
        public BaseResult_v1 EndCertificateSigningSession_v1(AccessTokenParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(nameof(EndCertificateSigningSession_v1), parameter);
        }

        /// <summary>
        /// Retrieve a list of files matching a search pattern in a given path. Can also include files within child folders.
        /// </summary>
        public FindFilesResult_v1 FindFiles_v1(FindFilesParameter_v1 parameter)
        {
            return RunMethod<FindFilesResult_v1>(nameof(FindFiles_v1), parameter);
        }

        /// <summary>
        /// Takes the same parameter type as FindFiles_v1.
        /// </summary>
        public StringResult_v1 GetFileContent_v1(FindFilesParameter_v1 parameter)
        {
            return RunMethod<StringResult_v1>(nameof(GetFileContent_v1), parameter);
        }

        /// <summary>
        /// Retrieve information about all available screens
        /// </summary>
        public FindScreensResult_v1 FindScreens_v1(AccessTokenParameter_v1 parameter)
        {
            return RunMethod<FindScreensResult_v1>(nameof(FindScreens_v1), parameter);
        }

        /// <summary>
        /// Return the value of a registry key, located in the local currentuser/software subtree
        /// </summary>
        public StringResult_v1 LookupUserRegistry_v1(LookupRegistryParameter_v1 parameter)
        {
            return RunMethod<StringResult_v1>(nameof(LookupUserRegistry_v1), parameter);
        }

        /// <summary>
        /// Set the value of a registry key, located in the local currentuser/software subtree
        /// </summary>
        public BaseResult_v1 SetUserRegistry_v1(SetRegistryParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(nameof(SetUserRegistry_v1), parameter);
        }
        #endregion
    }
}
