/*
 * Declares WinTab and User32 entry points together with the constants and structs that those calls
 * read and write. They fit WinTab's flow: WTInfo fills a LogContext, which is adjusted and opened
 * with WTOpen. WTPacketsGet then drains Packet records, and WTClose releases the handle. Field
 * order and sizes must match the native layouts exactly.
 */
using System;
using System.Runtime.InteropServices;

namespace quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Native
{
	public class WinTabWrapper
	{
		#region Packet Fields

		/// <summary>
		/// PK_ bits are OR-ed into LogContext.PktData, and WinTab writes the chosen fields in bit
		/// order. Packet matches exactly
		/// STATUS|TIME|SERIAL_NUMBER|CURSOR|BUTTONS|X|Y|Z|NORMAL_PRESSURE|TANGENT_PRESSURE|ORIENTATION,
		/// which is 0x1FF6.
		/// </summary>
		public const short PK_CONTEXT = 1;

		public const short PK_STATUS = 2;

		public const short PK_TIME = 4;

		public const short PK_CHANGED = 8;

		public const short PK_SERIAL_NUMBER = 16;

		public const short PK_CURSOR = 32;

		public const short PK_BUTTONS = 64;

		public const short PK_X = 128;

		public const short PK_Y = 256;

		public const short PK_Z = 512;

		public const short PK_NORMAL_PRESSURE = 1024;

		public const short PK_TANGENT_PRESSURE = 2048;

		public const short PK_ORIENTATION = 4096;

		public const short PK_ROTATION = 8192;

		#endregion

		#region Categories

		/// <summary>
		/// Category values for WTInfo. The n-th device or cursor is queried as WTI_DEVICES + n or
		/// WTI_CURSORS + n, so the second device is 101.
		/// </summary>
		public const uint WTI_DEFCONTEXT = 3;

		public const uint WTI_DEFSYSCONTEXT = 4;

		public const uint WTI_DEVICES = 100;

		public const uint WTI_INTERFACE = 1;

		public const uint WTI_CURSORS = 200;

		#endregion

		#region Interface indexes

		public enum WTI_INTERFACE_Indexes : uint
		{
			IFC_WINTABID = 1,

			IFC_SPECVERSION = 2,

			IFC_IMPLVERSION = 3,

			IFC_NDEVICES = 4,

			IFC_NCURSORS = 5,

			IFC_NCONTEXTS = 6,

			IFC_CTXOPTIONS = 7,

			IFC_CTXSAVESIZE = 8,

			IFC_NEXTENSIONS = 9,

			IFC_NMANAGERS = 10,

			IFC_CSR_PHYSID = 15,

			IFC_CSR_TYPE = 20
		}

		#endregion

		#region Device Indexes

		/// <summary>
		/// After DVC_NAME = 1, the members count up implicitly: DVC_X is 12, DVC_NPRESSURE is 15
		/// and DVC_PNPID is 19. Inserting or reordering a member shifts every later index sent to
		/// WTInfo.
		/// </summary>
		public enum WTI_DEVICES_Indexes : uint
		{
			/// <summary>
			///     Name string
			/// </summary>
			DVC_NAME = 1,

			/// <summary>
			///     Hardware capabilities
			/// </summary>
			DVC_HARDWARE,

			/// <summary>
			///     Number of cursor types
			/// </summary>
			DVC_NCSRTYPES,

			/// <summary>
			///     First cursor type
			/// </summary>
			DVC_FIRSTCSR,

			/// <summary>
			///     Default report rate
			/// </summary>
			DVC_PKTRATE,

			/// <summary>
			///     Supported packet data
			/// </summary>
			DVC_PKTDATA,

			/// <summary>
			///     Supported packet modes
			/// </summary>
			DVC_PKTMODE,

			/// <summary>
			///     Bit mask of physical buttons of physical cursor #0 (cursor type 0x00000000)
			/// </summary>
			DVC_CSRDATA,

			DVC_XMARGIN,

			DVC_YMARGIN,

			DVC_ZMARGIN,

			/// <summary>
			///     X axis info
			/// </summary>
			DVC_X,

			/// <summary>
			///     Y axis info
			/// </summary>
			DVC_Y,

			/// <summary>
			///     Z axis info
			/// </summary>
			DVC_Z,

			/// <summary>
			///     Normal pressure info
			/// </summary>
			DVC_NPRESSURE,

			/// <summary>
			///     Tangent pressure info
			/// </summary>
			DVC_TPRESSURE,

			/// <summary>
			///     Device orientation info
			/// </summary>
			DVC_ORIENTATION,

