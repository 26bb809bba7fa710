/*
 * Sends the three vendor control requests of Android Open Accessory 1.0 over a WinUSB handle:
 * asking for the supported protocol version, sending identifying strings, and asking the device to
 * restart in accessory mode. The class keeps no state, so the caller must issue the calls in
 * order, usually version query, then strings, then start. Each call returns whether the control
 * transfer succeeded, and the version query returns the protocol found.
 */
using System;
using System.Text;

using quateza.Sdk.Utilities.Native;

using static quateza.Sdk.Utilities.Native.WinUsb;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native
{
    public static class AndroidOpenAccessoryProtocol
    {
        #region Values
        public enum AndroidOpenAccessoryProtocolType
        {
            /// <summary>
            /// The numeric values of this enum are not sent to the device; only the version number
            /// it reports is.
            /// </summary>
            AOAv1 = 0,
            AOAv2
        }

        public enum AndroidOpenAccessoryIdentifierType
        {
            /// <summary>
            /// The numeric value of each identifier is sent as the string index of the send-string
            /// request, so the order of the members matters.
            /// </summary>
            Manufacturer = 0,
            ModelName,
            Description,
            Version,
            Uri,
            SerialNumber
        }
        #endregion

        #region AOA 1.0
        /// <summary>
        /// Returns null when the transfer fails, when no bytes arrive, or when the device reports
        /// version 0.
        /// </summary>
        public static AndroidOpenAccessoryProtocolType? RequestAndroidOpenAccessoryProtocolType(IntPtr winUsbHandle)
        {
            // ACCESSORY_GET_PROTOCOL
            var setupPacket = new WINUSB_SETUP_PACKET
            {
                RequestType = 0x80 | (0x02 << 5),
                Request = 51,
                Value = 0,
                Index = 0,
                Length = 2
            };

            var versionBytes = new byte[setupPacket.Length];
            uint bytesWritten = 0;
            if (WinUsb_ControlTransfer(winUsbHandle, setupPacket, versionBytes, (uint)setupPacket.Length, ref bytesWritten, IntPtr.Zero) &&
                bytesWritten > 0)
            {
                // A single byte received is treated as version 1, because a 16-bit version cannot
                // be assembled from it.
                if (Math.Min(bytesWritten, 2) < 2)
                {
                    return AndroidOpenAccessoryProtocolType.AOAv1;
                }

                // The version is little-endian: bytes {2, 0} give 2, so AOAv2 is returned, and any
                // version of 2 or above also maps to AOAv2.
                var version = versionBytes[0] | (versionBytes[1] << 8);
                if (version == 1)
                {
                    return AndroidOpenAccessoryProtocolType.AOAv1;
                }

                if (version >= 2)
                {
                    return AndroidOpenAccessoryProtocolType.AOAv2;
                }
            }

            return null;
        }

        /// <summary>
        /// Null or empty values send nothing and return false.
        /// </summary>
        public static bool SetAndroidOpenAccessoryIdentifier(IntPtr winUsbHandle, AndroidOpenAccessoryIdentifierType identifierType, string identifierValue)
        {
            if(!string.IsNullOrEmpty(identifierValue))
            {
                var identifierValueBytesRaw = Encoding.UTF8.GetBytes(identifierValue);
                // The buffer holds the UTF-8 bytes plus a terminating zero, capped at 256. For
                // example, "abcd" gives 5 bytes, while 300 bytes of text are truncated to 255
                // bytes plus the zero. Truncation can split a multi-byte character.
                var identifierValueBytes = new byte[Math.Min(256, identifierValueBytesRaw.Length + 1)];

                // max 256 bytes, 0-terminated string
                Array.Copy(identifierValueBytesRaw, identifierValueBytes, identifierValueBytes.Length - 1);
                identifierValueBytes[identifierValueBytes.Length - 1] = 0;

                // ACCESSORY_SEND_STRING
                var setupPacket = new WINUSB_SETUP_PACKET
                {
                    RequestType = 0x00 | (0x02 << 5),
                    Request = 52,
                    Value = 0,
                    Index = (ushort)identifierType,
                    Length = (ushort)identifierValueBytes.Length
                };

                uint bytesWritten = 0;
                return WinUsb_ControlTransfer(winUsbHandle, setupPacket, identifierValueBytes, (uint)setupPacket.Length, ref bytesWritten, IntPtr.Zero);
            }

            return false;
        }

        public static bool AskDeviceToStartInAccessoryMode(IntPtr winUsbHandle)
        {
            // ACCESSORY_START
            var setupPacket = new WINUSB_SETUP_PACKET
            {
                RequestType = 0x00 | (0x02 << 5),
                Request = 53,
                Value = 0,
                Index = 0,
                Length = 0
            };

            uint bytesWritten = 0;
            // Zero-length request with no data stage. The device is expected to disconnect and
            // re-enumerate in accessory mode, so the handle is unlikely to stay usable afterwards.
            return WinUsb_ControlTransfer(winUsbHandle, setupPacket, new byte[0], 0, ref bytesWritten, IntPtr.Zero);
        }
        #endregion
    }
}
