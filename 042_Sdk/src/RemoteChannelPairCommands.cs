using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

/// <summary>
///     RemoteChannelDevice delegate method caller.
/// </summary>
internal sealed class RemoteChannelPairCommands
{
    /// <summary>
    ///	    Sends two bools to the remote channel and returns the bool it answers.
    /// </summary>
    /// <param name="channel">
    ///	    The remote channel (routed) target device.
    ///	</param>
    public static bool ExchangeTwoBools( AbstractRemoteChannel channel, bool first, bool second )
    {
        // This uses the same method id as ExchangeBool but sends two bool arguments, so the remote
        // side must accept both argument counts.
        return (bool)channel.CallMethod(
            MethodNameTable.GetName(1365138872),
            new DataType[] {
                new BoolDataType(first),
                new BoolDataType(second) },
            typeof(BoolDataType));
    }
}
