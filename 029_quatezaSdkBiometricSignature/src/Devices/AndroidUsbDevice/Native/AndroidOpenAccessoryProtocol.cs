using System;
using System.Text;
using quateza.Sdk.Biometric.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native
{
    /// <summary>
    ///     This class gives commands to know how to request the Android
    ///     Open Accessory protocol type of an Android device and how
    ///     to prepare the Android device to start in accessory mode.
    /// </summary>
    public static class AndroidOpenAccessoryProtocol
    {
        /// <summary>
        ///     The Android open accessory protocol type of an Android device. 
        ///     Order of definition is important.
        /// </summary>
        public enum AndroidOpenAccessoryProtocolType
        {
            /// <summary>
            /// Sending this value as the protocol response index would depend on this order, so the
            /// numbers must stay as declared.
            /// </summary>
            AOAv1 = 0,
            AOAv2 = 1
        }

        /// <summary>
        ///     The Android open accessory identifier of an Android device. 
        ///     Order of definition is important.
        /// </summary>
        public enum AndroidOpenAccessoryIdentifierType
        {
            /// <summary>
            /// These values are sent as the index of ACCESSORY_SEND_STRING, so each number must
            /// keep its position.
            /// </summary>
            Manufacturer = 0x00,
            ModelName = 1,
            Description = 2,
            Version = 3,
            Uri = 4,
            SerialNumber = 5
        }

        /// <summary>
        ///     Requests the Android Open Accessory protocol type of the device.
        /// </summary>
        /// <param name="winUsbHandle">
        ///     The WinUsb USB file handle which has been retrieved by calling
        ///     <see cref="WinUsb.WinUsb_Initialize"/>.
        /// </param>
        /// <returns>Returns a proper Android open accessory protocol type or null if failed.</returns>
        public static AndroidOpenAccessoryProtocolType? RequestAndroidOpenAccessoryProtocolType(IntPtr winUsbHandle)
        {
            // 0b11000000 means device to host, vendor request, recipient device. A 2-byte response
            // buffer is requested.
            var winUsb = new WINUSB_SETUP_PACKET
            {
                RequestType = 0b11000000, /* direction To Host, Vendor type, receive device */
                Request = 51, /* ACCESSORY_GET_PROTOCOL */
                Value = 0,
                Index = 0,
                Length = sizeof(short),
            };

            uint transferred = 0;
            var response = new byte[winUsb.Length];
            if (WinUsb.WinUsb_ControlTransfer(winUsbHandle, winUsb, response, winUsb.Length,
                ref transferred, IntPtr.Zero) && (transferred > 0))
            {
                // The control transfer must succeed and return at least one byte. The response is
                // the little-endian protocol version: 2 or higher is AOAv2, 1 is AOAv1, 0 means unsupported.
                var version = response[0] | (response[1] << 8);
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
        ///     Sets an string android open accessory parameter (e.g. the manufacturer name
        ///     of the device).
        /// </summary>
        /// <param name="winUsbHandle">
        ///     The WinUsb USB file handle which has been retrieved by calling
        ///     <see cref="WinUsb.WinUsb_Initialize"/>.
        /// </param>
        /// <param name="identifierType">The android open accessory parameter type</param>
        /// <param name="identifierValue">The value of the parameter</param>
        /// <returns>
        ///     True if the identifier string was set successfully, otherwise false.
        /// </returns>
        public static bool SetAndroidOpenAccessoryIdentifier(
            IntPtr winUsbHandle, AndroidOpenAccessoryIdentifierType identifierType, string identifierValue)
        {
            // A null or empty value is never sent and yields false.
            if (!string.IsNullOrEmpty(identifierValue))
            {
                var identifier = Encoding.UTF8.GetBytes(identifierValue);
                // UTF-8 bytes plus a 0 byte, capped at 256. "Hello" gives 6 bytes. A 300-byte
                // string is cut to 255 bytes plus the 0 byte, possibly in the middle of a
                // multibyte character.
                var identifierWith0Terminator = new byte[Math.Min(256, identifier.Length + 1)];
                Array.Copy(identifier, identifierWith0Terminator, identifierWith0Terminator.Length - 1);
                identifierWith0Terminator[identifierWith0Terminator.Length - 1] = 0;


                var winUsb = new WINUSB_SETUP_PACKET {
                RequestType = 0b01000000, /* direction To Device, Vendor type, receive device */
                Request = 52, /* ACCESSORY_SEND_STRING */
                Value = 0,
                Index = (ushort) identifierType /* where the value of the enum is used, order if declaration important! */,
                Length = (ushort) identifierWith0Terminator.Length,
                /* the identifier string - UTF-8 encoded with a 0 terminating char at max of 255 chars + 0 byte char */
            };

                uint transferred = 0;
                return WinUsb.WinUsb_ControlTransfer(winUsbHandle, winUsb, identifierWith0Terminator, winUsb.Length,
                    ref transferred, IntPtr.Zero);
            }
            return false;
        }

        /// <summary>
        ///     Asks the device to start in identified mode.
        /// </summary>
        /// <param name="winUsbHandle">
        ///     The WinUsb USB file handle which has been retrieved by calling
        ///     <see cref="WinUsb.WinUsb_Initialize"/>.
        /// </param>
        /// <returns>
        ///     True if the accessory mode can now be requested (in fact start()ed)
        ///     from client to device side or false else.
        ///     Note: This method just asks the device to prepare itself to accept an accessory
        ///     request, it does not yet request the operation mode (use WinUsb.AndroidUsbProtocol.AndroidUsbAccessoryRequest.RequestAccessoryOperationMode).
        ///     Note: Currently (AF-002) the user has to confirm on the device itself "Start in accessory mode" otherwise
        ///     the AOAv2 functionality is basically not available. => We don't want the user to have to confirm this
        ///     in every session. That means we need to find the right value for
        ///     "adb shell am broadcast -a com.android.systemui.action.toggle_start_usb -es from <VALUE>"
        ///     which disables this requirement. This method have to ask with the value 1, because this enables
        ///     accessory mode (see "/frameworks/base/packages/SystemUI/src/com/android/systemui/ statusbar/phone/StatusBar.java"):
        ///     mUsbDebuggingAlwaysAllowed = intent.getIntExtra("from", -1) != 0 && Secure.getInt(mContext.getContentResolver(), Secure.ADB_ENABLED, 0) != 0;
        ///     => adb at describes by Google as "Android Debug Bridge", it's a command line line tool to "is a versatile command line tool that lets you communicate with a device.
        ///     The adb command facilitates a variety of device actions, such as installing and debugging apps, and it provides access to a Unix shell that you can use to run
        ///     a variety of commands on a device. It is a client-server program that includes three components: A client, which sends commands. The
        ///     client runs on your development machine. You can invoke a client from a command-line terminal by issuing adb commands.
        ///         Other Android tools such as the ADT plugin and DDMS also create adb clients. A daemon (adbd), which runs commands on a device. The daemon runs as a background process
        ///         on each device. A server, which manages communication between the client and the daemon. The server runs as a background process on your development machine". Check also
        ///         http://developer.android.com/tools/help/adb.html and http://www.adbshell.com/
        /// </returns>
        public static bool AskDeviceToStartInAccessoryMode(IntPtr winUsbHandle)
        {
            // This request has no data stage, so the length is 0 and an empty buffer is passed.
            var winUsb = new WINUSB_SETUP_PACKET {
                RequestType = 0b01000000, /* direction To Device, Vendor type, receive device */
                Request = 53, /* ACCESSORY_START */
                Value = 0,
                Index = 0,
                Length = 0
            };

            uint transferred = 0;
            return WinUsb.WinUsb_ControlTransfer(
                winUsbHandle, winUsb, new byte[0], 0, ref transferred, IntPtr.Zero);
        }
    }
}
