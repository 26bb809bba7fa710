/*
 * Thin static wrappers around remote method calls on an AbstractRemoteChannel, one wrapper per
 * remote operation. Each method wraps its arguments in typed DataType values, looks up the remote
 * method name from StringResourceCache by an integer key, and passes the DataType type or types it
 * expects back. It then unboxes the reply into plain .NET values. The class holds no state, so
 * calls are independent, and the only ordering the code imposes is the argument order inside each
 * call.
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

internal sealed class RemoteChannelCalls2
{
    /// <summary>
    /// Returns the raw reply array unconverted: by the requested types, element 0 is an int and
    /// elements 1 and 2 are strings, so callers must index and cast themselves.
    /// </summary>
    public static object[] InitializeSession(AbstractRemoteChannel channel)
    {
      // The first argument is the executing assembly's own version string. It is followed by three
      // fixed cached strings.
      Utf8StringDataType param0 = new Utf8StringDataType(Assembly.GetExecutingAssembly().GetName().Version.ToString());
      return channel.CallMethod(StringResourceCache.GetCachedString(-1440409776), new DataType[4]
      {
        (DataType) param0,
        (DataType) new Utf8StringDataType(StringResourceCache.GetCachedString(-1440411463)),
        (DataType) new Utf8StringDataType(StringResourceCache.GetCachedString(-1440411510)),
        (DataType) new Utf8StringDataType(StringResourceCache.GetCachedString(-1440411493))
      }, new Type[3]
      {
        typeof (SignedInt32DataType),
        typeof (Utf8StringDataType),
        typeof (Utf8StringDataType)
      });
    }

    public static bool SetSignatureEnabled(AbstractRemoteChannel channel, bool enabled)
    {
      string str = StringResourceCache.GetCachedString(-1440411176);
      DataType[] dataTypeArray = new DataType[1];
      dataTypeArray[0] = (DataType) new BoolDataType(enabled);
      // The single-Type overload yields one object, which is unboxed directly. A reply that is not
      // a bool would throw InvalidCastException here.
      return (bool) channel.CallMethod(str, dataTypeArray, typeof (BoolDataType));
    }

    public static void ResetDevice(AbstractRemoteChannel channel)
    {
      // A null argument array is how the no-parameter calls in this class express an empty
      // argument list. VoidDataType marks that no value is read back.
      channel.CallMethod(StringResourceCache.GetCachedString(-1440411354), (DataType[]) null, typeof (VoidDataType));
    }

    public static void SetCaptureRegion(AbstractRemoteChannel channel, bool enabled, int left, int top)
    {
      BoolDataType param0 = new BoolDataType(enabled);
      SignedInt32DataType param1 = new SignedInt32DataType(left);
      SignedInt32DataType param2 = new SignedInt32DataType(top);
      // The argument order (enabled, left, top) is positional and must match what the remote side
      // expects.
      channel.CallMethod(StringResourceCache.GetCachedString(-1440411343), new DataType[3]
      {
        (DataType) param0,
        (DataType) param1,
        (DataType) param2
      }, typeof (VoidDataType));
    }

    public static int GetStatusCode(AbstractRemoteChannel channel)
    {
      return (int) channel.CallMethod(StringResourceCache.GetCachedString(-1440411361), (DataType[]) null, typeof (SignedInt32DataType));
    }

    public static string[] GetLicenseInfo(AbstractRemoteChannel channel)
    {
      // Requests five string results. Later indexing of elements 0, 1 and 3 relies on the reply
      // having at least four entries.
      object[] results = channel.CallMethod(StringResourceCache.GetCachedString(-1440411293), (DataType[]) null, new Type[5]
      {
        typeof (Utf8StringDataType),
        typeof (Utf8StringDataType),
        typeof (Utf8StringDataType),
        typeof (Utf8StringDataType),
        typeof (Utf8StringDataType)
      });
      // Copies the object results into a string array of the same length, unboxing each entry as a
      // string.
      string[] values = new string[results.Length];
      for (int index = 0; index < results.Length; ++index)
        values[index] = (string) results[index];
      // An empty first entry is replaced with a locally built challenge from version byte 1, entry
      // 3 and entry 1. For example, a reply of "", "a", "b", "c", "d" becomes CreateChallenge(1,
      // "c", "a"), "a", "b", "c", "d".
      if (values[0].Length == 0)
        values[0] = ChallengeResponseLicense.CreateChallenge((byte) 1, values[3], values[1]);
      return values;
    }

    public static string GetDisplayText(AbstractRemoteChannel channel, int index)
    {
      string str = StringResourceCache.GetCachedString(-1440411275);
      DataType[] dataTypeArray = new DataType[1];
      // The index is sent as a signed 32-bit value with no range check here.
      dataTypeArray[0] = (DataType) new SignedInt32DataType(index);
      return (string) channel.CallMethod(str, dataTypeArray, typeof (Utf8StringDataType));
    }

    public static string GetDeviceName(AbstractRemoteChannel channel)
    {
      return (string) channel.CallMethod(StringResourceCache.GetCachedString(-1440411302), (DataType[]) null, typeof (Utf8StringDataType));
    }

    public static void SendSignatureData(AbstractRemoteChannel channel, byte[] data, int width, int height, string name, bool enabled, int left, int top)
    {
      ByteArrayDataType param0 = new ByteArrayDataType(data);
      SignedInt32DataType param1 = new SignedInt32DataType(width);
      SignedInt32DataType param2 = new SignedInt32DataType(height);
      Utf8StringDataType param3 = new Utf8StringDataType(name);
      BoolDataType param4 = new BoolDataType(enabled);
      SignedInt32DataType param5 = new SignedInt32DataType(left);
      SignedInt32DataType param6 = new SignedInt32DataType(top);
      // Seven positional arguments in this fixed order: data, width, height, name, enabled, left,
      // top.
      channel.CallMethod(StringResourceCache.GetCachedString(-1440410969), new DataType[7]
      {
        (DataType) param0,
        (DataType) param1,
        (DataType) param2,
        (DataType) param3,
        (DataType) param4,
        (DataType) param5,
        (DataType) param6
      }, typeof (VoidDataType));
    }

    /// <summary>
    /// The Size is split into width and height, and each colour is sent as four separate ints in A,
    /// R, G, B order, each 0–255. For example, an opaque Color.Red becomes 255, 255, 0, 0.
    /// </summary>
    public static Bitmap GetSignatureImage(AbstractRemoteChannel channel, int signatureIndex, bool includeBackground, Size size, int penWidth, int margin, bool antialias, Color penColor, Color backColor)
    {
      SignedInt32DataType param0 = new SignedInt32DataType(signatureIndex);
      BoolDataType param1 = new BoolDataType(includeBackground);
      SignedInt32DataType param2 = new SignedInt32DataType(size.Width);
      SignedInt32DataType param3 = new SignedInt32DataType(size.Height);
      SignedInt32DataType param4 = new SignedInt32DataType(penWidth);
      SignedInt32DataType param5 = new SignedInt32DataType(margin);
      BoolDataType param6 = new BoolDataType(antialias);
      SignedInt32DataType param7 = new SignedInt32DataType((int) penColor.A);
      SignedInt32DataType param8 = new SignedInt32DataType((int) penColor.R);
      SignedInt32DataType param9 = new SignedInt32DataType((int) penColor.G);
      SignedInt32DataType param10 = new SignedInt32DataType((int) penColor.B);
      SignedInt32DataType param11 = new SignedInt32DataType((int) backColor.A);
      SignedInt32DataType param12 = new SignedInt32DataType((int) backColor.R);
      SignedInt32DataType param13 = new SignedInt32DataType((int) backColor.G);
      SignedInt32DataType param14 = new SignedInt32DataType((int) backColor.B);
      // The reply bytes are decoded as an encoded image. Wrapping the decoded image in a new
      // Bitmap produces a copy that does not depend on the stream, which GDI+ otherwise needs to
      // stay open, so disposing the MemoryStream on return is allowed.
      using (MemoryStream memoryStream = new MemoryStream((byte[]) channel.CallMethod(StringResourceCache.GetCachedString(-1440410956), new DataType[15]
      {
        (DataType) param0,
        (DataType) param1,
        (DataType) param2,
        (DataType) param3,
        (DataType) param4,
        (DataType) param5,
        (DataType) param6,
        (DataType) param7,
        (DataType) param8,
        (DataType) param9,
        (DataType) param10,
        (DataType) param11,
        (DataType) param12,
        (DataType) param13,
        (DataType) param14
      }, typeof (ByteArrayDataType))))
        return new Bitmap(System.Drawing.Image.FromStream((Stream) memoryStream));
    }

    public static SignatureRealSize GetRealSize(AbstractRemoteChannel channel, int signatureIndex)
    {
      SignedInt32DataType param0 = new SignedInt32DataType(signatureIndex);
      // The reply holds one int followed by four doubles: the unit, then X and Y position, then
      // width and height.
      object[] results = channel.CallMethod(StringResourceCache.GetCachedString(-1440410978), new DataType[1]
      {
        (DataType) param0
      }, new Type[5]
      {
        typeof (SignedInt32DataType),
        typeof (SignedFloat64DataType),
        typeof (SignedFloat64DataType),
        typeof (SignedFloat64DataType),
        typeof (SignedFloat64DataType)
      });
      // Each double is unboxed, then narrowed to float. DevicePhysicalSize is not part of this
      // reply and is set to SizeF.Empty.
      return new SignatureRealSize()
      {
        MetricUnit = (MetricUnits) (int) results[0],
        PhysicalPosition = new PointF((float) (double) results[1], (float) (double) results[2]),
        PhysicalSize = new SizeF((float) (double) results[3], (float) (double) results[4]),
        DevicePhysicalSize = SizeF.Empty
      };
    }
}
