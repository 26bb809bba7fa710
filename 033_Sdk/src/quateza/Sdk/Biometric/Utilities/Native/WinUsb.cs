/*
 * Wraps the WinUSB functions in winusb.dll and finds candidate USB devices through a WMI query.
 * GetUsbDevices lists hub entries whose PnP IDs match fixed patterns. A SafeFileHandle to the
 * device is passed to WinUsb_Initialize, which yields the IntPtr interface handle that the other
 * wrappers take, and that handle is later released with WinUsb_Free. Each public wrapper calls one
 * private P/Invoke entry point, passes its result to ErrorHandling.CheckLastError with
 * SdkNativeException, and returns that same result. Overloads differ only in how a buffer, value
 * or overlapped argument is marshalled.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using quateza.Sdk.Utilities.Native;
using quateza.Sdk.Utilities.Native.Exceptions;

namespace quateza.Sdk.Biometric.Utilities.Native;

/// <summary>
/// Holds only static members and keeps no state, so each call depends only on the handles and
/// arguments passed in.
/// </summary>
public sealed class WinUsb
{
    /// <summary>
    /// Builds a new list on each call; the list is empty when no hub entry matches.
    /// </summary>
    public static IList<USBDeviceInfo> GetUsbDevices()
    {
        // Queries WMI's Win32_USBHub class. The searcher and its result collection are both
        // disposed when the method returns, so each match is copied into a USBDeviceInfo before
        // then.
        using (ManagementObjectSearcher usbDlls = new ManagementObjectSearcher("Select * from Win32_USBHub"))
        using (ManagementObjectCollection usbDllCollection = usbDlls.Get())
        {
            List<USBDeviceInfo> ret = new List<USBDeviceInfo>();
            foreach (ManagementBaseObject item in usbDllCollection)
            {
                string pnpEntity = item.Properties["PNPDeviceID"].Value.ToString();
                // Entries whose PnP device ID is an empty string are skipped.
                if (!string.IsNullOrEmpty(pnpEntity))
                {
                    // Keeps an entry when its PnP device ID contains either the VID_5E73 substring
                    // or the second pattern returned by StringLookup. string.Contains compares
                    // ordinally and case-sensitively, so an ID in different letter case is not
                    // matched.
                    if (pnpEntity.Contains(@"VID_5E73") || pnpEntity.Contains(StringLookup.GetString(-1542799312)))
                    {
                        // Reads DeviceID, PNPDeviceID and Description again through
                        // GetPropertyValue and casts each to string, in the order the
                        // USBDeviceInfo constructor takes them.
                        ret.Add(new USBDeviceInfo((string)item.GetPropertyValue("DeviceID"), (string)item.GetPropertyValue("PNPDeviceID"), (string)item.GetPropertyValue("Description")));
                    }
                }
            }
            return ret;
        }
    }
    #region WinUSB API
    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/hardware/ff539974(v=vs.85).aspx
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_Free", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool NativeFree(IntPtr p0);
    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/hardware/ff540710(v=vs.85).aspx
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_GetOverlappedResult", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool NativeGetOverlappedResult(IntPtr p0, ref NativeOverlapped p1, ref uint p2, int p3);
    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/hardware/ff540911(v=vs.85).aspx
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_Initialize", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool NativeInitialize(SafeFileHandle p0, out IntPtr p1);


    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/hardware/ff540725(v=vs.85).aspx
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_ResetPipe", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool NativeResetPipe(IntPtr p0, byte p1);




    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/hardware/ff540764(v=vs.85).aspx
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_WritePipe", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool NativeWritePipe(IntPtr p0, byte p1, [MarshalAs(UnmanagedType.LPArray)] byte[] p2, uint p3, out uint p4, IntPtr p5);

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/hardware/ff540842(v=vs.85).aspx
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_ReadPipe", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool NativeReadPipe(IntPtr p0, byte p1, [MarshalAs(UnmanagedType.LPArray)] byte[] p2, uint p3, out uint p4, IntPtr p5);
    /// <summary>
    /// https://docs.microsoft.com/en-us/windows-hardware/drivers/ddi/winusb/nf-winusb-winusb_controltransfer
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_ControlTransfer", SetLastError = true)]
    private static extern bool NativeControlTransfer(IntPtr p0, WINUSB_SETUP_PACKET p1, [MarshalAs(UnmanagedType.LPArray)] byte[] p2, uint p3, ref uint p4, IntPtr p5);
    /// <summary>
    /// Uses the same entry point as the overload above, but passes the overlapped argument by
    /// reference so that a NativeOverlapped struct can be given instead of a raw pointer.
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_ControlTransfer", SetLastError = true)]
    private static extern bool NativeControlTransfer(IntPtr p0, WINUSB_SETUP_PACKET p1, [MarshalAs(UnmanagedType.LPArray)] byte[] p2, uint p3, ref uint p4, ref NativeOverlapped p5);

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/hardware/ff540753(v=vs.85).aspx
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_GetDescriptor", SetLastError = true)]
    private static extern bool NativeGetDescriptor(IntPtr p0, byte p1, byte p2, ushort p3, out USB_DEVICE_DESCRIPTOR p4, uint p5, out uint p6);

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/hardware/ff540753(v=vs.85).aspx
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_GetDescriptor", SetLastError = true)]
    private static extern bool NativeGetDescriptor(IntPtr p0, byte p1, byte p2, ushort p3, out USB_CONFIGURATION_DESCRIPTOR p4, uint p5, out uint p6);

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/hardware/ff540753(v=vs.85).aspx
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_GetDescriptor", SetLastError = true)]
    private static extern bool NativeGetDescriptor(IntPtr p0, byte p1, byte p2, ushort p3, [MarshalAs(UnmanagedType.LPArray)] byte[] p4, uint p5, out uint p6);


    /// <summary>
    /// https://docs.microsoft.com/en-us/windows-hardware/drivers/ddi/winusb/nf-winusb-winusb_queryinterfacesettings
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_QueryInterfaceSettings", SetLastError = true)]
    private static extern bool NativeQueryInterfaceSettings(IntPtr p0, byte p1, out USB_INTERFACE_DESCRIPTOR p2);

    /// <summary>
    /// https://docs.microsoft.com/en-us/windows-hardware/drivers/ddi/winusb/nf-winusb-winusb_getassociatedinterface
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_GetAssociatedInterface", SetLastError = true)]
    private static extern bool NativeGetAssociatedInterface(IntPtr p0, byte p1, out IntPtr p2);

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/hardware/ff540845(v=vs.85).aspx
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_QueryPipe", SetLastError = true)]
    private static extern bool NativeQueryPipe(IntPtr p0, byte p1, byte p2, out WINUSB_PIPE_INFORMATION p3);

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/hardware/ff540723(v=vs.85).aspx
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_FlushPipe", SetLastError = true)]
    private static extern bool NativeFlushPipe(IntPtr p0, byte p1);

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/hardware/ff540786(v=vs.85).aspx
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_SetPipePolicy", SetLastError = true)]
    private static extern bool NativeSetPipePolicy(IntPtr p0, byte p1, uint p2, uint p3, ref byte p4);
    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/hardware/ff540786(v=vs.85).aspx
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_SetPipePolicy", SetLastError = true)]
    private static extern bool NativeSetPipePolicy(IntPtr p0, byte p1, uint p2, uint p3, ref uint p4);

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/hardware/ff540759(v=vs.85).aspx
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_GetPipePolicy", SetLastError = true)]
    private static extern bool NativeGetPipePolicy(IntPtr p0, byte p1, uint p2, ref uint p3, out byte p4);

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/hardware/ff540759(v=vs.85).aspx
    /// </summary>
    [DllImport("winusb.dll", EntryPoint = "WinUsb_GetPipePolicy", SetLastError = true)]
    private static extern bool NativeGetPipePolicy(IntPtr p0, byte p1, uint p2, ref uint p3, out uint p4);
    #endregion
    #region custom wrapper
    #region WinUsb_Free
    /// <summary>
    /// Releases a handle from WinUsb_Initialize or WinUsb_GetAssociatedInterface. The result is
    /// checked straight after the call because a later P/Invoke with SetLastError can replace the
    /// captured error code.
    /// </summary>
    public static bool WinUsb_Free(IntPtr winUsbHandle)
    {
        var ret = NativeFree(winUsbHandle);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }
    #endregion
    #region WinUsb_GetOverlappedResult
    /// <summary>
    /// A nonzero wait blocks until the overlapped transfer completes; lengthTransferred then holds
    /// the byte count for that transfer.
    /// </summary>
    public static bool WinUsb_GetOverlappedResult(IntPtr winUsbHandle, ref NativeOverlapped overlapped, ref uint lengthTransferred, int wait)
    {
        var ret = NativeGetOverlappedResult(winUsbHandle, ref overlapped, ref lengthTransferred, wait);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }
    #endregion
    #region WinUsb_Initialize
    /// <summary>
    /// On success, winUsbHandle receives the handle for the device's first interface. Later calls
    /// use that handle, and it is released with WinUsb_Free.
    /// </summary>
    public static bool WinUsb_Initialize(SafeFileHandle winUsbFileHandle, out IntPtr winUsbHandle)
    {
        var ret = NativeInitialize(winUsbFileHandle, out winUsbHandle);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }
    #endregion
    #region WinUsb_ResetPipe
    /// <summary>
    /// winUsbFileHandle here is the IntPtr interface handle, not the SafeFileHandle given to
    /// WinUsb_Initialize. pipeId is the pipe ID reported by WinUsb_QueryPipe.
    /// </summary>
    public static bool WinUsb_ResetPipe(IntPtr winUsbFileHandle, byte pipeId)
    {
        var ret = NativeResetPipe(winUsbFileHandle, pipeId);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }
    #endregion
    #region WinUsb_Write/ReadPipe
    /// <summary>
    /// With IntPtr.Zero as overlapped the write is synchronous, so lengthTransferred is final on
    /// return. bufferLength should not exceed buffer.Length, because the array is marshalled as a
    /// plain pointer.
    /// </summary>
    public static bool WinUsb_WritePipe(IntPtr winUsbHandle, byte pipeId, byte[] buffer, uint bufferLength, out uint lengthTransferred, IntPtr overlapped)
    {
        var ret = NativeWritePipe(winUsbHandle, pipeId, buffer, bufferLength, out lengthTransferred, overlapped);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }

    /// <summary>
    /// Fills the caller's buffer. With IntPtr.Zero as overlapped, the call blocks until data
    /// arrives or the pipe's timeout policy ends it.
    /// </summary>
    public static bool WinUsb_ReadPipe(IntPtr winUsbHandle, byte pipeId, byte[] buffer, uint bufferLength, out uint lengthTransferred, IntPtr overlapped)
    {
        var ret = NativeReadPipe(winUsbHandle, pipeId, buffer, bufferLength, out lengthTransferred, overlapped);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }
    #endregion
    #region WinUsb_ControlTransfer
    /// <summary>
    /// lengthTransferred is passed by ref because the native call writes the transferred count back
    /// into it; the setup packet is passed by value.
    /// </summary>
    public static bool WinUsb_ControlTransfer(IntPtr winUsbHandle, WINUSB_SETUP_PACKET setupPacket, byte[] buffer, uint bufferLength, ref uint lengthTransferred, IntPtr overlapped)
    {
        var ret = NativeControlTransfer(winUsbHandle, setupPacket, buffer, bufferLength, ref lengthTransferred, overlapped);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }
    public static bool WinUsb_ControlTransfer(IntPtr winUsbHandle, WINUSB_SETUP_PACKET setupPacket, byte[] buffer, uint bufferLength, ref uint lengthTransferred, ref NativeOverlapped overlapped)
    {
        var ret = NativeControlTransfer(winUsbHandle, setupPacket, buffer, bufferLength, ref lengthTransferred, ref overlapped);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }
    #endregion


    #region WinUsb_GetDescriptor
    /// <summary>
    /// Requests 18 bytes, the size of a standard USB device descriptor, directly into the struct;
    /// descriptor type 1 normally uses index 0.
    /// </summary>
    public static bool WinUsb_GetDescriptor(IntPtr winUsbHandle, byte index, out USB_DEVICE_DESCRIPTOR buffer, out uint lengthTransferred, ushort languageID = 0x409)
    {
        var ret = NativeGetDescriptor(winUsbHandle, 1 /*device descriptor*/, index, (ushort)(languageID), out buffer, 18u, out lengthTransferred);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }
    /// <summary>
    /// Requests only the 9-byte configuration descriptor header. The interface and endpoint
    /// descriptors that follow it are not read, so the header's total-length field gives the full
    /// size.
    /// </summary>
    public static bool WinUsb_GetDescriptor(IntPtr winUsbHandle, byte index, out USB_CONFIGURATION_DESCRIPTOR buffer, out uint lengthTransferred, ushort languageID = 0x409)
    {
        var ret = NativeGetDescriptor(winUsbHandle, 2 /*configuration descriptor*/, index, languageID, out buffer, 9u, out lengthTransferred);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }
    /// <summary>
    /// A 256-byte buffer covers the largest possible string descriptor, since a descriptor's length
    /// field is a single byte.
    /// </summary>
    public static string WinUsb_GetDescriptor(IntPtr winUsbHandle, byte index, ushort languageID = 0x409)
    {
        byte[] buffer = new byte[256];
        ErrorHandling.CheckLastError<SdkNativeException>(NativeGetDescriptor(winUsbHandle, 3 /*string descriptor*/, index, languageID, buffer, (uint)buffer.Length, out var lengthTransferred));

        // Decodes lengthTransferred bytes as UTF-16, starting at offset 2. Example: with
        // lengthTransferred 10, the descriptor holds 4 characters in bytes 2..9, but bytes 2..11
        // are decoded into 5 characters. The fifth comes from bytes 10..11, which are still zero
        // in the fresh buffer.
        string ret = new string(System.Text.Encoding.Unicode.GetChars(buffer, sizeof(UInt16) /*skip the first two because they contain the length of the string etc*/, (int)lengthTransferred));
        // Drops that trailing character; in the example above this leaves the 4 characters of the
        // descriptor.
        return ret.Substring(0, ret.Length - 1);
    }
    #endregion
    #region WinUsb_QueryInterfaceSettings
    /// <summary>
    /// alternateInterfaceNumber selects an alternate setting of the interface bound to
    /// winUsbHandle. The returned descriptor gives the endpoint count that bounds the pipeIndex
    /// values passed to WinUsb_QueryPipe.
    /// </summary>
    public static bool WinUsb_QueryInterfaceSettings(IntPtr winUsbHandle, byte alternateInterfaceNumber, out USB_INTERFACE_DESCRIPTOR usbInterfaceDescriptor)
    {
        var ret = NativeQueryInterfaceSettings(winUsbHandle, alternateInterfaceNumber, out usbInterfaceDescriptor);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }
    #endregion
    #region WinUsb_GetAssociatedInterface
    /// <summary>
    /// An index of 0 names the interface after the one bound to winUsbHandle. The returned handle
    /// is separate and is released on its own with WinUsb_Free.
    /// </summary>
    public static bool WinUsb_GetAssociatedInterface(IntPtr winUsbHandle, byte associatedInterfaceIndex, out IntPtr associatedInterfaceHandle)
    {
        var ret = NativeGetAssociatedInterface(winUsbHandle, associatedInterfaceIndex, out associatedInterfaceHandle);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }
    #endregion
    #region WinUsb_QueryPipe
    /// <summary>
    /// pipeIndex runs from 0 to one less than the interface descriptor's endpoint count. The result
    /// carries the pipe ID that the pipe wrappers take as pipeId.
    /// </summary>
    public static bool WinUsb_QueryPipe(IntPtr winUsbHandle, byte alternateInterfaceNumber, byte pipeIndex, out WINUSB_PIPE_INFORMATION pipeInformation)
    {
        var ret = NativeQueryPipe(winUsbHandle, alternateInterfaceNumber, pipeIndex, out pipeInformation);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }
    #endregion
    #region WinUsb_FlushPipe
    /// <summary>
    /// Discards any data WinUSB has cached for the pipe, so the next read starts from data the
    /// device sends afterwards.
    /// </summary>
    public static bool WinUsb_FlushPipe(IntPtr winUsbHandle, byte pipeId)
    {
        var ret = NativeFlushPipe(winUsbHandle, pipeId);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }
    #endregion
    #region WinUsb_SetPipePolicy
    /// <summary>
    /// Byte-sized policies use this overload, which tells WinUSB the value is sizeof(byte), one
    /// byte, long. The overload must match the value size WinUSB expects for policyType.
    /// </summary>
    public static bool WinUsb_SetPipePolicy(IntPtr winUsbHandle, byte pipeId, WINUSB_PIPE_POLICY policyType, byte value)
    {
        var ret = NativeSetPipePolicy(winUsbHandle, pipeId, (uint)policyType, sizeof(byte), ref value);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }
    /// <summary>
    /// Uint-sized policies, such as a transfer timeout, use this overload, which passes a 4-byte
    /// value.
    /// </summary>
    public static bool WinUsb_SetPipePolicy(IntPtr winUsbHandle, byte pipeId, WINUSB_PIPE_POLICY policyType, uint value)
    {
        var ret = NativeSetPipePolicy(winUsbHandle, pipeId, (uint)policyType, sizeof(uint), ref value);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }
    #endregion
    #region WinUsb_GetPolicy
    /// <summary>
    /// valueLength must hold the size of value on entry, 1 for this overload, and holds the number
    /// of bytes written on return.
    /// </summary>
    public static bool WinUsb_GetPolicy(IntPtr winUsbHandle, byte pipeId, WINUSB_PIPE_POLICY policyType, ref uint valueLength, out byte value)
    {
        var ret = NativeGetPipePolicy(winUsbHandle, pipeId, (uint)policyType, ref valueLength, out value);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }
    /// <summary>
    /// Works like the byte overload above but for 4-byte policy values, so valueLength should start
    /// at 4.
    /// </summary>
    public static bool WinUsb_GetPolicy(IntPtr winUsbHandle, byte pipeId, WINUSB_PIPE_POLICY policyType, ref uint valueLength, out uint value)
    {
        var ret = NativeGetPipePolicy(winUsbHandle, pipeId, (uint)policyType, ref valueLength, out value);
        ErrorHandling.CheckLastError<SdkNativeException>(ret);
        return ret;
    }
    #endregion
    #endregion
}