			DVC_ROTATION,

			/// <summary>
			///     Plug 'n Play id
			/// </summary>
			DVC_PNPID
		}

		#endregion

		/// <summary>
		/// Explicit 172-byte layout with a 40-byte ANSI name followed by 4-byte fields. It pairs
		/// with the ANSI WTInfo and WTOpen overloads.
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

			/// <summary>
			/// Input that starts at InOrg and spans InExt is scaled onto OutOrg spanning OutExt,
			/// separately for each axis. For example, InExtX 10000 and OutExtX 1000 map an input X
			/// of 5000 to 500. A negative output extent flips that axis.
			/// </summary>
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

		#region Context Options

		public enum ContextOptions : uint
		{
			CXO_SYSTEM = 0x0001,

			CXO_PEN = 0x0002,

			CXO_MESSAGES = 0x0004,

			CXO_MARGIN = 0x8000,

			CXO_MGNINSIDE = 0x4000
		}

		#endregion

		#region Physical units

		public enum PhysicalUnits : uint
		{
			TU_NONE = 0x0000,

			TU_INCHES = 0x0001,

			TU_CENTIMETERS = 0x0002,

			TU_CIRCLE = 0x0003
		}

		#endregion

		/// <summary>
		/// WTInfo fills this struct for DVC_X, DVC_Y or DVC_Z. Dividing Max minus Min by Resolution
		/// gives the physical length in Units.
		/// </summary>
		public struct Axis
		{
			#region Minimum coordinate

			public int Min;

			#endregion

			#region Maximum coordinate

			public int Max;

			#endregion

			#region Units

			public PhysicalUnits Units;

			#endregion

			#region The axis resolution

			/// <summary>
			/// Resolution in counts per physical unit defined in Units member
			/// </summary>
			public Fix32 Resolution;

			#endregion
		};

		/// <summary>
		/// A 16.16 fixed-point number: High holds the integer part and Low holds the fraction over
		/// 65536, so 1.5 is High 1, Low 0x8000.
		/// </summary>
		public struct Fix32
		{
			public ushort Low;

			public ushort High;
		}

		public struct Orientation
		{
			public uint Azimuth;

			public uint Altitude;

			public uint Twist;
		}

		public struct Rotation
		{
			public uint Pitch;

			public uint Roll;

			public uint Yaw;
		}

		public const int CxsOnTop = 4;

		/// <summary>
		/// WtCtxOverlap is the default message base 0x7FF0 plus 4, so it matches only while
		/// LogContext.MsgBase stays 0x7FF0.
		/// </summary>
		public const int WtCtxOverlap = 0x7FF4;

		/// <summary>
		/// Sequential and 52 bytes: ten 4-byte fields plus the 12-byte Orientation. A WTPacketsGet
		/// buffer therefore needs maxPackets × 52 bytes.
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

		#region WinTab Functions

		[DllImport("User32.dll")]
		public static extern IntPtr GetDesktopWindow();

		[DllImport("wintab32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern bool WTClose(IntPtr hCtx);

		[DllImport("wintab32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern bool WTEnable(IntPtr hCtx, [MarshalAs(UnmanagedType.Bool)] bool enable);

		[DllImport("wintab32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern uint WTInfo(uint category, uint index, out uint value);

		/// <summary>
		/// With CharSet.Unicode the runtime binds this overload to WTInfoW, so strings come back as
		/// UTF-16. Passing IntPtr.Zero returns the buffer size in bytes.
		/// </summary>
		[DllImport("wintab32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint WTInfo(uint category, uint index, IntPtr buffer);

		[DllImport("wintab32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern uint WTInfo(uint category, uint index, ref Axis axis);

		[DllImport("wintab32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern uint WTInfo(uint category, uint index, ref LogContext logContext);

		/// <summary>
		/// Returns IntPtr.Zero on failure; each non-zero handle is later released with WTClose.
		/// </summary>
		[DllImport("wintab32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern IntPtr WTOpen(IntPtr hWnd, ref LogContext context, [MarshalAs(UnmanagedType.Bool)] bool enable);

		[DllImport("wintab32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern bool WTOverlap(IntPtr hCtx, [MarshalAs(UnmanagedType.Bool)] bool toTop);

		/// <summary>
		/// Copies up to maxPackets queued packets, removes them from the queue and returns how many
		/// were copied.
		/// </summary>
		[DllImport("wintab32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int WTPacketsGet(IntPtr hCtx, int maxPackets, IntPtr packets);

		#endregion
	}
}
