using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Native;
using quateza.Sdk.Utilities.Native.Exceptions;
using quateza.Sdk.Biometric.Signature.Types.Connection;

namespace quateza.Sdk.Biometric.Utilities.Native {
    /// <summary>
    /// Implements a simplified (desktop only) interface to the setupapi.dll.
    /// </summary>
    public sealed class SetupApi {
        /// <summary>
        /// Device interface data.
        /// </summary>
        public struct SP_DEVICE_INTERFACE_DATA {
            /// <summary>Size of the structure.</summary>
            public int Size;
            /// <summary>GUID of the interface class.</summary>
            public Guid InterfaceClassGuid;
            /// <summary>Some flags (useless for Win32).</summary>
            public int Flags;
            /// <summary>
            /// Pointer-sized, so the managed layout matches the native structure on both 32-bit and
            /// 64-bit processes. Size is filled in from Marshal.SizeOf, so removing or resizing
            /// this field changes the size that SetupAPI receives and checks.
            /// </summary>
            private readonly UIntPtr Reserved;
        }

        /// <summary>
        /// Device interface detail data with the path.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SP_DEVICE_INTERFACE_DETAIL_DATA {
            /// <summary>Size of the structure.</summary>
            public uint Size;
            /// <summary>Actual device path.</summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string DevicePath;
        }

        /// <summary>
        /// Device info data.
        /// </summary>
        public struct SP_DEVINFO_DATA {
            /// <summary>Size of the structure.</summary>
            public uint Size;
            /// <summary>GUID of the interface class.</summary>
            public Guid InterfaceClassGuid;
            /// <summary>Handle to the device instance.</summary>
            public uint DevInst;
            /// <summary>Reserved.</summary>
            public IntPtr Reserved;
        }

        /// <summary>
        /// Return only the device that is associated with the system default device interface, if one is set, for the specified device interface classes.
        /// </summary>
        public const Int16 DIGCF_DEFAULT = 0x0001;

        /// <summary>
        /// Return only devices that are currently present in a system.
        /// </summary>
        public const Int16 DIGCF_PRESENT = 0x0002;

        /// <summary>
        /// Return a device information set that contains all installed devices of all device classes. 
        /// This flag should only be specified together with DIGCF_PROFILE flag. This flag can't be combined with other flags.
        /// </summary>
        public const Int16 DIGCF_ALLCLASSES = 0x0004;

        /// <summary>
        /// Return devices that are part of the current hardware profile.
        /// </summary>
        public const Int16 DIGCF_PROFILE = 0x0008;

        /// <summary>
        /// Return devices that support device interfaces for the specified device interface classes. 
        /// This flag must be set in the Flags parameter if the DevInfoData parameter specifies a device.
        /// </summary>
        public const Int16 DIGCF_DEVICEINTERFACE = 0x0010;

        // -------------------
        // INTERFACE FUNCTIONS
        // -------------------
        /// <summary>
        /// Destroys a device information set and frees all associated memory.
        /// </summary>
        /// <param name="deviceInfoSet">A handle (HDEVINFO) to the device information set.</param>
        /// <returns>Returns true on success or false on error.</returns>
        [DllImport("setupapi.dll", EntryPoint = "SetupDiDestroyDeviceInfoList", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool NativeSetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);

        /// <summary>
        /// Call this function to destroy a device information set
        /// to destroy all associated device information elements 
        /// and free all associated memory.
        /// </summary>
        /// <param name="deviceInfoSet">A handle (HDEVINFO) to the device information set.</param>
        /// <returns>Returns true on success or false on error.</returns>
        public static bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet)
        {
            bool ret = NativeSetupDiDestroyDeviceInfoList(deviceInfoSet);

            ErrorHandling.CheckLastError<SdkNativeException>(ret, Win32ErrorCodes.ERROR_NO_MORE_ITEMS);

            return ret;
        }

