using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using quateza.Sdk.Utilities.Native.Exceptions;

namespace quateza.Sdk.Utilities.Native
{
    /// <summary>
    /// A thin layer over winusb.dll. Each public wrapper calls the native entry point once, passes
    /// its result to ErrorHandling.CheckLastError, and then returns that same result.
    /// </summary>
    public sealed class WinUsb
    {
        public static IList<USBDeviceInfo> GetUsbDevices()
        {
            // Win32_USBHub is queried through WMI. Both the searcher and the result collection
            // hold COM resources and are disposed when the method returns.
            using (ManagementObjectSearcher usb = new ManagementObjectSearcher("SELECT * FROM Win32_USBHub"))
            using (ManagementObjectCollection usbDevices = usb.Get())
            {
                // Returns an empty list, never null, when no matching device is attached.
                var usbInfo = new List<USBDeviceInfo>();
                foreach (var usbDevice in usbDevices)
                {
                    // ToString throws if the DeviceID property is null, so the emptiness check
                    // below only guards against an empty string.
                    var deviceId = usbDevice["DeviceID"].ToString();

                    if (!string.IsNullOrEmpty(deviceId))
                    {
                        // Keeps only hubs whose device ID carries vendor 2249 and product 2000 or
                        // 2001; every other USB hub is ignored. The match is case sensitive and
                        // checks substrings.
                        if (deviceId.Contains("VID_2249&PID_2001") || deviceId.Contains("VID_2249&PID_2000"))
                        {
                            // The property values are cast directly to string, so any of them may
                            // be null in the returned info.
                            usbInfo.Add(new USBDeviceInfo((string) usbDevice.GetPropertyValue("Name"),
                                (string) usbDevice.GetPropertyValue("PNPDeviceID"),
                                (string) usbDevice.GetPropertyValue("Caption")));
                        }
                    }
                }
                return usbInfo;
            }
        }

        #region --[ Library Functions ]--

