/*
 * P/Invoke bindings to the Wintab tablet driver in wintab32.dll, plus the constants, enums and
 * structs whose layouts those calls read and write. A context is normally set up in this order:
 * WTInfo fills a LogContext from WTI_DEFCONTEXT or WTI_DEFSYSCONTEXT, the caller sets PK_ bits in
 * PktData, and WTOpen opens it against a window handle such as GetDesktopWindow's. WTPacketsGet
 * then drains queued Packet records into a buffer the caller owns, and WTClose releases the
 * handle. The WTInfo overloads differ only in output type, which is chosen to match what the
 * category and index return. Struct field order and sizes must match the native layout, because
 * the driver fills them byte for byte.
 */
using System;
using System.Runtime.InteropServices;

namespace quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Native
{
    public class WinTabWrapper
    {
        public const int CxsOnTop = 4;
        /// <summary>
        /// Each PK_ value is a single bit that is OR-ed into LogContext.PktData, and the bits set
        /// there decide which fields every packet carries.
        /// </summary>
        public const short PK_BUTTONS = 64;
        public const short PK_CHANGED = 8;
        public const short PK_CONTEXT = 1;
        public const short PK_CURSOR = 32;
        public const short PK_NORMAL_PRESSURE = 1024;
        public const short PK_ORIENTATION = 4096;
        public const short PK_ROTATION = 8192;
        public const short PK_SERIAL_NUMBER = 16;
        public const short PK_STATUS = 2;
        public const short PK_TANGENT_PRESSURE = 2048;
        public const short PK_TIME = 4;
        public const short PK_X = 128;
        public const short PK_Y = 256;
        public const short PK_Z = 512;
        public const int WtCtxOverlap = 32756;
        public const uint WTI_CURSORS = 200U;
        /// <summary>
        /// WTInfo fills a LogContext with the driver's defaults from these categories before it is
        /// edited and passed to WTOpen.
        /// </summary>
        public const uint WTI_DEFCONTEXT = 3U;
        public const uint WTI_DEFSYSCONTEXT = 4U;
        public const uint WTI_DEVICES = 100U;
        public const uint WTI_INTERFACE = 1U;

