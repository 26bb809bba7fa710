/*
 * Declares P/Invoke entry points from user32 and comdlg32. They cover finding dialog items,
 * reparenting and moving windows, sending messages, reading window and client rectangles,
 * converting screen points to client points, and showing the colour chooser along with its
 * extended error code.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

public sealed class NativeMethods
{
	[DllImport("User32.dll", EntryPoint = "GetDlgItem", CharSet = CharSet.Unicode)]
	internal static extern IntPtr GetDlgItem(IntPtr aDialog, short anItemId);

	[DllImport("User32.dll", EntryPoint = "GetParent", CharSet = CharSet.Unicode)]
	internal static extern IntPtr GetParent(IntPtr aWindow);

	[DllImport("User32.dll", EntryPoint = "SetParent", CharSet = CharSet.Unicode)]
	internal static extern IntPtr SetParent(IntPtr aChild, IntPtr aNewParent);

	/// <summary>
	/// The StringBuilder is marshalled as a writable Unicode buffer, so the caller must give it
	/// enough capacity for any text the message writes back.
	/// </summary>
	[DllImport("User32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode)]
	internal static extern uint SendMessage(IntPtr aWindow, uint aMessage, uint aWParam, StringBuilder aLParam);

	/// <summary>
	/// The struct is passed by reference so the native call can fill it; a nonzero return means
	/// success.
	/// </summary>
	[DllImport("user32.dll", EntryPoint = "GetWindowRect", CharSet = CharSet.Unicode)]
	internal static extern int GetWindowRect(IntPtr aWindow, ref QuadInts aRect);

	[DllImport("user32.dll", EntryPoint = "GetClientRect", CharSet = CharSet.Unicode)]
	internal static extern int GetClientRect(IntPtr aWindow, ref QuadInts aRect);

	[DllImport("user32.dll", EntryPoint = "ScreenToClient", CharSet = CharSet.Unicode)]
	internal static extern bool ScreenToClient(IntPtr aWindow, ref IntPair aPoint);

	[DllImport("user32.dll", EntryPoint = "MoveWindow", CharSet = CharSet.Unicode)]
	internal static extern bool MoveWindow(IntPtr aWindow, int aX, int aY, int aWidth, int aHeight, bool aRepaint);

	/// <summary>
	/// Returns the failure code of the last common dialog call; read it after ChooseColor returns
	/// false.
	/// </summary>
	[DllImport("ComDlg32.dll", EntryPoint = "CommDlgExtendedError", CharSet = CharSet.Unicode)]
	internal static extern int CommDlgExtendedError();

	[DllImport("ComDlg32.dll", EntryPoint = "ChooseColor", CharSet = CharSet.Unicode)]
	internal static extern bool ChooseColor(ref NativeInfo aChooseColor);
}
