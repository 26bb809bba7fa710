/*
 * Forwards events raised on the static BaseLogic events to a session channel, tagging each with a
 * logic name from SignatureLog. The constructor starts the channel client before subscribing, so
 * no handler publishes through an unstarted client. Dispose removes all four subscriptions, so the
 * static events stop calling into a disposed form.
 */
using quateza.DeviceService.DataTypes.EventParameters;
using quateza.DeviceService.DataTypes.EventParameters.Smartcards;
using quateza.DeviceService.HubLogic;

internal sealed class EventForwarder : TrayHostForm
{
    private readonly SessionChannelClient channelClient = new SessionChannelClient();

    public EventForwarder()
    {
        Icon = AppSettings.AppIcon;

        channelClient.Start();

        BaseLogic<DeviceEventParameter_v1>.Event += OnDeviceEvent;
        BaseLogic<BaseEventParameter_v1>.Event += OnSecondaryEvent;
        // Two handlers share BaseLogic<BaseEventParameter_v1>.Event, so each event raised there is
        // published twice, once under each logic name.
        BaseLogic<BaseEventParameter_v1>.Event += OnTertiaryEvent;
        BaseLogic<SmartCardEventParameter_v1>.Event += OnSmartCardEvent;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        BaseLogic<DeviceEventParameter_v1>.Event -= OnDeviceEvent;
        BaseLogic<BaseEventParameter_v1>.Event -= OnSecondaryEvent;
        BaseLogic<BaseEventParameter_v1>.Event -= OnTertiaryEvent;
        BaseLogic<SmartCardEventParameter_v1>.Event -= OnSmartCardEvent;
    }

    private void OnSmartCardEvent(BaseEventParameter_v1 parameter)
    {
        channelClient.PublishEvent(SignatureLog.SmartCardLogicName, parameter);
    }

    private void OnTertiaryEvent(BaseEventParameter_v1 parameter)
    {
        channelClient.PublishEvent(SignatureLog.LocalResourcesLogicName, parameter);
    }

    private void OnSecondaryEvent(BaseEventParameter_v1 parameter)
    {
        channelClient.PublishEvent(SignatureLog.LifecycleLogicName, parameter);
    }

    private void OnDeviceEvent(DeviceEventParameter_v1 parameter)
    {
        channelClient.PublishEvent(SignatureLog.DeviceLogicName, parameter);
    }
}
