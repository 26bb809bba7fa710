/*
 * Lists USB devices through WMI and wraps the winusb.dll functions that open, query, configure and
 * move data over a USB interface. Each native entry point is declared privately with SetLastError
 * = true and paired with a public static wrapper. The wrapper makes the call, passes the success
 * flag to ErrorHandling.CheckLastError<SdkNativeException>, and returns the flag unchanged. The
 * handle from WinUsb_Initialize is the one the other calls take, and WinUsb_Free releases it. The
 * class holds no state, so calls share nothing beyond the handles the caller passes in.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using quateza.Sdk.Utilities.Native;
using quateza.Sdk.Utilities.Native.Exceptions;

namespace quateza.Sdk.Biometric.Utilities.Native
{
    /// <summary>
    /// Holds only static members, so it is used without an instance.
    /// </summary>
    public sealed class WinUsb
    {
        /// <summary>
        /// These three values are the standard USB descriptor type codes for device, configuration
        /// and string descriptors; the WinUsb_GetDescriptor overloads pick one per output type.
        /// </summary>
        private const byte DeviceDescriptorType = 1;
        private const byte ConfigurationDescriptorType = 2;
        private const byte StringDescriptorType = 3;

        /// <summary>
        /// Enumerates the associations between USB controllers and devices that WMI reports, and
        /// builds a USBDeviceInfo from each matching device's ID, PnP ID and description.
        /// </summary>
        public static IList<USBDeviceInfo> GetUsbDevices()
        {
            var deviceList = new List<USBDeviceInfo>();

            // Both the searcher and the returned collection hold WMI resources, so "using"
            // releases them when the method returns.
            using var searcher = new ManagementObjectSearcher(@"Select * From Win32_USBControllerDevice");

            using var collection = searcher.Get();

            foreach (var device in collection)
            {
                // "Dependent" holds the WMI object path of the device attached to the controller,
                // in text form; empty paths are skipped.
                var func = device["Dependent"].ToString();
                if (string.IsNullOrEmpty(func))
                {
                    continue;
                }
                // Any path containing "VID_" passes this test, so every device whose path carries
                // a vendor ID is listed.
                if (func.Contains("VID_") || func.Contains("VID_1D98&PID_1003"))
                {
                    // Binding a ManagementObject to the path gives access to the device's own
                    // properties; it is disposed at the end of each loop iteration.
                    using var dependent = new ManagementObject(func);
                    deviceList.Add(new USBDeviceInfo(
                        (string)dependent.GetPropertyValue("DeviceID"),
                        (string)dependent.GetPropertyValue("PNPDeviceID"),
                        (string)dependent.GetPropertyValue("Description")
                    ));
                }
            }
            return deviceList;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_Free", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool NativeFree(IntPtr winUsbHandle);
        /// <summary>
        /// Releases an interface handle obtained from WinUsb_Initialize or
        /// WinUsb_GetAssociatedInterface; the handle must not be used after this call.
        /// </summary>
        public static bool WinUsb_Free(IntPtr winUsbHandle)
        {
            var retVal = NativeFree(winUsbHandle);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_GetOverlappedResult", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool NativeGetOverlappedResult(IntPtr winUsbHandle, ref NativeOverlapped overlapped, ref uint lengthTransferred, int wait);
        /// <summary>
        /// Collects the outcome of an overlapped transfer; a nonzero wait blocks until it
        /// completes, and lengthTransferred receives the byte count.
        /// </summary>
        public static bool WinUsb_GetOverlappedResult(IntPtr winUsbHandle, ref NativeOverlapped overlapped, ref uint lengthTransferred, int wait)
        {
            var retVal = NativeGetOverlappedResult(winUsbHandle, ref overlapped, ref lengthTransferred, wait);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_Initialize", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool NativeInitialize(SafeFileHandle winUsbFileHandle, out IntPtr winUsbHandle);
        /// <summary>
        /// Takes the device's file handle and produces the interface handle that every other
        /// wrapper in this class expects.
        /// </summary>
        public static bool WinUsb_Initialize(SafeFileHandle winUsbFileHandle, out IntPtr winUsbHandle)
        {
            var retVal = NativeInitialize(winUsbFileHandle, out winUsbHandle);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_ResetPipe", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool NativeResetPipe(IntPtr winUsbFileHandle, byte pipeId);
        /// <summary>
        /// Resets the pipe identified by pipeId, which is the endpoint address reported by
        /// WinUsb_QueryPipe.
        /// </summary>
        public static bool WinUsb_ResetPipe(IntPtr winUsbFileHandle, byte pipeId)
        {
            var retVal = NativeResetPipe(winUsbFileHandle, pipeId);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_WritePipe", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool NativeWritePipe(IntPtr winUsbHandle, byte pipeId, byte[] buffer, uint bufferLength, out uint lengthTransferred, IntPtr overlapped);
        /// <summary>
        /// bufferLength is passed separately from the array, so it may be smaller than
        /// buffer.Length but must not exceed it. Pass IntPtr.Zero as overlapped for a synchronous
        /// write.
        /// </summary>
        public static bool WinUsb_WritePipe(IntPtr winUsbHandle, byte pipeId, byte[] buffer, uint bufferLength, out uint lengthTransferred, IntPtr overlapped)
        {
            var retVal = NativeWritePipe(winUsbHandle, pipeId, buffer, bufferLength, out lengthTransferred, overlapped);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_ReadPipe", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool NativeReadPipe(IntPtr winUsbHandle, byte pipeId, byte[] buffer, uint bufferLength, out uint lengthTransferred, IntPtr overlapped);
        /// <summary>
        /// The device's data is copied into buffer, and lengthTransferred gives how many bytes are
        /// valid, which can be fewer than bufferLength.
        /// </summary>
        public static bool WinUsb_ReadPipe(IntPtr winUsbHandle, byte pipeId, byte[] buffer, uint bufferLength, out uint lengthTransferred, IntPtr overlapped)
        {
            var retVal = NativeReadPipe(winUsbHandle, pipeId, buffer, bufferLength, out lengthTransferred, overlapped);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_ControlTransfer", SetLastError = true)]
        private static extern bool NativeControlTransfer(IntPtr winUsbHandle, WINUSB_SETUP_PACKET setupPacket, byte[] buffer, uint bufferLength, ref uint lengthTransferred, IntPtr overlapped);
        /// <summary>
        /// This overload takes the overlapped argument as a raw pointer, which allows IntPtr.Zero
        /// for a synchronous transfer. The setup packet is marshaled by value.
        /// </summary>
        public static bool WinUsb_ControlTransfer(IntPtr winUsbHandle, WINUSB_SETUP_PACKET setupPacket, byte[] buffer, uint bufferLength, ref uint lengthTransferred, IntPtr overlapped)
        {
            var retVal = NativeControlTransfer(winUsbHandle, setupPacket, buffer, bufferLength, ref lengthTransferred, overlapped);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_ControlTransfer", SetLastError = true)]
        private static extern bool NativeControlTransfer(IntPtr winUsbHandle, WINUSB_SETUP_PACKET setupPacket, byte[] buffer, uint bufferLength, ref uint lengthTransferred, ref NativeOverlapped overlapped);
        /// <summary>
        /// Binds the same entry point as the overload above but takes a managed NativeOverlapped by
        /// reference; the argument types the caller passes decide which overload C# picks.
        /// </summary>
        public static bool WinUsb_ControlTransfer(IntPtr winUsbHandle, WINUSB_SETUP_PACKET setupPacket, byte[] buffer, uint bufferLength, ref uint lengthTransferred, ref NativeOverlapped overlapped)
        {
            var retVal = NativeControlTransfer(winUsbHandle, setupPacket, buffer, bufferLength, ref lengthTransferred, ref overlapped);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_GetDescriptor", SetLastError = true)]
        private static extern bool NativeGetDescriptor(IntPtr winUsbHandle, byte descriptorType, byte index, ushort languageID, out USB_DEVICE_DESCRIPTOR buffer, uint bufferLength, out uint lengthTransferred);
        /// <summary>
        /// Reads the device descriptor into the struct; 0x0409 is the US English language ID, which
        /// matters only for string descriptors.
        /// </summary>
        public static bool WinUsb_GetDescriptor(IntPtr winUsbHandle, byte index, out USB_DEVICE_DESCRIPTOR buffer, out uint lengthTransferred, ushort languageID = 0x0409)
        {
            // 18 is the standard length of a USB device descriptor, so the request is exactly one
            // descriptor's size.
            var retVal = NativeGetDescriptor(winUsbHandle, DeviceDescriptorType, index, languageID, out buffer, 18u, out lengthTransferred);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_GetDescriptor", SetLastError = true)]
        private static extern bool NativeGetDescriptor(IntPtr winUsbHandle, byte descriptorType, byte index, ushort languageID, out USB_CONFIGURATION_DESCRIPTOR buffer, uint bufferLength, out uint lengthTransferred);
        public static bool WinUsb_GetDescriptor(IntPtr winUsbHandle, byte index, out USB_CONFIGURATION_DESCRIPTOR buffer, out uint lengthTransferred, ushort languageID = 0x0409)
        {
            // 9 is the length of the configuration descriptor header alone; the interface and
            // endpoint descriptors that follow it on the device are not fetched here.
            var retVal = NativeGetDescriptor(winUsbHandle, ConfigurationDescriptorType, index, languageID, out buffer, 9u, out lengthTransferred);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_GetDescriptor", SetLastError = true)]
        private static extern bool NativeGetDescriptor(IntPtr winUsbHandle, byte descriptorType, byte index, ushort languageID, byte[] buffer, uint bufferLength, out uint lengthTransferred);
        /// <summary>
        /// Returns the string descriptor at index decoded as text instead of a success flag.
        /// </summary>
        public static string WinUsb_GetDescriptor(IntPtr winUsbHandle, byte index, ushort languageID = 0x0409)
        {
            // 256 bytes covers the largest string descriptor, whose length field is a single byte.
            // The array starts zeroed, which the decoding below relies on.
            var buffer = new byte[256];

            // The success flag from the native call goes only to the error check; decoding below
            // proceeds on the buffer as filled.
            ErrorHandling.CheckLastError<SdkNativeException>(NativeGetDescriptor(winUsbHandle, StringDescriptorType, index, languageID, buffer, (uint)buffer.Length, out var lengthTransferred));

            // The first two bytes are the length and type fields, so decoding starts at offset 2
            // as UTF-16LE. The count is the total transferred, header included. For "AB", 6 bytes
            // arrive, and decoding 6 bytes from offset 2 yields 'A', 'B' and one zero char from
            // the untouched buffer.
            var retVal = new string(Encoding.Unicode.GetChars(buffer, 2, (int)lengthTransferred));

            // Drops that final extra char, giving "AB" in the example above.
            return retVal.Substring(0, retVal.Length - 1);
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_QueryInterfaceSettings", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeQueryInterfaceSettings(IntPtr winUsbHandle, byte alternateInterfaceNumber, out USB_INTERFACE_DESCRIPTOR usbInterfaceDescriptor);
        /// <summary>
        /// Fills the interface descriptor for the given alternate setting of the interface behind
        /// the handle.
        /// </summary>
        public static bool WinUsb_QueryInterfaceSettings(IntPtr winUsbHandle, byte alternateInterfaceNumber, out USB_INTERFACE_DESCRIPTOR usbInterfaceDescriptor)
        {
            var retVal = NativeQueryInterfaceSettings(winUsbHandle, alternateInterfaceNumber, out usbInterfaceDescriptor);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_GetAssociatedInterface", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeGetAssociatedInterface(IntPtr winUsbHandle, byte associatedInterfaceIndex, out IntPtr associatedInterfaceHandle);
        /// <summary>
        /// Opens a handle to another interface of the same device; associatedInterfaceIndex counts
        /// from zero for the interface after the one the handle already refers to.
        /// </summary>
        public static bool WinUsb_GetAssociatedInterface(IntPtr winUsbHandle, byte associatedInterfaceIndex, out IntPtr associatedInterfaceHandle)
        {
            var retVal = NativeGetAssociatedInterface(winUsbHandle, associatedInterfaceIndex, out associatedInterfaceHandle);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_QueryPipe", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeQueryPipe(IntPtr winUsbHandle, byte alternateInterfaceNumber, byte pipeIndex, out WINUSB_PIPE_INFORMATION pipeInformation);
        /// <summary>
        /// pipeIndex ranges over the endpoints listed in the interface descriptor from
        /// WinUsb_QueryInterfaceSettings; pipeInformation supplies the pipe ID the pipe calls take.
        /// </summary>
        public static bool WinUsb_QueryPipe(IntPtr winUsbHandle, byte alternateInterfaceNumber, byte pipeIndex, out WINUSB_PIPE_INFORMATION pipeInformation)
        {
            var retVal = NativeQueryPipe(winUsbHandle, alternateInterfaceNumber, pipeIndex, out pipeInformation);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_FlushPipe", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeFlushPipe(IntPtr winUsbHandle, byte pipeId);
        /// <summary>
        /// Discards data the driver has already buffered for the pipe.
        /// </summary>
        public static bool WinUsb_FlushPipe(IntPtr winUsbHandle, byte pipeId)
        {
            var retVal = NativeFlushPipe(winUsbHandle, pipeId);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_SetPipePolicy", SetLastError = true)]
        private static extern bool NativeSetPipePolicy(IntPtr winUsbHandle, byte pipeId, uint policyType, uint valueLength, ref byte value);
        /// <summary>
        /// For one-byte policies, the length passed is sizeof(byte), so the driver reads exactly
        /// the one byte referenced by value.
        /// </summary>
        public static bool WinUsb_SetPipePolicy(IntPtr winUsbHandle, byte pipeId, WINUSB_PIPE_POLICY policyType, byte value)
        {
            var retVal = NativeSetPipePolicy(winUsbHandle, pipeId, (uint)policyType, sizeof(byte), ref value);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_SetPipePolicy", SetLastError = true)]
        private static extern bool NativeSetPipePolicy(IntPtr winUsbHandle, byte pipeId, uint policyType, uint valueLength, ref uint value);
        /// <summary>
        /// For four-byte policies such as timeouts, the uint overload passes a length of 4.
        /// </summary>
        public static bool WinUsb_SetPipePolicy(IntPtr winUsbHandle, byte pipeId, WINUSB_PIPE_POLICY policyType, uint value)
        {
            var retVal = NativeSetPipePolicy(winUsbHandle, pipeId, (uint)policyType, sizeof(uint), ref value);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_GetPipePolicy", SetLastError = true)]
        private static extern bool NativeGetPipePolicy(IntPtr winUsbHandle, byte pipeId, uint policyType, ref uint valueLength, out byte value);
        /// <summary>
        /// valueLength goes both ways: the caller sets it to the size of the out value (1 here),
        /// and the driver writes back the number of bytes it stored.
        /// </summary>
        public static bool WinUsb_GetPolicy(IntPtr winUsbHandle, byte pipeId, WINUSB_PIPE_POLICY policyType, ref uint valueLength, out byte value)
        {
            var retVal = NativeGetPipePolicy(winUsbHandle, pipeId, (uint)policyType, ref valueLength, out value);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }

        [DllImport("winusb.dll", EntryPoint = "WinUsb_GetPipePolicy", SetLastError = true)]
        private static extern bool NativeGetPipePolicy(IntPtr winUsbHandle, byte pipeId, uint policyType, ref uint valueLength, out uint value);
        /// <summary>
        /// Same as above for four-byte policies; set valueLength to 4 before the call.
        /// </summary>
        public static bool WinUsb_GetPolicy(IntPtr winUsbHandle, byte pipeId, WINUSB_PIPE_POLICY policyType, ref uint valueLength, out uint value)
        {
            var retVal = NativeGetPipePolicy(winUsbHandle, pipeId, (uint)policyType, ref valueLength, out value);
            ErrorHandling.CheckLastError<SdkNativeException>(retVal);
            return retVal;
        }
    }
}
