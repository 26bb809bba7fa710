/*
 * Issues remote calls through an AbstractRemoteChannel. Each method wraps its arguments in typed
 * DataType values and looks up the remote method name in MethodNameTable by a numeric key. It then
 * passes CallMethod the return type or types it expects. A single result comes back as an object
 * that is cast to bool, int, string or byte[]. A call that expects several values gets an object
 * array in the same order as the requested types.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Licensing.ChallengeResponse;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

/// <summary>
/// Protocol calls sent through a RemoteChannelDevice communication channel.
/// </summary>
internal sealed partial class RemoteChannelCommands
{
	public static object[] ExchangeVersionInfo(AbstractRemoteChannel channel)
	{
		Utf8StringDataType versionArgument = new Utf8StringDataType(Assembly.GetExecutingAssembly().GetName().Version.ToString());
		// The int and two strings that come back are returned as a raw object array without
		// casting.
		return channel.CallMethod(MethodNameTable.GetName(1365137646), new DataType[]{versionArgument, new Utf8StringDataType(MethodNameTable.GetName(1365138183)), new Utf8StringDataType(MethodNameTable.GetName(1365138184)), new Utf8StringDataType(MethodNameTable.GetName(1365138201))}, new Type[]{typeof(SignedInt32DataType), typeof(Utf8StringDataType), typeof(Utf8StringDataType)});
	}

	public static bool QueryWithFlag(AbstractRemoteChannel channel, bool flag)
	{
		// The boxed result is unboxed straight to bool, so any other returned type would throw
		// InvalidCastException.
		return (bool)channel.CallMethod(MethodNameTable.GetName(1365138022), new DataType[]{new BoolDataType(flag)}, typeof(BoolDataType));
	}

	public static void ActivateDevice(AbstractRemoteChannel channel)
	{
		// A null argument array means the remote method takes no parameters, and VoidDataType
		// means no value is read back.
		channel.CallMethod(MethodNameTable.GetName(1365138044), null, typeof(VoidDataType));
	}

	public static void ConfigureDevice(AbstractRemoteChannel channel, bool enable, int interval, int timeOut)
	{
		// The order of the arguments is enable, interval and then timeOut.
		channel.CallMethod(MethodNameTable.GetName(1365138063), new DataType[]{new BoolDataType(enable), new SignedInt32DataType(interval), new SignedInt32DataType(timeOut)}, typeof(VoidDataType));
	}

	public static int ReadSignedInt(AbstractRemoteChannel channel)
	{
		return (int)channel.CallMethod(MethodNameTable.GetName(1365138085), null, typeof(SignedInt32DataType));
	}

	/// <summary>
	/// Returns the five strings sent by the service. If the first one is empty,
	/// it is replaced by a licensing challenge built from the fourth and the second one.
	/// </summary>
	public static string[] GetLicenseChallenge(AbstractRemoteChannel channel)
	{
		object[] returnDataTypes = channel.CallMethod(MethodNameTable.GetName(1365138097), null, new Type[]{typeof(Utf8StringDataType), typeof(Utf8StringDataType), typeof(Utf8StringDataType), typeof(Utf8StringDataType), typeof(Utf8StringDataType)});

		// Each of the five returned objects is cast to string in order, so ret has one entry per
		// requested type.
		var ret = new string[returnDataTypes.Length];
		for (int i = 0; i < returnDataTypes.Length; i++)
		{
			ret[i] = (string)returnDataTypes[i];
		}

		if (ret[0].Length == 0)
		{
			// ret[3] is passed before ret[1], which reverses their order in the array.
			ret[0] = ChallengeResponseLicense.CreateChallenge(1, ret[3], ret[1]);
		}

		return ret;
	}

	public static string QueryStringByIndex(AbstractRemoteChannel channel, int index)
	{
		return (string)channel.CallMethod(MethodNameTable.GetName(1365138123), new DataType[]{new SignedInt32DataType(index)}, typeof(Utf8StringDataType));
	}

	public static string ReadString(AbstractRemoteChannel channel)
	{
		return (string)channel.CallMethod(MethodNameTable.GetName(1365138136), null, typeof(Utf8StringDataType));
	}

	public static void UploadSignatureData(AbstractRemoteChannel channel, byte[] signatureData, int firstValue, int secondValue, string text, bool flag, int thirdValue, int fourthValue)
	{
		// The remote side reads these seven values in this exact order, so reordering them changes
		// the call.
		channel.CallMethod(MethodNameTable.GetName(1365138173), new DataType[]{
			new ByteArrayDataType(signatureData),
			new SignedInt32DataType(firstValue),
			new SignedInt32DataType(secondValue),
			new Utf8StringDataType(text),
			new BoolDataType(flag),
			new SignedInt32DataType(thirdValue),
			new SignedInt32DataType(fourthValue)}, typeof(VoidDataType));
	}

	public static Bitmap RenderSignatureImage(AbstractRemoteChannel channel, int chunkMaxSize, bool drawPenTips, Size imageSize, int windowIndex, int signatureBoxWindowIndex, bool imageRotate, Color backgroundColor, Color foregroundColor)
	{
		// Sizes are sent as width and then height. Each colour is split into four ints in A, R, G,
		// B order, each from 0 to 255, with background before foreground.
		object returnDataType = channel.CallMethod(MethodNameTable.GetName(1365138698), new DataType[]{
			new SignedInt32DataType(chunkMaxSize), 
			new BoolDataType(drawPenTips), 
			new SignedInt32DataType(imageSize.Width), 
			new SignedInt32DataType(imageSize.Height), 
			new SignedInt32DataType(windowIndex), 
			new SignedInt32DataType(signatureBoxWindowIndex), 
			new BoolDataType(imageRotate), 
			new SignedInt32DataType(backgroundColor.A), 
			new SignedInt32DataType(backgroundColor.R), 
			new SignedInt32DataType(backgroundColor.G), 
			new SignedInt32DataType(backgroundColor.B), 
			new SignedInt32DataType(foregroundColor.A), 
			new SignedInt32DataType(foregroundColor.R), 
			new SignedInt32DataType(foregroundColor.G), 
			new SignedInt32DataType(foregroundColor.B)}, typeof(ByteArrayDataType));

		// The returned bytes hold an encoded image, which Image.FromStream decodes.
		using (var imageMemoryStream = new MemoryStream((byte[])returnDataType))
		{
			// Copying into a new Bitmap keeps the result usable after the memory stream is
			// disposed at the end of the using block.
			return new Bitmap(Image.FromStream(imageMemoryStream));
		}
	}

	public static SignatureRealSize GetSignatureRealSize(AbstractRemoteChannel channel, int size)
	{
		// The reply holds an int unit code followed by four doubles: the position as x and y, then
		// the size as width and height.
		object[] returnDataTypes = channel.CallMethod(MethodNameTable.GetName(1365138724), new DataType[]{new SignedInt32DataType(size)}, new Type[]{typeof(SignedInt32DataType), typeof(SignedFloat64DataType), typeof(SignedFloat64DataType), typeof(SignedFloat64DataType), typeof(SignedFloat64DataType)});

		// Boxed doubles must be unboxed to double before narrowing to float. DevicePhysicalSize is
		// not part of the reply, so it stays empty.
		SignatureRealSize ret = new SignatureRealSize()
		{	
			MetricUnit = (MetricUnits)(int)returnDataTypes[0],
			PhysicalPosition = new PointF((float)(double)returnDataTypes[1], (float)(double)returnDataTypes[2]),
			PhysicalSize = new SizeF((float)(double)returnDataTypes[3], (float)(double)returnDataTypes[4]),
			DevicePhysicalSize = SizeF.Empty,
		};

		return ret;
	}
}
