/*
 * Numeric tags, 0 to 4, identifying the kind of data packet exchanged over the Android accessory
 * connection.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
    [CLSCompliant(false)]
    public enum AccessoryType
    {
        DeviceInformationAccessoryData = 0,
        SignatureTaskAccessoryData = 1,
        ExchangeEncryptionPublicKeyAccessoryData = 2,
        EncryptedSignaturePacketAccessoryData = 3,
        ClickableAreaClickedAccessoryData = 4
    }
}
