/*
 * The full contract of a mail-sending plugin: send a MailMessage, accept raw webhook JSON, and
 * inherit the delivery and engagement subscriptions.
 */
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using quatevio.Plugin.EmailPluginBase.EventHook;
using quatevio.Plugin.Internal;

namespace quatevio.Plugin.Email
{
    public interface IEmailSenderPlugin : IPluginInternal, IDeliveryEventListener, IEngagementEventListener
    {
        Task SendEmailAsync(MailMessage mailMessage, CancellationToken token);

        Task EmailWebHookResponseReceived(string receivedWebHookEventResponseAsJson);
    }
}
