using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using quatevio.Plugin.Callback;
using Xunit;

namespace quatevio.Plugin.Callback.Tests
{
    public class CallbackSenderPluginWrapperTests
    {
        [Theory] // 010-01
        [InlineData(200)]
        [InlineData(500)]
        public async Task SendsTheCallbackThroughThePlugin(int status)
        {
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string uri = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/cb/";
            port.Stop();
            using (var server = new HttpListener { Prefixes = { uri } })
            {
                server.Start();
                var plugin = new CallbackSenderPluginWrapper("TestPlugins.Callback.dll", "TestPlugins.CallbackPlugin");
                plugin.Init();
                plugin.OverrideConfig(XElement.Parse("<Settings><Token>t0k</Token></Settings>"));

                Task sent = plugin.SendCallbackAsync(uri + "?id=7", CancellationToken.None);
                HttpListenerContext request = await server.GetContextAsync();
                request.Response.StatusCode = status;
                request.Response.Close();

                Assert.Equal("/cb/?id=7", request.Request.RawUrl);
                Assert.Equal("t0k", request.Request.Headers["X-Token"]);
                if (status == 200) await sent; else await Assert.ThrowsAsync<HttpRequestException>(() => sent);
            }
        }
    }
}
