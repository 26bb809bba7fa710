using System;
using System.IO;
using System.Net.Mail;
using System.Threading;
using quatevio.Plugin.Email;

namespace Examples
{
    // quatevio.Plugin.Email: `PluginEmail [folder]` has the e-mail plugin drop a message as an .eml file into the
    // folder (no SMTP here), then hands it a webhook payload and prints the delivery event it raises.
    public static class PluginEmail
    {
        public static int Run(string[] args)
        {
            string folder = Directory.CreateDirectory(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "mails")).FullName;
            IEmailSenderPlugin plugin = PluginInternal.Load<IEmailSenderPlugin, MailSendingPluginWrapper>(
                PluginInternal.Settings("TestPlugins.Email.dll", "TestPlugins.EmailPlugin", $"<PickupFolder>{folder}</PickupFolder>"));
            plugin.SendEmailAsync(new MailMessage("a@x", "b@x", "s", "t"), CancellationToken.None).Wait();
            Console.WriteLine("mail files in " + folder + ": " + Directory.GetFiles(folder, "*.eml").Length);

            plugin.RegisterMessageDelivered_v2((sender, e) => Console.WriteLine("delivered to " + e.Email + ", flow " + e.FlowId));
            plugin.EmailWebHookResponseReceived("[{\"event\":\"delivered\",\"email\":\"b@x\",\"X-FLOW-ID\":\"42\"}]").Wait();
            return 0;
        }
    }
}
