using System;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

// Remote calls that no file of the repository holds, written from their callers. Their method names
// are not given anywhere, so each travels as this assembly's own member name ("Class.Member"); the
// endpoint stand-in answers them under the same names.

internal sealed partial class RemoteChannelCommands
{
	/// <summary>
	/// First call on a newly opened channel; it answers once the client end is there.
	/// </summary>
	public static void Handshake(AbstractRemoteChannel channel)
	{
		channel.CallMethod("RemoteChannelCommands.Handshake", null, typeof(VoidDataType));
	}
}

internal sealed partial class RemoteChannelCommands2
{
	/// <summary>
	/// Offers raw signature data, zlib compressed byte arrays and chunked transfers; the client's choice
	/// is read back with IsReady and ReadBoolAndInt.
	/// </summary>
	public static void ProposeProtocolEnhancements(AbstractRemoteChannel channel)
	{
		channel.CallMethod("RemoteChannelCommands2.ProposeProtocolEnhancements", new DataType[] { new BoolDataType(true), new BoolDataType(true), new BoolDataType(true) }, new Type[] { typeof(VoidDataType) }, 2000);
	}
}

internal static class RemoteViewMethod
{
	public const string SET_DEVICE_STATE = "RemoteViewMethod.SET_DEVICE_STATE";
}
