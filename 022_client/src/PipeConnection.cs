/// <summary>
/// Wraps one Windows named pipe handle and an asynchronous FileStream over it, for either end of
/// the pipe. OpenFile connects to an existing pipe, while CreatePipeServer creates one restricted
/// to the current user, after which a server calls WaitForClient before exchanging data. Messages
/// use a stop-and-wait handshake: WriteMessage sends its bytes and waits for a single zero byte,
/// which ReadMessage sends back after a non-empty read. Both ends must therefore pair each
/// WriteMessage with a ReadMessage on the other side. The buffer size given at creation sizes the
/// stream and caps each read, and Close releases the stream and then the handle.
/// </summary>
internal sealed class PipeConnection {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string path;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Microsoft.Win32.SafeHandles.SafeFileHandle handle;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.IO.FileStream stream;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int bufferSize;
    public PipeConnection() {
    }
    public static PipeConnection OpenFile(string name, int size) {
        // Both factories add the same resolved prefix, so callers pass the bare pipe name and
        // GetPath returns the full one.
        name = StringResolver.GetString(-378098616) + name;
        Microsoft.Win32.SafeHandles.SafeFileHandle fileHandle = NativePipeMethods.CreateFile(name, 3221225472u, 0u, null, 3u, 1073741824u, 0u);
        // Error example: code 2 becomes a WrappedApplicationException carrying the full name, code
        // 231 becomes a DeviceBusyException, and any other code becomes an ApplicationException.
        // The last-error value is read straight after the native call so that nothing else
        // overwrites it.
        if (fileHandle.IsInvalid) {
            int error = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
            switch (error) {
                case 2:
                    throw new WrappedApplicationException(name);
                case 231:
                    throw new DeviceBusyException();
                default:
                    throw new System.ApplicationException(StringResolver.GetString(-378098600) + name);
            }
        }
        PipeConnection connection = new PipeConnection();
        connection.SetPath(name);
        connection.SetHandle(fileHandle);
        // The stream is opened in asynchronous mode, which ReadBytes requires for its timed wait.
        connection.SetStream(new System.IO.FileStream(fileHandle, System.IO.FileAccess.ReadWrite, size, true));
        connection.SetBufferSize(size);
        return connection;
    }
    public static PipeConnection CreatePipeServer(string name, int size) {
        name = StringResolver.GetString(-378098616) + name;
        quateza.client.Classes.Utils.NamedPipe.SECURITY_ATTRIBUTES attributes;
        attributes = default(quateza.client.Classes.Utils.NamedPipe.SECURITY_ATTRIBUTES);
        // The descriptor holds a single allow rule, which gives full control to the current
        // Windows user.
        System.IO.Pipes.PipeSecurity pipeSecurity = new System.IO.Pipes.PipeSecurity();
        using (System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent()) {
            pipeSecurity.AddAccessRule(new System.IO.Pipes.PipeAccessRule(identity.User, System.IO.Pipes.PipeAccessRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
        }
        byte[] descriptorBytes = pipeSecurity.GetSecurityDescriptorBinaryForm();
        Microsoft.Win32.SafeHandles.SafeFileHandle pipeHandle;
        // The native call takes a pointer, so the struct and the descriptor bytes are copied into
        // unmanaged memory. Both blocks are freed in finally, whether creation succeeds or throws.
        System.IntPtr attributesPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(quateza.client.Classes.Utils.NamedPipe.SECURITY_ATTRIBUTES)));
        try {
            attributes.lpSecurityDescriptor = System.Runtime.InteropServices.Marshal.AllocHGlobal(descriptorBytes.Length);
            System.Runtime.InteropServices.Marshal.Copy(descriptorBytes, 0, attributes.lpSecurityDescriptor, descriptorBytes.Length);
            attributes.bInheritHandle = false;
            attributes.nLength = System.Runtime.InteropServices.Marshal.SizeOf(typeof(quateza.client.Classes.Utils.NamedPipe.SECURITY_ATTRIBUTES));
            System.Runtime.InteropServices.Marshal.StructureToPtr<quateza.client.Classes.Utils.NamedPipe.SECURITY_ATTRIBUTES>(attributes, attributesPtr, false);
            // The size argument is passed as both the outbound and the inbound buffer size.
            pipeHandle = NativePipeMethods.CreateNamedPipe(name, 1073741827u, 4u, 1u, (uint)size, (uint)size, 0u, attributesPtr);
            if (pipeHandle.IsInvalid) {
                throw new System.ApplicationException(StringResolver.GetString(-378098492) + name);
            }
        } finally {
            System.Runtime.InteropServices.Marshal.FreeHGlobal(attributes.lpSecurityDescriptor);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(attributesPtr);
        }
        PipeConnection connection = new PipeConnection();
        connection.SetPath(name);
        connection.SetHandle(pipeHandle);
        connection.SetStream(new System.IO.FileStream(pipeHandle, System.IO.FileAccess.ReadWrite, size, true));
        connection.SetBufferSize(size);
        return connection;
    }
    public string GetPath() => path;
    private void SetPath(string value) => path = value;
    public Microsoft.Win32.SafeHandles.SafeFileHandle GetHandle() => handle;
    private void SetHandle(Microsoft.Win32.SafeHandles.SafeFileHandle value) => handle = value;
    public System.IO.FileStream GetStream() => stream;
    private void SetStream(System.IO.FileStream value) => stream = value;
    public int GetTimeout() => bufferSize;
    private void SetBufferSize(int value) => bufferSize = value;
    /// <summary>
    /// Reads up to the stored buffer size, which GetTimeout returns, and acknowledges with one zero
    /// byte only when data arrived. A timeout returns an empty array and sends no acknowledgement.
    /// </summary>
    public byte[] ReadMessage(int timeout) {
        try {
            Trace(StringResolver.GetString(-378098436));
            byte[] data = ReadBytes(timeout, GetTimeout());
            if (data != null && data.Length != 0) {
                WriteBytes(new byte[1]);
            }
            Trace(string.Format(StringResolver.GetString(-378098546), data != null ? data.Length : 0));
            return data;
        } catch (System.Exception ex) {
            Trace(string.Format(StringResolver.GetString(-378098540), ex));
            throw;
        }
    }
    public void WriteMessage(byte[] data, int timeout) {
        try {
            Trace(string.Format(StringResolver.GetString(-378098503), data.Length));
            WriteBytes(data);
            // Waits for the one-byte acknowledgement from the reader's ReadMessage. Example: an
            // empty result means the wait timed out, while a reply of [1] or a longer reply is
            // rejected as an unexpected answer.
            byte[] answer = ReadBytes(timeout, 1);
            if (answer.Length == 0) {
                throw new System.TimeoutException(StringResolver.GetString(-378097855));
            }
            if (answer.Length != 1 || answer[0] != 0) {
                throw new System.ApplicationException(string.Format(StringResolver.GetString(-378097800), answer[0], answer.Length));
            }
            Trace(StringResolver.GetString(-378097869));
        } catch (System.Exception ex) {
            Trace(string.Format(StringResolver.GetString(-378097700), ex));
            throw;
        }
    }
    public void Close() {
        // Closes the stream first, then the handle it was built on.
        GetStream().Close();
        GetHandle().Close();
    }
    /// <summary>
    /// Error 535 (ERROR_PIPE_CONNECTED) means a client is already connected and counts as
    /// success. Any other failure throws on the first attempt.
    /// </summary>
    public void WaitForClient() {
        if (!NativePipeMethods.ConnectNamedPipe(GetHandle(), null)) {
            int error = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
            if (error == 535) {
                return;
            }
            // The handle is closed before the error is reported.
            NativePipeMethods.CloseHandle(GetHandle());
            throw new System.ApplicationException(string.Format(StringResolver.GetString(-378097694), GetPath(), error));
        }
    }
    /// <summary>
    /// Starts one asynchronous read of at most count bytes and waits up to timeout milliseconds. On
    /// timeout it returns an empty array, and a completed read of zero bytes throws
    /// ClientException.
    /// </summary>
    private byte[] ReadBytes(int timeout, int count) {
        try {
            if (!GetStream().IsAsync) {
                throw new System.ApplicationException(StringResolver.GetString(-378097745));
            }
            Trace(StringResolver.GetString(-378098103));
            byte[] buffer = new byte[count];
            System.IAsyncResult result = GetStream().BeginRead(buffer, 0, buffer.Length, null, null);
            if (!result.AsyncWaitHandle.WaitOne(timeout, false)) {
                return new byte[0];
            }
            int read = GetStream().EndRead(result);
            if (!(read > 0)) {
                throw new ClientException(string.Format(StringResolver.GetString(-378098089), read, System.Runtime.InteropServices.Marshal.GetLastWin32Error()));
            }
            // Copies only the bytes actually read, so a 10-byte message read into a 4096-byte
            // buffer returns a 10-byte array.
            byte[] data = new byte[read];
            System.Array.Copy(buffer, 0, data, 0, read);
            Trace(string.Format(StringResolver.GetString(-378098146), read));
            return data;
        } catch (System.Exception ex) {
            Trace(string.Format(StringResolver.GetString(-378098144), ex));
            throw;
        }
    }
    private void WriteBytes(byte[] data) {
        try {
            Trace(string.Format(StringResolver.GetString(-378097983), data.Length));
            // Flushes both the FileStream buffer and the native handle, so the bytes are pushed
            // out before the caller starts waiting for a reply.
            GetStream().Write(data, 0, data.Length);
            GetStream().Flush();
            NativePipeMethods.FlushFileBuffers(GetHandle());
            Trace(StringResolver.GetString(-378097947));
        } catch (System.Exception ex) {
            Trace(string.Format(StringResolver.GetString(-378097934), ex));
            throw;
        }
    }
    public static void Trace(string message) {
    }
}
