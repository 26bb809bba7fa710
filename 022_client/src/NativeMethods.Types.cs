using System;
using System.Runtime.InteropServices;

/// <summary>
/// Win32 RECT.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct QuadInts
{
	public int left;
	public int top;
	public int right;
	public int bottom;
}

/// <summary>
/// Win32 POINT.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct IntPair
{
	public int x;
	public int y;
}

/// <summary>
/// Win32 CHOOSECOLOR, handed to ChooseColor.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct NativeInfo
{
	public int lStructSize;
	public IntPtr hwndOwner;
	public IntPtr hInstance;
	public int rgbResult;
	public IntPtr lpCustColors;
	public int Flags;
	public IntPtr lCustData;
	public IntPtr lpfnHook;
	public string lpTemplateName;
}
