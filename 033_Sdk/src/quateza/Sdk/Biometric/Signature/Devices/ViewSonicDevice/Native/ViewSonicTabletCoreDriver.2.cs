/*
 * Static P/Invoke bindings into the pad's native library for connecting, disconnecting, pen width
 * and colour, images, device uids and video playback. All functions except Disconnect and
 * SerialCheckConnection return VS_Error, where ERR_NO_ERROR (0) means success and negative values
 * mean failure. SetLastError lets Marshal.GetLastWin32Error read the Win32 error after each call,
 * and strings are passed as ANSI.
 */
using System;
using System.Runtime.InteropServices;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native
{
	/// <summary>
	///     see http://www.viewsonic-inc.eu/download/E-paper/Programming_Guide/index.html
	/// </summary>
	public static class ViewSonicTabletCoreDriver
	{
		#region FunctionPointerSignatures

		/// <summary>
		/// The delegate given to VideoLoad is marshaled as a native function pointer. Keep a
		/// managed reference to it for as long as the library may report progress. Otherwise the
		/// garbage collector can reclaim it, and the native side would then call into freed memory.
		/// </summary>
		public delegate void VSProgressCallBack(VS_Status status, uint iProgressValue, int iErr);

		#endregion

		#region PInvokes

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error SetPenWidth(uint penWidth);

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error GetPenWidth(out uint penWidth);

		/// <summary>
		/// RGB565 packs a colour into 16 bits: red in bits 11–15, green in bits 5–10 and blue in
		/// bits 0–4. For example, orange (255,128,0) becomes (31&lt;&lt;11)|(32&lt;&lt;5)|0 =
		/// 0xFC00.
		/// </summary>
		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error SetPenColor(uint rgb565);

		/// <summary>
		/// The array reaches native code as a pointer with no length. Its length must therefore
		/// cover whatever the library reads for imageWidth and imageHeight.
		/// </summary>
		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error SetImage(uint[] RGB888Image, uint imageWidth, uint imageHeight);

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error GetPenColor(out uint rgb565);

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error LoadHidIdIdx(int deviceIdx);

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error LoadHidIdUid(uint deviceUid);

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error LoadSerPortName([MarshalAs(UnmanagedType.LPStr)] string serialPortName);

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error LoadSerNum(int deviceIdx);

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error ConnectHWND(IntPtr hWnd, int nPort);

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern void Disconnect();

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error GetLCDWidthAndHeight(out uint width, out uint height);

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error CheckConnection(int idx);

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error CheckConnectionUid(uint uid);

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error ReadUid(int deviceIdx, out uint uid);

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error WriteUid(int deviceIdx, uint uid);

		/// <summary>
		/// Without MarshalAs, the bool result is read as a 4-byte Win32 BOOL, where any non-zero
		/// value means true.
		/// </summary>
		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern bool SerialCheckConnection();

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error VideoLoad(byte[] data, VSProgressCallBack progressCallBack);

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error VideoPasueResume();

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error VideoStop();

		[DllImport("VSTabletCore.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern VS_Error VideoClear();

		#endregion
	}
}
