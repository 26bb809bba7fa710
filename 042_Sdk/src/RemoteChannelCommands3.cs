using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

/// <summary>
///     RemoteChannelDevice delegate method caller.
/// </summary>
internal sealed partial class RemoteChannelCommands3
{
    /// <summary>
    ///	    Sends a bool to the remote channel and returns the bool it answers.
    /// </summary>
    /// <param name="channel">
    ///	    The remote channel (routed) target device.
    ///	</param>
    public static bool ExchangeBool( AbstractRemoteChannel channel, bool value )
    {
        // The reply is cast straight to bool, so the channel must return an unwrapped value of
        // that type; a mismatched reply throws InvalidCastException here.
        return (bool)channel.CallMethod(
            MethodNameTable.GetName(1365138872),
            new DataType[] {
                new BoolDataType(value) },
            typeof(BoolDataType));
    }

    /// <summary>
    ///	Gets a size reported by the remote channel.
    /// </summary>
    /// <param name="channel">
    ///	    The remote channel (routed) target device.
    ///	</param>
    public static Size GetDeviceSize( AbstractRemoteChannel channel )
    {
        // Two result types are requested, so the channel returns an object array with one entry
        // per type, in the same order.
        object[] result = (object[])channel.CallMethod(
            MethodNameTable.GetName(1365138918),
            new DataType[] {
                new VoidDataType() },
            new Type[] {
                typeof(SignedInt32DataType),
                typeof(SignedInt32DataType) });
        // Index 0 becomes the width and index 1 the height; swapping the order of the result types
        // would swap the size.
        return new Size((int)result[0], (int)result[1]);
    }

    /// <summary>
    ///	Sends a string value to the remote channel.
    /// </summary>
    /// <param name="channel">
    ///	    The remote channel (routed) target device.
    ///	</param>
    public static void SetStringValue( AbstractRemoteChannel channel, string value )
    {
        // The remote side receives a single UTF-8 string argument.
        channel.CallMethod(
            MethodNameTable.GetName(1365138939),
            new DataType[] {
                new Utf8StringDataType(value) },
            typeof(VoidDataType));
    }

    /// <summary>
    ///	Gets a string value from the remote channel.
    /// </summary>
    /// <param name="channel">
    ///	    The remote channel (routed) target device.
    ///	</param>
    public static string GetStringValue( AbstractRemoteChannel channel )
    {
        // A VoidDataType argument is sent even though no value is passed, which differs from the
        // calls that send a null argument array.
        return (string)channel.CallMethod(
            MethodNameTable.GetName(1365138461),
            new DataType[] { new VoidDataType() },
            typeof(Utf8StringDataType));
    }

    /// <summary>
    ///	Sends a clickable area to the remote channel.
    /// </summary>
    /// <param name="channel">
    ///	    The remote channel (routed) target device.
    ///	</param>
    /// <param name="area">
    ///	The clickable area to send.
    /// </param>
    public static void SendClickableArea( AbstractRemoteChannel channel, ClickableArea area )
    {
        // The argument order X, Y, Width, Height, Name, flag must match the remote signature and
        // the per-area layout in ClickableAreaMessages.SendClickableAreas.
        channel.CallMethod(
            MethodNameTable.GetName(1365138489),
            new DataType[] {
                new SignedInt32DataType(area.Area.X),
                new SignedInt32DataType(area.Area.Y),
                new SignedInt32DataType(area.Area.Width),
                new SignedInt32DataType(area.Area.Height),
                new Utf8StringDataType(area.Name),
                new BoolDataType(area.NeedsSignatureData) },
            new Type[] {
                typeof(VoidDataType) });
    }

    /// <summary>
    ///	Converts an image to an byte array.
    /// </summary>
    /// <param name="channel">
    ///	    The remote channel (routed) target device.
    ///	</param>
    /// <param name="image">
    ///	An image to convert.
    /// </param>
    /// <returns>
    ///	The filled byte array, otherwise an empty one.
    /// </returns>
    public static byte[] ImageToPngBytes( AbstractRemoteChannel channel, Image image )
    {
        // The channel argument is not used here; the result depends only on the image.
        byte[] result = null;
        // A null image yields an empty array rather than null, so callers can always wrap the
        // result in a ByteArrayDataType.
        if (image == null)
            return new byte[0];
        using (MemoryStream buffer = new MemoryStream()) {
            // The image is always encoded as PNG, whatever its source format, so the same picture
            // gives the same bytes for hashing.
            image.Save(buffer, ImageFormat.Png);
            result = buffer.ToArray();
        }
        return result;
    }

