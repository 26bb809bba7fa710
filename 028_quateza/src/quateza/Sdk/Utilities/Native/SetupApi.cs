/*
 * Enumerates present devices that expose a given device interface class, by default the HID class,
 * and returns connection settings for those whose device path a caller's predicate accepts.
 * FindDevicePathsForConnectedDevicesForGuid opens a device information set and walks its
 * interfaces by index. For each interface it reads the path and the parent device node, and it
 * destroys the set in a finally block. The public wrappers call the private setupapi.dll imports
 * and hand the outcome to ErrorHandling.CheckLastError, so native failures surface through
 * SdkNativeException. The structures mirror the native SetupAPI records, and their Size fields
 * must be set before any call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using quateza.Sdk.Biometric.Common;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Utilities.Native.Exceptions;

namespace quateza.Sdk.Utilities.Native
{
    public sealed class SetupApi
    {
        /// <summary>
        /// Flags for SetupDiGetClassDevs are combined with OR; for example DIGCF_PRESENT |
        /// DIGCF_DEVICEINTERFACE gives 2 | 16 = 18.
        /// </summary>
        public const short DIGCF_ALLCLASSES = 4;

        public const short DIGCF_DEFAULT = 1;

        public const short DIGCF_DEVICEINTERFACE = 16;

        public const short DIGCF_PRESENT = 2;

        public const short DIGCF_PROFILE = 8;

        /// <summary>
        /// Native interface record; Size must hold Marshal.SizeOf of this struct before enumeration
        /// fills it.
        /// </summary>
        public struct SP_DEVICE_INTERFACE_DATA
        {
            public int Size;
            public Guid InterfaceClassGuid;
            public int Flags;
#pragma warning disable CS0169
            /// <summary>
            /// Unused here, but it keeps the managed layout the same size as the native record, so
            /// the computed Size matches.
            /// </summary>
            private readonly UIntPtr Reserved;
#pragma warning restore CS0169
        }

        /// <summary>
        /// Fixed-size detail record in which DevicePath is marshalled inline as up to 256
        /// characters, while Size holds the native header size rather than this struct's size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SP_DEVICE_INTERFACE_DETAIL_DATA
        {
            public UInt32 Size;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string DevicePath;
        }

        /// <summary>
        /// Receives the device node of an interface; DevInst is later passed to CM_Get_Parent.
        /// </summary>
        public struct SP_DEVINFO_DATA
        {
            public uint Size;
            public Guid InterfaceClassGuid;
            public uint DevInst;
            public IntPtr Reserved;
        }

        [DllImport("setupapi.dll", EntryPoint = "SetupDiDestroyDeviceInfoList", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool NativeSetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);
        /// <summary>
        /// Two overloads of one entry point: one takes a device record by reference, the other a
        /// raw pointer so that IntPtr.Zero can be passed.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "SetupDiEnumDeviceInterfaces", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool NativeSetupDiEnumDeviceInterfaces(IntPtr devInfo, ref SP_DEVINFO_DATA devInfoData, ref Guid interfaceClassGuid, UInt32 memberIndex, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData);
        [DllImport("setupapi.dll", EntryPoint = "SetupDiEnumDeviceInterfaces", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool NativeSetupDiEnumDeviceInterfaces(IntPtr devInfo, IntPtr devInfoData, ref Guid interfaceClassGuid, UInt32 memberIndex, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData);
        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetClassDevs", CharSet = CharSet.Auto)]
        private static extern IntPtr NativeSetupDiGetClassDevs(ref Guid classGuid, [MarshalAs(UnmanagedType.LPTStr)] string enumerator, IntPtr hwndParent, UInt32 flags);
        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetDeviceInterfaceDetail", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool NativeSetupDiGetDeviceInterfaceDetail(IntPtr devInfo, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData, ref SP_DEVICE_INTERFACE_DETAIL_DATA deviceInterfaceDetailData, UInt32 deviceInterfaceDetailDataSize, out UInt32 requiredSize, ref SP_DEVINFO_DATA deviceInfoData);
        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetDeviceInterfaceDetail", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool NativeSetupDiGetDeviceInterfaceDetail(IntPtr devInfo, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData, IntPtr deviceInterfaceDetailData, UInt32 deviceInterfaceDetailDataSize, out UInt32 requiredSize, IntPtr deviceInfoData);

        /// <summary>
        /// Fills HidGuid through Hid.HidD_GetHidGuid and searches with that interface class.
        /// </summary>
        public static HidConnectionSettings[] FindDevicePathsForConnectedDevices(Predicate<string> searchPredicate)
        {
            Guid HidGuid = Guid.Empty;
            Hid.HidD_GetHidGuid(ref HidGuid);

	        return FindDevicePathsForConnectedDevicesForGuid(HidGuid, searchPredicate);
		}

		public static HidConnectionSettings[] FindDevicePathsForConnectedDevicesForGuid(Guid guid, Predicate<string> searchPredicate)
		{
			var devices = new List<HidConnectionSettings>();

			// Get set of available devices
			IntPtr deviceInfoSet = SetupDiGetClassDevs(ref guid, null, IntPtr.Zero, DIGCF_PRESENT | DIGCF_DEVICEINTERFACE); // setupapi
			// Flags 2 | 16 limit the set to present devices and treat guid as an interface class;
			// the finally below destroys the set even if enumeration or the predicate throws.
			try
			{
				SP_DEVICE_INTERFACE_DATA deviceInterfaceData = new SP_DEVICE_INTERFACE_DATA();
				// The native call checks this size, so it is set before the first enumeration.
				deviceInterfaceData.Size = Marshal.SizeOf(deviceInterfaceData);
				// Post-incremented in the loop condition, so calls ask for index 0, then 1, then
				// 2, until the wrapper returns false.
				uint deviceIndex = 0;
				// Get handles to the devices we're interested in.
				// If we run out of enumerating devices, exit the loop.
				while (SetupDiEnumDeviceInterfaces(deviceInfoSet, IntPtr.Zero, ref guid, deviceIndex++, ref deviceInterfaceData))
				{
					SP_DEVINFO_DATA deviceInfData = new SP_DEVINFO_DATA();
					deviceInfData.Size = (UInt32)Marshal.SizeOf(deviceInfData);

					// This is the native header size, not the buffer size passed below: a 4-byte
					// count plus one character, giving 6 on 32-bit and padded to 8 on 64-bit.
					var deviceInterfaceDetailData = new SP_DEVICE_INTERFACE_DETAIL_DATA
													{
														Size = Convert.ToUInt32(SystemInfo.Is64Bit() ? 8 : 6)
													};

					uint devIsgh;
					// Interfaces whose detail call returns false are skipped, and the required
					// size is discarded because the buffer is fixed.
					if (SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref deviceInterfaceData, ref deviceInterfaceDetailData, (uint)Marshal.SizeOf(deviceInterfaceDetailData), out _, ref deviceInfData)) // setupapi
					{
						// Stores the parent device node of this interface's device in devIsgh,
						// which goes into the settings.
						CfgMgr32.CM_Get_Parent(out devIsgh, deviceInfData.DevInst, 0);
						// Only paths that the caller's predicate accepts are kept.
						if (searchPredicate(deviceInterfaceDetailData.DevicePath))
						{
							// The device information set handle is stored as a 32-bit value next
							// to the path and parent node.
							devices.Add(new HidConnectionSettings(deviceInterfaceDetailData.DevicePath, (uint)deviceInfoSet.ToInt64(),
																  devIsgh));
						}
					}
				}
			}
			finally
			{
				// Free the memory reserved for the device information set
				SetupDiDestroyDeviceInfoList(deviceInfoSet); // setupapi
			}

			// Returns an empty array when no interface matched.
			return devices.ToArray();
		}

		/// <summary>
		/// The result and Win32ErrorCodes.NoMoreData are handed to ErrorHandling.CheckLastError,
		/// and the result is then returned for the caller's loop test.
		/// </summary>
		public static bool SetupDiEnumDeviceInterfaces(IntPtr devInfo, ref SP_DEVINFO_DATA devInfoData, ref Guid interfaceClassGuid, uint memberIndex, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData)
		{
			var retval = NativeSetupDiEnumDeviceInterfaces(devInfo, ref devInfoData, ref interfaceClassGuid, memberIndex, ref deviceInterfaceData);
			ErrorHandling.CheckLastError<SdkNativeException>(retval, Win32ErrorCodes.NoMoreData);
			return retval;
		}

		/// <summary>
		/// Releases a set obtained from SetupDiGetClassDevs; the search method calls it from its
		/// finally block.
		/// </summary>
		public static bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet)
		{
			var retval = NativeSetupDiDestroyDeviceInfoList(deviceInfoSet);
			ErrorHandling.CheckLastError<SdkNativeException>(retval, Win32ErrorCodes.NoMoreData);
			return retval;
		}

		/// <summary>
		/// Pointer overload, which the search calls with IntPtr.Zero to enumerate the interfaces of
		/// every device in the set.
		/// </summary>
		public static bool SetupDiEnumDeviceInterfaces(IntPtr devInfo, IntPtr devInfoData, ref Guid interfaceClassGuid, uint memberIndex, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData)
		{
			var retval = NativeSetupDiEnumDeviceInterfaces(devInfo, devInfoData, ref interfaceClassGuid, memberIndex, ref deviceInterfaceData);
			ErrorHandling.CheckLastError<SdkNativeException>(retval, Win32ErrorCodes.NoMoreData);
			return retval;
		}

		/// <summary>
		/// The last-error check runs only when the native call returns INVALID_HANDLE_VALUE;
		/// otherwise the handle is returned and the caller must destroy it.
		/// </summary>
		public static IntPtr SetupDiGetClassDevs(ref Guid classGuid, [MarshalAs(UnmanagedType.LPTStr)] string enumerator, IntPtr hwndParent, uint flags)
		{
			var retval = NativeSetupDiGetClassDevs(ref classGuid, enumerator, hwndParent, flags);

			if (retval.Equals(Win32Constants.INVALID_HANDLE_VALUE))
			{
                ErrorHandling.CheckLastError<SdkNativeException>();
            }
			return retval;
		}

		/// <summary>
		/// Unlike the enumeration wrappers, this one passes no extra error code to the check.
		/// </summary>
		public static bool SetupDiGetDeviceInterfaceDetail(IntPtr devInfo, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData, ref SP_DEVICE_INTERFACE_DETAIL_DATA deviceInterfaceDetailData, uint deviceInterfaceDetailDataSize, out uint requiredSize, ref SP_DEVINFO_DATA deviceInfoData)
		{
			var retval = NativeSetupDiGetDeviceInterfaceDetail(devInfo, ref deviceInterfaceData, ref deviceInterfaceDetailData, deviceInterfaceDetailDataSize, out requiredSize, ref deviceInfoData);
			ErrorHandling.CheckLastError<SdkNativeException>(retval);
			return retval;
		}

		/// <summary>
		/// Pointer overload that lets callers pass unmanaged buffers or IntPtr.Zero for the detail
		/// and device records.
		/// </summary>
		public static bool SetupDiGetDeviceInterfaceDetail(IntPtr devInfo, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData, IntPtr deviceInterfaceDetailData, uint deviceInterfaceDetailDataSize, out uint requiredSize, IntPtr deviceInfoData)
		{
			var retval = NativeSetupDiGetDeviceInterfaceDetail(devInfo, ref deviceInterfaceData, deviceInterfaceDetailData, deviceInterfaceDetailDataSize, out requiredSize, deviceInfoData);
			ErrorHandling.CheckLastError<SdkNativeException>(retval);
			return retval;
		}
	}
}
