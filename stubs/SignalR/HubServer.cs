// Stand-in for the SignalR 2 server runtime behind MapSignalR and WebApp.Start (Microsoft.AspNet.SignalR.Core
// with Katana's HttpListener host; not served on NuGet). Written from the SignalR 2 protocol that
// jquery.signalR 2.x and Microsoft.AspNet.SignalR.Client 2.4 speak:
//   <base>/signalr/negotiate, connect, reconnect, poll, start, send, abort, ping, and hubs (JavaScript proxies).
// Mono's HttpListener has no server WebSockets, so negotiate answers TryWebSockets=false and only the
// longPolling transport is served; clients fall back to it. JSONP (callback=) and CORS are served when
// the Startup asks for them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNet.SignalR.Configuration;
using Microsoft.AspNet.SignalR.Hubs;
using Microsoft.AspNet.SignalR.Infrastructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Owin;

namespace Microsoft.AspNet.SignalR.Hosting
{
    internal sealed class HubServer : IDisposable
    {
        /// <summary>
        /// How long a poll is held open without messages (SignalR's ConnectionTimeout).
        /// </summary>
        private static readonly TimeSpan PollTimeout = TimeSpan.FromSeconds(110);

        private readonly HttpListener _listener = new HttpListener();
        private readonly AppBuilder _app;
        private readonly string _path;
        private readonly Dictionary<string, Type> _hubs;
        private readonly JsonSerializer _serializer = new JsonSerializer();
        private Timer _sweep;
        private volatile bool _stopped;

        internal HubServer(string url, AppBuilder app)
        {
            string prefix = url.EndsWith("/") ? url : url + "/";
            _listener.Prefixes.Add(prefix);
            _path = prefix.Substring(prefix.IndexOf('/', prefix.IndexOf("://") + 3)) + "signalr";
            _app = app;
            _hubs = FindHubs();
        }

        private ConnectionManager Manager
        {
            get { return _app.Resolver.ConnectionManager; }
        }

        private DefaultConfigurationManager Configuration
        {
            get { return _app.Resolver.Configuration; }
        }

        internal void Start()
        {
            _listener.Start();
            _sweep = new Timer(_ => Sweep(), null, 1000, 1000);
            Task.Run(Accept);
        }

        public void Dispose()
        {
            _stopped = true;
            if (_sweep != null) _sweep.Dispose();
            if (_app.Resolver != null)
            {
                foreach (Connection connection in Manager.Select(c => c.Owner == this))
                {
                    Manager.Remove(connection);
                    connection.Release();
                }
            }
            _listener.Close();
        }

