/*
 * SignalR hub that runs PDF print requests and forwards PdfLogic events to the client whose
 * connection ID each event carries. SignalR creates a hub instance per call, so a static flag
 * limits the subscription to the first instance constructed, and later instances skip it.
 * PrintPdf_v1 hands its own name and parameter to the base RunMethod.
 */
using System;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using quateza.DeviceService.DataTypes.EventParameters;
using quateza.DeviceService.DataTypes.Parameters;
using quateza.DeviceService.DataTypes.Results;
using quateza.DeviceService.HubLogic;

namespace quateza.DeviceService.Hubs
{
    public class PdfHub : AbstractHub
    {
        private static bool _ctorRunOnce = false;
        public PdfHub()
            : base(SignatureLog.PdfLogicName)
        {
            if (_ctorRunOnce)
            {
                return;
            }
            _ctorRunOnce = true;
            PdfLogic.Event += PdfLogicEvent;
        }

        private void PdfLogicEvent(BaseEventParameter_v1 eventParameter)
        {
            try
            {
                LogInfo("Event '" + eventParameter.EventName, nameof(PdfLogicEvent));
                // Events with no receiver are dropped with a warning, since there is no client to
                // address.
                if (string.IsNullOrWhiteSpace(eventParameter.ReceiverConnectionId))
                {
                    LogWarn("Received event '" + eventParameter.EventName + "' to send to client, but no connection ID was set", nameof(PdfLogicEvent));
                    return;
                }

                // Runs on the first hub instance; failures are logged here, so they never
                // propagate back into PdfLogic.
                Clients.Client(eventParameter.ReceiverConnectionId).CallClientEvent(eventParameter);
            }
            catch (Exception ex)
            {
                LogError("Event '" + (eventParameter == null ? string.Empty : eventParameter.EventName) + "' could not be sent to client", nameof(PdfLogicEvent), ex);
            }
        }

        #region methods
        public BaseResult_v1 PrintPdf_v1(PrintPdfParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(nameof(PrintPdf_v1), parameter, true);
        }
        #endregion
    }
}
