using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

/// <summary>
///     RemoteChannelDevice delegate method caller.
/// </summary>
internal sealed class RemoteChannelQueries
{
    /// <summary>
    ///	Returns a bool status from the remote channel.
    /// </summary>
    /// <param name="channel">
    ///	    The remote channel (routed) target device.
    ///	</param>
    public static bool QueryBoolStatus( AbstractRemoteChannel channel )
    {
        // The call has no arguments, so null is passed as the argument array, and the reply is
        // cast straight to bool.
        return (bool)channel.CallMethod(
            MethodNameTable.GetName(1365136174),
            (DataType[])null,
            typeof(BoolDataType));
    }

    /// <summary>
    ///	Invokes a command without arguments on the remote channel.
    /// </summary>
    /// <param name="channel">
    ///	    The remote channel (routed) target device.
    ///	</param>
    public static void InvokeVoidCommand( AbstractRemoteChannel channel )
    {
        // The call sends no arguments and expects no result value.
        channel.CallMethod(
            MethodNameTable.GetName(1365136198),
            (DataType[])null,
            typeof(VoidDataType));
    }
}