        /// <summary>
        /// Every public, non-abstract Hub class of the loaded assemblies, by class name.
        /// </summary>
        private static Dictionary<string, Type> FindHubs()
        {
            var hubs = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException exc)
                {
                    types = exc.Types;
                }
                foreach (Type type in types.Where(t => t != null && t.IsVisible && !t.IsAbstract && t.IsSubclassOf(typeof(Hub))))
                {
                    hubs[type.Name] = type;
                }
            }
            return hubs;
        }

        /// <summary>
        /// Methods a client may call: public instance methods declared below Hub.
        /// </summary>
        private static IEnumerable<MethodInfo> HubMethods(Type hub)
        {
            return hub.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => !m.IsSpecialName && !m.ContainsGenericParameters && m.GetBaseDefinition().DeclaringType.IsSubclassOf(typeof(Hub)));
        }

        private async Task Accept()
        {
            while (!_stopped)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception exc)
                {
                    if (!_stopped) Trace.TraceError("SignalR stand-in: " + exc.Message);
                    continue;
                }
                Task.Run(() => Handle(context));
            }
        }

        private async Task Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            try
            {
                string origin = request.Headers["Origin"];
                if (_app.AllowCors && origin != null)
                {
                    response.AddHeader("Access-Control-Allow-Origin", origin);
                    response.AddHeader("Access-Control-Allow-Credentials", "true");
                    string method = request.Headers["Access-Control-Request-Method"];
                    if (request.HttpMethod == "OPTIONS" && method != null)
                    {
                        response.AddHeader("Access-Control-Allow-Methods", method);
                        string headers = request.Headers["Access-Control-Request-Headers"];
                        if (headers != null) response.AddHeader("Access-Control-Allow-Headers", headers);
                        Write(response, 200, null, string.Empty);
                        return;
                    }
                }

                string path = request.Url.AbsolutePath;
                if (_app.SignalR == null || !path.StartsWith(_path, StringComparison.OrdinalIgnoreCase))
                {
                    Write(response, 404, "text/plain", "Not found");
                    return;
                }
                string action = path.Substring(_path.Length).Trim('/').ToLowerInvariant();
                if ((action == "hubs" || action == "js") && _app.SignalR.EnableJavaScriptProxies)
                {
                    Write(response, 200, "application/javascript; charset=UTF-8", Proxies());
                    return;
                }

                NameValueCollection parameters = HttpUtility.ParseQueryString(request.Url.Query);
                if (request.HasEntityBody)
                {
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        parameters.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
                    }
                }
                string callback = _app.SignalR.EnableJSONP ? parameters["callback"] : null;
                if (callback != null && !Regex.IsMatch(callback, @"^[\w$.]+$"))
                {
                    Write(response, 400, "text/plain", "Bad callback name");
                    return;
                }

                string json = await Dispatch(action, parameters).ConfigureAwait(false);
                if (json == null)
                {
                    Write(response, 400, "text/plain", "Unknown connection, transport or request: " + action);
                }
                else if (callback != null)
                {
                    Write(response, 200, "application/javascript; charset=UTF-8", callback + "(" + json + ");");
                }
                else
                {
                    Write(response, 200, "application/json; charset=UTF-8", json);
                }
            }
            catch (Exception exc)
            {
                Trace.TraceError("SignalR stand-in: " + exc);
                try
                {
                    Write(response, 500, "text/plain", exc.Message);
                }
                catch (Exception)
                {
                    // the client has gone
                }
            }
        }

        private static void Write(HttpListenerResponse response, int status, string contentType, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            if (contentType != null) response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        /// <summary>
        /// Answers one protocol request with JSON text, or null for a bad request.
        /// </summary>
        private async Task<string> Dispatch(string action, NameValueCollection parameters)
        {
            if (action == "negotiate")
            {
                Connection created = Manager.Add(this);
                return new JObject
                {
                    { "Url", _path },
                    { "ConnectionToken", created.Token },
                    { "ConnectionId", created.Id },
                    { "KeepAliveTimeout", JValue.CreateNull() },
                    { "DisconnectTimeout", Configuration.DisconnectTimeout.TotalSeconds },
                    { "ConnectionTimeout", PollTimeout.TotalSeconds },
                    { "TryWebSockets", false },
                    { "ProtocolVersion", parameters["clientProtocol"] ?? "1.5" },
                    { "TransportConnectTimeout", 5.0 },
                    { "LongPollDelay", 0.0 }
                }.ToString(Formatting.None);
            }
            if (action == "ping")
            {
                return "{\"Response\":\"pong\"}";
            }

            Connection connection = Manager.Find(parameters["connectionToken"]);
            if (connection == null || parameters["transport"] != "longPolling")
            {
                return null;
            }
            switch (action)
            {
                case "connect":
                    foreach (JToken hub in JArray.Parse(parameters["connectionData"] ?? "[]"))
                    {
                        Type type;
                        if (_hubs.TryGetValue((string)((JObject)hub).GetValue("name", StringComparison.OrdinalIgnoreCase) ?? string.Empty, out type))
                        {
                            connection.Hubs.Add(type);
                        }
                    }
                    connection.Connected = true;
                    connection.LastSeen = DateTime.UtcNow;
                    await Lifecycle(connection, hub => hub.OnConnected()).ConfigureAwait(false);
                    return new JObject { { "C", "0" }, { "S", 1 }, { "M", new JArray() } }.ToString(Formatting.None);
                case "reconnect":
                case "poll":
                    if (action == "reconnect") await Lifecycle(connection, hub => hub.OnReconnected()).ConfigureAwait(false);
                    Interlocked.Increment(ref connection.Polls);
                    try
                    {
                        return (await connection.Poll(PollTimeout).ConfigureAwait(false)).ToString(Formatting.None);
                    }
                    finally
                    {
                        connection.LastSeen = DateTime.UtcNow;
                        Interlocked.Decrement(ref connection.Polls);
                    }
                case "start":
                    return "{\"Response\":\"started\"}";
                case "send":
                    return await Invoke(connection, JObject.Parse(parameters["data"])).ConfigureAwait(false);
                case "abort":
                    await Disconnect(connection, true).ConfigureAwait(false);
                    return string.Empty;
            }
            return null;
        }

        /// <summary>
        /// Runs {"H":hub,"M":method,"A":[args],"I":id} on a new hub instance: the method is chosen by
        /// name (any case) and argument count. Answers {"I":id,"R":result} or {"I":id,"E":error}.
        /// </summary>
        private async Task<string> Invoke(Connection connection, JObject message)
        {
            var args = message["A"] as JArray ?? new JArray();
            var reply = new JObject { { "I", message["I"] } };
            try
            {
                Type type;
                if (!_hubs.TryGetValue((string)message["H"] ?? string.Empty, out type))
                {
                    throw new InvalidOperationException("Hub '" + message["H"] + "' is not known.");
                }
                MethodInfo method = HubMethods(type).FirstOrDefault(m => string.Equals(m.Name, (string)message["M"], StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == args.Count);
                if (method == null)
                {
                    throw new InvalidOperationException("Hub '" + type.Name + "' has no method '" + message["M"] + "' taking " + args.Count + " arguments.");
                }
                object[] values = method.GetParameters().Select((p, i) => args[i].ToObject(p.ParameterType, _serializer)).ToArray();
                object result;
                using (Hub hub = CreateHub(type, connection.Id))
                {
                    result = method.Invoke(hub, values);
                    var task = result as Task;
                    if (task != null)
                    {
                        await task.ConfigureAwait(false);
                        result = method.ReturnType.IsGenericType ? method.ReturnType.GetProperty("Result").GetValue(task) : null;
                    }
                }
                if (result != null) reply.Add("R", JToken.FromObject(result, _serializer));
            }
            catch (Exception exc)
            {
                Exception error = exc is TargetInvocationException && exc.InnerException != null ? exc.InnerException : exc;
                Trace.TraceError("SignalR stand-in: " + error);
                reply.Add("E", _app.SignalR.EnableDetailedErrors ? error.Message : "The hub method failed (detailed errors are off).");
            }
            return reply.ToString(Formatting.None);
        }

        private Hub CreateHub(Type type, string connectionId)
        {
            var hub = (Hub)Activator.CreateInstance(type);
            hub.Context = new HubCallerContext(connectionId);
            hub.Clients = new HubConnectionContext(Manager, type, connectionId);
            return hub;
        }

        /// <summary>
        /// Runs a connection callback on a new instance of each hub the connection subscribed to.
        /// </summary>
        private async Task Lifecycle(Connection connection, Func<Hub, Task> callback)
        {
            foreach (Type type in connection.Hubs.ToList())
            {
                try
                {
                    using (Hub hub = CreateHub(type, connection.Id))
                    {
                        await callback(hub).ConfigureAwait(false);
                    }
                }
                catch (Exception exc)
                {
                    Trace.TraceError("SignalR stand-in: " + type.Name + ": " + exc);
                }
            }
        }

        private Task Disconnect(Connection connection, bool stopCalled)
        {
            connection.Release();
            if (!Manager.Remove(connection) || !connection.Connected)
            {
                return Task.FromResult(0);
            }
            return Lifecycle(connection, hub => hub.OnDisconnected(stopCalled));
        }

        /// <summary>
        /// Drops the connections of this host that have not polled within the DisconnectTimeout.
        /// </summary>
        private void Sweep()
        {
            DateTime limit = DateTime.UtcNow - Configuration.DisconnectTimeout;
            foreach (Connection connection in Manager.Select(c => c.Owner == this && c.Polls == 0 && c.LastSeen < limit))
            {
                Disconnect(connection, false);
            }
        }

        /// <summary>
        /// The script behind "signalr/hubs": $.connection.&lt;camelCasedHub&gt; with client and server
        /// members, for pages that load jquery.signalR 2.x.
        /// </summary>
        private string Proxies()
        {
            var script = new StringBuilder();
            script.Append("(function ($, window, undefined) {\n");
            script.Append("    \"use strict\";\n");
            script.Append("    if (typeof ($.signalR) !== \"function\") { throw new Error(\"SignalR: load jquery.signalR before the hubs script.\"); }\n");
            script.Append("    function subscribe(proxies, on) {\n");
            script.Append("        $.each(proxies, function (name, hub) {\n");
            script.Append("            hub.bound = hub.bound || {};\n");
            script.Append("            $.each(hub.client, function (member, callback) {\n");
            script.Append("                if (!$.isFunction(callback)) { return; }\n");
            script.Append("                if (on) { hub.bound[member] = function () { callback.apply(hub, $.makeArray(arguments)); }; hub.on(member, hub.bound[member]); }\n");
            script.Append("                else if (hub.bound[member]) { hub.off(member, hub.bound[member]); }\n");
            script.Append("            });\n");
            script.Append("        });\n");
            script.Append("    }\n");
            script.Append("    $.hubConnection.prototype.createHubProxies = function () {\n");
            script.Append("        var proxies = {};\n");
            script.Append("        this.starting(function () { subscribe(proxies, true); this._registerSubscribedHubs(); })\n");
            script.Append("            .disconnected(function () { subscribe(proxies, false); });\n");
            foreach (Type hub in _hubs.Values.Distinct())
            {
                string name = CamelCase(hub.Name);
                script.Append("        proxies['" + name + "'] = this.createHubProxy('" + name + "');\n");
                script.Append("        proxies['" + name + "'].client = {};\n");
                script.Append("        proxies['" + name + "'].server = {\n");
                foreach (string method in HubMethods(hub).Select(m => m.Name).Distinct())
                {
                    script.Append("            " + CamelCase(method) + ": function () { return proxies['" + name + "'].invoke.apply(proxies['" + name + "'], $.merge([\"" + method + "\"], $.makeArray(arguments))); },\n");
                }
                script.Append("        };\n");
            }
            script.Append("        return proxies;\n");
            script.Append("    };\n");
            script.Append("    $.signalR.hub = $.hubConnection(\"" + _path + "\", { useDefaultPath: false });\n");
            script.Append("    $.extend($.signalR, $.signalR.hub.createHubProxies());\n");
            script.Append("}(window.jQuery, window));\n");
            return script.ToString();
        }

        private static string CamelCase(string name)
        {
            return char.ToLowerInvariant(name[0]) + name.Substring(1);
        }
    }
}
