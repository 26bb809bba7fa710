/*
 * Exposes individual remote calls on an AbstractRemoteChannel as typed static methods. Each method
 * fetches a command name from StringResourceCache and wraps its arguments in
 * SignificantTransportProtocol data-type objects. It then lists the reply types it expects and
 * reads the returned object array back by position. Most calls pass 2000 as a fourth argument,
 * while QueryIntPair, GetBounds, SetToggle, GetDeviceInformation and SetActive use the overload
 * without it. The class has no fields, so each call stands alone.
 */
using System;
using System.Drawing;
using System.IO;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Utilities.Enumerations;
using SignificantTransportProtocol = quateza.Sdk.Utilities.SignificantTransportProtocol;

internal sealed class RemoteChannelCalls
{
    public static bool GetBoolState(AbstractRemoteChannel rc)
    {
        // The reply array holds one entry per expected type, so index 0 is the bool. Unboxing
        // throws InvalidCastException if that entry is not a boxed bool.
        var returnValue = (bool)(rc.CallMethod(StringResourceCache.GetCachedString(-1440412587), null, new[] { typeof(SignificantTransportProtocol.Content.BoolDataType) }, 2000)[0]);
        
        return returnValue;
    }

    public static object[] QueryBoolAndInt(AbstractRemoteChannel rc)
    {
        // The raw array is returned unchanged: element 0 corresponds to the bool type and element
        // 1 to the Int32 type, following the order of the expected-type list. Callers must unbox
        // them themselves.
        var returnValue = rc.CallMethod(StringResourceCache.GetCachedString(-1440412232), null, new[] { typeof(SignificantTransportProtocol.Content.BoolDataType), typeof(SignificantTransportProtocol.Content.SignedInt32DataType) }, 2000);
        
        return returnValue;
    }

    public static object[] RequestVoid(AbstractRemoteChannel rc)
    {
        // Only a void reply is expected, and the array is handed back without inspection.
        var returnValue = rc.CallMethod(StringResourceCache.GetCachedString(-1440412264), null, new[] { typeof(SignificantTransportProtocol.Content.VoidDataType) }, 2000);
        
        return returnValue;
    }

    public static ClockwiseRotation GetRotation(AbstractRemoteChannel rc)
    {
        // The int is cast straight to the enum. C# does not check enum casts, so a value outside
        // the defined members still comes back as a ClockwiseRotation.
        var returnValue = (int)rc.CallMethod(StringResourceCache.GetCachedString(-1440412166), null, new[] { typeof(SignificantTransportProtocol.Content.SignedInt32DataType) }, 2000)[0];
        
        return (ClockwiseRotation)returnValue;
    }

    public static void SetRotation(AbstractRemoteChannel rc, ClockwiseRotation newDisplayOrientation)
    {
        // The orientation is sent as its underlying Int32 value, and the void reply is discarded.
        rc.CallMethod(StringResourceCache.GetCachedString(-1440412193), new SignificantTransportProtocol.Content.DataType[] { new SignificantTransportProtocol.Content.SignedInt32DataType((int)newDisplayOrientation) }, new[] { typeof(SignificantTransportProtocol.Content.VoidDataType) }, 2000);
    }

    public static bool QueryIntPair(AbstractRemoteChannel rc, int mouseX, int mouseY)
    {
        // The two coordinates are sent as separate Int32 values, X first and then Y.
        var returnValue = (bool)rc.CallMethod(StringResourceCache.GetCachedString(-1440412356), new SignificantTransportProtocol.Content.DataType[] { new SignificantTransportProtocol.Content.SignedInt32DataType(mouseX), new SignificantTransportProtocol.Content.SignedInt32DataType(mouseY) }, new[] { typeof(SignificantTransportProtocol.Content.BoolDataType) })[0];
        
        return returnValue;
    }

