/*
 * Reads the physical dimensions of a stored signature from the remote side in one call. The
 * signature id goes out as a single integer. The reply is one integer followed by six doubles,
 * which are mapped by position into a SignatureRealSize.
 */
using System.Drawing;

internal sealed class SignatureSizeReader {
    public static quateza.Sdk.Biometric.Signature.Types.Signature.SignatureRealSize GetSignatureRealSize(quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.AbstractRemoteChannel channel, int signatureId) {
        quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType signatureIdArgument = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(signatureId);
        object[] result = channel.CallMethod(StringResourceCache.GetCachedString(-1440413597), new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[]{signatureIdArgument}, new System.Type[]{typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType), typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedFloat64DataType), typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedFloat64DataType), typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedFloat64DataType), typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedFloat64DataType), typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedFloat64DataType), typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedFloat64DataType)});
        // Entry 0 is cast to MetricUnits. Entries 1 and 2 become PhysicalPosition, 3 and 4
        // PhysicalSize, and 5 and 6 DevicePhysicalSize, each double narrowed to float. For
        // example, entries 3 and 4 of 120.0 and 40.0 give PhysicalSize(120f, 40f).
        return new quateza.Sdk.Biometric.Signature.Types.Signature.SignatureRealSize(){MetricUnit = (quateza.Sdk.Utilities.Conversion.MetricUnits)(int)result[0], PhysicalPosition = new PointF((float)(double)result[1], (float)(double)result[2]), PhysicalSize = new SizeF((float)(double)result[3], (float)(double)result[4]), DevicePhysicalSize = new SizeF((float)(double)result[5], (float)(double)result[6])};
    }
}
