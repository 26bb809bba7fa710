using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using quatevio.Plugin.EmailPluginBase.EventHook;
using Handler = System.EventHandler<quatevio.Plugin.EmailPluginBase.EventHook.AbstractEmailWebHookEventResponse>;

namespace TestPlugins
{
    // Test plugin standing in for an e-mail provider: drops each message as an .eml file into the
    // configured folder (no SMTP here) and raises the subscribed events for a webhook payload of
    // the form [{"event":"Delivered","email":"b@x","X-FLOW-ID":"1"}].
    public class EmailPlugin
    {
        private readonly Dictionary<EmailWebHookEventType, Handler> _handlers = new Dictionary<EmailWebHookEventType, Handler>();
        private string _folder = Path.GetTempPath();

        [DataContract]
        public class WebHookEvent : AbstractEmailWebHookEventResponse
        {
            [DataMember(Name = "event")]
            public string Event { get; set; }

            public override bool IsDroppedEventActuallyBounced() => false;
        }

        public void OverrideConfig(XElement settings) => _folder = settings.Element("PickupFolder")?.Value ?? _folder;

        public async Task SendEmailAsync(MailMessage mailMessage, CancellationToken token)
        {
            using (var smtp = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = _folder })
            {
                await smtp.SendMailAsync(mailMessage);
            }
        }

        public Task EmailWebHookResponseReceived(string receivedWebHookEventResponseAsJson)
        {
            var serializer = new DataContractJsonSerializer(typeof(List<WebHookEvent>));
            foreach (WebHookEvent e in (List<WebHookEvent>)serializer.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(receivedWebHookEventResponseAsJson))))
            {
                e.BaseEvent = (EmailWebHookEventType)Enum.Parse(typeof(EmailWebHookEventType), e.Event, true);
                _handlers.TryGetValue(e.BaseEvent.Value, out Handler handler);
                handler?.Invoke(this, e);
            }
            return Task.FromResult(0);
        }

        private void On(EmailWebHookEventType type, Handler handler, bool add)
        {
            _handlers.TryGetValue(type, out Handler current);
            _handlers[type] = add ? current + handler : current - handler;
        }

        public void RegisterMessageProcessed_v2(Handler h) => On(EmailWebHookEventType.Processed, h, true);
        public void UnregisterMessageProcessed_v2(Handler h) => On(EmailWebHookEventType.Processed, h, false);
        public void RegisterMessageDropped_v2(Handler h) => On(EmailWebHookEventType.Dropped, h, true);
        public void UnregisterMessageDropped_v2(Handler h) => On(EmailWebHookEventType.Dropped, h, false);
        public void RegisterMessageDelivered_v2(Handler h) => On(EmailWebHookEventType.Delivered, h, true);
        public void UnregisterMessageDelivered_v2(Handler h) => On(EmailWebHookEventType.Delivered, h, false);
        public void RegisterMessageDeferred_v2(Handler h) => On(EmailWebHookEventType.Deferred, h, true);
        public void UnregisterMessageDeferred_v2(Handler h) => On(EmailWebHookEventType.Deferred, h, false);
        public void RegisterMessageBounced_v2(Handler h) => On(EmailWebHookEventType.Bounced, h, true);
        public void UnregisterMessageBounced_v2(Handler h) => On(EmailWebHookEventType.Bounced, h, false);
        public void RegisterMessageOpenedByRecipient_v2(Handler h) => On(EmailWebHookEventType.Opened, h, true);
        public void UnregisterMessageOpenedByRecipient_v2(Handler h) => On(EmailWebHookEventType.Opened, h, false);
        public void RegisterMessageLinkClickedByRecipient_v2(Handler h) => On(EmailWebHookEventType.LinkClicked, h, true);
        public void UnregisterMessageLinkClickedByRecipient_v2(Handler h) => On(EmailWebHookEventType.LinkClicked, h, false);
        public void RegisterMessageMarkedAsSpamByRecipient_v2(Handler h) => On(EmailWebHookEventType.MarkedAsSpam, h, true);
        public void UnregisterMessageMarkedAsSpamByRecipient_v2(Handler h) => On(EmailWebHookEventType.MarkedAsSpam, h, false);
        public void RegisterMessageUnsubscribedByRecipient_v2(Handler h) => On(EmailWebHookEventType.Unsubscribed, h, true);
        public void UnregisterMessageUnsubscribedByRecipient_v2(Handler h) => On(EmailWebHookEventType.Unsubscribed, h, false);
        public void RegisterMessageGroupUnsubscribedByRecipient_v2(Handler h) => On(EmailWebHookEventType.GroupUnsubscribed, h, true);
        public void UnregisterMessageGroupUnsubscribedByRecipient_v2(Handler h) => On(EmailWebHookEventType.GroupUnsubscribed, h, false);
        public void RegisterMessageGroupResubscribedByRecipient_v2(Handler h) => On(EmailWebHookEventType.GroupResubscribed, h, true);
        public void UnregisterMessageGroupResubscribedByRecipient_v2(Handler h) => On(EmailWebHookEventType.GroupResubscribed, h, false);
    }
}
