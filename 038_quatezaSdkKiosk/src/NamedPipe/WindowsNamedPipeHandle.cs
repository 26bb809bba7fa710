/*
 * Sends byte messages over a Windows named pipe in both directions. Create makes the server end
 * and ConnectToPipe opens the client end. The server must call WaitForClientConnection before Read
 * or Write. Each message is a 4-byte length header followed by the payload. Write then blocks
 * until the other side answers with a one-byte zero acknowledgement, and Read sends that
 * acknowledgement after receiving a payload, so one Write on one side must pair with one Read on
 * the other. Each public operation locks the instance, because every read reuses one shared
 * buffer.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using quateza.Sdk.Kiosk.Internals;

namespace quateza.Sdk.Kiosk.NamedPipe
{
    public class WindowsNamedPipeHandle : NamedPipeHandle
    {
        /// <summary>
        /// Size of the Int32 length prefix that BitConverter produces for each message.
        /// </summary>
        public const int HeaderLength = 4;

        /// <summary>
        /// Creates a new Named Pipe with the given unique id that can then be read from or written to. Note that the
        /// bufferSize is a best-effort and doesn't limit either reading or writing; the system may raise this to
        /// something larger if needed and it may make internal copies if the buffer isn't large enough.
        /// </summary>
        public static WindowsNamedPipeHandle Create(string name, int bufferSize)
        {
            // Puts the name in the local pipe namespace; for example, "kiosk" becomes
            // \\.\pipe\kiosk.
            name = @"\\.\pipe\" + name;

            // restrict access to this pipe to the default DACL of the creating process token
            SECURITY_ATTRIBUTES sa = new SECURITY_ATTRIBUTES();
            SECURITY_DESCRIPTOR sd;

            // The buffer is enlarged by the header so a payload of the requested size still fits;
            // for example, 1024 becomes 1028.
            bufferSize += HeaderLength;

            // create an empty DACL descriptor applied to this object
            bool ok = NativeMethods.InitializeSecurityDescriptor(out sd, 1);
            if (!ok)
            {
                throw new ApplicationException(string.Format("Failed to initialise security descriptor error={0:x}", Marshal.GetLastWin32Error()));
            }

            // mark the DACL as absent on this object so the default DACL of the creator's token is applied
            ok = NativeMethods.SetSecurityDescriptorDacl(ref sd, false, IntPtr.Zero, false);
            if (!ok)
            {
                throw new ApplicationException(string.Format("Failed to initialise security descriptor error={0:x}", Marshal.GetLastWin32Error()));
            }

            SafeFileHandle NamedPipeHandle;
            // Unmanaged memory for the attributes structure, released in the finally block whether
            // or not pipe creation succeeds.
            IntPtr ptrSecurityAttributes = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SECURITY_ATTRIBUTES)));
            try
            {
                // The descriptor is copied into unmanaged memory because the attributes structure
                // refers to it by pointer.
                sa.lpSecurityDescriptor = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SECURITY_DESCRIPTOR)));
                Marshal.StructureToPtr(sd, sa.lpSecurityDescriptor, false);
                sa.bInheritHandle = false;
                sa.nLength = Marshal.SizeOf(typeof(SECURITY_ATTRIBUTES));
                Marshal.StructureToPtr(sa, ptrSecurityAttributes, false);

                // A maximum of one instance means a second client trying to open the same name
                // while one is connected gets the pipe-busy error that ConnectToPipe maps to
                // NamedPipeBusyException.
                NamedPipeHandle = NativeMethods.CreateNamedPipe(name,
                                                                NativeMethods.PIPE_ACCESS_DUPLEX,
                                                                4u, // message-type pipe, blocking mode
                                                                1,
                                                                (uint)bufferSize,
                                                                (uint)bufferSize,
                                                                NativeMethods.NMPWAIT_USE_DEFAULT_WAIT,
                                                                ptrSecurityAttributes);
                // Win32 reports failure with an invalid handle; the error code from
                // GetLastWin32Error is included in the message.
                if (NamedPipeHandle.IsInvalid)
                {
                    throw new ApplicationException(string.Format("Failed to create Named Pipe '{0}', error={1:x}", name, Marshal.GetLastWin32Error()));
                }
            }
            finally
            {
                Marshal.FreeHGlobal(sa.lpSecurityDescriptor);
                Marshal.FreeHGlobal(ptrSecurityAttributes);
            }

            // The synchronous FileStream uses the enlarged buffer size, and isServer is true, so
            // Read and Write refuse to run until WaitForClientConnection has succeeded.
            return new WindowsNamedPipeHandle(true, NamedPipeHandle, new FileStream(NamedPipeHandle, FileAccess.ReadWrite, bufferSize, false), bufferSize);
        }

        /// <summary>
        /// Connects to an existing Named Pipe.
        /// </summary>
        public static WindowsNamedPipeHandle ConnectToPipe(string name, int bufferSize)
        {
            name = @"\\.\pipe\" + name;

            bufferSize += HeaderLength;

            // Opens the existing pipe for read and write with no sharing. This fails when no
            // server end exists or when the single instance is already taken.
            SafeFileHandle handle = NativeMethods.CreateFile(name, NativeMethods.GENERIC_READ | NativeMethods.GENERIC_WRITE, 0, null, NativeMethods.OPEN_EXISTING, 0, IntPtr.Zero);
            if (handle.IsInvalid)
            {
                uint error = (uint)Marshal.GetLastWin32Error();

                // Distinct exception types let callers tell a missing pipe from a busy one and
                // react differently, for example by retrying on busy.
                if (error == NativeMethods.ERROR_FILE_NOT_FOUND)
                {
                    throw new NamedPipeMissingException(name);
                }
                else if (error == NativeMethods.ERROR_PIPE_BUSY)
                {
                    throw new NamedPipeBusyException();
                }
                else
                {
                    throw new ApplicationException("Failed to connect to NamedPipe: " + name);
                }
            }

            // A client handle is created with isServer false, so the connection checks in Read and
            // Write do not apply to it.
            return new WindowsNamedPipeHandle(false, handle, new FileStream(handle, FileAccess.ReadWrite, bufferSize, false), bufferSize);
        }

        private readonly bool _isServer;
        private readonly SafeFileHandle _handle;
        private readonly FileStream _fileStream;
        /// <summary>
        /// Shared by every read: header and payload are both read into it from index 0, and DoRead
        /// copies the payload out so callers get their own array.
        /// </summary>
        private readonly byte[] _buffer;

        /// <summary>
        /// Set only by WaitForClientConnection; Read and Write consult it for server handles only.
        /// </summary>
        private bool _isConnected;

        public WindowsNamedPipeHandle(bool isServer, SafeFileHandle handle, FileStream stream, int bufferSize)
        {
            _isServer = isServer;
            _handle = handle;
            _fileStream = stream;
            _buffer = new byte[bufferSize];

            _isConnected = false;
        }

        /// <summary>
        /// Valid only on a server handle and only once per instance; a second call throws because
        /// _isConnected is already true.
        /// </summary>
        public void WaitForClientConnection()
        {
            lock (this)
            {
                try
                {
                    TraceMessage("Waiting for connection with NamedPipe...");

                    if (!_isServer)
                    {
                        throw new ApplicationException("Waiting for connection is only valid on a server");
                    }

                    if (_isConnected)
                    {
                        throw new ApplicationException("This object is already connected to its NamedPipe");
                    }

                    int attempt = 10; // 10 * 100ms = 1s
                    while (true)
                    {
                        // Success, or ERROR_PIPE_CONNECTED when a client connected before this
                        // call, both end the loop. Any other error is retried after a sleep, and
                        // the tenth failure throws with the last error code.
                        bool ok = NativeMethods.ConnectNamedPipe(_handle, null);
                        if (ok)
                        {
                            break;
                        }

                        int err = Marshal.GetLastWin32Error();
                        if (err == NativeMethods.ERROR_PIPE_CONNECTED)
                        {
                            _isConnected = true;
                            break;
                        }

                        attempt--;
                        if (attempt <= 0)
                        {
                            throw new ApplicationException(string.Format("Failed to connect to a client for NamedPipe, error={0:x}", err));
                        }

                        Thread.Sleep(100);
                    }

                    // Reached from both success paths, so the flag is set whichever way the loop
                    // exited.
                    _isConnected = true;

                    TraceMessage("Connection done with NamedPipe.");
                }
                catch (Exception ex)
                {
                    // Every failure is traced before it is rethrown unchanged, including the
                    // wrong-role and already-connected checks.
                    TraceMessage(string.Format("Failed to connect NamedPipe, error={0}", ex));
                    throw;
                }

            }
        }

        #region NamedPipeHandle Implementation

        /// <summary>
        /// Blocks until a complete framed message arrives, then acknowledges it before returning,
        /// so the matching Write on the other side can finish.
        /// </summary>
        public override byte[] Read()
        {
            lock (this)
            {
                try
                {
                    TraceMessage("NamedPipeHandle.Read()");

                    if (_isServer && !_isConnected)
                    {
                        throw new ApplicationException("This NamedPipeHandle has no connection");
                    }

                    // first read the actual payload
                    byte[] payload = DoRead();

                    // unblock the other side
                    if (payload != null && payload.Length > 0)
                    {
                        // The acknowledgement is a one-byte array holding zero, which is exactly
                        // what Write checks for.
                        WriteHelper(new byte[1]);
                    }

                    TraceMessage(string.Format("NamedPipeHandle.Read() buffer length={0}", payload != null ? payload.Length : 0));
                    return payload;
                }
                catch (Exception ex)
                {
                    TraceMessage(string.Format("NamedPipeHandle.Read() error={0}", ex));
                    throw;
                }
            }
        }

        public override void Write(byte[] bytes)
        {
            lock (this)
            {
                try
                {
                    TraceMessage(string.Format("NamedPipeHandle.Write() buffer length={0}", bytes.Length));

                    if (_isServer && !_isConnected)
                    {
                        throw new ApplicationException("This NamedPipeHandle has no connection");
                    }

                    // The largest payload is the buffer length minus the header; with a 1028-byte
                    // buffer that is 1024 bytes. The receiver reads into a buffer of its own size,
                    // so both ends should use the same bufferSize.
                    if (bytes.Length > (_buffer.Length - HeaderLength))
                    {
                        throw new ApplicationException(string.Format("Payload too large for Buffer: {0}", bytes.Length));
                    }

                    // first write the bytes
                    WriteHelper(bytes);

                    // wait on response from the client
                    byte[] answer = DoRead();
                    if (answer.Length == 0)
                    {
                        throw new TimeoutException("The Client didn't answer in time");
                    }

                    // Any answer other than a single zero byte is treated as a protocol error.
                    if (answer.Length != 1 || answer[0] != 0)
                    {
                        throw new ApplicationException(string.Format("Unexpected response from Client [{0}] size {1}", answer[0], answer.Length));
                    }

                    TraceMessage("NamedPipeHandle.Write() done");
                }
                catch (Exception ex)
                {
                    TraceMessage(string.Format("NamedPipeHandle.Write() error={0}", ex));
                    throw;
                }
            }
        }

        /// <summary>
        /// Process the incoming messages and read the bytes.
        /// </summary>
        private byte[] DoRead()
        {
            // Reads the header into the start of the buffer, decodes the length, then reads the
            // payload over the same buffer positions and copies exactly that many bytes out.
            try
            {
                TraceMessage("Received incoming transfer");

                // first we need to get the header
                ReadAhead(HeaderLength);
                // The length uses the machine's byte order, as WriteHelper does, so both ends must
                // share it.
                int totalBytes = BitConverter.ToInt32(_buffer, 0);

                // A zero or negative length throws, so DoRead never returns an empty or null
                // array.
                if (totalBytes > 0)
                {
                    // An announced length larger than the buffer makes FileStream.Read throw, so
                    // senders must stay within the limit Write enforces.
                    ReadAhead(totalBytes);

                    byte[] bytes = new byte[totalBytes];
                    Array.Copy(_buffer, 0, bytes, 0, totalBytes);

                    TraceMessage(string.Format("Read {0} bytes", totalBytes));
                    return bytes;
                }

                throw new ApplicationException("Invalid bytes, didn't head any header bytes");
            }
            catch (Exception ex)
            {
                TraceMessage(string.Format("Failed to receive incoming transfer, error={0}", ex));
                throw;
            }
        }

        /// <summary>
        /// Read from our pipe until we have at least the given number of bytes in our buffer
        /// </summary>
        private void ReadAhead(int requestedBytes)
        {
            // A single stream read may return fewer bytes than requested, so the loop keeps
            // filling from index. For example, a request for 4 bytes may arrive as 3 and then 1.
            int index = 0;

            while (index < requestedBytes)
            {
                int bytes = _fileStream.Read(_buffer, index, requestedBytes - index);
                // A read of zero bytes means the other end closed or has no more data. It is
                // raised as NamedPipeNoDataException rather than looping forever.
                if (bytes <= 0)
                {
                    throw new NamedPipeNoDataException(string.Format("Unable to read enough bytes from NamedPipe, got {0} expected {1}", bytes, requestedBytes));
                }

                index += bytes;
            }
        }

        /// <summary>
        /// Send the requested bytes through to the pipe, will also prepend a header with the content length.
        /// </summary>
        private void WriteHelper(byte[] bytes)
        {
            try
            {
                TraceMessage(string.Format("Sending {0} bytes", bytes.Length));

                // For a 5-byte payload on a little-endian machine, the header is 05 00 00 00.
                byte[] headerBytes = BitConverter.GetBytes(bytes.Length);

                _fileStream.Write(headerBytes, 0, headerBytes.Length);
                _fileStream.Write(bytes, 0, bytes.Length);
                // Flush pushes the FileStream's own buffer to the handle; without it, header and
                // payload could stay in memory and the reader would block.
                _fileStream.Flush();

                // force the pipe to really send the data
                NativeMethods.FlushFileBuffers(_handle);
                TraceMessage("Transfer done");
            }
            catch (Exception ex)
            {
                TraceMessage(string.Format("Error while sending to pipe, error={0}", ex));
                throw;
            }
        }

        /// <summary>
        /// Close any connections and dispose our streams we've created.
        /// </summary>
        public override void Close()
        {
            // close the named pipe
            if (_handle != null && !_handle.IsClosed && !_handle.IsInvalid)
            {
                // Close takes no lock, so it can run while another thread is inside Read or Write.
                // A handle that is already closed or invalid is skipped, so repeated calls do not
                // close it twice.
                _handle.Close();
            }

            if (_fileStream != null)
            {
                _fileStream.Dispose();
            }
        }

        #endregion
    }
}
