using System;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

// Remote calls whose wrappers are not in the repository, written from their callers. Their method names
// are this assembly's own ("Class.Member"); the endpoint stand-in answers them under the same names.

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

internal static class RemoteConfigurationMethod
{
	public const string GET_SCREEN_RESOLUTION = "RemoteConfigurationMethod.GET_SCREEN_RESOLUTION";
	public const string SET_CERTIFICATE_THUMBPRINT = "RemoteConfigurationMethod.SET_CERTIFICATE_THUMBPRINT";
	public const string SET_ENCRYPTION_MATERIAL_FOR_BIOMETRIC_DATA = "RemoteConfigurationMethod.SET_ENCRYPTION_MATERIAL_FOR_BIOMETRIC_DATA";
	public const string LOCK_VIEW = "RemoteConfigurationMethod.LOCK_VIEW";
}

internal static class RemoteDataEntryMethod
{
	public const string DISPLAY_TEXT = "RemoteDataEntryMethod.DISPLAY_TEXT";
}

internal static class RemoteViewMethod
{
	public const string SET_DEVICE_STATE = "RemoteViewMethod.SET_DEVICE_STATE";
}

internal static class StepOverPageRequests
{
	public static States GetState(AbstractRemoteChannel channel)
	{
		return (States)(int)channel.CallMethod("StepOverPageRequests.GetState", null, typeof(SignedInt32DataType));
	}

	public static void StartDocMode(AbstractRemoteChannel channel, Bitmap docPage, Rectangle signAreaInPixelsUpperLeft, string text)
	{
		channel.CallMethod("StepOverPageRequests.StartDocMode", new DataType[] {
			new ByteArrayDataType(RemoteChannelCommands3.ImageToPngBytes(channel, docPage)),
			new SignedInt32DataType(signAreaInPixelsUpperLeft.X), new SignedInt32DataType(signAreaInPixelsUpperLeft.Y),
			new SignedInt32DataType(signAreaInPixelsUpperLeft.Width), new SignedInt32DataType(signAreaInPixelsUpperLeft.Height),
			new Utf8StringDataType(text ?? string.Empty) }, typeof(VoidDataType));
	}

	public static void BeginViewDocPage(AbstractRemoteChannel channel, int rleDataLength, int pageNumber, int totalPageNumber,
		bool enableZoomInButton, bool enableZoomOutButton, bool enablePageButtons, bool enableStartSigningButton)
	{
		channel.CallMethod("StepOverPageRequests.BeginViewDocPage", new DataType[] {
			new SignedInt32DataType(rleDataLength), new SignedInt32DataType(pageNumber), new SignedInt32DataType(totalPageNumber),
			new BoolDataType(enableZoomInButton), new BoolDataType(enableZoomOutButton), new BoolDataType(enablePageButtons),
			new BoolDataType(enableStartSigningButton) }, typeof(VoidDataType));
	}

	public static void LoadViewDocPageChunk(AbstractRemoteChannel channel, int offset, byte[] data)
	{
		channel.CallMethod("StepOverPageRequests.LoadViewDocPageChunk", new DataType[] { new SignedInt32DataType(offset), new ByteArrayDataType(data) }, typeof(VoidDataType));
	}

	public static void EndViewDocPage(AbstractRemoteChannel channel)
	{
		channel.CallMethod("StepOverPageRequests.EndViewDocPage", null, typeof(VoidDataType));
	}
}

internal static class SignaturePacketRequests
{
	public static int GetPacketsLength(AbstractRemoteChannel channel, int signatureIndex)
	{
		return (int)channel.CallMethod("SignaturePacketRequests.GetPacketsLength", new DataType[] { new SignedInt32DataType(signatureIndex) }, typeof(SignedInt32DataType));
	}
}

internal static class SignatureSizeRequests
{
	/// <summary>
	/// The answer is read as RemoteChannelCommands.GetSignatureRealSize reads it, with the device's
	/// physical size added: unit, x, y, width, height, device width, device height.
	/// </summary>
	public static SignatureRealSize GetRealSize(AbstractRemoteChannel channel, int signatureIndex)
	{
		object[] values = channel.CallMethod("SignatureSizeRequests.GetRealSize", new DataType[] { new SignedInt32DataType(signatureIndex) },
			new Type[] { typeof(SignedInt32DataType), typeof(SignedFloat64DataType), typeof(SignedFloat64DataType), typeof(SignedFloat64DataType),
				typeof(SignedFloat64DataType), typeof(SignedFloat64DataType), typeof(SignedFloat64DataType) });
		return new SignatureRealSize()
		{
			MetricUnit = (MetricUnits)(int)values[0],
			PhysicalPosition = new PointF((float)(double)values[1], (float)(double)values[2]),
			PhysicalSize = new SizeF((float)(double)values[3], (float)(double)values[4]),
			DevicePhysicalSize = new SizeF((float)(double)values[5], (float)(double)values[6]),
		};
	}
}

internal static class DeviceNameRequests
{
	public static string GetFriendlyName(AbstractRemoteChannel channel)
	{
		return (string)channel.CallMethod("DeviceNameRequests.GetFriendlyName", null, typeof(Utf8StringDataType));
	}
}

internal static class MonitorRequests
{
	public static string GetMonitorFriendlyName(AbstractRemoteChannel channel)
	{
		return (string)channel.CallMethod("MonitorRequests.GetMonitorFriendlyName", null, typeof(Utf8StringDataType));
	}
}
