/// <summary>
/// Wraps one remote call that sends a single signed 32-bit integer over a remote channel and
/// returns the integer the remote side replies with. The method name comes from the string cache.
/// </summary>
internal sealed class RemoteInt32Exchange {
    public static int ExchangeInt32(quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.AbstractRemoteChannel channel, int value) {
        string method = StringResourceCache.GetCachedString(-1440411079);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[] arguments = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[1];
        arguments[0] = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(value);
        return (int)channel.CallMethod(method, arguments, typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType));
    }
}
