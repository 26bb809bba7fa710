/*
 * Sends the three vendor control requests of the Android Open Accessory protocol over a WinUSB
 * handle: query the protocol version (51), send identifying strings (52), and request the switch
 * into accessory mode (53). The protocol expects them in that order. Each method reports failure
 * through its return value, either null or the WinUSB success flag, rather than by throwing.
 */
using quateza.Sdk.Biometric.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native
{
    public static class AndroidOpenAccessoryProtocol
    {
        #region Open Accessory Protocol method enums

        public enum AndroidOpenAccessoryProtocolType
        {
            AOAv1 = 0,
            AOAv2
        }

        public enum AndroidOpenAccessoryIdentifierType
        {
            Manufacturer = 0,
            ModelName,
            Description,
            Version,
            Uri,
            SerialNumber
        }

        #endregion

        /// <summary>
        /// Returns null when the transfer fails, transfers nothing, or the device reports version
        /// 0; RequestType 0xC0 makes it a vendor device-to-host request.
        /// </summary>
        public static AndroidOpenAccessoryProtocolType? RequestAndroidOpenAccessoryProtocolType(nint winUsbHandle)
        {
            WINUSB_SETUP_PACKET setupPacket = new WINUSB_SETUP_PACKET
            {
                RequestType = 0xC0,
                Request = 51,
                Value = 0,
                Index = 0,
                Length = 2 // acceptory protocol is 16 bit
            };

            byte[] data = new byte[setupPacket.Length];

            uint bytesTransferred = 0;

            bool success = WinUsb.WinUsb_ControlTransfer(winUsbHandle, setupPacket, data, (uint)setupPacket.Length, ref bytesTransferred, System.IntPtr.Zero);

            if (success && bytesTransferred > 0)
            {
                // The returned value is the little-endian protocol version: 1 is AOAv1, 2 or
                // higher AOAv2, 0 means accessory mode is not supported.
                var version = data[0] | (data[1] << 8);
                // Example: bytes {2, 0} give 2 and AOAv2, {1, 0} give 1 and AOAv1; any version
                // above 2 also maps to AOAv2.
                if (version >= 2)
                {
                    return AndroidOpenAccessoryProtocolType.AOAv2;
                }
                if (version == 1)
                {
                    return AndroidOpenAccessoryProtocolType.AOAv1;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false without any transfer for a null or empty string; identifierType's numeric
        /// value becomes the index that tells the device which string it receives.
        /// </summary>
        public static bool SetAndroidOpenAccessoryIdentifier(nint winUsbHandle, AndroidOpenAccessoryIdentifierType identifierType, string identifierValue)
        {
            if (!string.IsNullOrEmpty(identifierValue))
            {
                byte[] identifierValueBytes = System.Text.Encoding.UTF8.GetBytes(identifierValue);
                // The buffer holds the UTF-8 bytes plus a terminator, capped at 256 bytes.
                // Example: abc gives 3 bytes, a 4-byte buffer, 3 bytes copied and 0 at index 3. A
                // 300-byte string gives a 256-byte buffer whose last copied byte is overwritten by
                // the terminator, keeping 255 bytes.
                byte[] identifierValueNullTerminated = new byte[System.Math.Min(256, identifierValueBytes.Length + 1)];
                System.Array.Copy(identifierValueBytes, identifierValueNullTerminated, System.Math.Min(identifierValueBytes.Length, identifierValueNullTerminated.Length));
                identifierValueNullTerminated[identifierValueNullTerminated.Length - 1] = 0; // null terminated


                // RequestType 0x40 is a vendor host-to-device request carrying the terminated
                // string as its data.
                WINUSB_SETUP_PACKET setupPacket = new WINUSB_SETUP_PACKET
                {
                    RequestType = 0x40,
                    Request = 52,
                    Value = 0,
                    Index = (ushort)identifierType,
                    Length = (ushort)identifierValueNullTerminated.Length
                };

                uint bytesTransferred = 0;

                bool success = WinUsb.WinUsb_ControlTransfer(winUsbHandle, setupPacket, identifierValueNullTerminated, (uint)setupPacket.Length, ref bytesTransferred, System.IntPtr.Zero);

                return success;
            }

            return false;
        }

        /// <summary>
        /// Zero-length vendor OUT request; true only means the transfer was accepted, after which
        /// the protocol has the device leave the bus and return in accessory mode.
        /// </summary>
        public static bool AskDeviceToStartInAccessoryMode(nint winUsbHandle)
        {
            WINUSB_SETUP_PACKET setupPacket = new WINUSB_SETUP_PACKET
            {
                RequestType = 0x40,
                Request = 53,
                Value = 0,
                Index = 0,
                Length = 0
            };

            uint bytesTransferred = 0;

            bool success = WinUsb.WinUsb_ControlTransfer(winUsbHandle, setupPacket, new byte[0], 0, ref bytesTransferred, System.IntPtr.Zero);
            return success;
        }

    }
}
