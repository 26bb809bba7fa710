/*
 * Static helpers that wrap .NET values in typed data-type objects and invoke named methods on an
 * AbstractRemoteChannel. One reads the screen resolution back as a Size. Two push a string and the
 * SDK's biometric-encryption certificate bytes. The last sends a LOCK_VIEW request carrying text,
 * bitmap placement, an optional bitmap and a tint. No state is kept between calls; each method
 * builds its argument array and makes exactly one CallMethod call, with no try/catch, so any
 * exception from the channel or from conversion reaches the caller unchanged.
 */
using System.Drawing;
using quateza.Sdk;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

/// <summary>
/// This is intended only for internal .NET wrapper RemoteChannel usage.
/// </summary>
internal sealed class DisplayCommands
{
    /// <summary>
    /// This is intended only for internal .NET wrapper RemoteChannel usage.
    /// </summary>
    /// <param name="remoteChannel"></param>
    /// <returns></returns>
    public static Size GetSize(AbstractRemoteChannel remoteChannel)
    {
        // Passes a single VoidDataType as the argument list and names two SignedInt32DataType
        // result types, so the returned array is expected to hold two values in that order.
        object[] results = remoteChannel.CallMethod(RemoteConfigurationMethod.GET_SCREEN_RESOLUTION, new[] { new VoidDataType() }, typeof(SignedInt32DataType), typeof(SignedInt32DataType));

        // Element 0 becomes the width and element 1 the height, so a reply of 1280 and 800 yields
        // Size(1280, 800). The casts unbox, so a result that is not a boxed int throws
        // InvalidCastException, and a reply with fewer than two elements throws
        // IndexOutOfRangeException.
        return new Size((int)results[0], (int)results[1]);
    }

    /// <summary>
    /// This is intended only for internal .NET wrapper RemoteChannel usage.
    /// </summary>
    /// <param name="remoteChannel"></param>
    /// <param name="certificateThumbprint"></param>
    /// <returns></returns>
    public static void SendText(AbstractRemoteChannel remoteChannel, string certificateThumbprint)
    {
        // Sends the string as UTF-8 under SET_CERTIFICATE_THUMBPRINT. This uses the overload that
        // takes a result-type array and a trailing 2000, which GetSize and SendImageOverlay do not
        // pass. Any value returned by the call is ignored.
        remoteChannel.CallMethod(RemoteConfigurationMethod.SET_CERTIFICATE_THUMBPRINT, new DataType[] { new Utf8StringDataType(certificateThumbprint) }, new[] { typeof(VoidDataType) }, 2000);
    }

    /// <summary>
    /// This is intended only for internal .NET wrapper RemoteChannel usage.
    /// </summary>
    /// <param name="remoteChannel"></param>
    /// <returns></returns>
    public static void SendCertificate(AbstractRemoteChannel remoteChannel)
    {
        // The certificate is fetched from SdkResources on every call; nothing is cached here, so
        // repeated calls fetch and send it again.
        var certificate = SdkResources.GetBiometricDataEncryptionCertificate();
        // Only the certificate's RawData byte array is sent, wrapped as a ByteArrayDataType, with
        // the same trailing 2000 argument as SendText.
        remoteChannel.CallMethod(RemoteConfigurationMethod.SET_ENCRYPTION_MATERIAL_FOR_BIOMETRIC_DATA, new DataType[] { new ByteArrayDataType(certificate.RawData) }, new[] { typeof(VoidDataType) }, 2000);
    }

    /// <summary>
    /// This is intended only for internal .NET wrapper RemoteChannel usage.
    /// </summary>
    /// <param name="remoteChannel"></param>
    /// <param name="text"></param>
    /// <param name="showStandardBitmap"></param>
    /// <param name="showStandardBitmapTop"></param>
    /// <param name="showStandardBitmapBottom"></param>
    /// <param name="standardBitmap"></param>
    /// <param name="standardBitmapTint"></param>
    /// <returns></returns>
    public static void SendImageOverlay(AbstractRemoteChannel remoteChannel,
                                       string text,
                                       bool showStandardBitmap,
                                       int showStandardBitmapTop,
                                       int showStandardBitmapBottom,
                                       Image standardBitmap,
                                       Color standardBitmapTint)
    {
        //---remote channel parameters------------------------------------------------------
        var remoteChannelTextParameter = new Utf8StringDataType(text);
        var remoteChannelShowStandardBitmapParameter = new BoolDataType(showStandardBitmap);
        var remoteChannelShowStandardBitmapTopParameter = new SignedInt32DataType(showStandardBitmapTop);
        var remoteChannelShowStandardBitmapBottomParameter = new SignedInt32DataType(showStandardBitmapBottom);
        // The tint is split into four separate Int32 arguments, alpha first, each in 0 to 255. For
        // example, Color.FromArgb(255, 0, 128, 0) is sent as 255, 0, 128, 0.
        var remoteChannelStandardBitmapTintAParameter = new SignedInt32DataType(standardBitmapTint.A);
        var remoteChannelStandardBitmapTintRParameter = new SignedInt32DataType(standardBitmapTint.R);
        var remoteChannelStandardBitmapTintGParameter = new SignedInt32DataType(standardBitmapTint.G);
        var remoteChannelStandardBitmapTintBParameter = new SignedInt32DataType(standardBitmapTint.B);

        // A null bitmap is sent as an empty byte array instead of being dropped. This keeps the
        // argument list at nine entries with every value in the same position.
        var remoteChannelStandardBitmapParameter = new byte[0];
        if (standardBitmap != null)
        {
            // The bitmap is converted by RemoteChannelCommands3.ImageToPngBytes, which also
            // receives the channel.
            remoteChannelStandardBitmapParameter = RemoteChannelCommands3.ImageToPngBytes(remoteChannel, standardBitmap);
        }

        // Sends LOCK_VIEW with the arguments in this fixed order: text, show flag, top, bottom,
        // bitmap bytes, then A, R, G, B. Reordering the array changes which value fills each slot
        // of the call.
        remoteChannel.CallMethod(RemoteConfigurationMethod.LOCK_VIEW, new DataType[] { remoteChannelTextParameter,
                                                                                                    remoteChannelShowStandardBitmapParameter,
                                                                                                    remoteChannelShowStandardBitmapTopParameter,
                                                                                                    remoteChannelShowStandardBitmapBottomParameter,
                                                                                                    new ByteArrayDataType(remoteChannelStandardBitmapParameter),
                                                                                                    remoteChannelStandardBitmapTintAParameter,
                                                                                                    remoteChannelStandardBitmapTintRParameter,
                                                                                                    remoteChannelStandardBitmapTintGParameter,
                                                                                                    remoteChannelStandardBitmapTintBParameter },
            typeof(VoidDataType));
    }
}
