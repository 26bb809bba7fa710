/*
 * Builds and sends two overlay requests over an AbstractRemoteChannel. One request carries raw
 * image bytes with their width and height plus text; the other carries text alone. Both share the
 * same tail of arguments: an event id, secure-icon top and bottom, an optional bitmap converted by
 * RemoteChannelCommands3.ImageToPngBytes, and a tint split into A, R, G and B. Both expect a
 * VoidDataType result. Neither method keeps state or catches exceptions, so each call is one
 * independent CallMethod whose failures go straight to the caller.
 */
using System.Drawing;
using quateza.Sdk;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

/// <summary>
/// This is intended only for internal .NET wrapper RemoteChannel usage.
/// </summary>
internal sealed class OverlayCommands
{
    /// <summary>
    /// This is intended only for internal .NET wrapper RemoteChannel usage.
    /// </summary>
    /// <param name="remoteChannel"></param>
    /// <param name="imageData"></param>
    /// <param name="imageWidth"></param>
    /// <param name="imageHeight"></param>
    /// <param name="text"></param>
    /// <param name="showSecureIconAfterTimeout"></param>
    /// <param name="eventId"></param>
    /// <param name="secureIconTop"></param>
    /// <param name="secureIconBottom"></param>
    /// <param name="standardBitmap"></param>
    /// <param name="standardBitmapTint"></param>
    /// <returns></returns>
    public static void SendByteOverlay(AbstractRemoteChannel remoteChannel,
                                    byte[] imageData,
                                    int imageWidth,
                                    int imageHeight,
                                    string text,
                                    bool showSecureIconAfterTimeout,
                                    int eventId,
                                    int secureIconTop,
                                    int secureIconBottom,
                                    Image standardBitmap,
                                    Color standardBitmapTint)
    {
        //---remote channel parameters------------------------------------------------------
        ByteArrayDataType remoteChannelImageDataParameter = new ByteArrayDataType(imageData);
        // Width and height are sent as separate Int32 arguments, exactly as given. Nothing here
        // relates their values to the length of imageData, so the three travel independently.
        SignedInt32DataType remoteChannelImageWidthParameter = new SignedInt32DataType(imageWidth);
        SignedInt32DataType remoteChannelImageHeightParameter = new SignedInt32DataType(imageHeight);
        // imageData and text are wrapped as they are; neither is checked for null in this method.
        Utf8StringDataType remoteChannelTextParameter = new Utf8StringDataType(text);
        BoolDataType remoteChannelShowSecureIconAfterTimeoutParameter = new BoolDataType(showSecureIconAfterTimeout);
        // The event id is passed through unchanged as a signed Int32, so any value, including zero
        // or negative, is sent as given.
        SignedInt32DataType remoteChannelEventIdParameter = new SignedInt32DataType(eventId);
        SignedInt32DataType remoteChannelSecureIconTopParameter = new SignedInt32DataType(secureIconTop);
        SignedInt32DataType remoteChannelSecureIconBottomParameter = new SignedInt32DataType(secureIconBottom);
        // The tint becomes four separate Int32 arguments, alpha first, each in 0 to 255. For
        // example, Color.FromArgb(128, 255, 0, 0) is sent as 128, 255, 0, 0.
        SignedInt32DataType standardBitmapTintAParameter = new SignedInt32DataType(standardBitmapTint.A);
        SignedInt32DataType standardBitmapTintRParameter = new SignedInt32DataType(standardBitmapTint.R);
        SignedInt32DataType standardBitmapTintGParameter = new SignedInt32DataType(standardBitmapTint.G);
        SignedInt32DataType standardBitmapTintBParameter = new SignedInt32DataType(standardBitmapTint.B);

        // A null bitmap becomes an empty byte array rather than being left out. This keeps the
        // call at thirteen arguments with each in a fixed position.
        byte[] remoteChannelStandardBitmapParameter = new byte[0];
        if (standardBitmap != null)
        {
            // Conversion needs the channel as well as the image, so it happens before the request
            // is built and can fail before anything is sent.
            remoteChannelStandardBitmapParameter = RemoteChannelCommands3.ImageToPngBytes(remoteChannel, standardBitmap);
        }
        //----------------------------------------------------------------------------------

        remoteChannel.CallMethod(MethodNameTable.GetName(1365138764), new DataType[] { remoteChannelImageDataParameter,
                                                                                                remoteChannelImageWidthParameter,
                                                                                                remoteChannelImageHeightParameter,
                                                                                                remoteChannelTextParameter,
                                                                                                remoteChannelShowSecureIconAfterTimeoutParameter,
                                                                                                remoteChannelEventIdParameter,
                                                                                                remoteChannelSecureIconTopParameter,
                                                                                                remoteChannelSecureIconBottomParameter,
                                                                                                new ByteArrayDataType(remoteChannelStandardBitmapParameter),
                                                                                                standardBitmapTintAParameter,
                                                                                                standardBitmapTintRParameter,
                                                                                                standardBitmapTintGParameter,
                                                                                                standardBitmapTintBParameter},
            typeof(VoidDataType));
    }

