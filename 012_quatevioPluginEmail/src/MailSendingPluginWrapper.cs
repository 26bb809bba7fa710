/*
 * Turns a plugin identified by an assembly name and a type name into an IEmailSenderPlugin. Each
 * interface member forwards to the base class's Invoke, passing its own name as a string and its
 * arguments packed into an object array. The two asynchronous members use Invoke<Task> and await
 * the returned task, so their own tasks complete when that task does. The twenty-two subscription
 * members call the untyped Invoke and discard any result. The class declares no fields of its own.
 */
using System;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using quatevio.Plugin.EmailPluginBase.EventHook;
using quatevio.Plugin.Internal;

namespace quatevio.Plugin.Email
{
    /// <summary>
    /// Because the wrapper also implements IEmailSenderPlugin, callers can hold it wherever the
    /// interface is expected without knowing a wrapper is in between.
    /// </summary>
    public class MailSendingPluginWrapper : AbstractPluginWrapper<IEmailSenderPlugin>, IEmailSenderPlugin
    {
        /// <summary>
        /// Both names go unchanged to the base constructor; nothing in this class checks them, so
        /// an empty or mismatched name is not caught here.
        /// </summary>
        public MailSendingPluginWrapper(string assemblyName, string typeName) : base(assemblyName, typeName)
        {
        }

        /// <summary>
        /// Since this method is async and awaits the task, an exception thrown by Invoke itself is
        /// stored in the returned task instead of escaping when the method is called.
        /// </summary>
        public async Task SendEmailAsync(MailMessage message, CancellationToken token)
        {
            // CancellationToken is a struct and is boxed into the argument array; the boxed copy
            // still refers to the caller's cancellation source.
            await Invoke<Task>("SendEmailAsync", new object[] { message, token });
        }

        public async Task EmailWebHookResponseReceived(string receivedWebHookEventResponseAsJson)
        {
            // The JSON text is forwarded without being parsed or inspected here, and awaiting the
            // task Invoke returns rethrows its exception if that task faults.
            await Invoke<Task>("EmailWebHookResponseReceived", new object[] { receivedWebHookEventResponseAsJson });
        }

        /// <summary>
        /// Every subscription member follows one pattern: the literal is the member's own name, and
        /// the handler is the single array element. A new member added to either listener interface
        /// needs a matching method here with the name spelled exactly the same.
        /// </summary>
        public void RegisterMessageProcessed_v2(EventHandler<AbstractEmailWebHookEventResponse> messageProcessedEvent)
        {
            // The untyped Invoke is used because the target member returns void, so there is no
            // result to pass back.
            Invoke("RegisterMessageProcessed_v2", new object[] { messageProcessedEvent });
        }

        public void UnregisterMessageProcessed_v2(EventHandler<AbstractEmailWebHookEventResponse> messageProcessedEvent)
        {
            // This forwards only the delegate it is given, so a caller should pass the same
            // handler it gave RegisterMessageProcessed_v2.
            Invoke("UnregisterMessageProcessed_v2", new object[] { messageProcessedEvent });
        }

        public void RegisterMessageDropped_v2(EventHandler<AbstractEmailWebHookEventResponse> messageDroppedEvent)
        {
            Invoke("RegisterMessageDropped_v2", new object[] { messageDroppedEvent });
        }

        public void UnregisterMessageDropped_v2(EventHandler<AbstractEmailWebHookEventResponse> messageDroppedEvent)
        {
            Invoke("UnregisterMessageDropped_v2", new object[] { messageDroppedEvent });
        }

        public void RegisterMessageDelivered_v2(EventHandler<AbstractEmailWebHookEventResponse> messageDeliveredEvent)
        {
            Invoke("RegisterMessageDelivered_v2", new object[] { messageDeliveredEvent });
        }

        public void UnregisterMessageDelivered_v2(EventHandler<AbstractEmailWebHookEventResponse> messageDeliveredEvent)
        {
            Invoke("UnregisterMessageDelivered_v2", new object[] { messageDeliveredEvent });
        }

        public void RegisterMessageDeferred_v2(EventHandler<AbstractEmailWebHookEventResponse> messageDeferredEvent)
        {
            Invoke("RegisterMessageDeferred_v2", new object[] { messageDeferredEvent });
        }

