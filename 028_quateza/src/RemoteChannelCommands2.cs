/*
 * Wraps calls to remote methods over an AbstractRemoteChannel. Each static method looks up a
 * method name through StringResourceCache, packs its arguments as typed DataType values and passes
 * the expected result types to CallMethod. The methods share no state and need no set call order;
 * every call goes through the channel that is passed in.
 */
using System.Drawing;
using quateza.Sdk;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

internal sealed partial class RemoteChannelCommands2
{
    public static Size GetScreenSize(AbstractRemoteChannel communicatonChannel)
    {
        var returnValue = communicatonChannel.CallMethod(
            StringResourceCache.GetCachedString(-1440411800),
            new DataType[] { new VoidDataType() },
            new[] { typeof(SignedInt32DataType), typeof(SignedInt32DataType) });
        // Results are read by position: the first signed int32 becomes the width and the second
        // the height.
        return new Size((int)returnValue[0], (int)returnValue[1]);
    }

    public static void SendStringCommand(AbstractRemoteChannel communicationChannel, string identifier)
    {
        var returnValue = communicationChannel.CallMethod(
            StringResourceCache.GetCachedString(-1440411829),
            new DataType[] { new Utf8StringDataType(identifier) },
            new[] { typeof(VoidDataType) },
            2000);
    }

    public static void SendEncryptionCertificate(AbstractRemoteChannel communicationChannel)
    {
        // The certificate's RawData bytes go out as a single byte array argument, and only a void
        // result is expected.
        var returnValue = communicationChannel.CallMethod(
            StringResourceCache.GetCachedString(-1440411811),
            new DataType[] { new ByteArrayDataType(SdkResources.GetBiometricDataEncryptionCertificate().RawData) },
            new[] { typeof(VoidDataType) },
            2000);
    }

    public static void SendSignBoxSettings(
        AbstractRemoteChannel communicationChannel,
        string dynamicText,
        bool visible,
        int backgroundOffsetX,
        int backgroundOffsetY,
        Image backgroundImage,
        Color dynamicTextColor)
    {
        var dynamicTextParameter = new Utf8StringDataType(dynamicText);
        var visibleTextParameter = new BoolDataType(visible);
        var backgroundOffsetXParameter = new SignedInt32DataType(backgroundOffsetX);
        var backgroundOffsetYParameter = new SignedInt32DataType(backgroundOffsetY);
        // Each colour channel is widened to a signed int32, so Color.FromArgb(255, 0, 128, 0) goes
        // out as 255, 0, 128, 0.
        var dynamicTextColorAlphaParameter = new SignedInt32DataType(dynamicTextColor.A);
        var dynamicTextColorRedParameter = new SignedInt32DataType(dynamicTextColor.R);
        var dynamicTextColorGreenParameter = new SignedInt32DataType(dynamicTextColor.G);
        var dynamicTextColorBlueParameter = new SignedInt32DataType(dynamicTextColor.B);
        // A null background image is sent as a zero-length byte array rather than left out, so the
        // argument list keeps nine entries in fixed positions.
        var bitmapData = new byte[0];
        if (backgroundImage != null)
        {
            bitmapData = RemoteChannelCommands3.ImageToPngBytes(communicationChannel, backgroundImage);
        }

        // The argument order is text, visibility, X and Y offsets, image bytes, then alpha, red,
        // green and blue.
        communicationChannel.CallMethod(
            StringResourceCache.GetCachedString(-1440413520),
            new DataType[]
                {
                    dynamicTextParameter, 
                    visibleTextParameter, 
                    backgroundOffsetXParameter, 
                    backgroundOffsetYParameter, 
                    new ByteArrayDataType(bitmapData), 
                    dynamicTextColorAlphaParameter, 
                    dynamicTextColorRedParameter, 
                    dynamicTextColorGreenParameter, 
                    dynamicTextColorBlueParameter
                },
            typeof(VoidDataType));
    }
}
