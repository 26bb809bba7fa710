/*
 * Declares the delivery-side subscriptions a mail plugin offers: for each of five delivery
 * outcomes there is a Register and an Unregister method, both taking an EventHandler whose
 * argument is an AbstractEmailWebHookEventResponse.
 */
using System;
using quatevio.Plugin.EmailPluginBase.EventHook;

namespace quatevio.Plugin.Email
{
    public interface IDeliveryEventListener
    {
        /// <summary>
        /// Each method name here is repeated as a string literal in MailSendingPluginWrapper, which
        /// the compiler does not check, so renaming a member means updating that literal too.
        /// </summary>
        void RegisterMessageProcessed_v2(EventHandler<AbstractEmailWebHookEventResponse> messageProcessedEvent);

        void UnregisterMessageProcessed_v2(EventHandler<AbstractEmailWebHookEventResponse> messageProcessedEvent);


        void RegisterMessageDropped_v2(EventHandler<AbstractEmailWebHookEventResponse> messageDroppedEvent);

        void UnregisterMessageDropped_v2(EventHandler<AbstractEmailWebHookEventResponse> messageDroppedEvent);


        void RegisterMessageDelivered_v2(EventHandler<AbstractEmailWebHookEventResponse> messageDeliveredEvent);

        void UnregisterMessageDelivered_v2(EventHandler<AbstractEmailWebHookEventResponse> messageDeliveredEvent);


        void RegisterMessageDeferred_v2(EventHandler<AbstractEmailWebHookEventResponse> messageDeferredEvent);

        void UnregisterMessageDeferred_v2(EventHandler<AbstractEmailWebHookEventResponse> messageDeferredEvent);


        void RegisterMessageBounced_v2(EventHandler<AbstractEmailWebHookEventResponse> messageBouncedEvent);

        void UnregisterMessageBounced_v2(EventHandler<AbstractEmailWebHookEventResponse> messageBouncedEvent);
    }
}