        [DllImport("User32.dll")]
        public static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// Call once per handle from WTOpen after packet reading stops, because the handle is no
        /// longer usable afterwards.
        /// </summary>
        [DllImport("wintab32.dll", EntryPoint = "WTClose", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool WTClose(IntPtr hCtx);

        [DllImport("wintab32.dll", EntryPoint = "WTEnable", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool WTEnable(IntPtr hCtx, [MarshalAs(UnmanagedType.Bool)] bool enable);

        /// <summary>
        /// Used for index entries that return a single 32-bit value, such as device or cursor
        /// counts.
        /// </summary>
        [DllImport("wintab32.dll", EntryPoint = "WTInfo", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern uint WTInfo(uint category, uint index, out uint value);

        /// <summary>
        /// Unlike the other overloads it is declared with the Unicode character set, which affects
        /// which exported entry point is bound. The buffer is owned by the caller and must be big
        /// enough for the value requested, and the return value is a byte count.
        /// </summary>
        [DllImport("wintab32.dll", EntryPoint = "WTInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint WTInfo(uint category, uint index, IntPtr buffer);

        /// <summary>
        /// Used for axis indexes such as DVC_X or DVC_NPRESSURE, whose result is an Axis.
        /// </summary>
        [DllImport("wintab32.dll", EntryPoint = "WTInfo", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern uint WTInfo(uint category, uint index, ref Axis axis);

        [DllImport("wintab32.dll", EntryPoint = "WTInfo", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern uint WTInfo(uint category, uint index, ref LogContext logContext);

        /// <summary>
        /// Returns IntPtr.Zero when no context could be opened. Passing enable as true starts
        /// packet delivery at once; otherwise WTEnable turns it on later.
        /// </summary>
        [DllImport("wintab32.dll", EntryPoint = "WTOpen", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern IntPtr WTOpen(IntPtr hWnd, ref LogContext context, [MarshalAs(UnmanagedType.Bool)] bool enable);

        [DllImport("wintab32.dll", EntryPoint = "WTOverlap", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool WTOverlap(IntPtr hCtx, [MarshalAs(UnmanagedType.Bool)] bool toTop);

        /// <summary>
        /// Copies up to maxPackets queued packets into the buffer and returns how many were copied.
        /// The buffer must hold maxPackets times Marshal.SizeOf(Packet), so 10 packets at 52 bytes
        /// each need 520 bytes, and each record is read back at offset i * 52.
        /// </summary>
        [DllImport("wintab32.dll", EntryPoint = "WTPacketsGet", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int WTPacketsGet(IntPtr hCtx, int maxPackets, IntPtr packets);

        /// <summary>
        /// A raw reading v maps to a 0 to 1 fraction as (v - Min) / (Max - Min); for example,
        /// pressure 512 on an axis of 0 to 1023 gives about 0.5.
        /// </summary>
        public struct Axis
        {
            public int Min;
            public int Max;
            public PhysicalUnits Units;
            public WinTabWrapper.Fix32 Resolution;
        }

        /// <summary>
        /// The values are distinct bits OR-ed into LogContext.Options, so CXO_SYSTEM | CXO_MESSAGES
        /// gives 5.
        /// </summary>
        public enum ContextOptions : uint
        {
            CXO_SYSTEM = 1U,
            CXO_PEN = 2U,
            CXO_MESSAGES = 4U,
            CXO_MARGIN = 32768U,
            CXO_MGNINSIDE = 16384U
        }

        /// <summary>
        /// A 16.16 fixed-point value in which High is the integer part and Low the fraction over
        /// 65536, so High = 2 with Low = 32768 means 2.5. Low is declared first so the pair matches
        /// the 32-bit value in little-endian memory.
        /// </summary>
        public struct Fix32
        {
            public ushort Low;
            public ushort High;
        }

        /// <summary>
        /// Explicit offsets pin every field to the driver's layout. name fills bytes 0 to 39 as a
        /// 40-character ANSI string under the struct's default charset, and the last field ends at
        /// byte 172. Changing name's encoding or SizeConst would misalign every offset after it.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct LogContext
        {
            [FieldOffset(0)]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string name;
            [FieldOffset(40)]
            public uint Options;
            [FieldOffset(44)]
            public uint Status;
            [FieldOffset(48)]
            public uint Locks;
            [FieldOffset(52)]
            public uint MsgBase;
            [FieldOffset(56)]
            public uint Device;
            [FieldOffset(60)]
            public uint PktRate;
            [FieldOffset(64)]
            public uint PktData;
            [FieldOffset(68)]
            public uint PktMode;
            [FieldOffset(72)]
            public uint MoveMask;
            [FieldOffset(76)]
            public uint BtnDnMask;
            [FieldOffset(80)]
            public uint BtnUpMask;
            [FieldOffset(84)]
            public int InOrgX;
            [FieldOffset(88)]
            public int InOrgY;
            [FieldOffset(92)]
            public int InOrgZ;
            [FieldOffset(96)]
            public int InExtX;
            [FieldOffset(100)]
            public int InExtY;
            [FieldOffset(104)]
            public int InExtZ;
            [FieldOffset(108)]
            public int OutOrgX;
            [FieldOffset(112)]
            public int OutOrgY;
            [FieldOffset(116)]
            public int OutOrgZ;
            [FieldOffset(120)]
            public int OutExtX;
            [FieldOffset(124)]
            public int OutExtY;
            [FieldOffset(128)]
            public int OutExtZ;
            [FieldOffset(132)]
            public Fix32 SensX;
            [FieldOffset(136)]
            public Fix32 SensY;
            [FieldOffset(140)]
            public Fix32 SensZ;
            [FieldOffset(144)]
            public int SysMode;
            [FieldOffset(148)]
            public int SysOrgX;
            [FieldOffset(152)]
            public int SysOrgY;
            [FieldOffset(156)]
            public int SysExtX;
            [FieldOffset(160)]
            public int SysExtY;
            [FieldOffset(164)]
            public Fix32 SysSensX;
            [FieldOffset(168)]
            public Fix32 SysSensY;
        }

        public struct Orientation
        {
            public uint Azimuth;
            public uint Altitude;
            public uint Twist;
        }

        /// <summary>
        /// Fields follow ascending PK_ bit order: STATUS, TIME, SERIAL_NUMBER, CURSOR, BUTTONS, X,
        /// Y, Z, NORMAL_PRESSURE, TANGENT_PRESSURE, ORIENTATION. The struct lines up only when
        /// PktData requests exactly those bits, which sum to 8182. Adding PK_CONTEXT or PK_ROTATION
        /// would shift the fields.
        /// </summary>
        public struct Packet
        {
            public uint Status;
            public int Time;
            public uint SerialNumber;
            public uint Cursor;
            public int Buttons;
            public int X;
            public int Y;
            public int Z;
            public uint NormalPressure;
            public uint TangentPressure;
            public Orientation Orientation;
        }

        public enum PhysicalUnits : uint
        {
            TU_NONE,
            TU_INCHES,
            TU_CENTIMETERS,
            TU_CIRCLE,
        }

        public struct Rotation
        {
            public uint Pitch;
            public uint Roll;
            public uint Yaw;
        }

        /// <summary>
        /// These are index arguments for WTInfo under WTI_DEVICES. DVC_X, DVC_Y, DVC_Z,
        /// DVC_NPRESSURE and DVC_TPRESSURE return an Axis and pair with the ref Axis overload.
        /// </summary>
        public enum WTI_DEVICES_Indexes : uint
        {
            DVC_NAME = 1U,
            DVC_HARDWARE = 2U,
            DVC_NCSRTYPES = 3U,
            DVC_FIRSTCSR = 4U,
            DVC_PKTRATE = 5U,
            DVC_PKTDATA = 6U,
            DVC_PKTMODE = 7U,
            DVC_CSRDATA = 8U,
            DVC_XMARGIN = 9U,
            DVC_YMARGIN = 10U,
            DVC_ZMARGIN = 11U,
            DVC_X = 12U,
            DVC_Y = 13U,
            DVC_Z = 14U,
            DVC_NPRESSURE = 15U,
            DVC_TPRESSURE = 16U,
            DVC_ORIENTATION = 17U,
            DVC_ROTATION = 18U,
            DVC_PNPID = 19U
        }

        /// <summary>
        /// These are index arguments for WTInfo under WTI_INTERFACE. Count entries such as
        /// IFC_NDEVICES return one uint and pair with the out uint overload. The numbering jumps
        /// from 10 to 15 and 20.
        /// </summary>
        public enum WTI_INTERFACE_Indexes : uint
        {
            IFC_WINTABID = 1U,
            IFC_SPECVERSION = 2U,
            IFC_IMPLVERSION = 3U,
            IFC_NDEVICES = 4U,
            IFC_NCURSORS = 5U,
            IFC_NCONTEXTS = 6U,
            IFC_CTXOPTIONS = 7U,
            IFC_CTXSAVESIZE = 8U,
            IFC_NEXTENSIONS = 9U,
            IFC_NMANAGERS = 10U,
            IFC_CSR_PHYSID = 15U,
            IFC_CSR_TYPE = 20U
        }
    }
}