        public void UnregisterMessageDeferred_v2(EventHandler<AbstractEmailWebHookEventResponse> messageDeferredEvent)
        {
            Invoke("UnregisterMessageDeferred_v2", new object[] { messageDeferredEvent });
        }

        public void RegisterMessageBounced_v2(EventHandler<AbstractEmailWebHookEventResponse> messageBouncedEvent)
        {
            Invoke("RegisterMessageBounced_v2", new object[] { messageBouncedEvent });
        }

        public void UnregisterMessageBounced_v2(EventHandler<AbstractEmailWebHookEventResponse> messageBouncedEvent)
        {
            Invoke("UnregisterMessageBounced_v2", new object[] { messageBouncedEvent });
        }

        /// <summary>
        /// The engagement subscriptions start here and forward in exactly the same way as the
        /// delivery ones above.
        /// </summary>
        public void RegisterMessageOpenedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageOpenedByRecipientEvent)
        {
            Invoke("RegisterMessageOpenedByRecipient_v2", new object[] { messageOpenedByRecipientEvent });
        }

        public void UnregisterMessageOpenedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageOpenedByRecipientEvent)
        {
            Invoke("UnregisterMessageOpenedByRecipient_v2", new object[] { messageOpenedByRecipientEvent });
        }

        public void RegisterMessageLinkClickedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageLinkClickedByRecipientEvent)
        {
            Invoke("RegisterMessageLinkClickedByRecipient_v2", new object[] { messageLinkClickedByRecipientEvent });
        }

        public void UnregisterMessageLinkClickedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageLinkClickedByRecipientEvent)
        {
            Invoke("UnregisterMessageLinkClickedByRecipient_v2", new object[] { messageLinkClickedByRecipientEvent });
        }

        public void RegisterMessageMarkedAsSpamByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageMarkedAsSpamByRecipientEvent)
        {
            Invoke("RegisterMessageMarkedAsSpamByRecipient_v2", new object[] { messageMarkedAsSpamByRecipientEvent });
        }

        public void UnregisterMessageMarkedAsSpamByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageMarkedAsSpamByRecipientEvent)
        {
            Invoke("UnregisterMessageMarkedAsSpamByRecipient_v2", new object[] { messageMarkedAsSpamByRecipientEvent });
        }

        public void RegisterMessageUnsubscribedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageUnsubscribedByRecipientEvent)
        {
            Invoke("RegisterMessageUnsubscribedByRecipient_v2", new object[] { messageUnsubscribedByRecipientEvent });
        }

        public void UnregisterMessageUnsubscribedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageUnsubscribedByRecipientEvent)
        {
            Invoke("UnregisterMessageUnsubscribedByRecipient_v2", new object[] { messageUnsubscribedByRecipientEvent });
        }

        /// <summary>
        /// The group forwarders are distinct from the plain unsubscribe forwarders, and each
        /// literal must name its own target.
        /// </summary>
        public void RegisterMessageGroupUnsubscribedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageGroupUnsubscribedByRecipientEvent)
        {
            Invoke("RegisterMessageGroupUnsubscribedByRecipient_v2", new object[] { messageGroupUnsubscribedByRecipientEvent });
        }

        public void UnregisterMessageGroupUnsubscribedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageGroupUnsubscribedByRecipientEvent)
        {
            Invoke("UnregisterMessageGroupUnsubscribedByRecipient_v2", new object[] { messageGroupUnsubscribedByRecipientEvent });
        }

        public void RegisterMessageGroupResubscribedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageGroupResubscribedByRecipientEvent)
        {
            Invoke("RegisterMessageGroupResubscribedByRecipient_v2", new object[] { messageGroupResubscribedByRecipientEvent });
        }

        /// <summary>
        /// Last of the forwarders. As with the other Unregister calls, removal depends on passing
        /// the handler that was registered earlier.
        /// </summary>
        public void UnregisterMessageGroupResubscribedByRecipient_v2(EventHandler<AbstractEmailWebHookEventResponse> messageGroupResubscribedByRecipientEvent)
        {
            Invoke("UnregisterMessageGroupResubscribedByRecipient_v2", new object[] { messageGroupResubscribedByRecipientEvent });
        }
    }
}