        // --------------
        // ENUM FUNCTIONS
        // --------------
        [DllImport("setupapi.dll", EntryPoint = "SetupDiEnumDeviceInterfaces", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool NativeSetupDiEnumDeviceInterfaces(IntPtr p0, ref SP_DEVINFO_DATA p1, ref Guid p2, uint p3, ref SP_DEVICE_INTERFACE_DATA p4);
        /// <summary>
        /// Enumerates the device interfaces that are contained in a device information set.
        /// </summary>
        /// <param name="devInfo">A handle (HDEVINFO) to a device information set that contains the requested device interfaces.</param>
        /// <param name="devInfoData">A SP_DEVINFO_DATA structure that specifies a device information element in DeviceInfoSet.
        /// To enumerate all of the interfaces of any installed device in the device information set, 
        /// set this parameter to NULL.
        /// To enumerate all of the interfaces of specific device, 
        /// set this parameter to the address of an SP_DEVINFO_DATA structure, 
        /// whose cbSize member is set to sizeof(SP_DEVINFO_DATA).</param>
        /// <param name="interfaceClassGuid">Pointer to a GUID that specifies the device interface class for the requested interface.</param>
        /// <param name="memberIndex">Zero-based index into the list of interfaces that matches device information and GUID parameters. 
        /// To retrieve information about the first interface in this list, set this value to zero. 
        /// To retrieve information about subsequent interfaces, increment the value each time the function is called.</param>
        /// <param name="deviceInterfaceData">Pointer to an SP_DEVICE_INTERFACE_DATA structure that contains information about an enumerated device interface.</param>
        /// <returns>Returns true on success or false on error.</returns>
        public static bool SetupDiEnumDeviceInterfaces(IntPtr devInfo, ref SP_DEVINFO_DATA devInfoData, ref Guid interfaceClassGuid, uint memberIndex, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData)
        {
            bool ret = NativeSetupDiEnumDeviceInterfaces(devInfo, ref devInfoData, ref interfaceClassGuid, memberIndex, ref deviceInterfaceData);

            // The end of the list comes back as false with ERROR_NO_MORE_ITEMS. The loop in
            // FindDevicePathsForConnectedDevicesForGuid stops on that false, so this code is
            // handed to the check along with the result.
            ErrorHandling.CheckLastError<SdkNativeException>(ret, Win32ErrorCodes.ERROR_NO_MORE_ITEMS);

            return ret;
        }

        /// <summary>
        /// This overload takes the device info argument as IntPtr so that IntPtr.Zero (NULL) can be
        /// passed, which enumerates the interfaces of every device in the set. A ref struct cannot
        /// be null.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "SetupDiEnumDeviceInterfaces", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool NativeSetupDiEnumDeviceInterfaces(IntPtr p0, IntPtr p1, ref Guid p2, uint p3, ref SP_DEVICE_INTERFACE_DATA p4);
        /// <summary>
        /// Enumerates the device interfaces that are contained in a device information set.
        /// </summary>
        /// <param name="devInfo">A handle (HDEVINFO) to a device information set that contains the requested device interfaces.</param>
        /// <param name="devInfoData">A SP_DEVINFO_DATA structure that specifies a device information element in DeviceInfoSet.
        /// To enumerate all of the interfaces of any installed device in the device information set, 
        /// set this parameter to NULL.
        /// To enumerate all of the interfaces of specific device, 
        /// set this parameter to the address of an SP_DEVINFO_DATA structure, 
        /// whose cbSize member is set to sizeof(SP_DEVINFO_DATA).</param>
        /// <param name="interfaceClassGuid">Pointer to a GUID that specifies the device interface class for the requested interface.</param>
        /// <param name="memberIndex">Zero-based index into the list of interfaces that matches device information and GUID parameters. 
        /// To retrieve information about the first interface in this list, set this value to zero. 
        /// To retrieve information about subsequent interfaces, increment the value each time the function is called.</param>
        /// <param name="deviceInterfaceData">Pointer to an SP_DEVICE_INTERFACE_DATA structure that contains information about an enumerated device interface.</param>
        /// <returns>Returns true on success or false on error.</returns>
        public static bool SetupDiEnumDeviceInterfaces(IntPtr devInfo, IntPtr devInfoData, ref Guid interfaceClassGuid, uint memberIndex, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData)
        {
            bool ret = NativeSetupDiEnumDeviceInterfaces(devInfo, devInfoData, ref interfaceClassGuid, memberIndex, ref deviceInterfaceData);

            // Same handling as the ref overload: running out of interfaces ends the caller's loop
            // through a false return.
            ErrorHandling.CheckLastError<SdkNativeException>(ret, Win32ErrorCodes.ERROR_NO_MORE_ITEMS);

            return ret;
        }

        // -------------------
        // ENUM DEVICE FUNCTIONS
        // -------------------

        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetClassDevs", CharSet = CharSet.Auto)]
        private static extern IntPtr NativeSetupDiGetClassDevs(
            ref Guid classGuid,
            [MarshalAs(UnmanagedType.LPTStr)]
            string enumerator,
            IntPtr hwndParent,
            uint flags);

        /// <summary>
        /// Returns a handle (HDEVINFO) to a device information set that contains requested device information elements for a local computer.
        /// </summary>
        /// <param name="classGuid">Pointer to the GUID for a device setup class or a device interface class.</param>
        /// <param name="enumerator">Pointer to a NULL-terminated string that specifies:

        /// <para>(a) an identifier (ID) for a Plug and Play (PnP) enumerator. 
        /// This may be a bus name or a device instance ID. 
        /// If this parameter is specified, only devices associated with this enumerator are returned. 
        /// This parameter is optional and can be NULL.</para>

        /// <para>(b) A PnP device instance ID if the DIGCF_DEVICEINTERFACE flag is set in the Flags parameter. 
        /// In this case, only the device interface that specified by the ClassGuid parameter and that is 
        /// associated with the instance is returned.</para></param>
        /// <param name="hwndParent">Window handle of the top-level window to use for any user interface 
        /// that is related to non-native device installation, 
        /// or NULL if no UI is necessary or desired. This parameter is optional and can be NULL.</param>
        /// <param name="flags">A variable of type DWORD that specifies control options that filter the device information elements that are added to the device information set.</param>
        /// <returns>Returns the handle to the device information set.</returns>
        public static IntPtr SetupDiGetClassDevs(
            ref Guid classGuid,
            [MarshalAs(UnmanagedType.LPTStr)]
            string enumerator,
            IntPtr hwndParent,
            uint flags)
        {
            IntPtr ret = NativeSetupDiGetClassDevs(ref classGuid, enumerator, hwndParent, flags);
            // This call reports failure through INVALID_HANDLE_VALUE rather than a false return,
            // so the handle itself is compared. A valid handle must later be released with
            // SetupDiDestroyDeviceInfoList.
            if (ret.Equals(Win32Constants.INVALID_HANDLE_VALUE))
                ErrorHandling.CheckLastError<SdkNativeException>();

            return ret;
        }

        // -------------------
        // INTERFACE FUNCTIONS
        // -------------------

        [DllImport(
            "setupapi.dll",
            EntryPoint = "SetupDiGetDeviceInterfaceDetail",
            CharSet = CharSet.Auto,
            SetLastError = true)]
        private static extern bool NativeSetupDiGetDeviceInterfaceDetail(
            IntPtr devInfo,
            ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData,
            ref SP_DEVICE_INTERFACE_DETAIL_DATA deviceInterfaceDetailData,
            uint deviceInterfaceDetailDataSize,
            out uint requiredSize,
            ref SP_DEVINFO_DATA deviceInfoData);

        /// <summary>
        /// Returns details about a device interface.
        /// </summary>
        /// <param name="devInfo">Handle to the device information set that contains the interface and its underlying device.</param>
        /// <param name="deviceInterfaceData">Pointer to an SP_DEVICE_INTERFACE_DATA structure that specifies the interface in DeviceInfoSet for which to retrieve details.</param>
        /// <param name="deviceInterfaceDetailData">Pointer to an SP_DEVICE_INTERFACE_DETAIL_DATA structure to receive information about the specified interface.</param>
        /// <param name="deviceInterfaceDetailDataSize">Size of the DeviceInterfaceDetailData buffer.</param>
        /// <param name="requiredSize">Pointer to a variable of type DWORD that receives the required size of the DeviceInterfaceDetailData buffer.</param>
        /// <param name="deviceInfoData">Pointer to buffer that receives information about the device that supports the requested interface.</param>
        /// <returns>Returns true on success or false on error.</returns>
        public static bool SetupDiGetDeviceInterfaceDetail(
            IntPtr devInfo,
            ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData,
            ref SP_DEVICE_INTERFACE_DETAIL_DATA deviceInterfaceDetailData,
            uint deviceInterfaceDetailDataSize,
            out uint requiredSize,
            ref SP_DEVINFO_DATA deviceInfoData)
        {
            bool ret = NativeSetupDiGetDeviceInterfaceDetail(devInfo, ref deviceInterfaceData,
                ref deviceInterfaceDetailData, deviceInterfaceDetailDataSize, out requiredSize, ref deviceInfoData);

            ErrorHandling.CheckLastError<SdkNativeException>(ret);
            return ret;
        }

        /// <summary>
        /// The IntPtr overload allows passing IntPtr.Zero for the detail buffer or the device info
        /// output, where the ref struct overload always demands both.
        /// </summary>
        [DllImport(
            "setupapi.dll",
            EntryPoint = "SetupDiGetDeviceInterfaceDetail",
            CharSet = CharSet.Auto,
            SetLastError = true)]
        private static extern bool NativeSetupDiGetDeviceInterfaceDetail(
            IntPtr devInfo,
            ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData,
            IntPtr deviceInterfaceDetailData,
            uint deviceInterfaceDetailDataSize,
            out uint requiredSize,
            IntPtr deviceInfoData);

        /// <summary>
        /// Returns details about a device interface.
        /// </summary>
        /// <param name="devInfo">Handle to the device information set that contains the interface and its underlying device.</param>
        /// <param name="deviceInterfaceData">Pointer to an SP_DEVICE_INTERFACE_DATA structure that specifies the interface in DeviceInfoSet for which to retrieve details.</param>
        /// <param name="deviceInterfaceDetailData">Pointer to an SP_DEVICE_INTERFACE_DETAIL_DATA structure to receive information about the specified interface.</param>
        /// <param name="deviceInterfaceDetailDataSize">Size of the DeviceInterfaceDetailData buffer.</param>
        /// <param name="requiredSize">Pointer to a variable of type DWORD that receives the required size of the DeviceInterfaceDetailData buffer.</param>
        /// <param name="deviceInfoData">Pointer to buffer that receives information about the device that supports the requested interface.</param>
        /// <returns>Returns true on success or false on error.</returns>
        public static bool SetupDiGetDeviceInterfaceDetail(
            IntPtr devInfo,
            ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData,
            IntPtr deviceInterfaceDetailData,
            uint deviceInterfaceDetailDataSize,
            out uint requiredSize,
            IntPtr deviceInfoData)
        {
            bool ret = NativeSetupDiGetDeviceInterfaceDetail(devInfo, ref deviceInterfaceData,
                deviceInterfaceDetailData, deviceInterfaceDetailDataSize, out requiredSize, deviceInfoData);

            ErrorHandling.CheckLastError<SdkNativeException>(ret);
            return ret;
        }

        /// <summary>
        /// Search for connected HID devices.
        /// </summary>
        /// <param name="searchPredicate">The custom match function.</param>
        /// <returns>The connection settings of the matching devices.</returns>
        public static HidConnectionSettings[] FindDevicePathsForConnectedDevices(Predicate<string> searchPredicate)
        {
            // The HID interface class GUID is read from the system through HidD_GetHidGuid rather
            // than written as a constant. It starts empty and is filled in by reference.
            Guid hidGuid = Guid.Empty;
            Hid.HidD_GetHidGuid(ref hidGuid);
            return FindDevicePathsForConnectedDevicesForGuid(hidGuid, searchPredicate);
        }

        /// <summary>
        /// Search for devices using the specified HID device interface guid.
        /// </summary>
        /// <param name="guid">The device interface guid to use.</param>
        /// <param name="searchPredicate">The custom match function.</param>
        /// <returns>The connection settings of the matching devices.</returns>
        public static HidConnectionSettings[] FindDevicePathsForConnectedDevicesForGuid(Guid guid, Predicate<string> searchPredicate)
        {
            // DIGCF_DEVICEINTERFACE makes guid an interface class GUID rather than a setup class,
            // and DIGCF_PRESENT drops devices that are installed but not attached. 0x0010 | 0x0002
            // = 0x0012.
            IntPtr hInfoSet = SetupApi.SetupDiGetClassDevs(ref guid, null, IntPtr.Zero,
                SetupApi.DIGCF_DEVICEINTERFACE | SetupApi.DIGCF_PRESENT);

            // Gathers only the matches. When nothing is present or the predicate accepts nothing,
            // it stays empty and an empty array is returned.
            List<HidConnectionSettings> retval = new List<HidConnectionSettings>();

            // Everything after the handle is obtained sits inside try so that the information set
            // is destroyed even when the predicate or an error check throws.
            try
            {
                var spInterface = new SetupApi.SP_DEVICE_INTERFACE_DATA { };
                // SetupAPI rejects the call unless Size equals the native structure size. The same
                // struct is reused for every index and the enumeration overwrites the rest each
                // time.
                spInterface.Size = Marshal.SizeOf(spInterface);
                // memberIndex counts up from zero with no gaps, and the loop ends at the first
                // false return. IntPtr.Zero selects the overload that covers all devices in the
                // set.
                for (uint memberIndex = 0; SetupApi.SetupDiEnumDeviceInterfaces
                    (hInfoSet, IntPtr.Zero, ref guid, memberIndex, ref spInterface); memberIndex++)
                {
                    SetupApi.SP_DEVINFO_DATA spDevInfo = new SetupApi.SP_DEVINFO_DATA();
                    // A fresh SP_DEVINFO_DATA with its Size set is needed on each pass, because
                    // the detail call fills DevInst for the current interface and the parent
                    // lookup reads it.
                    spDevInfo.Size = (uint)Marshal.SizeOf(spDevInfo);
                    
                    // Get file name
                    var memberInterface = new SetupApi.SP_DEVICE_INTERFACE_DETAIL_DATA
                    {
                        Size = (uint)(SystemInfo.Is64Bit() ? 8 : 6)
                    };

                    // Size inside the struct is the native fixed-header size, not the buffer
                    // length. That is a 4-byte DWORD plus one 2-byte character, 6 bytes, padded to
                    // 8 on 64-bit. The buffer length is passed separately: 4 + 256 two-byte
                    // characters = 516 bytes. A device path longer than 256 characters does not
                    // fit.
                    if (SetupApi.SetupDiGetDeviceInterfaceDetail(hInfoSet, ref spInterface, ref memberInterface,
                        (uint)Marshal.SizeOf(memberInterface), out uint requiredSize, ref spDevInfo))
                    {
                        // get parent
                        CfgMgr32.CM_Get_Parent(out uint parent, spDevInfo.DevInst, 0);

                        // The predicate is only consulted for interfaces whose detail call
                        // succeeded, and it sees the full device path. Each match carries that
                        // path, the information set handle as a uint and the parent device
                        // instance.
                        if (searchPredicate(memberInterface.DevicePath))
                            retval.Add(new HidConnectionSettings(memberInterface.DevicePath, (uint)hInfoSet.ToInt64(), parent));
                    }
                }
            }
            finally
            {
                // Runs on both normal and exceptional exit, so the information set from
                // SetupDiGetClassDevs is released exactly once per search.
                SetupApi.SetupDiDestroyDeviceInfoList(hInfoSet);
            }

            // Matches come back in enumeration order. Duplicates are kept if the predicate accepts
            // the same path twice.
            return retval.ToArray();
        }
    }
}
