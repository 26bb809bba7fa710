using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using quatevio.Plugin.Email;
using quatevio.Plugin.EmailPluginBase.EventHook;
using Xunit;

namespace quatevio.Plugin.Email.Tests
{
    public class MailSendingPluginWrapperTests
    {
        private static MailSendingPluginWrapper Load(string folder = null)
        {
            var plugin = new MailSendingPluginWrapper("TestPlugins.Email.dll", "TestPlugins.EmailPlugin");
            plugin.Init();
            plugin.OverrideConfig(new XElement("Settings", new XElement("PickupFolder", folder)));
            return plugin;
        }

        [Fact] // 012-01
        public async Task SendsTheMailThroughThePlugin()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            try
            {
                await Load(folder).SendEmailAsync(new MailMessage("a@x", "b@x", "subject", "text"), CancellationToken.None);

                string eml = File.ReadAllText(Assert.Single(Directory.GetFiles(folder, "*.eml")));
                Assert.Contains("To: b@x", eml);
                Assert.Contains("Subject: subject", eml);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact] // 012-02, 012-03
        public async Task HandsWebHookEventsToTheSubscribedHandlers()
        {
            MailSendingPluginWrapper plugin = Load();
            var seen = new List<string>();
            EventHandler<AbstractEmailWebHookEventResponse> delivered = (s, e) => seen.Add("delivered " + e.Email + " " + e.FlowId);
            EventHandler<AbstractEmailWebHookEventResponse> clicked = (s, e) => seen.Add("clicked " + e.BaseEvent);
            plugin.RegisterMessageDelivered_v2(delivered);
            plugin.RegisterMessageLinkClickedByRecipient_v2(clicked);

            await plugin.EmailWebHookResponseReceived("[{\"event\":\"delivered\",\"email\":\"b@x\",\"X-FLOW-ID\":\"42\"},{\"event\":\"LinkClicked\"},{\"event\":\"Bounced\"}]");
            plugin.UnregisterMessageDelivered_v2(delivered);
            await plugin.EmailWebHookResponseReceived("[{\"event\":\"Delivered\"}]");

            Assert.Equal(new[] { "delivered b@x 42", "clicked LinkClicked" }, seen);
        }
    }
}