    public static Rectangle GetBounds(AbstractRemoteChannel rc, int pageNumber, Size skeimageSize)
    {
        // Sends the page number followed by the image width and height, and expects four Int32
        // values in reply.
        object[] returnValues = rc.CallMethod(StringResourceCache.GetCachedString(-1440412387), new SignificantTransportProtocol.Content.DataType[] { new SignificantTransportProtocol.Content.SignedInt32DataType(pageNumber), new SignificantTransportProtocol.Content.SignedInt32DataType(skeimageSize.Width), new SignificantTransportProtocol.Content.SignedInt32DataType(skeimageSize.Height) }, new Type[] { typeof(SignificantTransportProtocol.Content.SignedInt32DataType), typeof(SignificantTransportProtocol.Content.SignedInt32DataType), typeof(SignificantTransportProtocol.Content.SignedInt32DataType), typeof(SignificantTransportProtocol.Content.SignedInt32DataType) });
        // Values map by position to X, Y, Width and Height. For example, a reply of {10, 20, 300,
        // 100} gives a rectangle at (10, 20) that is 300 wide and 100 high.
        var activeSignatureField = new Rectangle
        {
            X = (int)returnValues[0],
            Y = (int)returnValues[1],
            Width = (int)returnValues[2],
            Height = (int)returnValues[3]
        };

        return activeSignatureField;
    }
    
    public static int GetInt32(AbstractRemoteChannel rc)
    {
        var returnValue = (int)rc.CallMethod(StringResourceCache.GetCachedString(-1440412345), null, new[] { typeof(SignificantTransportProtocol.Content.SignedInt32DataType) }, 2000)[0];
        
        return returnValue;
    }

    /// <summary>
    /// Sends the page, a background image, the signature rectangle and pen settings in one call,
    /// and turns the byte array that comes back into a new Bitmap.
    /// </summary>
    public static Bitmap RenderSignatureImage(AbstractRemoteChannel rc, int pageNumber, Bitmap bmpBackground, Rectangle sigRect, int penWidth, quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.PressureMode pressureMode, Color penColor)
    {
        Bitmap returnBmp;
        // The background is encoded to PNG by RemoteCommands.EncodeImageToPng and wrapped as a
        // zlib-compressed byte array. The rectangle goes as Left, Top, Width and Height, the
        // pressure mode as its int value, and the colour as four ints A, R, G, B, each 0 to 255.
        // Reply element 0 is cast to byte[] and read through a MemoryStream.
        using (var ms = new MemoryStream((byte[])rc.CallMethod(StringResourceCache.GetCachedString(-1440411994), new SignificantTransportProtocol.Content.DataType[] { new SignificantTransportProtocol.Content.SignedInt32DataType(pageNumber), (new SignificantTransportProtocol.Content.ZlibCompressedByteArrayDataType((RemoteCommands.EncodeImageToPng(rc, bmpBackground)))), new SignificantTransportProtocol.Content.SignedInt32DataType(sigRect.Left), new SignificantTransportProtocol.Content.SignedInt32DataType(sigRect.Top), new SignificantTransportProtocol.Content.SignedInt32DataType(sigRect.Width), new SignificantTransportProtocol.Content.SignedInt32DataType(sigRect.Height), new SignificantTransportProtocol.Content.SignedInt32DataType(penWidth), new SignificantTransportProtocol.Content.SignedInt32DataType((int)pressureMode), new SignificantTransportProtocol.Content.SignedInt32DataType(penColor.A), new SignificantTransportProtocol.Content.SignedInt32DataType(penColor.R), new SignificantTransportProtocol.Content.SignedInt32DataType(penColor.G), new SignificantTransportProtocol.Content.SignedInt32DataType(penColor.B) }, new[] { typeof(SignificantTransportProtocol.Content.ByteArrayDataType) }, 2000)[0]))
        {
            // An image from Image.FromStream needs its stream open for as long as it is used.
            // Copying it into a new Bitmap gives a result that stays valid after the using block
            // disposes the stream.
            var localBitmap = new Bitmap(Image.FromStream(ms));

            returnBmp = localBitmap;
        }
        
        return returnBmp;
    }

    public static bool GetFlagStatus(AbstractRemoteChannel rc)
    {
        var returnValue = (bool)rc.CallMethod(StringResourceCache.GetCachedString(-1440412009), null, new[] { typeof(SignificantTransportProtocol.Content.BoolDataType) }, 2000)[0];
        
        return returnValue;
    }

