/*
 * OWIN startup that allows cross-origin requests from any origin and maps SignalR hubs at the
 * default path, with detailed errors, JavaScript proxies and JSONP enabled.
 */
using Microsoft.AspNet.SignalR;
using Microsoft.Owin.Cors;
using Owin;

namespace quateza.DeviceService.SignalR
{
    public class Startup
    {
        public Startup()
        {
        }

        public void Configuration(IAppBuilder app)
        {
            app.UseCors(CorsOptions.AllowAll);
            app.MapSignalR(new HubConfiguration()
            {
                EnableDetailedErrors = true,
                EnableJavaScriptProxies = true,
                EnableJSONP = true
            });
        }
    }
}
