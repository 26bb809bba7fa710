/*
 * Base SignalR hub for the device and lifecycle hubs. It writes log entries tagged with the hub
 * name given at construction and a connection ID. It routes the cache and image calls that every
 * derived hub exposes through RunMethod by method name. When a connection drops, it runs a Cleanup
 * request for that connection before SignalR's own disconnect handling.
 */
namespace quateza.DeviceService.Hubs
{
    using Microsoft.AspNet.SignalR;
    using System;
    using System.Threading.Tasks;
    using DataTypes.Parameters;
    using DataTypes.Results;

    public abstract partial class AbstractHub : Hub
    {
        /// <summary>
        /// Set once per hub instance; it labels every log entry written through the helpers below.
        /// </summary>
        private readonly string _name;

        protected AbstractHub(string name)
        {
            _name = name;
        }

        /// <summary>
        /// The overloads without a connection ID read Context.ConnectionId of the current call. The
        /// derived hubs' event handlers instead pass a fixed label explicitly.
        /// </summary>
        protected void LogDebug(string message)
        {
            LogDebug(message, Context.ConnectionId);
        }

        protected void LogDebug(string message, string connectionId)
        {
            SignatureLog.DebugLog(_name, message, connectionId);
        }

        protected void LogInfo(string message)
        {
            LogInfo(message, Context.ConnectionId);
        }

        protected void LogInfo(string message, string connectionId)
        {
            SignatureLog.InfoLog(_name, message, connectionId);
        }

        protected void LogWarn(string message, string connectionId)
        {
            SignatureLog.WarnLog(_name, message, connectionId);
        }

        protected void LogError(string message, Exception innerException)
        {
            LogError(message, Context.ConnectionId, innerException);
        }

        protected void LogError(string message, string connectionId, Exception innerException)
        {
            SignatureLog.ErrorLog(_name, message, connectionId, innerException);
        }

        /// <summary>
        /// Supplies false as the third argument; LifecycleHub's GetInformation_v1 passes true
        /// instead.
        /// </summary>
        protected T RunMethod<T>(string methodName, object parameter) where T : BaseResult_v1, new()
        {
            return RunMethod<T>(methodName, parameter, false);
        }

        public override Task OnConnected()
        {
            LogInfo("New Connection");
            return base.OnConnected();
        }

        /// <summary>
        /// Cleanup runs before base.OnDisconnected, and its reason records stopCalled: true when
        /// the client closed the connection, false when it timed out. The cleanup's result is
        /// discarded.
        /// </summary>
        public override Task OnDisconnected(bool stopCalled)
        {
            LogInfo($"OnDisconnect with stopCalled {stopCalled}");

            RunMethod<BaseResult_v1>(MethodName.Cleanup, new CleanupSessionParameter_v1
            {
                Reason = $"OnDisconnect with stopCalled {stopCalled}",
                CheckConnectionId = true,
            });

            return base.OnDisconnected(stopCalled);
        }

        public override Task OnReconnected()
        {
            LogInfo("Reconnection");
            return base.OnReconnected();
        }

        /// <summary>
        /// The cache and image methods live here so every derived hub exposes them under the same
        /// names.
        /// </summary>
        public BaseResult_v1 CacheData_v1(CacheDataParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.CacheData, parameter);
        }

        public BaseResult_v1 RemoveCachedData_v1(RemoveCachedDataParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.RemoveCachedData, parameter);
        }

        public ResourceStateResult_v1 GetCachedDataInfo_v1(GetCachedDataInfoParameter_v1 parameter)
        {
            return RunMethod<ResourceStateResult_v1>(MethodName.GetCachedDataInfo, parameter);
        }

        public StringResult_v1 GetCachedData_v1(RemoveCachedDataParameter_v1 parameter)
        {
            return RunMethod<StringResult_v1>(MethodName.GetCachedData, parameter);
        }

        public BaseResult_v1 CreateImage_v1(CreateImageParameter_v1 parameter)
        {
            return RunMethod<BaseResult_v1>(MethodName.CreateImage, parameter);
        }
    }
}
