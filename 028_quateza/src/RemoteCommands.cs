/*
 * Wraps single remote procedure calls on a remote channel for a signature device. Each public
 * method packs its parameters into typed transport values (32-bit integers, UTF-8 strings,
 * booleans, byte arrays) and calls CallMethod with a method name taken from the string cache. It
 * then casts the reply to the declared result type, or ignores a void reply. Images travel as PNG
 * bytes produced by EncodeImageToPng, and colors are split into separate alpha, red, green and
 * blue integers. UploadImageIfChanged adds one round trip to compare hashes, so an unchanged image
 * is not sent again. The class holds no state of its own.
 */
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;

internal sealed class RemoteCommands {
    /// <summary>
    /// Sends one boolean and returns the boolean the remote side replies with. The cast relies on
    /// CallMethod yielding a bool for BoolDataType.
    /// </summary>
    public static bool ExchangeBool(quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.AbstractRemoteChannel channel, bool value) {
        string method = StringResourceCache.GetCachedString(-1440411014);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[] arguments = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[1];
        arguments[0] = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.BoolDataType(value);
        return (bool)channel.CallMethod(method, arguments, typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.BoolDataType));
    }
    public static Size GetDisplaySize(quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.AbstractRemoteChannel channel) {
        // A lone VoidDataType is sent as the argument list. Passing an array of two result types
        // gets back an object array with one entry per type.
        object[] result = channel.CallMethod(StringResourceCache.GetCachedString(-1440411048), new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[]{new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.VoidDataType()}, new System.Type[]{typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType), typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType)});
        // Entry 0 becomes the width and entry 1 the height, e.g. a reply of 800 and 480 gives
        // Size(800, 480).
        return new Size((int)result[0], (int)result[1]);
    }
    /// <summary>
    /// Sends a single UTF-8 string and expects a void reply, so nothing comes back to the caller.
    /// </summary>
    public static void SendString(quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.AbstractRemoteChannel channel, string value) {
        string method = StringResourceCache.GetCachedString(-1440410715);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[] arguments = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[1];
        arguments[0] = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType(value);
        channel.CallMethod(method, arguments, typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.VoidDataType));
    }
    public static string ReadStatusText(quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.AbstractRemoteChannel channel) {
        // Takes no input, sent as a lone VoidDataType, and casts the UTF-8 string reply to string.
        return (string)channel.CallMethod(StringResourceCache.GetCachedString(-1440410745), new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[]{new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.VoidDataType()}, typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType));
    }
    /// <summary>
    /// Flattens a clickable area into six positional arguments: X, Y, width, height, name, and
    /// whether signature data is needed.
    /// </summary>
    public static void SendClickableArea(quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.AbstractRemoteChannel channel, quateza.Sdk.Biometric.Signature.Types.ClickableArea clickableArea) {
        string method = StringResourceCache.GetCachedString(-1440410629);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[] arguments = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[6];
        arguments[0] = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(clickableArea.Area.X);
        arguments[1] = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(clickableArea.Area.Y);
        arguments[2] = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(clickableArea.Area.Width);
        arguments[3] = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(clickableArea.Area.Height);
        arguments[4] = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType(clickableArea.Name);
        arguments[5] = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.BoolDataType(clickableArea.NeedsSignatureData);
        // This call passes the void result type inside an array, unlike the single-type void calls
        // elsewhere in the class.
        channel.CallMethod(method, arguments, new System.Type[]{typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.VoidDataType)});
    }
    /// <summary>
    /// Serializes an image to PNG bytes in memory. A null image gives an empty array instead of
    /// throwing, which lets callers send an absent image as a zero-length byte array.
    /// </summary>
    public static byte[] EncodeImageToPng(quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.AbstractRemoteChannel channel, Image image) {
        if (image == null) {
            return new byte[0];
        }
        using (MemoryStream stream = new MemoryStream()) {
            // Image.Save writes into the MemoryStream, and ToArray copies out only the bytes
            // written.
            image.Save((Stream)stream, ImageFormat.Png);
            return stream.ToArray();
        }
    }
    /// <summary>
    /// Same shape as SendString, with a single UTF-8 argument and a void reply, but under a
    /// different cached method name.
    /// </summary>
    public static void SendMessage(quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.AbstractRemoteChannel channel, string message) {
        string method = StringResourceCache.GetCachedString(-1440410676);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[] arguments = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[1];
        arguments[0] = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType(message);
        channel.CallMethod(method, arguments, typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.VoidDataType));
    }
    public static void SendImage(quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.AbstractRemoteChannel channel, Image image) {
        // A null image reaches the remote side as an empty byte array through EncodeImageToPng.
        byte[] imageData = EncodeImageToPng(channel, image);
        channel.CallMethod(StringResourceCache.GetCachedString(-1440410666), new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[]{new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.ByteArrayDataType(imageData)}, typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.VoidDataType));
    }
    /// <summary>
    /// Sends twelve positional arguments: the raw data bytes, two integers, a string, a flag, two
    /// more integers, the optional image as PNG bytes, then the color as alpha, red, green and
    /// blue. The order of the array in the call, not the order in which the locals are built, sets
    /// the argument order.
    /// </summary>
    public static void SendInkSettings(quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.AbstractRemoteChannel channel, byte[] data, int value1, int value2, string text, bool flag, int value3, int value4, Image image, Color color) {
        byte[] imageData;
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.ByteArrayDataType dataArgument = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.ByteArrayDataType(data);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType value1Argument = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(value1);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType value2Argument = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(value2);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType textArgument = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType(text);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.BoolDataType flagArgument = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.BoolDataType(flag);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType value3Argument = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(value3);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType value4Argument = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(value4);
        // Each color channel is a byte from 0 to 255 widened to a signed 32-bit value, e.g.
        // Color.FromArgb(255, 10, 20, 30) gives 255, 10, 20, 30.
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType alpha = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType((int)color.A);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType red = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType((int)color.R);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType green = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType((int)color.G);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType blue = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType((int)color.B);
        // Defaults to an empty byte array, so a missing image still fills its argument slot.
        imageData = new byte[0];
        if (image != null) {
            imageData = EncodeImageToPng(channel, image);
        }
        channel.CallMethod(StringResourceCache.GetCachedString(-1440410969), new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[]{dataArgument, value1Argument, value2Argument, textArgument, flagArgument, value3Argument, value4Argument, new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.ByteArrayDataType(imageData), alpha, red, green, blue}, typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.VoidDataType));
    }
    /// <summary>
    /// Sends an integer id with the PNG bytes of the image, or with an empty byte array when the
    /// image is null.
    /// </summary>
    public static void SendImageWithId(quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.AbstractRemoteChannel channel, int id, Image image) {
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType idArgument = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(id);
        byte[] imageData = new byte[0];
        if (image != null) {
            imageData = EncodeImageToPng(channel, image);
        }
        channel.CallMethod(StringResourceCache.GetCachedString(-1440410826), new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[]{idArgument, new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.ByteArrayDataType(imageData)}, typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.VoidDataType));
    }
    /// <summary>
    /// Asks the remote side to render a stored signature and decodes the returned bytes into a
    /// bitmap. The fourteen arguments are the signature id, the flag, width, height, pen width and
    /// the pressure mode as an integer. They are followed by the pen color and then the background
    /// color, each as alpha, red, green and blue.
    /// </summary>
    public static Bitmap RenderSignatureBitmap(quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.AbstractRemoteChannel channel, int signatureId, bool flag, Size size, int penWidth, PressureMode pressureMode, Color penColor, Color backgroundColor) {
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType signatureIdArgument = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(signatureId);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.BoolDataType flagArgument = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.BoolDataType(flag);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType width = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(size.Width);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType height = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(size.Height);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType penWidthArgument = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(penWidth);
        // The enum is sent as its underlying integer, so both sides need to agree on its
        // numbering.
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType pressureModeArgument = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType((int)pressureMode);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType penAlpha = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType((int)penColor.A);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType penRed = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType((int)penColor.R);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType penGreen = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType((int)penColor.G);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType penBlue = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType((int)penColor.B);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType backgroundAlpha = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType((int)backgroundColor.A);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType backgroundRed = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType((int)backgroundColor.R);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType backgroundGreen = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType((int)backgroundColor.G);
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType backgroundBlue = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType((int)backgroundColor.B);
        // The reply byte array is wrapped in a MemoryStream that is disposed when the method
        // returns.
        using (MemoryStream stream = new MemoryStream((byte[])channel.CallMethod(StringResourceCache.GetCachedString(-1440410956), new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[]{signatureIdArgument, flagArgument, width, height, penWidthArgument, pressureModeArgument, penAlpha, penRed, penGreen, penBlue, backgroundAlpha, backgroundRed, backgroundGreen, backgroundBlue}, typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.ByteArrayDataType)))) {
            // Image.FromStream needs its stream for the image's lifetime. The decoded image is
            // therefore copied into a new Bitmap, which stays usable after the stream is disposed.
            return new Bitmap(Image.FromStream((Stream)stream));
        }
    }
    /// <summary>
    /// Uploads an image under a name only when the remote copy differs. The remote side returns a
    /// stored hash for the name, and an empty reply means nothing is stored, which forces the
    /// upload. Otherwise the SHA-1 of the local PNG bytes is compared with the reply, first by
    /// length and then byte by byte. Any difference triggers the upload.
    /// </summary>
    public static void UploadImageIfChanged(quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.AbstractRemoteChannel channel, string name, Image image) {
        bool changed;
        int index;
        byte[] remoteHash;
        // The PNG bytes are produced before the query because both the hash and the upload use
        // them. A null image yields an empty array, which is hashed like any other.
        byte[] imageData = EncodeImageToPng(channel, image);
        remoteHash = (byte[])channel.CallMethod(StringResourceCache.GetCachedString(-1440410850), new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[]{new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType(name)}, typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.ByteArrayDataType));
        // Example: a zero-length reply sets changed to true and skips hashing entirely.
        changed = remoteHash.Length == 0;
        if (!changed) {
            byte[] localHash = new System.Security.Cryptography.SHA1Managed().ComputeHash(imageData);
            // A length mismatch, e.g. a 16-byte reply against the 20-byte SHA-1, counts as changed
            // without comparing contents.
            changed = !localHash.Length.Equals(remoteHash.Length);
            if (!changed) {
                // The loop stops at the first differing byte. If all bytes match, changed stays
                // false and nothing is sent.
                for (index = 0; index < remoteHash.Length; index++) {
                    if (!remoteHash[index].Equals(localHash[index])) {
                        changed = true;
                        break;
                    }
                }
            }
        }
        if (changed) {
            // The upload sends the name and the same PNG bytes that were hashed.
            channel.CallMethod(StringResourceCache.GetCachedString(-1440410779), new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[]{new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType(name), new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.ByteArrayDataType(imageData)}, typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.VoidDataType));
        }
    }
}
