// Stand-in for the OWIN/Katana pieces that 023 and 027 call (Owin.IAppBuilder, MapSignalR, UseCors with
// CorsOptions.AllowAll, Microsoft.Owin.Hosting.WebApp.Start); none of them is served on NuGet. The
// application is not an OWIN pipeline: Startup.Configuration records what it maps, and WebApp.Start
// serves that with HubServer on HttpListener.
using System;
using System.Linq;
using System.Reflection;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hosting;
using Microsoft.Owin.Cors;
using Owin;

namespace Owin
{
    public interface IAppBuilder
    {
    }

    internal sealed class AppBuilder : IAppBuilder
    {
        internal bool AllowCors;
        internal HubConfiguration SignalR;
        internal DefaultDependencyResolver Resolver;
    }

    public static class OwinExtensions
    {
        /// <summary>
        /// Serves the hubs at "signalr" under the application's base URL.
        /// </summary>
        public static IAppBuilder MapSignalR(this IAppBuilder builder, HubConfiguration configuration)
        {
            var app = (AppBuilder)builder;
            app.SignalR = configuration;
            app.Resolver = GlobalHost.DependencyResolver;
            return builder;
        }
    }

    public static class CorsExtensions
    {
        public static IAppBuilder UseCors(this IAppBuilder builder, CorsOptions options)
        {
            ((AppBuilder)builder).AllowCors = options == CorsOptions.AllowAll;
            return builder;
        }
    }
}

namespace Microsoft.Owin.Cors
{
    public class CorsOptions
    {
        /// <summary>
        /// Any origin, method and header, with credentials: the request's Origin is echoed back.
        /// </summary>
        public static CorsOptions AllowAll { get; } = new CorsOptions();
    }
}

namespace Microsoft.Owin.Extensions
{
    // 023's Startup imports this namespace without using a member of it.
    internal static class NamespaceHolder
    {
    }
}

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        public static IDisposable Start<TStartup>(string url)
        {
            return Start(typeof(TStartup), url);
        }

        /// <summary>
        /// Finds the startup class by Katana's naming rule: a class "Startup" in the namespace named
        /// like its assembly, or in the global namespace.
        /// </summary>
        public static IDisposable Start(string url)
        {
            Type startup = new[] { Assembly.GetEntryAssembly() }.Concat(AppDomain.CurrentDomain.GetAssemblies())
                .Where(a => a != null && !a.IsDynamic)
                .Select(a => a.GetType(a.GetName().Name + ".Startup") ?? a.GetType("Startup"))
                .FirstOrDefault(t => t != null);
            if (startup == null)
            {
                throw new EntryPointNotFoundException("No Startup class was found.");
            }
            return Start(startup, url);
        }

        /// <summary>
        /// A failing server start comes out as TargetInvocationException, as with Katana, which
        /// creates its server by reflection (023 reads it as "port taken").
        /// </summary>
        private static IDisposable Start(Type startup, string url)
        {
            var app = new AppBuilder();
            object instance = Activator.CreateInstance(startup, true);
            startup.GetMethod("Configuration", new[] { typeof(IAppBuilder) }).Invoke(instance, new object[] { app });
            var server = new HubServer(url, app);
            try
            {
                server.Start();
            }
            catch (Exception exc)
            {
                server.Dispose();
                throw new TargetInvocationException(exc);
            }
            return server;
        }
    }
}
