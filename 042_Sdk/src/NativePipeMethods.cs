/*
 * Declares Win32 entry points from kernel32 and Advapi32 for creating, opening, connecting,
 * flushing and tearing down named pipes, plus two security-descriptor calls used when building
 * pipe security attributes. In this document, SyncNamedPipe builds a descriptor with
 * InitializeSecurityDescriptor and SetSecurityDescriptorDacl and passes it to CreateNamedPipe. The
 * server end then waits with ConnectNamedPipe, the client end opens with CreateFile, and
 * FlushFileBuffers runs after each write.
 */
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
    /// <summary>
    /// Returns a SafeFileHandle, so the handle is released by the safe handle; callers test
    /// IsInvalid and read the error through Marshal.GetLastWin32Error, which works because
    /// SetLastError is true.
    /// </summary>
    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern SafeFileHandle CreateNamedPipe(
       String lpName,
       UInt32 dwOpenMode,
       UInt32 dwPipeMode,
       UInt32 nMaxInstances,
       UInt32 nOutBufferSize,
       UInt32 nInBufferSize,
       UInt32 nDefaultTimeOut,
       IntPtr lpSecurityAttributes );

    /// <summary>
    /// Passing null for the overlapped argument makes the call block until a client connects; it
    /// returns false with ERROR_PIPE_CONNECTED when a client connected before the call.
    /// </summary>
    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern bool ConnectNamedPipe( SafeFileHandle hNamedPipe, Overlapped lpOverlapped );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern bool CallNamedPipe(
       string pipeName,
       byte[] inputBuffer,
       uint sizeToWrite,
       byte[] outputbuffer,
       uint bufferSize,
       byte[] bytesRead,
       int timeout );

    /// <summary>
    /// Used as the client-side open of an existing pipe; an invalid handle signals failure, with
    /// the cause in the last Win32 error.
    /// </summary>
    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern SafeFileHandle CreateFile( String lpFileName, UInt32 dwDesiredAccess, UInt32 dwShareMode, SecurityAttributes lpSecurityAttributes, UInt32 dwCreationDisposition, UInt32 dwFlagsAndAttributes, UInt32 hTemplateFile );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern Boolean ReadFile( IntPtr hFile, Byte[] lpBuffer, UInt32 nNumberOfBytesToRead, Byte[] lpNumberOfBytesRead, UInt32 lpOverlapped );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern Boolean WriteFile( IntPtr hFile, Byte[] lpBuffer, UInt32 nNumberOfBytesToWrite, Byte[] lpNumberOfBytesWritten, UInt32 lpOverlapped );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern Boolean GetNamedPipeHandleState( IntPtr hNamedPipe, IntPtr lpState, ref UInt32 lpCurInstances, IntPtr lpMaxCollectionCount, IntPtr lpCollectDataTimeout, IntPtr lpUserName, IntPtr nMaxUserNameSize );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern bool CancelIo( IntPtr hFile );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern bool WaitNamedPipe( string lpNamedPipeName, int nTimeOut );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern UInt32 GetLastError();

    /// <summary>
    /// On a pipe handle this blocks until the other end has read all written data.
    /// </summary>
    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern bool FlushFileBuffers( SafeFileHandle hFile );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern bool DisconnectNamedPipe( SafeFileHandle hNamedPipe );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern bool SetNamedPipeHandleState( IntPtr hNamedPipe, ref UInt32 lpMode, IntPtr lpMaxCollectionCount, IntPtr lpCollectDataTimeout );

    [DllImport( "kernel32.dll", SetLastError = true )]
    public static extern Boolean CloseHandle( SafeFileHandle hObject );
    #endregion

    #region SecurityDescriptor

    /// <summary>
    /// The descriptor is passed by ref and modified in place, so it must already have been set up
    /// by InitializeSecurityDescriptor.
    /// </summary>
    [DllImport( "Advapi32.dll", SetLastError = true )]
    public static extern bool SetSecurityDescriptorDacl( ref SECURITY_DESCRIPTOR pSecurityDescriptor, bool bDaclPresent, IntPtr pDacl, bool bDaclDefaulted );

    /// <summary>
    /// SyncNamedPipe passes revision 1 and treats a false result as fatal.
    /// </summary>
    [DllImport( "Advapi32.dll", SetLastError = true )]
    public static extern bool InitializeSecurityDescriptor( out SECURITY_DESCRIPTOR pSecurityDescriptor, int dwRevision );
    #endregion
}