    public static void SetBool(AbstractRemoteChannel rc, bool value)
    {
        // The bool is sent as the only argument, and the void reply is discarded.
        rc.CallMethod(StringResourceCache.GetCachedString(-1440411915), new SignificantTransportProtocol.Content.DataType[] { new SignificantTransportProtocol.Content.BoolDataType(value) }, new[] { typeof(SignificantTransportProtocol.Content.VoidDataType) }, 2000);
    }

    public static bool GetStatus(AbstractRemoteChannel rc)
    {
        var returnValue = (bool)rc.CallMethod(StringResourceCache.GetCachedString(-1440412117), null, new[] { typeof(SignificantTransportProtocol.Content.BoolDataType) }, 2000)[0];
        
        return returnValue;
    }

    public static void SetFlag(AbstractRemoteChannel rc, bool value)
    {
        // Has the same argument shape as SetBool but uses a different command key.
        rc.CallMethod(StringResourceCache.GetCachedString(-1440412146), new SignificantTransportProtocol.Content.DataType[] { new SignificantTransportProtocol.Content.BoolDataType(value) }, new[] { typeof(SignificantTransportProtocol.Content.VoidDataType) }, 2000);
    }

    public static void Reset(AbstractRemoteChannel rc)
    {
        // Sends no arguments and waits only for a void reply.
        rc.CallMethod(StringResourceCache.GetCachedString(-1440412063), null, new[] { typeof(SignificantTransportProtocol.Content.VoidDataType) }, 2000);
    }

    public static void SetBoolAndInt(AbstractRemoteChannel rc, bool displayWhenNotFocused, int display)
    {
        // Arguments go in array order, with the bool first and the int second.
        rc.CallMethod(StringResourceCache.GetCachedString(-1440412065), new SignificantTransportProtocol.Content.DataType[] { new SignificantTransportProtocol.Content.BoolDataType(displayWhenNotFocused), new SignificantTransportProtocol.Content.SignedInt32DataType(display) }, new[] { typeof(SignificantTransportProtocol.Content.VoidDataType) }, 2000);
    }

    public static quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types.UserClicked GetUserClick(AbstractRemoteChannel rc)
    {
        // The reply is unboxed as int and then narrowed to byte before the enum cast. In an
        // unchecked context only the low 8 bits remain, so 257 becomes 1.
        var returnValue = (byte)(int)rc.CallMethod(StringResourceCache.GetCachedString(-1440411722), null, new[] { typeof(SignificantTransportProtocol.Content.SignedInt32DataType) }, 2000)[0];
        
        return (quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types.UserClicked)returnValue;
    }
    
    public static void SetToggle(AbstractRemoteChannel rc, bool value)
    {
        // Same argument shape as SetBool and SetFlag, but without the fourth argument.
        rc.CallMethod(StringResourceCache.GetCachedString(-1440411679), new SignificantTransportProtocol.Content.DataType[] { new SignificantTransportProtocol.Content.BoolDataType(value) }, new[] { typeof(SignificantTransportProtocol.Content.VoidDataType) });
    }

    public static quateza.Sdk.Biometric.Signature.Types.Device.DeviceInformation GetDeviceInformation(AbstractRemoteChannel rc)
    {
        // The reply is read as a UTF-8 string and passed to DeviceInformation.FromXmlString to
        // build the result.
        var returnValue = quateza.Sdk.Biometric.Signature.Types.Device.DeviceInformation.FromXmlString((string)(rc.CallMethod(StringResourceCache.GetCachedString(-1440411706), null, new[] { typeof(SignificantTransportProtocol.Content.Utf8StringDataType) })[0]));
        return returnValue;
    }

    public static void SetActive(AbstractRemoteChannel rc, bool underGlassReset)
    {
        // The flag is sent as the single bool argument, and the void reply is discarded.
        rc.CallMethod(StringResourceCache.GetCachedString(-1440411902), new SignificantTransportProtocol.Content.DataType[] { new SignificantTransportProtocol.Content.BoolDataType(underGlassReset) }, new Type[] { typeof(SignificantTransportProtocol.Content.VoidDataType) });
    }
}
