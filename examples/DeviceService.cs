using System;
using System.Drawing;
using System.IO;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.Owin.Hosting;
using Newtonsoft.Json.Linq;

namespace Examples
{
    // quateza.DeviceService: its hubs on the SignalR stand-in at a 127.0.0.1 URL (the host part of
    // HostingForm, whose URL formats are hidden), and a SignalR 2 client asking for the client
    // information and then for the pads. The second call is refused with E009: the access token's
    // cipher and digest are hidden values, so no token can be made.
    // Usage: Examples.exe DeviceService [port]
    public static class DeviceService
    {
        public static int Run(string[] args)
        {
            MakeDataFiles();
            string url = "http://127.0.0.1:" + (args.Length > 0 ? args[0] : "4242") + "/";
            using (WebApp.Start<quateza.DeviceService.SignalR.Startup>(url))
            using (var connection = new HubConnection(url))
            {
                IHubProxy lifecycle = connection.CreateHubProxy("lifecycleHub");
                IHubProxy device = connection.CreateHubProxy("deviceHub");
                device.On<JObject>("DeviceEvent_v1", e => Console.WriteLine("event: " + e["EventName"]));
                connection.Start().Wait();
                Console.WriteLine("information: " + lifecycle.Invoke<JObject>("GetInformation_v1", new { InformationAboutClient = "example" }).Result);
                Console.WriteLine("devices: " + device.Invoke<JObject>("DetectDevices_v1", new { AccessToken = "" }).Result);
            }
            return 0;
        }

        // AppSettings reads these from CommonApplicationData\<exe folder>\-135336787 under their
        // hidden names (the ids as text).
        private static void MakeDataFiles()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Name, "-135336787");
            Directory.CreateDirectory(Path.Combine(folder, "-135336837"));
            using (var bitmap = new Bitmap(20, 10))
            using (var icon = Icon.FromHandle(bitmap.GetHicon()))
            {
                bitmap.Save(Path.Combine(folder, "-135336873"));
                foreach (string name in new[] { "-135336901", "-135336950" })
                    using (var file = File.Create(Path.Combine(folder, name)))
                        icon.Save(file);
            }
        }
    }
}
