using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
using quateza.Sdk.RemoteChannel.Utilities.Native;

/// <summary>
/// Native win32 signatures.
/// </summary>
[SuppressUnmanagedCodeSecurity]
public static class NativePipeMethods
{
    #region NamedPipes
    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern SafeFileHandle CreateNamedPipe(
       String p0,
       UInt32 p1,
       UInt32 p2,
       UInt32 p3,
       UInt32 p4,
       UInt32 p5,
       UInt32 p6,
       IntPtr p7 );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern bool ConnectNamedPipe( SafeFileHandle p0, Overlapped p1 );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern bool CallNamedPipe(
       string pipeName,
       byte[] inputBuffer,
       uint sizeToWrite,
       byte[] outputbuffer,
       uint bufferSize,
       byte[] bytesRead,
       int timeout );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern SafeFileHandle CreateFile( String p0, UInt32 p1, UInt32 p2, SecurityAttributes p3, UInt32 p4, UInt32 p5, UInt32 p6 );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern Boolean ReadFile( IntPtr p0, Byte[] p1, UInt32 p2, Byte[] p3, UInt32 p4 );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern Boolean WriteFile( IntPtr p0, Byte[] p1, UInt32 p2, Byte[] p3, UInt32 p4 );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern Boolean GetNamedPipeHandleState( IntPtr p0, IntPtr p1, ref UInt32 p2, IntPtr p3, IntPtr p4, IntPtr p5, IntPtr p6 );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern bool CancelIo( IntPtr p0 );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern bool WaitNamedPipe( string p0, int p1 );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern UInt32 GetLastError();

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern bool FlushFileBuffers( SafeFileHandle p0 );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern bool DisconnectNamedPipe( SafeFileHandle p0 );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern bool SetNamedPipeHandleState( IntPtr p0, ref UInt32 p1, IntPtr p2, IntPtr p3 );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern Boolean CloseHandle( SafeFileHandle p0 );
    #endregion

    #region SecurityDescriptor

    [DllImport( "Advapi32.dll", SetLastError = true )]
    public static extern bool SetSecurityDescriptorDacl( ref SECURITY_DESCRIPTOR p0, bool p1, IntPtr p2, bool p3 );

    [DllImport( "Advapi32.dll", SetLastError = true )]
    public static extern bool InitializeSecurityDescriptor( out SECURITY_DESCRIPTOR p0, int p1 );
    #endregion
}
