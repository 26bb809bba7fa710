// Stand-in for GlobalHost, the dependency resolver, the configuration and the connection manager of
// Microsoft.AspNet.SignalR.Core 2.x, sized to what 023 and 027 call. Every host started by MapSignalR
// shares the resolver that GlobalHost held at that time, as in SignalR.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Configuration;
using Microsoft.AspNet.SignalR.Hubs;
using Microsoft.AspNet.SignalR.Infrastructure;
using Newtonsoft.Json.Linq;

namespace Microsoft.AspNet.SignalR
{
    public static class GlobalHost
    {
        public static DefaultDependencyResolver DependencyResolver { get; set; } = new DefaultDependencyResolver();

        public static DefaultConfigurationManager Configuration
        {
            get { return DependencyResolver.Configuration; }
        }

        public static ConnectionManager ConnectionManager
        {
            get { return DependencyResolver.ConnectionManager; }
        }
    }

    public class DefaultDependencyResolver
    {
        internal readonly DefaultConfigurationManager Configuration = new DefaultConfigurationManager();
        internal readonly ConnectionManager ConnectionManager = new ConnectionManager();
    }

    public class HubConfiguration
    {
        public bool EnableJSONP { get; set; }

        public bool EnableDetailedErrors { get; set; }

        public bool EnableJavaScriptProxies { get; set; } = true;
    }
}

namespace Microsoft.AspNet.SignalR.Configuration
{
    public class DefaultConfigurationManager
    {
        /// <summary>
        /// How long a connection may go without a poll before OnDisconnected(false) runs.
        /// </summary>
        public TimeSpan DisconnectTimeout { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Kept for callers; this stand-in serves no WebSockets.
        /// </summary>
        public int? MaxIncomingWebSocketMessageSize { get; set; } = 64 * 1024;
    }
}

namespace Microsoft.AspNet.SignalR.Infrastructure
{
    public class ConnectionManager
    {
        private readonly Dictionary<string, Connection> _connections = new Dictionary<string, Connection>();

        public IHubContext GetHubContext<T>() where T : Hub
        {
            return new HubConnectionContext(this, typeof(T), null);
        }

        internal Connection Add(object owner)
        {
            var connection = new Connection(Guid.NewGuid().ToString(), Guid.NewGuid().ToString("N"), owner);
            lock (_connections)
            {
                _connections.Add(connection.Token, connection);
            }
            return connection;
        }

        internal Connection Find(string token)
        {
            lock (_connections)
            {
                Connection connection;
                return token != null && _connections.TryGetValue(token, out connection) ? connection : null;
            }
        }

        internal bool Remove(Connection connection)
        {
            lock (_connections)
            {
                return _connections.Remove(connection.Token);
            }
        }

        internal List<Connection> Select(Func<Connection, bool> match)
        {
            lock (_connections)
            {
                return _connections.Values.Where(match).ToList();
            }
        }
    }

    /// <summary>
    /// One client connection: the hubs it subscribed to and the messages waiting for its next poll.
    /// </summary>
    internal sealed class Connection
    {
        private readonly List<JToken> _pending = new List<JToken>();
        private TaskCompletionSource<bool> _waiter = new TaskCompletionSource<bool>();
        private long _messageId;

        internal Connection(string id, string token, object owner)
        {
            Id = id;
            Token = token;
            Owner = owner;
            LastSeen = DateTime.UtcNow;
        }

        internal string Id { get; }
        internal string Token { get; }
        internal object Owner { get; }
        internal HashSet<Type> Hubs { get; } = new HashSet<Type>();
        internal bool Connected { get; set; }
        internal int Polls;
        internal DateTime LastSeen { get; set; }

        internal void Enqueue(JToken message)
        {
            lock (_pending)
            {
                _pending.Add(message);
                _waiter.TrySetResult(true);
            }
        }

        /// <summary>
        /// Releases a waiting poll without messages (abort, host shut down).
        /// </summary>
        internal void Release()
        {
            lock (_pending)
            {
                _waiter.TrySetResult(true);
            }
        }

        /// <summary>
        /// Waits up to timeout for messages and returns the poll response {"C":id,"M":[...]}.
        /// </summary>
        internal async Task<JObject> Poll(TimeSpan timeout)
        {
            Task wait;
            lock (_pending)
            {
                if (_pending.Count == 0 && _waiter.Task.IsCompleted) _waiter = new TaskCompletionSource<bool>();
                wait = _waiter.Task;
            }
            await Task.WhenAny(wait, Task.Delay(timeout)).ConfigureAwait(false);
            lock (_pending)
            {
                var messages = new JArray(_pending);
                if (_pending.Count > 0) _messageId++;
                _pending.Clear();
                _waiter = new TaskCompletionSource<bool>();
                return new JObject { { "C", _messageId.ToString() }, { "M", messages } };
            }
        }
    }
}
