using quateza.Sdk;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

/// <summary>
/// This is intended only for internal .NET wrapper RemoteChannel usage.
/// </summary>
internal sealed class Int32Commands
{
    /// <summary>
    /// This is intended only for internal .NET wrapper RemoteChannel usage.
    /// </summary>
    /// <param name="remoteChannel"></param>
    /// <param name="state"></param>
    /// <returns></returns>
    public static int SendInt32(AbstractRemoteChannel remoteChannel, int state)
    {
        // The device state goes as a single signed 32-bit argument, and the reply is read back as
        // one SignedInt32DataType and cast to int. The caller receives whatever value the device
        // returns.
        return (int)remoteChannel.CallMethod(RemoteViewMethod.SET_DEVICE_STATE, new DataType[] { new SignedInt32DataType(state) }, typeof(SignedInt32DataType));
    }
}
