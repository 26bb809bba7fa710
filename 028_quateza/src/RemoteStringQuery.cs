/// <summary>
/// Wraps one remote call that takes no input, sent as a lone VoidDataType, and returns the remote
/// side's UTF-8 string reply cast to string.
/// </summary>
internal sealed class RemoteStringQuery {
    public static string ReadString(quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.AbstractRemoteChannel channel) {
        return (string)channel.CallMethod(StringResourceCache.GetCachedString(-1440410796), new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[]{new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.VoidDataType()}, typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType));
    }
}
