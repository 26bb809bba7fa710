/*
 * SignalR hub for signature devices. Each public method forwards its parameter to RunMethod under
 * a MethodName constant, typed with the result it expects. The first instance constructed
 * subscribes to the static event of BaseLogic<DeviceEventParameter_v1>, so events raised by the
 * device logic are pushed to one client connection each.
 */
namespace quateza.DeviceService.Hubs
{
    using System;
    using DataTypes.EventParameters;
    using DataTypes.Parameters;
    using DataTypes.Results;
    using HubLogic;

    public class DeviceHub : AbstractHub
    {
        /// <summary>
        /// Static, so it is shared by all DeviceHub instances. SignalR creates a hub instance per
        /// call, and without this guard every call would add another handler, delivering each event
        /// once per handler added.
        /// </summary>
        private static bool _ctorRunOnce;

        public DeviceHub()
            : base(SignatureLog.DeviceLogicName)
        {
            // Later instances return here. The handler added by the first instance stays
            // subscribed for the life of the process and is bound to that instance.
            if (_ctorRunOnce) return;
            _ctorRunOnce = true;

            BaseLogic<DeviceEventParameter_v1>.Event += DeviceLogicEvent;
        }

        /// <summary>
        /// Logs under the fixed label "other" instead of a caller's connection ID, because events
        /// do not originate from a hub call.
        /// </summary>
        private void DeviceLogicEvent(DeviceEventParameter_v1 eventParameter)
        {
            try
            {
                LogInfo("New Event received: " + eventParameter.EventName, "other");

                // Events without a ReceiverConnectionId are logged as a warning and dropped. The
                // others go to that single connection by calling the client-side DeviceEvent_v1
                // handler through dynamic dispatch.
                if (string.IsNullOrWhiteSpace(eventParameter.ReceiverConnectionId))
                {
                    LogWarn("Event " + eventParameter.EventName + " cannot be sent, because ReceiverConnectionId is missing", "other");
                    return;
                }

                ((dynamic)Clients.Client(eventParameter.ReceiverConnectionId)).DeviceEvent_v1(eventParameter);
            }
            catch (Exception ex)
            {
                // A null eventParameter fails at the first log line and lands here as well.
                // Exceptions are logged and not rethrown, so a failed delivery does not reach the
                // code that raised the event.
                LogError("Event delegate failed for " + (eventParameter != null ? eventParameter.EventName : string.Empty) + " event.", "other", ex);
            }
        }

        /// <summary>
        /// The methods below differ only in parameter type, result type and MethodName constant;
        /// RunMethod does all the work.
        /// </summary>
        public DeviceDetectionResult_v1 DetectDevices_v1(AccessTokenParameter_v1 parameter)
        {
            return RunMethod<DeviceDetectionResult_v1>(MethodName.DetectDevices, parameter);
        }

        public BaseResult_v1 CancelDevice_v1(DeviceAccessTokenParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.CancelDevice, parameter);
        }

        public BaseResult_v1 ShowImageOnDevice_v1(ShowImageOnDeviceParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.ShowImageOnDevice, parameter);
        }

        public BaseResult_v1 PerformSignatureOnDevice_v1(PerformSignatureOnDeviceParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.PerformSignatureOnDevice, parameter);
        }

        public BaseResult_v1 PerformConfirmationOnDevice_v1(PerformConfirmationOnDeviceParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.PerformConfirmationOnDevice, parameter);
        }

        /// <summary>
        /// The hub method name and the dispatch name differ here: FinishSigningOnDevice_v1 runs
        /// MethodName.FinishSigning.
        /// </summary>
        public FinishSigningResult_v1 FinishSigningOnDevice_v1(
            DeviceAccessTokenParameter_v1 parameter)
        {
            return RunMethod<FinishSigningResult_v1>(MethodName.FinishSigning, parameter);
        }

        public StringResult_v1 RenderSignature_v1(RenderSignatureParameter_v1 parameter)
        {
            return RunMethod<StringResult_v1>(MethodName.RenderSignature, parameter);
        }

        public BaseResult_v1 Rotate_v1(DeviceAccessTokenParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.Rotate, parameter);
        }

        public BaseResult_v1 RotateBy_v1(RotateByParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.RotateBy, parameter);
        }

        public DeviceInfoResult_v1 GetDeviceInfo_v1(DeviceAccessTokenParameter_v1 parameter)
        {
            return RunMethod<DeviceInfoResult_v1>(MethodName.GetDeviceInfo, parameter);
        }

        /// <summary>
        /// Dispatches to ShowSignFormOnAnotherMonitor rather than to a constant named after this
        /// method.
        /// </summary>
        public BaseResult_v1 ShowSignForm_v1(ShowSignFormParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.ShowSignFormOnAnotherMonitor, parameter);
        }

        public BaseResult_v1 HideSignForm_v1(AccessTokenParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.HideSignForm, parameter);
        }

        public BaseResult_v1 MoveSignForm_v1(MoveSignFormParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.MoveSignForm, parameter);
        }

        public BaseResult_v1 StartDocView_v1(StartDocViewParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.StartDocView, parameter);
        }

        /// <summary>
        /// The _v2 variants keep the BaseResult_v1 result but use their own parameter types and
        /// separate V2 method names.
        /// </summary>
        public BaseResult_v1 StartDocView_v2(StartDocViewParameter_v2 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.StartDocViewV2, parameter);
        }

        public BaseResult_v1 StartDocViewWithConfirmation_v1(StartDocViewWithConfirmationParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.StartDocViewWithConfirmation, parameter);
        }

        public BaseResult_v1 StartDocViewWithConfirmation_v2(StartDocViewWithConfirmationParameter_v2 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.StartDocViewWithConfirmationV2, parameter);
        }

        public BaseResult_v1 SetShowDocViewWithConfirmationMonitor_v1(SetShowDocViewWithConfirmationMonitorParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.SetShowDocViewWithConfirmationMonitor, parameter);
        }
    }
}
