using System;
using log4net;
using quateza.DeviceService.HubLogic;
using quateza.Sdk.RemoteChannel;
using quateza.Sdk.RemoteChannel.Implementation;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

/// <summary>
/// Server side of the terminal-server split: opens the remote channel to the client components,
/// over a Citrix virtual channel (primary) or a VMware Horizon / RDP channel (secondary). While a
/// channel is open, the hubs run their calls on the client components through it.
/// </summary>
internal static class ProcessLauncher
{
    private static SessionChannelServer _remoteChannel;

    public static void StartPrimary()
    {
        Start(new CitrixChannel(SDKIntegration.ChannelName));
    }

    public static void StartSecondary()
    {
        Start(new RdpHorizonChannel(SDKIntegration.ChannelName));
    }

    /// <summary>
    /// Null until a channel has been opened.
    /// </summary>
    public static SessionChannelServer GetRemoteChannel()
    {
        return _remoteChannel;
    }

    private static void Start(AbstractChannel channel)
    {
        var server = new SessionChannelServer(channel);
        server.Open();
        _remoteChannel = server;
    }
}

/// <summary>
/// The server's end of the channel that SessionChannelClient answers: the connect handshake, calls
/// named "hubKey_method" with the connection id and the JSON parameter, and events the client
/// publishes, which are raised here as if a logic class had fired them.
/// </summary>
internal sealed class SessionChannelServer : RemoteChannelServerSide
{
    private static readonly ILog Log = LogManager.GetLogger(typeof(SessionChannelServer));

    private int _protocolLevel;
    private string _machineName;
    private string _clientOperatingSystem;

    public SessionChannelServer(AbstractChannel channel) : base(channel)
    {
        SetRemoteChannelEventListeners(OnEventFromClient, exception => Log.Error("Remote channel worker ended.", exception));
    }

    public int GetProtocolLevel()
    {
        return _protocolLevel;
    }

    public string GetMachineName()
    {
        return _machineName;
    }

    public string GetClientOperatingSystem()
    {
        return _clientOperatingSystem;
    }

    public string CallLogic(string hubKey, string methodName, string connectionId, string jsonParameter)
    {
        return (string)CallMethod(hubKey + "_" + methodName, new DataType[] { new Utf8StringDataType(connectionId), new Utf8StringDataType(jsonParameter) },
            new[] { typeof(Utf8StringDataType) }, 60 * 1000)[0];
    }

    protected override bool PerformHandshake()
    {
        var reply = CallMethod(SDKIntegration.ConnectRemoteMethod, new DataType[]
        {
            new SignedInt32DataType(22),
            new Utf8StringDataType(AppSettings.MachineName),
            new Utf8StringDataType(AppSettings.AssemblyVersion),
            new Utf8StringDataType(AppSettings.MachineName),
            new Utf8StringDataType(SDKIntegration.ChannelName),
            new Utf8StringDataType(AppSettings.OsDescription)
        }, new[] { typeof(SignedInt32DataType), typeof(Utf8StringDataType), typeof(Utf8StringDataType), typeof(Utf8StringDataType), typeof(Utf8StringDataType), typeof(Utf8StringDataType) }, 60 * 1000);
        _protocolLevel = (int)reply[0];
        _machineName = (string)reply[3];
        _clientOperatingSystem = (string)reply[4];
        return true;
    }

    protected override Exception RaiseException(int methodId, string methodName, Message sentMessge, Message exceptionMessage)
    {
        return new ApplicationException((string)exceptionMessage.Content[0].GetValue());
    }

    private static void OnEventFromClient(Message message)
    {
        try
        {
            LogicInvoker.Invoke(null, (string)message.Content[0].GetValue(), "FireEvent_v1", message.Content[1], true);
        }
        catch (Exception ex)
        {
            Log.Error("Event from the client components could not be raised.", ex);
        }
    }
}

/// <summary>
/// Names both ends of the remote channel agree on.
/// </summary>
internal static class SDKIntegration
{
    public const string ChannelName = "DeviceService";
    public const string ConnectRemoteMethod = "ConnectRemote";
}
