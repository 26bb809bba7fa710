using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Utilities.ImageProcessing;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

/// <summary>
/// the RemoteChannelCommands class provides methods to access devices on a remote machine
/// </summary>
internal sealed partial class RemoteChannelCommands
{
    /// <summary>
    ///  gets the device state of the remote device
    /// </summary>
    /// <param name="remoteChannel">the command & control channel to be used</param>
    /// <returns>returns the device state</returns>
    public static States ReadState(AbstractRemoteChannel remoteChannel)
    {
        // The call takes no real arguments, so a single VoidDataType is passed. The signed 32-bit
        // result is converted to States.
        return (States) (int)
            remoteChannel.CallMethod(StringResourceCache.GetCachedString(-1440412489), new DataType[]
                            {
                                new VoidDataType()
                            }, typeof(SignedInt32DataType) );
    }

    /// <summary>
    /// set the pen state on the remote device
    /// </summary>
    /// <param name="remoteChannel">the command & control channel to be used</param>
    /// <param name="pressureLow">pressure slider value for -pressure-</param>
    /// <param name="triggerLevel1">pressure trigger for trigger level 1</param>
    /// <param name="triggerLevel2">pressure trigger for trigger level 2</param>
    public static void SendConfiguration(AbstractRemoteChannel remoteChannel, int pressureLow, int triggerLevel1, int triggerLevel2, bool trigger1_temporary, bool trigger2_temporary, bool trigger1_deactivated, bool trigger2_deactivated)
    {
        // Arguments are positional. The order of the three ints and four bools must match what the
        // remote side expects.
        remoteChannel.CallMethod(StringResourceCache.GetCachedString(-1440412544), new DataType[]
                                                                      {
                                                                          new SignedInt32DataType(pressureLow), 
                                                                          new SignedInt32DataType(triggerLevel1), 
                                                                          new SignedInt32DataType(triggerLevel2), 
                                                                          new BoolDataType(trigger1_temporary), 
                                                                          new BoolDataType(trigger2_temporary),  
                                                                          new BoolDataType(trigger1_deactivated), 
                                                                          new BoolDataType(trigger2_deactivated)
                                                                      }, typeof(VoidDataType));
    }

    /// <summary>
    /// sends an arbitrary (24 bit) image to the remote device to be displayed
    /// </summary>
    /// <param name="remoteChannel">command & control channel to be used</param>
    /// <param name="image">the 24bit (bitmap) image to be displayed</param>
    public static void SendImage(AbstractRemoteChannel remoteChannel, Bitmap image)
    {
        // send image  
        byte[] imageData = (remoteChannel.ProtocolVersion >= 4) ? StepOverImage.CopyToStepOverImage(image) : RemoteChannelCommands3.ImageToPngBytes(remoteChannel, image);

        remoteChannel.CallMethod(StringResourceCache.GetCachedString(-1440412467), 
               new DataType[] { 
                                    new ZlibCompressedByteArrayDataType(imageData)
                                }, typeof(VoidDataType));
    }

    /// <summary>
    /// sends the given data compressed, together with the device type id
    /// </summary>
    /// <param name="remoteChannel">The remote channel.</param>
    /// <param name="deviceTypeId">the device type id</param>
    /// <param name="data">the data to be sent</param>
    public static void SendCompressedData(AbstractRemoteChannel remoteChannel, int deviceTypeId, byte[] data)
    {
        // The device type id goes first and the compressed payload second. The remote side depends
        // on this order.
        remoteChannel.CallMethod(StringResourceCache.GetCachedString(-1440412447), 
               new DataType[] { 
                                    new SignedInt32DataType(deviceTypeId),
                                    new ZlibCompressedByteArrayDataType(data)
                                }, typeof(VoidDataType));
    }

    /// <summary>
    /// stops the extra image display on the remote device and reenables live strokes
    /// </summary>
    /// <param name="remoteChannel">The remote channel.</param>
    public static void SendCommand(AbstractRemoteChannel remoteChannel)
    {
        // Has no real arguments, so it passes a single VoidDataType, like ReadState.
        remoteChannel.CallMethod(StringResourceCache.GetCachedString(-1440412474), 
            new DataType[] { 
                new VoidDataType() 
            }, typeof(VoidDataType));
    }

    /// <summary>
    /// Sends the image the same way as the two-argument overload, plus the rectangle as X, Y,
    /// Width, Height and the text encoded as UTF-8.
    /// </summary>
    public static void SendImage(AbstractRemoteChannel remoteChannel, Bitmap image, Rectangle imageRectangle, string text)
    {
        byte[] imageData = (remoteChannel.ProtocolVersion >= 4) ? StepOverImage.CopyToStepOverImage(image) : RemoteChannelCommands3.ImageToPngBytes(remoteChannel, image);

        remoteChannel.CallMethod(StringResourceCache.GetCachedString(-1440412639),
               new DataType[] { 
                                    new ZlibCompressedByteArrayDataType(imageData),
                                    new SignedInt32DataType(imageRectangle.X),
                                    new SignedInt32DataType(imageRectangle.Y),
                                    new SignedInt32DataType(imageRectangle.Width),
                                    new SignedInt32DataType(imageRectangle.Height),
                                    new Utf8StringDataType(text)
                                }, typeof(VoidDataType));
    }
}
