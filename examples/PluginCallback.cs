using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using quatevio.Plugin.Callback;

namespace Examples
{
    // quatevio.Plugin.Callback: a callback sender plugin, loaded from its settings, sends `PluginCallback [port]`
    // (default 8099) a callback to http://127.0.0.1:<port>/cb/, received here by a loopback HttpListener.
    public static class PluginCallback
    {
        public static int Run(string[] args)
        {
            string uri = $"http://127.0.0.1:{(args.Length > 0 ? args[0] : "8099")}/cb/";
            ICallbackSenderPlugin plugin = PluginInternal.Load<ICallbackSenderPlugin, CallbackSenderPluginWrapper>(
                PluginInternal.Settings("TestPlugins.Callback.dll", "TestPlugins.CallbackPlugin", "<Token>#esc:t0k</Token>"));
            using (var server = new HttpListener { Prefixes = { uri } })
            {
                server.Start();
                Task sent = plugin.SendCallbackAsync(uri + "?id=7", CancellationToken.None);
                HttpListenerContext context = server.GetContext();
                Console.WriteLine("received " + context.Request.RawUrl + " with X-Token " + context.Request.Headers["X-Token"]);
                context.Response.Close();
                sent.Wait();
            }
            return 0;
        }
    }
}
