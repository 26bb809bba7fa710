using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.Owin.Cors;
using Microsoft.Owin.Hosting;
using Owin;
using Xunit;

namespace SignalRStandIn.Tests
{
    // Found by WebApp.Start(url) through Katana's naming rule (namespace = assembly name).
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            app.UseCors(CorsOptions.AllowAll);
            app.MapSignalR(new HubConfiguration { EnableJSONP = true, EnableDetailedErrors = true, EnableJavaScriptProxies = true });
        }
    }

    public class AdderHub : Hub
    {
        internal static readonly TaskCompletionSource<bool> Stopped = new TaskCompletionSource<bool>();

        public int Add(int a, int b)
        {
            Clients.Caller.added(a + b);
            return a + b;
        }

        public int Add(int a, int b, int c)
        {
            throw new InvalidOperationException("three");
        }

        public override Task OnDisconnected(bool stopCalled)
        {
            Stopped.TrySetResult(stopCalled);
            return base.OnDisconnected(stopCalled);
        }
    }

    public class HubServerTests
    {
        private static string FreeUrl()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        [Fact]
        public async Task ClientFallsBackToLongPollingInvokesAndReceivesPushedCall()
        {
            string url = FreeUrl();
            using (WebApp.Start(url))
            using (var connection = new HubConnection(url))
            {
                IHubProxy proxy = connection.CreateHubProxy("adderHub");
                var pushed = new TaskCompletionSource<int>();
                proxy.On<int>("added", sum => pushed.TrySetResult(sum));
                await connection.Start();
                Assert.Equal("longPolling", connection.Transport.Name);

                Assert.Equal(5, await proxy.Invoke<int>("Add", 2, 3));
                Assert.Same(pushed.Task, await Task.WhenAny(pushed.Task, Task.Delay(10000)));
                Assert.Equal(5, await pushed.Task);
                var error = await Assert.ThrowsAnyAsync<Exception>(() => proxy.Invoke<int>("Add", 1, 2, 3));
                Assert.Equal("three", error.Message);

                connection.Stop();
                Assert.Same(AdderHub.Stopped.Task, await Task.WhenAny(AdderHub.Stopped.Task, Task.Delay(10000)));
                Assert.True(await AdderHub.Stopped.Task);
            }
        }

        [Fact]
        public async Task BrowserGetsCorsJsonpCamelCasedProxiesAndBusyPortFails()
        {
            string url = FreeUrl();
            using (WebApp.Start<Startup>(url))
            using (var client = new HttpClient())
            {
                Assert.Throws<TargetInvocationException>(() => WebApp.Start<Startup>(url));

                var request = new HttpRequestMessage(HttpMethod.Get, url + "signalr/hubs");
                request.Headers.Add("Origin", "http://page.test");
                HttpResponseMessage response = await client.SendAsync(request);
                Assert.Equal("http://page.test", string.Join(",", response.Headers.GetValues("Access-Control-Allow-Origin")));
                string proxies = await response.Content.ReadAsStringAsync();
                Assert.Contains("proxies['adderHub'] = this.createHubProxy('adderHub');", proxies);
                Assert.Contains("add: function () { return proxies['adderHub'].invoke.apply(proxies['adderHub'], $.merge([\"Add\"]", proxies);

                string negotiate = await client.GetStringAsync(url + "signalr/negotiate?clientProtocol=1.5&callback=cb");
                Assert.StartsWith("cb({", negotiate);
                Assert.Contains("\"TryWebSockets\":false,\"ProtocolVersion\":\"1.5\"", negotiate);
            }
        }
    }
}
