using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.Owin.Hosting;
using Xunit;

namespace quateza.DeviceService.Tests
{
    /// <summary>
    /// The service's hubs hosted on the SignalR stand-in at 127.0.0.1, as HostingForm hosts them, and
    /// the data files AppSettings reads (they keep their hidden names: the ids as text).
    /// </summary>
    [CollectionDefinition("service")]
    public sealed class ServiceCollection : ICollectionFixture<Service>
    {
    }

    public sealed class Service : IDisposable
    {
        public readonly string Url;
        private readonly IDisposable _host;

        public Service()
        {
            MakeDataFiles();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            _host = WebApp.Start<SignalR.Startup>(Url);
        }

        public HubConnection Connect(out IHubProxy lifecycle, out IHubProxy device, out IHubProxy smartCard, out IHubProxy pdf)
        {
            var connection = new HubConnection(Url);
            lifecycle = connection.CreateHubProxy("lifecycleHub");
            device = connection.CreateHubProxy("deviceHub");
            smartCard = connection.CreateHubProxy("smartCardHub");
            connection.CreateHubProxy("localResourcesHub");
            pdf = connection.CreateHubProxy("pdfHub");
            connection.Start().Wait();
            return connection;
        }

        public void Dispose()
        {
            _host.Dispose();
        }

        /// <summary>
        /// In CommonApplicationData\&lt;exe folder&gt;\-135336787: the brand bitmap, two icons and the
        /// localization folder.
        /// </summary>
        private static void MakeDataFiles()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Name, "-135336787");
            Directory.CreateDirectory(Path.Combine(folder, "-135336837"));
            using (var bitmap = new Bitmap(20, 10))
            {
                bitmap.Save(Path.Combine(folder, "-135336873"));
                using (var icon = Icon.FromHandle(bitmap.GetHicon()))
                using (var file = File.Create(Path.Combine(folder, "-135336901")))
                {
                    icon.Save(file);
                }
            }
            File.Copy(Path.Combine(folder, "-135336901"), Path.Combine(folder, "-135336950"), true);
        }
    }
}
