using System;
using Microsoft.AspNet.SignalR;
using Microsoft.Owin.Extensions;
using Owin;

namespace TeldaBex
{
    class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            // Any connection or hub wire up and configuration should go here
            GlobalHost.DependencyResolver = new DefaultDependencyResolver();

            // Required for disconnect to work properly and to be able to detect
            // if the client loses internet access
            GlobalHost.Configuration.DisconnectTimeout = System.TimeSpan.FromSeconds(10);

            // Allow Cross Domain
            app.UseCors(
                Microsoft.Owin.Cors.CorsOptions.AllowAll
            );

            // Hubs are reachable from any origin and through JSONP, and hub exceptions are sent to
            // clients in detail.
            app.MapSignalR(new HubConfiguration { EnableJSONP = true, EnableDetailedErrors = true, EnableJavaScriptProxies = true });
        }
    }
}
