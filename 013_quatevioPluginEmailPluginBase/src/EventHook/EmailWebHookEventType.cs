namespace quatevio.Plugin.EmailPluginBase.EventHook
{
    /// <summary>
    /// The delivery and engagement events a webhook reports, one for each listener event of the
    /// e-mail plugin.
    /// </summary>
    public enum EmailWebHookEventType
    {
        Processed,
        Dropped,
        Delivered,
        Deferred,
        Bounced,
        Opened,
        LinkClicked,
        MarkedAsSpam,
        Unsubscribed,
        GroupUnsubscribed,
        GroupResubscribed
    }
}
