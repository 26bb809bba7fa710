using System;
using System.Collections.Generic;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using quateza.DeviceService.DataTypes.EventParameters.Smartcards;
using quateza.DeviceService.DataTypes.Parameters;
using quateza.DeviceService.DataTypes.Parameters.Smartcards;
using quateza.DeviceService.DataTypes.Results;
using quateza.DeviceService.DataTypes.Results.Smartcard;
using quateza.DeviceService.HubLogic;

namespace quateza.DeviceService.Hubs
{
    public class SmartCardHub : AbstractHub
    {
        /// <summary>
        /// Static so only the first hub instance subscribes to the smartcard event; otherwise every
        /// per-call instance would add a handler.
        /// </summary>
        private static bool _ctorRunOnce = false;
        public SmartCardHub()
            : base(SignatureLog.SmartCardLogicName)
        {
            if (_ctorRunOnce)
            {
                return;
            }
            _ctorRunOnce = true;
            SmartCardLogic.Event += SmartCardLogicEvent;
        }

        /// <summary>
        /// Takes SmartCardEventParameter_v1, not the base event type the other hubs use.
        /// </summary>
        private void SmartCardLogicEvent(SmartCardEventParameter_v1 eventParameter)
        {
            try
            {
                LogInfo("Event '" + eventParameter.EventName, nameof(SmartCardLogicEvent));
                if (string.IsNullOrWhiteSpace(eventParameter.ReceiverConnectionId))
                {
                    LogWarn("Received event '" + eventParameter.EventName + "' to send to client, but no connection ID was set", nameof(SmartCardLogicEvent));
                    return;
                }
                // Logged before the send, so the entry appears even when sending fails.
                LogDebug("Send event '" + eventParameter.EventName + "' with parameter=" + eventParameter.EventParameter);
                Clients.Client(eventParameter.ReceiverConnectionId).CallClientEvent(eventParameter);
            }
            catch (Exception ex)
            {
                LogError("Event '" + (eventParameter == null ? string.Empty : eventParameter.EventName) + "' could not be sent to client", nameof(SmartCardLogicEvent), ex);
            }
        }
        #region methods

        /// <summary>
        /// List all available smartcard readers
        /// </summary>
        public SmartCardReadersResult_v1 GetAvailableReaders_v1(AccessTokenParameter_v1 parameter)
        {
            // Each method passes its own name to RunMethod, so renaming a method changes what is
            // dispatched.
            return RunMethod<SmartCardReadersResult_v1>(nameof(GetAvailableReaders_v1), parameter);
        }

        /// <summary>
        /// Shutdown internal SmartCardManager (needed for switching between desktop/kiosk mode)
        /// </summary>
        public BaseResult_v1 ShutdownSmartCardManager_v1(AccessTokenParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(nameof(ShutdownSmartCardManager_v1), parameter);
        }

        /// <summary>
        /// Verify pin on a smartcard
        /// </summary>
        public BaseResult_v1 VerifyPin_v1(SmartCardAccessTokenParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(nameof(VerifyPin_v1), parameter);
        }

        /// <summary>
        /// Retrieve serial number and name of smartcard
        /// </summary>
        public CardInformationResult_v1 GetCardInformation_v1(SmartCardAccessTokenParameter_v1 parameter)
        {
            return RunMethod<CardInformationResult_v1>(nameof(GetCardInformation_v1), parameter);
        }

        /// <summary>
        /// Create a CMS-signature (Content type: signed-data with as content the prepared hash and it's algorithm)
        /// using a smartcard private key
        /// </summary>
        public StringResult_v1 SignHash_v1(SignHashSmartCardAccessTokenParameter_v1 parameter)
        {
            // Same name as LocalResourcesHub.SignHash_v1 but with a different parameter type; each
            // hub gives its own logic name to the base constructor.
            return RunMethod<StringResult_v1>(nameof(SignHash_v1), parameter);
        }

        /// <summary>
        /// Get an (RSA) certificate for signing needed when doing a signed-data CMS-signature (content-type)
        /// </summary>        
        public FindSigningCertificatesResult_v1 GetCertificate_v1(CertificateSmartCardAccessTokenParameter_v1 parameter)
        {
            // Returns the same result type as LocalResourcesHub.FindSigningCertificates_v1.
            return RunMethod<FindSigningCertificatesResult_v1>(nameof(GetCertificate_v1), parameter);
        }

        /// <summary>
        /// Get all supported hash algorithms for a given certificate
        /// </summary>
        public FindHashAlgorithmsResult_v1 GetHashAlgorithmsForCertificate_v1(CertificateSmartCardAccessTokenParameter_v1 parameter)
        {
            return RunMethod<FindHashAlgorithmsResult_v1>(nameof(GetHashAlgorithmsForCertificate_v1), parameter);
        }

        /// <summary>
        /// Get available certificates (optionally only those which support a specific key algorithm and/or purpose)
        /// </summary>
        public FindSmartCardCertificatesResult_v1 GetAvailableCertificates_v1(CertificateSmartCardAccessTokenParameter_v1 parameter)
        {
            return RunMethod<FindSmartCardCertificatesResult_v1>(nameof(GetAvailableCertificates_v1), parameter);
        }

        #endregion
    }
}
