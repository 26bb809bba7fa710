using System;
using System.Runtime.InteropServices;

namespace quateza.client.Classes.Utils.NamedPipe
{
	/// <summary>
	/// Win32 SECURITY_ATTRIBUTES, handed to CreateNamedPipe.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct SECURITY_ATTRIBUTES
	{
		public int nLength;
		public IntPtr lpSecurityDescriptor;
		public bool bInheritHandle;
	}
}
