/*
 * Declares P/Invoke bindings to the native VSTabletCore library for a signature tablet, covering
 * connection, capture, screen, image, video and logo calls, together with the structs and callback
 * delegates that cross that boundary. The static constructor loads the library before any binding
 * is first used. Byte-array wrappers copy managed buffers into temporary unmanaged memory, pass
 * that pointer and length to the private native entry point, and free the memory once the call
 * returns. Pointer-returning getters are turned into nullable structs.
 */
#nullable disable
 using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Versioning;
using System.Text;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native
{
	public static class ViewSonicTabletCoreDriver
	{
		/// <summary>
		/// Native code calls this for pen input, passing back the same user pointer given to
		/// onCDllCallback_ext. The caller must keep a reference to the delegate instance for as
		/// long as native code may invoke it, or the garbage collector may reclaim it.
		/// </summary>
		public delegate bool VSCallBack(VS_PENINPUT pen, IntPtr ptrUser);
		public delegate void VSProgressCallBack(VS_Status status, int progress);

		/// <summary>
		/// Sequential layout keeps field order as declared, so five 4-byte ints give a 20-byte
		/// record that native code fills in.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct VS_PENINPUT
		{
			public int X;
			public int Y;
			public int Pressure;
			public int SW;
			public int Time;
		}

		/// <summary>
		/// Six ints in declared order, 24 bytes, copied out of native memory by GetCapabilities.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct VS_CAPS
		{
			public int GotCapabilities;
			public int MaxX;
			public int MaxY;
			public int MaxPressure;
			public int LcdWidth;
			public int LcdHeight;
		}

		/// <summary>
		/// Two 4-byte unsigned fields, 8 bytes, read by GetPenProperties.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct VS_PENPROPERTIES
		{
			public uint Width;
			public uint Color;
		}

		/// <summary>
		/// The runtime runs this before the first static member of the class is used, so the
		/// library load is requested before any extern method below binds to VSTabletCore.dll.
		/// </summary>
		static ViewSonicTabletCoreDriver()
		{
			quateza.Sdk.Utilities.Native.NativeDllManager.LoadEmbeddedResourceDll("VSTabletCore.dll", out _, false);
		}

		/// <summary>
		/// Every import sets SetLastError, so Marshal.GetLastWin32Error can be read right after a
		/// call; bool returns are marshalled as 4-byte Win32 BOOL values.
		/// </summary>
		[DllImport("VSTabletCore.dll", EntryPoint = "isConnected", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool IsConnected();

		[DllImport("VSTabletCore.dll", EntryPoint = "Connect", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool Connect(IntPtr hwnd, int nPort);

		[DllImport("VSTabletCore.dll", EntryPoint = "ConnectByUid", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool ConnectByUid(IntPtr hwnd, int nPort, int deviceId, uint deviceUid);

		[DllImport("VSTabletCore.dll", EntryPoint = "Disconnect", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern int Disconnect();

		[DllImport("VSTabletCore.dll", EntryPoint = "GetUID", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern uint GetUID();

		[DllImport("VSTabletCore.dll", EntryPoint = "GetCapabilities", SetLastError = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
		private static extern IntPtr GetCapabilitiesInternal();

		[DllImport("VSTabletCore.dll", EntryPoint = "GetPenProperties", SetLastError = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
		private static extern IntPtr GetPenPropertiesInternal();

		[DllImport("VSTabletCore.dll", EntryPoint = "SetPenProperties", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool SetPenProperties(uint width, uint color);

		[DllImport("VSTabletCore.dll", EntryPoint = "GetClearScreenColour", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern uint GetClearScreenColor();

		[DllImport("VSTabletCore.dll", EntryPoint = "SetClearScreenColour", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool SetClearScreenColor(uint color);

		/// <summary>
		/// The StringBuilder is marshalled as a character buffer using the default ANSI character
		/// set.
		/// </summary>
		[DllImport("VSTabletCore.dll", EntryPoint = "setImage", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern void SetImage(StringBuilder imageName);

		[DllImport("VSTabletCore.dll", EntryPoint = "setnoZImage", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern int SetnoZImageInternal(uint imageDataLength, IntPtr imageData);

		[DllImport("VSTabletCore.dll", EntryPoint = "setZImage", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern int SetZImageInternal(uint imageDataLength, IntPtr imageData);

		[DllImport("VSTabletCore.dll", EntryPoint = "BeginCapture", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool BeginCapture(bool zeroPressure, int sessionId, out VS_Error error);

		[DllImport("VSTabletCore.dll", EntryPoint = "EndCapture", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool EndCapture(out VS_Error error);

		[DllImport("VSTabletCore.dll", EntryPoint = "ClearScreen", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern void ClearScreen();

		[DllImport("VSTabletCore.dll", EntryPoint = "ClearWriting", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern void ClearWriting();

		[DllImport("VSTabletCore.dll", EntryPoint = "setInkingMode", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool SetInkingMode(int mode);

		[DllImport("VSTabletCore.dll", EntryPoint = "setHandwritingArea", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool SetHandwritingArea(int upperLeftX, int upperLeftY, int lowerRightX, int lowerRightY, out VS_Error error);

		[DllImport("VSTabletCore.dll", EntryPoint = "enableTimecount", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool EnableTimecount(out VS_Error error);

		[DllImport("VSTabletCore.dll", EntryPoint = "disableTimecount", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool DisableTimecount(out VS_Error error);

		/// <summary>
		/// Registers the pen-input callback; the delegate passed here must stay referenced on the
		/// managed side while registered.
		/// </summary>
		[DllImport("VSTabletCore.dll", EntryPoint = "onCDllCallback_ext", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern int onCDllCallback_ext(VSCallBack callback, IntPtr ptrUser);

		/// <summary>
		/// Private because callers go through VideoLoad, which supplies a pointer to unmanaged
		/// memory instead of a managed array.
		/// </summary>
		[DllImport("VSTabletCore.dll", EntryPoint = "VideoLoad", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern bool VideoLoadInternal(IntPtr videoData, uint videoDataLength, VSProgressCallBack progressCallBack);

		[DllImport("VSTabletCore.dll", EntryPoint = "VideoPlay", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool VideoPlay();

		[DllImport("VSTabletCore.dll", EntryPoint = "VideoPause", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool VideoPause();

		[DllImport("VSTabletCore.dll", EntryPoint = "VideoStop", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool VideoStop();

		[DllImport("VSTabletCore.dll", EntryPoint = "VideoClear", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool VideoClear();

		[DllImport("VSTabletCore.dll", EntryPoint = "IsVideoPlaying", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool IsVideoPlaying();

		[DllImport("VSTabletCore.dll", EntryPoint = "UploadLogo", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern int UploadLogoInternal(uint imageDataLength, IntPtr imageData);

		[DllImport("VSTabletCore.dll", EntryPoint = "DefaultLogo", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern int DefaultLogo();

		[DllImport("VSTabletCore.dll", EntryPoint = "RebootDevice", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		public static extern int RebootDevice();

		/// <summary>
		/// Returns false without calling native code when the data is null or empty or no action is
		/// given. Otherwise it allocates exactly data.Length bytes of unmanaged memory, copies the
		/// array into it and returns the action's result. The finally block frees the buffer even
		/// if the action throws, so the pointer is only valid for the duration of the action and
		/// native code must not keep it afterwards.
		/// </summary>
		private static bool WriteManagedDataToUnmanagedMemoryAndExecuteEx(byte[] data, Func<IntPtr, bool> execute)
		{
			if (data is null || data.Length == 0 || execute is null)
			{
				return false;
			}

			var unmanagedDataPtr = Marshal.AllocHGlobal(data.Length);
			Marshal.Copy(data, 0, unmanagedDataPtr, data.Length);

			try
			{
				return execute(unmanagedDataPtr);
			}
			finally
			{				
				Marshal.FreeHGlobal(unmanagedDataPtr);
			}
		}

		/// <summary>
		/// A zero pointer from native code yields null. Otherwise the bytes at that address are
		/// copied into a managed VS_CAPS; the native memory is not freed here.
		/// </summary>
		public static VS_CAPS? GetCapabilities()
		{
			var capsPtr = GetCapabilitiesInternal();
			if (capsPtr != IntPtr.Zero)
			{
				return (VS_CAPS?)Marshal.PtrToStructure(capsPtr, typeof(VS_CAPS));
			}
			return null;
		}

		/// <summary>
		/// Returns null when the native call yields a zero pointer, otherwise copies the pointed-to
		/// data into a VS_PENPROPERTIES value.
		/// </summary>
		public static VS_PENPROPERTIES? GetPenProperties()
		{
			if (GetPenPropertiesInternal() != IntPtr.Zero)
			{
				return (VS_PENPROPERTIES?)Marshal.PtrToStructure(GetPenPropertiesInternal(), typeof(VS_PENPROPERTIES));
			}
			return null;
		}

		/// <summary>
		/// The native return is an int treated as success only when positive, so 0 or any negative
		/// value yields false. For a 1024-byte array, 1024 bytes are allocated and 1024 is passed
		/// as the length.
		/// </summary>
		public static bool SetnoZImage(byte[] imageData)
		{
			return WriteManagedDataToUnmanagedMemoryAndExecuteEx(imageData, (imageDataPtr) =>
			{
				var imageSize = imageData.Length;
				return SetnoZImageInternal((uint)imageSize, imageDataPtr) > 0;
			});
		}

		/// <summary>
		/// Same flow as SetnoZImage but routes the buffer to the setZImage entry point; success
		/// again means a positive native return.
		/// </summary>
		public static bool SetZImage(byte[] zippedImageData)
		{
			return WriteManagedDataToUnmanagedMemoryAndExecuteEx(zippedImageData, (imageDataPtr) =>
			{
				var imageSize = zippedImageData.Length;
				return SetZImageInternal((uint)imageSize, imageDataPtr) > 0;
			});
		}

		/// <summary>
		/// Unlike the image and logo wrappers, the native bool result is returned as-is. The
		/// progress delegate is handed straight to native code, and the unmanaged video buffer is
		/// freed as soon as VideoLoadInternal returns.
		/// </summary>
		public static bool VideoLoad(byte[] videoData, VSProgressCallBack progressCallBack)
		{
			return WriteManagedDataToUnmanagedMemoryAndExecuteEx(videoData, (videoDataPtr) =>
			{
				var videoSize = videoData.Length;
				return VideoLoadInternal(videoDataPtr, (uint)videoSize, progressCallBack);
			});
		}

		/// <summary>
		/// Follows the same copy, call and free flow, with a positive native result counted as
		/// success; a null or empty array returns false without calling native code.
		/// </summary>
		public static bool UploadLogo(byte[] logoData)
		{
			return WriteManagedDataToUnmanagedMemoryAndExecuteEx(logoData, (logoDataPtr) =>
			{
				var logoDataLength = logoData.Length;
				return UploadLogoInternal((uint)logoDataLength, logoDataPtr) > 0;
			});
		}

	}
}
