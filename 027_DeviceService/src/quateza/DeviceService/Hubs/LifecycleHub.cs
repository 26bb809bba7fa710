/*
 * SignalR hub for the session lifecycle. It dispatches client-information requests and two
 * versions of lock acquire and release through RunMethod. It also delivers events raised on
 * BaseLogic<BaseEventParameter_v1>, the event source PdfLogic also derives from, to a client's
 * LifecycleEvent_v1 handler.
 */
namespace quateza.DeviceService.Hubs
{
    using System;
    using DataTypes.EventParameters;
    using DataTypes.Parameters;
    using DataTypes.Results;
    using HubLogic;

    public class LifecycleHub : AbstractHub
    {
        /// <summary>
        /// Guards the subscription as in DeviceHub. Each hub has its own flag and subscribes to a
        /// different closed generic type's static event, so device events and base events reach
        /// separate handlers.
        /// </summary>
        private static bool _ctorRunOnce;

        public LifecycleHub()
            : base(SignatureLog.LifecycleLogicName)
        {
            if (_ctorRunOnce) return;
            _ctorRunOnce = true;

            BaseLogic<BaseEventParameter_v1>.Event += LifecycleLogicEvent;
        }

        private void LifecycleLogicEvent(BaseEventParameter_v1 eventParameter)
        {
            try
            {
                // Uses the label "lifecycle" in place of a connection ID, since no hub call is
                // active.
                LogInfo("New Event received: " + eventParameter.EventName, "lifecycle");

                if (string.IsNullOrWhiteSpace(eventParameter.ReceiverConnectionId))
                {
                    LogWarn("Event " + eventParameter.EventName + " cannot be sent, because ReceiverConnectionId is missing", "lifecycle");
                    return;
                }

                ((dynamic)Clients.Client(eventParameter.ReceiverConnectionId)).LifecycleEvent_v1(eventParameter);
            }
            catch (Exception ex)
            {
                // Exceptions, including those from a null eventParameter, are logged and not
                // rethrown.
                LogError("Event delegate failed for " + (eventParameter != null ? eventParameter.EventName : string.Empty) + " event.", "lifecycle", ex);
            }
        }

        public ClientInformationResult_v1 GetInformation_v1(GetInformationParameter_v1 parameter)
        {
            // The only shown call that passes true as RunMethod's third argument.
            return RunMethod<ClientInformationResult_v1>(MethodName.GetInformation, parameter, true);
        }

        public BaseResult_v1 AcquireLock_v1(AccessTokenParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.AcquireLock, parameter);
        }

        public BaseResult_v1 ReleaseLock_v1(AccessTokenParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.ReleaseLock, parameter);
        }

        /// <summary>
        /// The V2 lock methods take the same parameter type as V1 but dispatch to separate method
        /// names.
        /// </summary>
        public BaseResult_v1 AcquireLock_v2(AccessTokenParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.AcquireLockV2, parameter);
        }

        public BaseResult_v1 ReleaseLock_v2(AccessTokenParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.ReleaseLockV2, parameter);
        }
    }
}