    /// <summary>
    /// This is intended only for internal .NET wrapper RemoteChannel usage.
    /// </summary>
    /// <param name="remoteChannel"></param>
    /// <param name="text"></param>
    /// <param name="showSecureIconAfterTimeout"></param>
    /// <param name="eventId"></param>
    /// <param name="secureIconTop"></param> 
    /// <param name="secureIconBottom"></param>
    /// <param name="standardBitmap"></param>
    /// <param name="standardBitmapTint"></param>
    /// <returns></returns>
    public static void SendTextOverlay(AbstractRemoteChannel remoteChannel,
                                    string text,
                                    bool showSecureIconAfterTimeout,
                                    int eventId,
                                    int secureIconTop,
                                    int secureIconBottom,
                                    Image standardBitmap,
                                    Color standardBitmapTint)
    {
        //---remote channel parameters------------------------------------------------------
        Utf8StringDataType remoteChannelTextParameter = new Utf8StringDataType(text);
        // These are the same arguments as SendByteOverlay without the image data, width and
        // height, built the same way.
        BoolDataType remoteChannelShowSecureIconAfterTimeoutParameter = new BoolDataType(showSecureIconAfterTimeout);
        SignedInt32DataType remoteChannelEventIdParameter = new SignedInt32DataType(eventId);
        SignedInt32DataType remoteChannelSecureIconTopParameter = new SignedInt32DataType(secureIconTop);
        SignedInt32DataType remoteChannelSecureIconBottomParameter = new SignedInt32DataType(secureIconBottom);
        // The tint is split into A, R, G and B exactly as in SendByteOverlay, so pure opaque blue,
        // Color.FromArgb(255, 0, 0, 255), becomes 255, 0, 0, 255.
        SignedInt32DataType standardBitmapTintAParameter = new SignedInt32DataType(standardBitmapTint.A);
        SignedInt32DataType standardBitmapTintRParameter = new SignedInt32DataType(standardBitmapTint.R);
        SignedInt32DataType standardBitmapTintGParameter = new SignedInt32DataType(standardBitmapTint.G);
        SignedInt32DataType standardBitmapTintBParameter = new SignedInt32DataType(standardBitmapTint.B);

        // An empty array stands in for a null bitmap, so DISPLAY_TEXT always receives ten
        // arguments.
        byte[] remoteChannelStandardBitmapParameter = new byte[0];
        if (standardBitmap != null)
        {
            // The bitmap is converted with the channel before the request is built, as in
            // SendByteOverlay.
            remoteChannelStandardBitmapParameter = RemoteChannelCommands3.ImageToPngBytes(remoteChannel, standardBitmap);
        }
        //----------------------------------------------------------------------------------

        remoteChannel.CallMethod(RemoteDataEntryMethod.DISPLAY_TEXT, new DataType[] { remoteChannelTextParameter,
                                                                                                remoteChannelShowSecureIconAfterTimeoutParameter,
                                                                                                remoteChannelEventIdParameter,
                                                                                                remoteChannelSecureIconTopParameter,
                                                                                                remoteChannelSecureIconBottomParameter,
                                                                                                new ByteArrayDataType(remoteChannelStandardBitmapParameter),
                                                                                                standardBitmapTintAParameter,
                                                                                                standardBitmapTintRParameter,
                                                                                                standardBitmapTintGParameter,
                                                                                                standardBitmapTintBParameter},
            typeof(VoidDataType));
    }
}
