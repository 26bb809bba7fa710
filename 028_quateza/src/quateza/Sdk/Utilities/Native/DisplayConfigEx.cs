/*
 * Mirrors the Windows display-configuration structs and enums in C# form so native calls can fill
 * them. A path's source and target each carry an adapter LUID, an id and a modeInfoIdx that points
 * into a separate mode array. Each mode entry's infoType tells whether the source or the target
 * half of its union is valid. Device-name requests start with a header whose type selects the
 * query and whose size covers the whole request struct.
 */
using System.Runtime.InteropServices;

namespace quateza.Sdk.Utilities.Native
{
    public static class DisplayConfigEx
    {
        //--- Structs ---//
        public struct DISPLAYCONFIG_2DREGION
        {
            public uint cx;
            public uint cy;
        }

        /// <summary>
        /// size must be the marshalled size of the whole enclosing request, such as
        /// DISPLAYCONFIG_TARGET_DEVICE_NAME, not just this header. adapterId and id pick the target
        /// being asked about.
        /// </summary>
        public struct DISPLAYCONFIG_DEVICE_INFO_HEADER
        {
            public DISPLAYCONFIG_DEVICE_INFO_TYPE type;
            public uint size;
            public LUID adapterId;
            public uint id;
        }

        public struct DISPLAYCONFIG_MODE_INFO
        {
            public DISPLAYCONFIG_MODE_INFO_TYPE infoType;
            public uint id;
            public LUID adapterId;
            public DISPLAYCONFIG_MODE_INFO_UNION modeInfo;
        }

        /// <summary>
        /// Both members start at offset 0 and overlap. Read targetMode only when infoType is TARGET
        /// and sourceMode only when it is SOURCE.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct DISPLAYCONFIG_MODE_INFO_UNION
        {
            [FieldOffset(0)]
            public DISPLAYCONFIG_TARGET_MODE targetMode;
            [FieldOffset(0)]
            public DISPLAYCONFIG_SOURCE_MODE sourceMode;
        }


        public struct DISPLAYCONFIG_PATH_INFO
        {
            public DISPLAYCONFIG_PATH_SOURCE_INFO sourceInfo;
            public DISPLAYCONFIG_PATH_TARGET_INFO targetInfo;
            public uint flags;
        }

        public struct DISPLAYCONFIG_PATH_SOURCE_INFO
        {
            public LUID adapterId;
            public uint id;
            /// <summary>
            /// This is an index into the mode array returned alongside the paths, not a mode value.
            /// </summary>
            public uint modeInfoIdx;
            public uint statusFlags;
        }

        public struct DISPLAYCONFIG_PATH_TARGET_INFO
        {
            public LUID adapterId;
            public uint id;
            public uint modeInfoIdx;
            public uint outputTechnology;
            public uint rotation;
            public uint scaling;
            public DISPLAYCONFIG_RATIONAL refreshRate;
            public uint scanLineOrdering;
            /// <summary>
            /// A C# bool in a struct marshals as a 4-byte BOOL, which keeps the fields after it at
            /// their native offsets.
            /// </summary>
            public bool targetAvailable;
            public uint statusFlags;
        }

        /// <summary>
        /// Refresh rate is Numerator divided by Denominator, so 59940 / 1000 is 59.94 Hz. Check the
        /// Denominator for zero before dividing.
        /// </summary>
        public struct DISPLAYCONFIG_RATIONAL
        {
            public uint Numerator;
            public uint Denominator;
        }

        public struct DISPLAYCONFIG_SOURCE_MODE
        {
            public uint width;
            public uint height;
            public uint pixelFormat;
            public POINT position;
        }


        /// <summary>
        /// Under the Unicode charset the two names take 64 and 128 UTF-16 characters, that is 128
        /// and 256 bytes. header.type must be GET_TARGET_NAME.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DISPLAYCONFIG_TARGET_DEVICE_NAME
        {
            public DISPLAYCONFIG_DEVICE_INFO_HEADER header;
            public DISPLAYCONFIG_TARGET_DEVICE_NAME_FLAGS flags;
            public uint outputTechnology;
            public ushort edidManufactureId;
            public ushort edidProductCodeId;
            public uint connectorInstance;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string monitorFriendlyDeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string monitorDevicePath;
        }

        public struct DISPLAYCONFIG_TARGET_DEVICE_NAME_FLAGS
        {
            public uint value;
        }

        public struct DISPLAYCONFIG_TARGET_MODE
        {
            public DISPLAYCONFIG_VIDEO_SIGNAL_INFO targetVideoSignalInfo;
        }

        public struct DISPLAYCONFIG_VIDEO_SIGNAL_INFO
        {
            public ulong pixelRate;
            public DISPLAYCONFIG_RATIONAL hSyncFreq;
            public DISPLAYCONFIG_RATIONAL vSyncFreq;
            public DISPLAYCONFIG_2DREGION activeSize;
            public DISPLAYCONFIG_2DREGION totalSize;
            public uint videoStandard;
            public uint scanLineOrdering;
        }
        
        /// <summary>
        /// An adapter is identified by both parts together, so two LUIDs are equal only when
        /// LowPart and HighPart both match.
        /// </summary>
        public struct LUID
        {
            public uint LowPart;
            public int HighPart;
        }

        //--- Enums ---//
        public enum DISPLAYCONFIG_DEVICE_INFO_TYPE : uint
        {
            DISPLAYCONFIG_DEVICE_INFO_GET_SOURCE_NAME = 1,
            DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME = 2,
            DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_PREFERRED_MODE = 3,
            DISPLAYCONFIG_DEVICE_INFO_GET_ADAPTER_NAME = 4,
            DISPLAYCONFIG_DEVICE_INFO_SET_TARGET_PERSISTENCE = 5,
            DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_BASE_TYPE = 6,
            /// <summary>
            /// This member forces the enum's underlying value to span a full 32-bit unsigned range.
            /// </summary>
            DISPLAYCONFIG_DEVICE_INFO_FORCE_UINT32 = 0xFFFFFFFF
        }

        public enum DISPLAYCONFIG_MODE_INFO_TYPE : uint
        {
            DISPLAYCONFIG_MODE_INFO_TYPE_SOURCE = 1,
            DISPLAYCONFIG_MODE_INFO_TYPE_TARGET = 2,
            DISPLAYCONFIG_MODE_INFO_TYPE_FORCE_UINT32 = 0xFFFFFFFF
        }

        public enum QUERY_DEVICE_CONFIG_FLAGS : uint
        {
            /// <summary>
            /// Use either QDC_ALL_PATHS or QDC_ONLY_ACTIVE_PATHS as the mode of a query, not both.
            /// </summary>
            QDC_ALL_PATHS = 0x00000001,
            QDC_ONLY_ACTIVE_PATHS = 0x00000002,
            QDC_DATABASE_CURRENT = 0x00000004
        }
    }
}
