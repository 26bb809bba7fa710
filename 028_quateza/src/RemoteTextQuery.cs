/// <summary>
/// Issues a single remote call with one VoidDataType as its argument and returns the UTF-8 string
/// reply, under another cached method name.
/// </summary>
internal sealed class RemoteTextQuery {
    public static string ReadName(quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.AbstractRemoteChannel channel) {
        return (string)channel.CallMethod(StringResourceCache.GetCachedString(-1440411120), new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[]{new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.VoidDataType()}, typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType));
    }
}