    /// <summary>
    ///	Sends a text to the remote channel.
    /// </summary>
    /// <param name="channel">
    ///	    The remote channel (routed) target device.
    ///	</param>
    public static void SendTextMessage( AbstractRemoteChannel channel, string text )
    {
        channel.CallMethod(
            MethodNameTable.GetName(1365138514),
            new DataType[] {
                new Utf8StringDataType(text) },
            typeof(VoidDataType));
    }

    /// <summary>
    ///	Sends an image as PNG bytes to the remote channel.
    /// </summary>
    /// <param name="channel">
    ///	    The remote channel (routed) target device.
    ///	</param>
    /// <param name="image">
    ///	The image to send.
    /// </param>
    public static void SendImage( AbstractRemoteChannel channel, Image image )
    {
        // A null image is sent as an empty byte array.
        byte[] pngBytes = ImageToPngBytes(channel, image);
        channel.CallMethod(
            MethodNameTable.GetName(1365138540),
            new DataType[] {
                new ByteArrayDataType(pngBytes) },
            typeof(VoidDataType));
    }

    /// <summary>
    ///	Sends render parameters to the remote channel.
    /// </summary>
    /// <param name="channel">
    ///	    The remote channel (routed) target device.
    ///	</param>
    /// <param name="image">
    ///	(Optional) An image, sent as an empty array when null.
    /// </param>
    /// <param name="foreColor">
    ///	The color sent as its alpha, red, green and blue parts.
    /// </param>
    public static void SendRenderParameters( AbstractRemoteChannel channel, byte[] data, int value1, int value2, string name, bool flag, 
        int value3, int value4, Image image, Color foreColor )
    {
        // The twelve arguments are built here but sent in a fixed order below; the PNG image bytes
        // go in eighth place, between the second of the two ints and the colour parts.
        ByteArrayDataType byteArrayDataType = new ByteArrayDataType(data);
        SignedInt32DataType targetPenWidthDataType = new SignedInt32DataType(value1);
        SignedInt32DataType penWidthDataType = new SignedInt32DataType(value2);
        Utf8StringDataType currentSignatureFileNameDataType = new Utf8StringDataType(name);
        BoolDataType flipDocumentUpDataType = new BoolDataType(flag);
        SignedInt32DataType originXDataType = new SignedInt32DataType(value3);
        SignedInt32DataType originYDataType = new SignedInt32DataType(value4);
        // Each colour part is a byte widened to a 32-bit signed value, so every value lies in
        // 0..255.
        SignedInt32DataType foreColor_aDataType = new SignedInt32DataType(foreColor.A);
        SignedInt32DataType foreColor_rDataType = new SignedInt32DataType(foreColor.R);
        SignedInt32DataType foreColor_gDataType = new SignedInt32DataType(foreColor.G);
        SignedInt32DataType foreColor_bDataType = new SignedInt32DataType(foreColor.B);
        // Defaults to empty so that a missing image still fills its argument slot.
        byte[] imageBytes = new byte[0];
        if (image != null)
            imageBytes = ImageToPngBytes(channel, image);
        channel.CallMethod(
            MethodNameTable.GetName(1365138173),
            new DataType[] {
                byteArrayDataType,
                targetPenWidthDataType,
                penWidthDataType,
                currentSignatureFileNameDataType,
                flipDocumentUpDataType,
                originXDataType,
                originYDataType,
                new ByteArrayDataType(imageBytes),
                foreColor_aDataType,
                foreColor_rDataType,
                foreColor_gDataType,
                foreColor_bDataType },
            typeof(VoidDataType));
    }

    /// <summary>
    ///	Sends a number and an image to the remote channel.
    /// </summary>
    /// <param name="channel">
    ///	    The remote channel (routed) target device.
    ///	</param>
    /// <param name="image">
    ///	The image, sent as an empty array when null.
    /// </param>
    public static void SendIndexedImage( AbstractRemoteChannel channel, int number, Image image )
    {
        // The remote side gets the number first and the PNG bytes second; an empty array stands
        // for no image.
        SignedInt32DataType numberArgument = new SignedInt32DataType(number);
        byte[] imageBytes = new byte[0];
        if (image != null)
            imageBytes = ImageToPngBytes(channel, image);
        channel.CallMethod(
            MethodNameTable.GetName(1365138572),
            new DataType[] { numberArgument, new ByteArrayDataType(imageBytes) },
            typeof(VoidDataType));
    }

