// Stand-in for the hub side of Microsoft.AspNet.SignalR.Core 2.x (not served on NuGet), written from
// what 023 TeldaBex and 027 quateza.DeviceService call: Hub (Clients, Context, connection callbacks),
// the hub contexts handed out by GlobalHost.ConnectionManager, and calls pushed to clients as dynamic
// members. The wire protocol lives in HubServer.cs.
using System;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Hubs;
using Microsoft.AspNet.SignalR.Infrastructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.AspNet.SignalR
{
    /// <summary>
    /// A new instance serves each call and each connection callback; its Clients stay usable after
    /// the call (027's hubs keep the first instance as an event target).
    /// </summary>
    public abstract class Hub : IDisposable
    {
        public IHubCallerConnectionContext<dynamic> Clients { get; set; }

        public HubCallerContext Context { get; set; }

        public virtual Task OnConnected()
        {
            return Task.FromResult(0);
        }

        public virtual Task OnReconnected()
        {
            return Task.FromResult(0);
        }

        public virtual Task OnDisconnected(bool stopCalled)
        {
            return Task.FromResult(0);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class HubCallerContext
    {
        internal HubCallerContext(string connectionId)
        {
            ConnectionId = connectionId;
        }

        public string ConnectionId { get; private set; }
    }

    public interface IHubContext
    {
        IHubConnectionContext<dynamic> Clients { get; }
    }
}

namespace Microsoft.AspNet.SignalR.Hubs
{
    public interface IHubConnectionContext<T>
    {
        T All { get; }

        T Client(string connectionId);
    }

    public interface IHubCallerConnectionContext<T> : IHubConnectionContext<T>
    {
        T Caller { get; }
    }

    /// <summary>
    /// Clients of one hub class. All reaches the connections that subscribed to that hub.
    /// </summary>
    internal sealed class HubConnectionContext : IHubCallerConnectionContext<object>, IHubContext
    {
        private readonly ConnectionManager _manager;
        private readonly Type _hub;
        private readonly string _callerId;

        internal HubConnectionContext(ConnectionManager manager, Type hub, string callerId)
        {
            _manager = manager;
            _hub = hub;
            _callerId = callerId;
        }

        public object All
        {
            get { return new ClientProxy(_manager, _hub, c => c.Hubs.Contains(_hub)); }
        }

        public object Caller
        {
            get { return Client(_callerId); }
        }

        public object Client(string connectionId)
        {
            return new ClientProxy(_manager, _hub, c => c.Id == connectionId);
        }

        IHubConnectionContext<object> IHubContext.Clients
        {
            get { return this; }
        }
    }

    /// <summary>
    /// Any member called on it is queued as {"H":hub,"M":member,"A":[args]} for the chosen connections.
    /// </summary>
    internal sealed class ClientProxy : DynamicObject
    {
        private readonly ConnectionManager _manager;
        private readonly Type _hub;
        private readonly Func<Connection, bool> _targets;

        internal ClientProxy(ConnectionManager manager, Type hub, Func<Connection, bool> targets)
        {
            _manager = manager;
            _hub = hub;
            _targets = targets;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            var serializer = new JsonSerializer();
            var message = new JObject
            {
                { "H", _hub.Name },
                { "M", binder.Name },
                { "A", new JArray(args.Select(a => a == null ? JValue.CreateNull() : JToken.FromObject(a, serializer))) }
            };
            foreach (Connection connection in _manager.Select(_targets))
            {
                connection.Enqueue(message);
            }
            result = Task.FromResult(0);
            return true;
        }
    }
}
