using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace TestPlugins
{
    // Test plugin standing in for a customer's callback sender: sends the callback as an HTTP GET
    // carrying the configured token and reports it through the host's log and telemetry events.
    public class CallbackPlugin
    {
        private string _token;

        public event Action<int, string, Exception> LogEvent;
        public event Action<string, string, string, bool> LogTelemetryEvent;

        public string GetVersion() => "1.0";

        public void OverrideConfig(XElement settings) => _token = settings.Element("Token")?.Value;

        public async Task SendCallbackAsync(string uri, CancellationToken token)
        {
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("X-Token", _token);
                (await client.GetAsync(uri, token)).EnsureSuccessStatusCode();
            }
            LogEvent?.Invoke(3, "callback sent to " + uri, null);
            LogTelemetryEvent?.Invoke("SendCallback", "information", uri, false);
        }
    }
}
