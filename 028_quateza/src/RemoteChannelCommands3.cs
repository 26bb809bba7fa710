/*
 * Packs signing-screen and text-field display settings into typed wire values and sends each set
 * as one remote method call over an AbstractRemoteChannel, with no return value. Both methods wrap
 * every scalar in its own data-type object, split the background colour into four signed integers,
 * and turn an optional background image into a byte array before the call. The order of the
 * argument array, not the order in which the values are built, sets their positions in the call.
 */
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

internal sealed partial class RemoteChannelCommands3
{
    public static void SendSignatureImage(AbstractRemoteChannel remoteChannel, byte[] toBeSigned, int displayWidth, int displayHeight, string signHereMessage, bool advancedInkSimulation, int signareaCornerX, int signareaCornerY, int signareaCornerWidth, Image background, Color backgroundColor)
    {
        ByteArrayDataType
            member0 = new ByteArrayDataType(toBeSigned);

        SignedInt32DataType
            member1 = new SignedInt32DataType(displayWidth),
            member2 = new SignedInt32DataType(displayHeight);

        Utf8StringDataType
            member3 = new Utf8StringDataType(signHereMessage);

        BoolDataType
            member4 = new BoolDataType(advancedInkSimulation);

        // Colour channels go out as separate signed 32-bit values; for example, opaque red becomes
        // 255, 255, 0, 0 for A, R, G, B.
        SignedInt32DataType
            member5 = new SignedInt32DataType(signareaCornerX),
            member6 = new SignedInt32DataType(signareaCornerY),
            member7 = new SignedInt32DataType(signareaCornerWidth),
            member8 = new SignedInt32DataType(backgroundColor.A),
            member9 = new SignedInt32DataType(backgroundColor.R),
            member10 = new SignedInt32DataType(backgroundColor.G),
            member11 = new SignedInt32DataType(backgroundColor.B);

        // A missing image is sent as an empty byte array, so the argument is always present and
        // the call keeps a fixed count of thirteen values.
        byte[] backgroundBytes = new byte[0];
        if (background != null)
        {
            backgroundBytes = RemoteChannelCommands3.ImageToPngBytes(remoteChannel, background);
        }
        ByteArrayDataType
            member12 = new ByteArrayDataType(backgroundBytes);

        // The image bytes travel ahead of the four colour values, so the remote side receives
        // toBeSigned, width, height, message, ink flag, the three sign-area values, the image,
        // then A, R, G, B. Reordering this array changes what each position means.
        remoteChannel.CallMethod(StringResourceCache.GetCachedString(-1440410890), new DataType[] { member0, member1, member2, member3, member4, member5, member6, member7, member12, member8, member9, member10, member11 }, typeof(VoidDataType));
    }

    public static void SendTextField(AbstractRemoteChannel remoteChannel, string text, bool toBeSigned,
                                     int viewAreaCornerX, int viewAreaCornerY, int viewAreaWidth,
                                     Image background, Color backgroundColor)
    {
        Utf8StringDataType
            member0 = new Utf8StringDataType(text);

        BoolDataType
            member1 = new BoolDataType(toBeSigned);

        SignedInt32DataType
            member2 = new SignedInt32DataType(viewAreaCornerX),
            member3 = new SignedInt32DataType(viewAreaCornerY),
            member4 = new SignedInt32DataType(viewAreaWidth),
            member5 = new SignedInt32DataType(backgroundColor.A),
            member6 = new SignedInt32DataType(backgroundColor.R),
            member7 = new SignedInt32DataType(backgroundColor.G),
            member8 = new SignedInt32DataType(backgroundColor.B);

        // As in SendSignatureImage, a null image becomes an empty array, so the call always
        // carries ten values.
        byte[] backgroundBytes = new byte[0];
        if (background != null)
        {
            backgroundBytes = RemoteChannelCommands3.ImageToPngBytes(remoteChannel, background);
        }
        ByteArrayDataType
            member9 = new ByteArrayDataType(backgroundBytes);

        // The order is text, flag, the three view-area values, the image bytes, then A, R, G, B.
        remoteChannel.CallMethod(StringResourceCache.GetCachedString(-1440410918), new DataType[] { member0, member1, member2, member3, member4, member9, member5, member6, member7, member8 }, typeof(VoidDataType));

    }

}
