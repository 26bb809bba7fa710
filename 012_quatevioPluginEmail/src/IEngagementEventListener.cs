/*
 * Declares the recipient-engagement subscriptions a mail plugin offers, as six Register and
 * Unregister pairs: opened, link clicked, marked as spam, unsubscribed, group unsubscribed and
 * group resubscribed. Every method takes the same EventHandler of
 * AbstractEmailWebHookEventResponse used by the delivery subscriptions, so one handler can be
 * attached to both delivery and engagement events.
 */
using System;
using quatevio.Plugin.EmailPluginBase.EventHook;

namespace quatevio.Plugin.Email
{
    public interface IEngagementEventListener
    {
        /// <summary>
        /// As with the delivery interface, each name here reappears as a string literal in
        /// MailSendingPluginWrapper that the compiler does not check.
        /// </summary>
        void RegisterMessageOpenedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageOpenedByRecipientEvent);

        void UnregisterMessageOpenedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageOpenedByRecipientEvent);


        void RegisterMessageLinkClickedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageLinkClickedByRecipientEvent);

        void UnregisterMessageLinkClickedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageLinkClickedByRecipientEvent);


        void RegisterMessageMarkedAsSpamByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageMarkedAsSpamByRecipientEvent);

        void UnregisterMessageMarkedAsSpamByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageMarkedAsSpamByRecipientEvent);


        void RegisterMessageUnsubscribedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageUnsubscribedByRecipientEvent);

        void UnregisterMessageUnsubscribedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageUnsubscribedByRecipientEvent);


        /// <summary>
        /// The group unsubscribe and resubscribe pairs are separate members from the plain
        /// unsubscribe pair, so a caller that wants all three kinds must register with each.
        /// </summary>
        void RegisterMessageGroupUnsubscribedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageGroupUnsubscribedByRecipientEvent);

        void UnregisterMessageGroupUnsubscribedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageGroupUnsubscribedByRecipientEvent);


        void RegisterMessageGroupResubscribedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageGroupResubscribedByRecipientEvent);

        void UnregisterMessageGroupResubscribedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageGroupResubscribedByRecipientEvent);
    }
}
