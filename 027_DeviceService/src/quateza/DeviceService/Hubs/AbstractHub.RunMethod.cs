namespace quateza.DeviceService.Hubs
{
    using Newtonsoft.Json;
    using DataTypes.Results;

    public abstract partial class AbstractHub
    {
        /// <summary>
        /// Runs the logic method for this connection. With server components and an open remote
        /// channel the call goes to the client components, unless runLocally is set.
        /// </summary>
        protected T RunMethod<T>(string methodName, object parameter, bool runLocally) where T : BaseResult_v1, new()
        {
            var remoteChannel = ProcessLauncher.GetRemoteChannel();

            if (runLocally || Program.GetCurrentMode() != Program.ComponentMode.ServerComponents || remoteChannel == null)
            {
                return (T)LogicInvoker.Invoke(Context.ConnectionId, _name, methodName, parameter, false);
            }

            return JsonConvert.DeserializeObject<T>(remoteChannel.CallLogic(_name, methodName, Context.ConnectionId, JsonConvert.SerializeObject(parameter)));
        }
    }
}