        /// <summary>
        /// SetLastError = true on every import lets the wrappers read the Win32 error code right
        /// after the call, before another P/Invoke can overwrite it.
        /// </summary>
        [DllImport("winusb.dll", EntryPoint = "WinUsb_Free", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool NativeFree(
            IntPtr winUsbHandle);

        /// <summary>
        /// Two overloads cover the same entry point. This one takes a raw pointer, so IntPtr.Zero
        /// can be passed for a synchronous transfer; the next one takes a NativeOverlapped by
        /// reference.
        /// </summary>
        [DllImport("winusb.dll", EntryPoint = "WinUsb_ControlTransfer", SetLastError = true)]
        private static extern bool NativeControlTransfer(
            IntPtr winUsbHandle,
            WINUSB_SETUP_PACKET setupPacket,
            byte[] buffer,
            uint bufferLength,
            ref uint lengthTransferred,
            IntPtr overlapped);

        [DllImport("winusb.dll", EntryPoint = "WinUsb_ControlTransfer", SetLastError = true)]
        private static extern bool NativeControlTransfer(
            IntPtr winUsbHandle,
            WINUSB_SETUP_PACKET setupPacket,
            byte[] buffer,
            uint bufferLength,
            ref uint lengthTransferred,
            ref NativeOverlapped overlapped);

        [DllImport("winusb.dll", EntryPoint = "WinUsb_FlushPipe", SetLastError = true)]
        private static extern bool NativeFlushPipe(
            IntPtr winUsbHandle,
            byte pipeId);

        [DllImport("winusb.dll", EntryPoint = "WinUsb_GetAssociatedInterface", SetLastError = true)]
        private static extern bool NativeGetAssociatedInterface(
            IntPtr winUsbHandle,
            byte associatedInterfaceIndex,
            out IntPtr associatedInterfaceHandle);

        /// <summary>
        /// Three overloads share the entry point and differ only in how the output buffer is
        /// marshalled: a device descriptor struct, a configuration descriptor struct, or a raw byte
        /// array.
        /// </summary>
        [DllImport("winusb.dll", EntryPoint = "WinUsb_GetDescriptor", SetLastError = true)]
        private static extern bool NativeGetDescriptor(
            IntPtr winUsbHandle,
            byte descriptorType,
            byte index,
            ushort languageID,
            out USB_DEVICE_DESCRIPTOR buffer,
            uint bufferLength,
            out uint lengthTransferred);

        [DllImport("winusb.dll", EntryPoint = "WinUsb_GetDescriptor", SetLastError = true)]
        private static extern bool NativeGetDescriptor(
            IntPtr winUsbHandle,
            byte descriptorType,
            byte index,
            ushort languageID,
            out USB_CONFIGURATION_DESCRIPTOR buffer,
            uint bufferLength,
            out uint lengthTransferred);

        [DllImport("winusb.dll", EntryPoint = "WinUsb_GetDescriptor", SetLastError = true)]
        private static extern bool NativeGetDescriptor(
            IntPtr winUsbHandle,
            byte descriptorType,
            byte index,
            ushort languageID,
            [Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer,
            uint bufferLength,
            out uint lengthTransferred);

        /// <summary>
        /// The wait argument is an int to match the native BOOL: nonzero blocks until completion
        /// and zero returns at once.
        /// </summary>
        [DllImport("winusb.dll", EntryPoint = "WinUsb_GetOverlappedResult", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool NativeGetOverlappedResult(
            IntPtr winUsbHandle,
            ref NativeOverlapped overlapped,
            ref uint lengthTransferred,
            int wait);

        [DllImport("winusb.dll", EntryPoint = "WinUsb_GetPipePolicy", SetLastError = true)]
        private static extern bool NativeGetPipePolicy(
            IntPtr winUsbHandle,
            byte pipeId,
            uint policyType,
            ref uint valueLength,
            out byte value);

        [DllImport("winusb.dll", EntryPoint = "WinUsb_GetPipePolicy", SetLastError = true)]
        private static extern bool NativeGetPipePolicy(
            IntPtr winUsbHandle,
            byte pipeId,
            uint policyType,
            ref uint valueLength,
            out uint value);

        /// <summary>
        /// The file handle has to stay open while the returned WinUSB handle is in use. The handle
        /// returned here is the one every later call takes, and WinUsb_Free releases it.
        /// </summary>
        [DllImport("winusb.dll", EntryPoint = "WinUsb_Initialize", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool NativeInitialize(
            SafeFileHandle winUsbFileHandle,
            out IntPtr winUsbHandle);

        [DllImport("winusb.dll", EntryPoint = "WinUsb_QueryInterfaceSettings", SetLastError = true)]
        private static extern bool NativeQueryInterfaceSettings(
            IntPtr winUsbHandle,
            byte alternateInterfaceNumber,
            out USB_INTERFACE_DESCRIPTOR usbInterfaceDescriptor);

        [DllImport("winusb.dll", EntryPoint = "WinUsb_QueryPipe", SetLastError = true)]
        private static extern bool NativeQueryPipe(
            IntPtr winUsbHandle,
            byte alternateInterfaceNumber,
            byte pipeIndex,
            out WINUSB_PIPE_INFORMATION pipeInformation);

        [DllImport("winusb.dll", EntryPoint = "WinUsb_ReadPipe", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool NativeReadPipe(
            IntPtr winUsbHandle,
            byte pipeId,
            byte[] buffer,
            uint bufferLength,
            out uint lengthTransferred,
            IntPtr overlapped);

        [DllImport("winusb.dll", EntryPoint = "WinUsb_ResetPipe", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool NativeResetPipe(
            IntPtr winUsbFileHandle,
            byte pipeId);

        [DllImport("winusb.dll", EntryPoint = "WinUsb_SetPipePolicy", SetLastError = true)]
        private static extern bool NativeSetPipePolicy(
            IntPtr winUsbHandle,
            byte pipeId,
            uint policyType,
            uint valueLength,
            ref byte value);

        [DllImport("winusb.dll", EntryPoint = "WinUsb_SetPipePolicy", SetLastError = true)]
        private static extern bool NativeSetPipePolicy(
            IntPtr winUsbHandle,
            byte pipeId,
            uint policyType,
            uint valueLength,
            ref uint value);

        [DllImport("winusb.dll", EntryPoint = "WinUsb_WritePipe", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool NativeWritePipe(
            IntPtr winUsbHandle,
            byte pipeId,
            byte[] buffer,
            uint bufferLength,
            out uint lengthTransferred,
            IntPtr overlapped);

        #endregion
        #region --[ Library Wrapper ]--

        /// <summary>
        ///     This routine frees the WinUSB interface handle.
        /// </summary>
        /// <param name="winUsbHandle">Handle created by a call to WinUsb_Initialize.</param>
        /// <returns>
        ///     <see cref="Boolean" />
        /// </returns>
        public static bool WinUsb_Free(
            IntPtr winUsbHandle)
        {
            var retValue = NativeFree(winUsbHandle);
            // Every wrapper uses this pattern. Because the native error state is checked
            // immediately after the call, no other API call may be placed between the two lines.
            ErrorHandling.CheckLastError<SdkNativeException>(retValue);
            return retValue;
        }

        /// <summary>
        ///     Utilizes overlapped IO to get the result of the last IO back from the device.
        /// </summary>
        /// <param name="winUsbHandle">Handle created by a call to WinUsb_Init.</param>
        /// <param name="overlapped">This variable will contain the result of the IO operation.</param>
        /// <param name="lengthTransferred">This variable will contain an out value for the number of bytes transferred to or from the device.</param>
        /// <param name="wait">Specifies whether the function should wait for the pending overlappedW I/O request to complete before returning.
        /// If this value is TRUE, the function will not return until the request is complete or has timed out.
        /// If this value is FALSE and the request would block (eg: the operation is not done yet), the function will return FALSE, and the GetLastError function will return the value ERROR_IO_INCOMPLETE
        /// </param>
        /// <returns>
        ///      <see cref="Boolean"/></returns>
        public static bool WinUsb_GetOverlappedResult(
            IntPtr winUsbHandle,
            ref NativeOverlapped overlapped,
            ref uint lengthTransferred,
            int wait)
        {
            var retValue = NativeGetOverlappedResult(winUsbHandle, ref overlapped, ref lengthTransferred, wait);
            // When wait is zero and the I/O is still pending, the native call returns false, so
            // this check also sees that case as a failure.
            ErrorHandling.CheckLastError<SdkNativeException>(retValue);
            return retValue;
        }

        /// <summary>
        ///     This routine Initializes WinUsb for the device.
        /// </summary>
        /// <param name="winUsbFileHandle">Safe file handle to the files for a WinUsb device.</param>
        /// <param name="winUsbHandle">A handle to the WinUsb's interface objects.</param>
        /// <returns>
        ///      <see cref="Boolean"/>
        /// </returns>
        /// <remarks>
        ///    The function's return value is a handle to the Windows USB object.
        ///    In this handle is returned the device information. You need this 
        ///    handle in every following call.
        /// </remarks>
        public static bool WinUsb_Initialize(
            SafeFileHandle winUsbFileHandle,
            out IntPtr winUsbHandle)
        {
            var retValue = NativeInitialize(winUsbFileHandle, out winUsbHandle);
            ErrorHandling.CheckLastError<SdkNativeException>(retValue);
            return retValue;
        }

        /// <summary>
        ///     This routine resets a pipe's state on the host and resets the data toggle to 0 on the device.
        /// </summary>
        /// <param name="winUsbFileHandle">A WinUSB handle of the device where the pipe to be reset resides.</param>
        /// <param name="pipeId">A byte that specifies which pipe should be reset.</param>
        /// <returns>
        ///     <see cref="Boolean"/>
        /// </returns>
        /// <remarks>
        /// This function is not supported for control pipes. 
        /// Use <see cref="WinUsb_FlushPipe"/> to reset control pipes. 
        /// </remarks>
        public static bool WinUsb_ResetPipe(
            IntPtr winUsbFileHandle,
            byte pipeId)
        {
            var retValue = NativeResetPipe(winUsbFileHandle, pipeId);
            ErrorHandling.CheckLastError<SdkNativeException>(retValue);
            return retValue;
        }
        /// <summary>
        ///     This routine transmits and writes data to the device's pipes.
        /// </summary>
        /// <param name="winUsbHandle">A WinUSB handle of the device where pipe resides.</param>
        /// <param name="pipeId">A byte that specifies which pipe the writing request is for. </param>
        /// <param name="buffer">The bytes to be transferred to the pipe.</param>
        /// <param name="bufferLength">The number of byte to transfer, contained in buffer.</param>
        /// <param name="lengthTransferred"> On synchronous return, will contain the number of bytes written to the pipe.
        /// If this parameter is non NULL on an overlapped IO operation, the function can return a failure 
        /// code such as ERROR_IO_PENDING. In this situation you should still check the value of
        /// lenghtTransferered, which may be non-zero.</param>
        /// <param name="overlapped">A NativeOverlapped structure that is used with overlapped I/O operations.</param>
        /// <returns>
        ///     <see cref="Boolean"/>
        /// </returns>
        public static bool WinUsb_WritePipe(
            IntPtr winUsbHandle,
            byte pipeId,
            byte[] buffer,
            uint bufferLength,
            out uint lengthTransferred,
            IntPtr overlapped)
        {
            var retValue = NativeWritePipe(winUsbHandle, pipeId, buffer, bufferLength, out lengthTransferred, overlapped);
            // With overlapped I/O a pending write also returns false, so the error check here sees
            // that case too; lengthTransferred may still be nonzero.
            ErrorHandling.CheckLastError<SdkNativeException>(retValue);
            return retValue;
        }

        /// <summary>
        ///     This routine transmits and reads data from the device's pipes.
        /// </summary>
        /// <param name="winUsbHandle">A WinUSB handle of the device where pipe resides.</param>
        /// <param name="pipeId">A byte that specifies which pipe the reading request is for. </param>
        /// <param name="buffer">The bytes to be transferred from the pipe.</param>
        /// <param name="bufferLength">The number of byte to receive.</param>
        /// <param name="lengthTransferred"> On synchronous return, will contain the number of bytes written to the buffer.
        /// If this parameter is non NULL on an overlapped IO operation, the function can return a failure 
        /// code such as ERROR_IO_PENDING. In this situation you should still check the value of
        /// lenghtTransferered, which may be non-zero.</param>
        /// <param name="overlapped">A NativeOverlapped structure that is used with overlapped I/O operations.</param>
        /// <returns>
        ///     <see cref="Boolean"/>
        /// </returns>
        public static bool WinUsb_ReadPipe(
            IntPtr winUsbHandle,
            byte pipeId,
            byte[] buffer,
            uint bufferLength,
            out uint lengthTransferred,
            IntPtr overlapped)
        {
            var retValue = NativeReadPipe(winUsbHandle, pipeId, buffer, bufferLength, out lengthTransferred, overlapped);
            ErrorHandling.CheckLastError<SdkNativeException>(retValue);
            return retValue;
        }

        /// <summary>
        ///     This routine sends control commands to the device.
        /// </summary>
        /// <param name="winUsbHandle">A WinUSB handle of the device where pipe resides.</param>
        /// <param name="setupPacket">A setup packet with the necessary parameters for the control command.</param>
        /// <param name="buffer">The buffer with the received data of a device control command.</param>
        /// <param name="bufferLength">Size of received data.</param>
        /// <param name="lengthTransferred">On synchronous return, will contain the number of bytes written to the buffer.</param>
        /// <param name="overlapped">A NativeOverlapped structure that is used with overlapped I/O operations.</param>
        /// <returns>
        ///     <see cref="Boolean"/>
        /// </returns>
        public static bool WinUsb_ControlTransfer(
            IntPtr winUsbHandle,
            WINUSB_SETUP_PACKET setupPacket,
            byte[] buffer,
            uint bufferLength,
            ref uint lengthTransferred,
            IntPtr overlapped)
        {
            var retValue = NativeControlTransfer(winUsbHandle, setupPacket, buffer, bufferLength, ref lengthTransferred, overlapped);
            ErrorHandling.CheckLastError<SdkNativeException>(retValue);
            return retValue;
        }

        /// <summary>
        ///     This routine sends control commands to the device.
        /// </summary>
        /// <param name="winUsbHandle">A WinUSB handle of the device where pipe resides.</param>
        /// <param name="setupPacket">A setup packet with the necessary parameters for the control command.</param>
        /// <param name="buffer">The buffer with the received data of a device control command.</param>
        /// <param name="bufferLength">Size of received data.</param>
        /// <param name="lengthTransferred">On synchronous return, will contain the number of bytes written to the buffer.</param>
        /// <param name="overlapped">A NativeOverlapped structure that is used with overlapped I/O operations.</param>
        /// <returns>
        ///     <see cref="Boolean"/>
        /// </returns>
        public static bool WinUsb_ControlTransfer(
            IntPtr winUsbHandle,
            WINUSB_SETUP_PACKET setupPacket,
            byte[] buffer,
            uint bufferLength,
            ref uint lengthTransferred,
            ref NativeOverlapped overlapped)
        {
            var retValue = NativeControlTransfer(winUsbHandle, setupPacket, buffer, bufferLength, ref lengthTransferred, ref overlapped);
            ErrorHandling.CheckLastError<SdkNativeException>(retValue);
            return retValue;
        }

        /// <summary>
        ///     This routine returns the Device Descriptor.
        /// </summary>
        /// <param name="winUsbHandle">A WinUSB handle of the device where pipe resides</param>
        /// <param name="index">A byte that specifies the descriptor index.</param>
        /// <param name="lengthTransferred">The address of a ULONG variable that receives the number of bytes that were copied to the Buffer.</param>
        /// <param name="languageID">A two-byte language ID value for the string to be retrieved. If language ID is zero, the device is queried for language ID.</param>
        /// <returns> 
        ///    <see cref="Boolean"/>
        ///    <see cref="USB_DEVICE_DESCRIPTOR"/>
        /// </returns>
        public static bool WinUsb_GetDescriptor(
            IntPtr winUsbHandle,
            byte index,
            out USB_DEVICE_DESCRIPTOR buffer,
            out uint lengthTransferred,
            ushort languageID = 0x0409 /*English is the default*/)
        {
            // A USB device descriptor is always 18 bytes (0x12). This length must match the
            // marshalled size of USB_DEVICE_DESCRIPTOR, or the native call writes past or short of
            // the struct.
            const uint DEVICE_DESCRIPTOR_SIZE = 0x12;

            // The descriptor type is fixed by the overload, so the index picks among descriptors
            // of that one type.
            var retValue = NativeGetDescriptor(winUsbHandle, (byte)USB_DESCRIPTOR_TYPE.DEVICE, index, languageID, out buffer, DEVICE_DESCRIPTOR_SIZE, out lengthTransferred);
            ErrorHandling.CheckLastError<SdkNativeException>(retValue);
            return retValue;
        }

        /// <summary>
        ///     This routine returns the configuration Descriptor.
        /// </summary>
        /// <param name="winUsbHandle">A WinUSB handle of the device where pipe resides</param>
        /// <param name="index">A byte that specifies the descriptor index.</param>
        /// <param name="lengthTransferred">The address of a ULONG variable that receives the number of bytes that were copied to the Buffer.</param>
        /// <param name="languageID">A two-byte language ID value for the string to be retrieved. If language ID is zero, the device is queried for language ID.</param>
        /// <returns>
        ///     <see cref="Boolean"/> 
        ///     <see cref="USB_CONFIGURATION_DESCRIPTOR"/>
        /// </returns>
        public static bool WinUsb_GetDescriptor(
            IntPtr winUsbHandle,
            byte index,
            out USB_CONFIGURATION_DESCRIPTOR buffer,
            out uint lengthTransferred,
            ushort languageID = 0x0409 /*English is the default*/)
        {
            // Only the 9-byte configuration header is requested. The interface and endpoint
            // descriptors that follow it on the device are not read by this overload.
            const uint CONFIGURATION_DESCRIPTOR_SIZE = 0x09;

            var retValue = NativeGetDescriptor(winUsbHandle, (byte)USB_DESCRIPTOR_TYPE.CONFIGURATION, index, languageID, out buffer, CONFIGURATION_DESCRIPTOR_SIZE, out lengthTransferred);
            ErrorHandling.CheckLastError<SdkNativeException>(retValue);
            return retValue;
        }

        /// <summary>
        ///     This routine returns the String Descriptor.
        /// </summary>
        /// <param name="winUsbHandle">A WinUSB handle of the device where pipe resides</param>
        /// <param name="index">A byte that specifies the descriptor index.</param>
        /// <param name="languageID">A two-byte language ID value for the string to be retrieved. If language ID is zero, the device is queried for language ID.</param>
        /// <returns> The String Descriptor</returns>
        public static string WinUsb_GetDescriptor(
            IntPtr winUsbHandle,
            byte index,
            ushort languageID = 0x0409 /*English is the default*/)
        {
            // A string descriptor's length field is one byte, so 256 bytes holds the largest
            // possible reply.
            var buffer = new byte[256]; //As per the WinUSB specifications, index 255 is the maximum
            // The return value is not kept here, so the only failure signal a caller gets is
            // whatever CheckLastError raises; on failure the buffer may be all zeros.
            ErrorHandling.CheckLastError<SdkNativeException>(
                NativeGetDescriptor(
                    winUsbHandle,
                    (byte)USB_DESCRIPTOR_TYPE.STRING,
                    index,
                    languageID,
                    buffer,
                    (uint)buffer.Length,
                    out var bytes));

            // Skips the first two bytes of the reply, which are the descriptor's length and type
            // header, so only the UTF-16 text is decoded. The count still uses the full
            // transferred length, so it covers two bytes past the text; with a 256-byte buffer
            // those are zeros at most. Example: 10 bytes transferred gives 5 chars, the last being
            // a trailing null.
            var str = new string(System.Text.Encoding.Unicode.GetChars(buffer, 2, (int)bytes));

            // Drops the last decoded char, which the two-byte offset above turns into a null. An
            // empty decode leaves a length of zero here, and Substring then throws
            // ArgumentOutOfRangeException.
            return str.Substring(0, str.Length - 1);
        }

        /// <summary>
        /// This routine retrieves the interface descriptor for the specified alternate interface of the currently selected interface
        /// </summary>
        /// <param name="winUsbHandle">A WinUSB handle of a WinUSB interface object.</param>
        /// <param name="alternateInterfaceNumber">The requested alternate interface number.</param>
        /// <param name="usbInterfaceDescriptor">The requested interface descriptor is returned in this location.</param>
        /// <returns>
        ///     <see cref="Boolean"/>
        /// </returns>
        /// <remarks>To get or query the pipes of an alternate interface, this function must be
        /// called first to select the alternate interface. Then call   WinUsb_QueryPipe
        /// to get the pipe information. </remarks>
        public static bool WinUsb_QueryInterfaceSettings(
            IntPtr winUsbHandle,
            byte alternateInterfaceNumber,
            out USB_INTERFACE_DESCRIPTOR usbInterfaceDescriptor)
        {
            var retValue = NativeQueryInterfaceSettings(winUsbHandle, alternateInterfaceNumber, out usbInterfaceDescriptor);
            ErrorHandling.CheckLastError<SdkNativeException>(retValue);
            return retValue;
        }

        /// <summary>
        /// This routine gets a handle for an associated WinUSB interface.
        /// </summary>
        /// <param name="winUsbHandle">A WinUSB handle of a WinUSB interface object.</param>
        /// <param name="associatedInterfaceIndex">The associated interface index. The requested interface descriptor is returned in this location.</param>
        /// <param name="associatedInterfaceHandle">A handle to the associated WinUSB interface object.</param>
        /// <returns>
        ///     <see cref="Boolean"/>
        /// </returns>
        public static bool WinUsb_GetAssociatedInterface(
            IntPtr winUsbHandle,
            byte associatedInterfaceIndex,
            out IntPtr associatedInterfaceHandle)
        {
            var retValue = NativeGetAssociatedInterface(winUsbHandle, associatedInterfaceIndex, out associatedInterfaceHandle);
            ErrorHandling.CheckLastError<SdkNativeException>(retValue);
            return retValue;
        }

        /// <summary>
        /// This routine queries information of a specific pipe
        /// </summary>
        /// <param name="winUsbHandle">A WinUSB handle of a WinUSB interface object.</param>
        /// <param name="alternateInterfaceNumber">The requested alternate interface number.</param>
        /// <param name="pipeIndex">The index of the pipes associated with the alternate setting.</param>
        /// <param name="pipeInformation">Buffer to contain the pipe information that is requested.</param>
        /// <returns>
        ///     <see cref="Boolean"/>
        /// </returns>
        /// <remarks> To get information about the last valid alternate interface, use 255 as inputs.</remarks>
        public static bool WinUsb_QueryPipe(
            IntPtr winUsbHandle,
            byte alternateInterfaceNumber,
            byte pipeIndex,
            out WINUSB_PIPE_INFORMATION pipeInformation)
        {
            var retValue = NativeQueryPipe(winUsbHandle, alternateInterfaceNumber, pipeIndex, out pipeInformation);
            ErrorHandling.CheckLastError<SdkNativeException>(retValue);
            return retValue;
        }

        /// <summary>
        /// This routine flushes a pipe's transfer buffer.
        /// </summary>
        /// <param name="winUsbHandle">The WinUSB handle of the device where pipe resides.</param>
        /// <param name="pipeId">The pipe whose buffer is to be flushed</param>
        /// <returns>
        ///     <see cref="Boolean"/>
        /// </returns>
        public static bool WinUsb_FlushPipe(
            IntPtr winUsbHandle,
            byte pipeId)
        {
            var retValue = NativeFlushPipe(winUsbHandle, pipeId);
            ErrorHandling.CheckLastError<SdkNativeException>(retValue);
            return retValue;
        }
        /// <summary>
        /// This routine sets the specified byte value of the specified pipe.
        /// </summary>
        /// <param name="winUsbHandle">The WinUSB handle of the device where pipe resides.</param>
        /// <param name="pipeId">PipeID to set the policy.</param>
        /// <param name="policyType">The type of policy information to be set.</param>
        /// <param name="value">Value assosciated with the polocy type.</param>
        /// <returns>
        ///     <seealso cref="Boolean"/>
        /// </returns>
        public static bool WinUsb_SetPipePolicy(
            IntPtr winUsbHandle,
            byte pipeId,
            WINUSB_PIPE_POLICY policyType,
            byte value)
        {
            //A requirement of WinUsb_SetPipePolicy is that parameter 3 (valueLength) specify the size of the byte parameter.
            // Since bytes are always 1, specify 1 for parameter 3.
            var retValue = NativeSetPipePolicy(winUsbHandle, pipeId, (uint)policyType, 1, ref value);
            ErrorHandling.CheckLastError<SdkNativeException>(retValue);
            return retValue;
        }

        /// <summary>
        /// This routine sets the specified uint value of the specified pipe.
        /// </summary>
        /// <param name="winUsbHandle">The WinUSB handle of the device where pipe resides.</param>
        /// <param name="pipeId">PipeId to set the policy.</param>
        /// <param name="policyType">The type of policy information to be set.</param>
        /// <param name="value">Value assosciated with the policy type.</param>
        /// <returns><see cref="Boolean"/></returns>
        public static bool WinUsb_SetPipePolicy(
            IntPtr winUsbHandle,
            byte pipeId,
            WINUSB_PIPE_POLICY policyType,
            uint value)
        {
            //A requirement of WinUsb_SetPipePolicy is that parameter 3 (valueLength) specify the size of the uint parameter.
            const uint valueLength = 4;

            // The length of 4 must equal sizeof(uint), matching the ref uint overload selected
            // here.
            var ret = NativeSetPipePolicy(winUsbHandle, pipeId, (uint)policyType, valueLength, ref value);
            ErrorHandling.CheckLastError<SdkNativeException>(ret);
            return ret;
        }

        /// <summary>
        /// This routine gets the specified byte value of the specified pipe.
        /// </summary>
        /// <param name="winUsbHandle">The WinUSB handle of the device where the pipe resides.</param>
        /// <param name="pipeId">The PipeID to get the policy.</param>
        /// <param name="policyType">The type of policy information to be retrieved.</param>
        /// <param name="valueLength">Length of value that is returned.</param>
        /// <param name="value">Value associated with the policy type.</param>
        /// <returns> <see cref="Boolean"/></returns>
        public static bool WinUsb_GetPolicy(
            IntPtr winUsbHandle,
            byte pipeId,
            WINUSB_PIPE_POLICY policyType,
            ref uint valueLength,
            out byte value)
        {
            // valueLength is passed in and out: on entry it is the size of the caller's buffer,
            // and on return it is the number of bytes written. It should be 1 for this byte
            // overload.
            var retValue = NativeGetPipePolicy(winUsbHandle, pipeId, (uint)policyType, ref valueLength, out value);
            ErrorHandling.CheckLastError<SdkNativeException>(retValue);
            return retValue;
        }
        /// <summary>
        /// This routine gets the specified uint value of the specified pipe.
        /// </summary>
        /// <param name="winUsbHandle">The WinUSB handle of the device where the pipe resides.</param>
        /// <param name="pipeId">The PipeID to get the policy.</param>
        /// <param name="policyType">The type of policy information to be retrieved.</param>
        /// <param name="valueLength">Length of value that is returned.</param>
        /// <param name="value">Value associated with the policy type.</param>
        /// <returns><see cref="Boolean"/></returns>
        public static bool WinUsb_GetPolicy(
            IntPtr winUsbHandle,
            byte pipeId,
            WINUSB_PIPE_POLICY policyType,
            ref uint valueLength,
            out uint value)
        {
            // Pass 4 in valueLength to match the uint output.
            var retValue = NativeGetPipePolicy(winUsbHandle, pipeId, (uint)policyType, ref valueLength, out value);
            ErrorHandling.CheckLastError<SdkNativeException>(retValue);
            return retValue;
        }

        #endregion
    }
}