    /// <summary>
    ///	Lets the remote channel render an image and returns it.
    /// </summary>
    /// <param name="channel">
    ///	    The remote channel (routed) target device.
    ///	</param>
    /// <param name="size">
    ///	The size of the image to be generated.
    /// </param>
    /// <param name="pressureMode">
    ///	The algorithm to be chosen to render the signature.
    /// </param>
    /// <returns>
    ///	The generated image.
    /// </returns>
    public static Bitmap RenderSignatureBitmap( AbstractRemoteChannel channel, int mode, bool flag, Size size, int penWidth, 
        PressureMode pressureMode, Color inkColor, Color backgroundColor )
    {
        // Colours are sent as separate A, R, G, B integers, ink colour first and background
        // second, matching the order of the argument array.
        SignedInt32DataType modeDataType = new SignedInt32DataType(mode);
        BoolDataType samplingRateBasedDataType = new BoolDataType(flag);
        SignedInt32DataType renderImageWidthDataType = new SignedInt32DataType(size.Width);
        SignedInt32DataType renderImageHeightDataType = new SignedInt32DataType(size.Height);
        SignedInt32DataType renderPenWidthDataType = new SignedInt32DataType(penWidth);
        // The enum travels as its underlying integer, so renumbering PressureMode changes what the
        // device receives.
        SignedInt32DataType pressureDataType = new SignedInt32DataType((int)pressureMode);
        SignedInt32DataType inkColor_aDataType = new SignedInt32DataType(inkColor.A);
        SignedInt32DataType inkColor_rDataType = new SignedInt32DataType(inkColor.R);
        SignedInt32DataType inkColor_gDataType = new SignedInt32DataType(inkColor.G);
        SignedInt32DataType inkColor_bDataType = new SignedInt32DataType(inkColor.B);
        SignedInt32DataType backgroundColor_aDataType = new SignedInt32DataType(backgroundColor.A);
        SignedInt32DataType backgroundColor_rDataType = new SignedInt32DataType(backgroundColor.R);
        SignedInt32DataType backgroundColor_gDataType = new SignedInt32DataType(backgroundColor.G);
        SignedInt32DataType backgroundColor_bDataType = new SignedInt32DataType(backgroundColor.B);
        // The stream wraps the returned byte array directly; Image.FromStream needs the stream to
        // stay open while the image is in use.
        using (MemoryStream buffer = new MemoryStream(
            (byte[])channel.CallMethod(
                MethodNameTable.GetName(1365138698),
                new DataType[] {
                    modeDataType,
                    samplingRateBasedDataType,
                    renderImageWidthDataType,
                    renderImageHeightDataType,
                    renderPenWidthDataType,
                    pressureDataType,
                    inkColor_aDataType,
                    inkColor_rDataType,
                    inkColor_gDataType,
                    inkColor_bDataType,
                    backgroundColor_aDataType,
                    backgroundColor_rDataType,
                    backgroundColor_gDataType,
                    backgroundColor_bDataType },
                typeof(ByteArrayDataType)))) {
            // Copying into a new Bitmap detaches the result from the stream, so the bitmap stays
            // valid after the using block disposes the buffer.
            return new Bitmap(Image.FromStream(buffer));
        }
    }

    /// <summary>
    ///	Asks the remote channel for the hash of the image with the given file name.
    ///	If it matches the hash of the given image nothing happens. Otherwise the image is
    ///	uploaded to the remote channel.
    /// </summary>
    /// <param name="channel">
    ///	    The remote channel (routed) target device.
    ///	</param>
    /// <param name="fileName">
    ///	The file name of the image.
    /// </param>
    /// <param name="image">
    ///	The image.
    /// </param>
    public static void UploadImageIfChanged( AbstractRemoteChannel channel, string fileName, Image image )
    {
        // The PNG bytes are hashed and also uploaded, so the hash always matches exactly the bytes
        // that are sent.
        byte[] pngBytes = ImageToPngBytes(channel, image);
        byte[] remoteHash = (byte[])channel.CallMethod(
            MethodNameTable.GetName(1365138596),
            new DataType[] {
                new Utf8StringDataType(fileName) },
            typeof(ByteArrayDataType));
        // An empty reply means the device has no copy under this name, so the image is uploaded
        // without any comparison.
        bool upload = remoteHash.Length == 0;
        if (!upload) {
            using (SHA1Managed sha1 = new SHA1Managed()) {
                byte[] hash = sha1.ComputeHash(pngBytes);
                // The SHA-1 digest is 20 bytes; a reply of any other length counts as different
                // and forces an upload.
                upload = !hash.Length.Equals(remoteHash.Length);
                if (!upload) {
                    // The lengths are equal here, so indexing hash by j stays within bounds.
                    for (int j = 0; j < remoteHash.Length; j++) {
                        if (!remoteHash[j].Equals(hash[j])) {
                            upload = true;
                            break;
                        }
                    }
                }
            }
        }
        if (upload) {
            // The upload carries the file name together with the bytes, so the device can store
            // the copy that the next hash request will compare against.
            channel.CallMethod(
                MethodNameTable.GetName(1365138619),
                new DataType[] {
                    new Utf8StringDataType(fileName),
                    new ByteArrayDataType(pngBytes) },
                typeof(VoidDataType));
        }
    }
}
