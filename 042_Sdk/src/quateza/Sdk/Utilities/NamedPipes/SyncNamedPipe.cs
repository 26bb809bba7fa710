/*
 * Wraps a Win32 named pipe in a FileStream and exchanges length-prefixed frames over it with a
 * stop-and-wait acknowledgement; Create opens the server end and ConnectToPipe the client end.
 * Each frame is a 4-byte length followed by the payload. Write sends one frame, then blocks until
 * it reads a reply frame that must be the single byte zero; Read receives one frame and answers it
 * with that one-byte zero frame. The server end must call WaitForClientConnection before Read or
 * Write. The public operations lock on the instance, so calls on one object run one at a time, and
 * each instance reads every frame into one buffer sized to the requested payload size plus the
 * header.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

using Microsoft.Win32.SafeHandles;

using quateza.Sdk.RemoteChannel.Utilities.Native;

// ReSharper disable once CheckNamespace
namespace quateza.Sdk.Utilities.NamedPipes
{
   /// <summary>
   /// Implements a named pipe, where read write operations are synchronous.
   /// </summary>
   public class SyncNamedPipe : IDisposable
   {
      /// <summary>
      /// Size of the int length prefix written by BitConverter.GetBytes before every payload.
      /// </summary>
      public const int HeaderLength = 4;

      private readonly bool _isServer;
      private readonly string _pipeName;
      private readonly SafeFileHandle _pipe;
      private readonly FileStream _stream;
      /// <summary>
      /// Reused for every incoming frame; its length minus HeaderLength is also the largest payload
      /// Write accepts.
      /// </summary>
      private readonly byte[] _buffer;
      /// <summary>
      /// Set once by WaitForClientConnection; nothing here clears it.
      /// </summary>
      private bool _isClientConnected;

      private SyncNamedPipe( string pipeName, bool isServer, SafeFileHandle pipe, FileStream stream, int bufferSize )
      {
         this._isServer = isServer;
         // This value is only a log label; it combines the prefixed pipe path with the side.
         this._pipeName = pipeName + ": " + ( isServer ? "server" : "client" ) + " side";
         this._pipe = pipe;
         this._stream = stream;
         this._buffer = new byte[bufferSize];
         this._isClientConnected = false;
      }


      public static SyncNamedPipe Create( string name, int bufferSize )
      {
         name = SyncNamedPipeConfig.PipePrefix + name;
         // The header is added so the caller's size is the payload limit: 1024 becomes 1028 for
         // the pipe buffers, the FileStream buffer and _buffer.
         bufferSize += HeaderLength;

         SECURITY_ATTRIBUTES sa = new SECURITY_ATTRIBUTES();
         SECURITY_DESCRIPTOR sd;
         // The descriptor is initialized with revision 1, and then the DACL-present flag is set to
         // false; a failure in either step throws with the last Win32 error.
         if (NativePipeMethods.InitializeSecurityDescriptor( out sd, 1 ))
         {
            if (!NativePipeMethods.SetSecurityDescriptorDacl( ref sd, false, IntPtr.Zero, false ))
            {
               throw new ApplicationException( string.Format( "Named pipe security descriptor error: {0}", NativePipeMethods.GetLastError() ) );
            }
         }
         else
         {
            throw new ApplicationException( string.Format( "Named pipe security descriptor error: {0}", NativePipeMethods.GetLastError() ) );
         }

         SafeFileHandle pipe;
         // Two unmanaged blocks are needed: one for SECURITY_ATTRIBUTES and one for the descriptor
         // it points to; the finally block frees both whether or not creation succeeds.
         var sdPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SECURITY_ATTRIBUTES)));

         try
         {
            sa.lpSecurityDescriptor = Marshal.AllocHGlobal( Marshal.SizeOf( typeof( SECURITY_DESCRIPTOR ) ) );
            Marshal.StructureToPtr( sd, sa.lpSecurityDescriptor, false );
            sa.bInheritHandle = false;
            sa.nLength = Marshal.SizeOf( typeof( SECURITY_ATTRIBUTES ) );
            Marshal.StructureToPtr( sa, sdPtr, false );
            // The pipe is duplex, message-type and byte-read, with one instance allowed, so a
            // second Create for the same name fails and throws while the first is open.
            pipe = NativePipeMethods.CreateNamedPipe( name,
                                             (uint)NamedPipeDirection.PIPE_ACCESS_DUPLEX,
                                             (uint)NamedPipeType.PIPE_TYPE_MESSAGE | (uint)ReadMode.PIPE_READMODE_BYTE,
                                             1,
                                             (uint)bufferSize, (uint)bufferSize, 0, sdPtr );
            if (pipe.IsInvalid)
            {
               throw new ApplicationException( string.Format( "Named pipe '{0}' creation error: {1}", name, Marshal.GetLastWin32Error() ) );
            }
         }
         finally
         {
            // Free the security descriptor
            Marshal.FreeHGlobal( sa.lpSecurityDescriptor );

            // Free the Marshaled struct
            Marshal.FreeHGlobal( sdPtr );
         }

         // isAsync is false to match the non-overlapped handle, so stream reads and writes block.
         return new SyncNamedPipe( name, true, pipe, new FileStream( pipe, FileAccess.ReadWrite, bufferSize, false ), bufferSize );
      }


      public static SyncNamedPipe ConnectToPipe( string name, int bufferSize )
      {
         name = SyncNamedPipeConfig.PipePrefix + name;
         bufferSize += HeaderLength;

         // The client end is opened for read and write with no sharing, and only if the pipe
         // already exists.
         var pipe = NativePipeMethods.CreateFile( name, (uint)NamedPipeAccess.GENERIC_READ | (uint)NamedPipeAccess.GENERIC_WRITE, 0, null, (uint)CreationDisposition.OPEN_EXISTING, 0, 0 );
         if (pipe.IsInvalid)
         {
            const int win32ErrorFileNotFound = 0x02;
            const int win32ErrorAllPipeBusy = 0xe7;

            // Error 2 means no such pipe and 0xE7 means every instance is busy; each maps to its
            // own exception type so callers can tell them apart.
            switch ((ulong)Marshal.GetLastWin32Error())
            {
               case win32ErrorFileNotFound:
                  throw new NamedPipeMissingException( name );
               case win32ErrorAllPipeBusy:
                  throw new NamedPipeBusyException();
               default:
                  throw new ApplicationException( "Pipe open error: " + name );
            }
         }

         return new SyncNamedPipe( name, false, pipe, new FileStream( pipe, FileAccess.ReadWrite, bufferSize, false ), bufferSize );
      }


      #region IDisposable members

      public void Dispose()
      {
         Dispose( true );
         GC.SuppressFinalize( this );
      }


      /// <summary>
      /// The disposing flag is ignored; Close releases the handle and stream, and the later Dispose
      /// of an already-closed handle does nothing more.
      /// </summary>
      protected virtual void Dispose( bool disposing )
      {
         Close();
         _pipe?.Dispose();
      }

      #endregion


      private void Log( string text, Exception ex )
      {
         text = _pipeName + ": " + text;
         SdkLogging.Log( text, ex );
      }


      public void WaitForClientConnection()
      {
         // The lock is held for the whole blocking wait, so Read or Write on this instance from
         // other threads waits until a client connects.
         lock (this)
         {
            try
            {
               Log( "Connect", null );

               if (!_isServer)
               {
                  throw new ApplicationException( "Connect only allowed on server side pipe." );
               }

               if (_isClientConnected)
               {
                  throw new ApplicationException( "Attempt to establish secondary client connection, not allowed." );
               }

               // Failures other than ERROR_PIPE_CONNECTED are retried with a 100 ms pause; ten
               // failures in a row throw after nine pauses, about 0.9 s.
               int retries = 10;
               do
               {
                  if (NativePipeMethods.ConnectNamedPipe( _pipe, null ))
                  {
                     // Successfully synchronously waited for client connection
                     break;
                  }

                  var error = Marshal.GetLastWin32Error();

                  const int ERROR_PIPE_CONNECTED = 535;
                  // A client that connected between Create and this call shows up as this error
                  // and counts as success.
                  if (error == ERROR_PIPE_CONNECTED)
                  {
                     // Client already connected.
                     break;
                  }

                  retries--;
                  if (retries <= 0)
                  {
                     throw new ApplicationException( $"Connection of named pipe failed: {error}" );
                  }

                  Thread.Sleep( 100 ); // in ms
               } while (true);

               _isClientConnected = true;

               Log( "Connected", null );
            }
            catch (Exception ex)
            {
               Log( $"Connect: {ex}", null );
               // The bare throw rethrows with the original stack after logging.
               throw;
            }
         }
      }


      /// <summary>
      /// Read bytes from the stream.
      /// </summary>
      /// <returns>As many bytes were read from the stream.</returns>
      /// <exception cref="NamedPipeConnectionLostException">When a read operation failed.</exception>
      public byte[] Read()
      {
         lock (this)
         {
            try
            {
               Log( "Read", null );

               if (_isServer && !_isClientConnected)
               {
                  throw new ApplicationException( "Read/Write cannot operate without preceding connection establishment." );
               }

               // ReadBytesFromStream throws rather than return an empty frame, so every frame
               // returned here gets acknowledged.
               byte[] bytes = ReadBytesFromStream();
               if (bytes != null && bytes.Length > 0)
               {
                  // The one zero byte, framed like any payload, is the ACK that the peer's Write
                  // waits for.
                  WriteBytesToStream( new byte[1] );
               }

               Log( $"Read result ({bytes?.Length ?? 0} bytes)", null );
               return bytes;
            }
            catch (Exception ex)
            {
               Log( $"Read exception: {ex}", null );
               throw;
            }
         }
      }


      /// <summary>
      /// Write bytes to the stream.
      /// </summary>
      /// <param name="bytes">Payload</param>
      /// <exception cref="TimeoutException">When no data was read from the stream.</exception>
      /// <exception cref="NamedPipeConnectionLostException">When a read operation failed.</exception>
      public void Write( byte[] bytes )
      {
         lock (this)
         {
            try
            {
               Log( $"Write ({bytes.Length} bytes)", null );

               if (_isServer && !_isClientConnected)
               {
                  throw new ApplicationException( "Read/Write cannot operate without preceding connection establishment." );
               }

               // For example, a pipe opened with size 1024 has a 1028-byte buffer and accepts at
               // most 1024 bytes; 1025 throws before anything is sent. The receiving side's buffer
               // must also hold the payload.
               if (bytes.Length > _buffer.Length - HeaderLength)
               {
                  throw new ApplicationException( $"Stream write buffer overflow, pipe buffer is too small, has to be at least {bytes.Length}." );
               }

               // Send request.
               WriteBytesToStream( bytes );

               // Wait to receive sent ACK (each sent frame results in an ACK).
               byte[] ackBytes = ReadBytesFromStream();
               if (ackBytes.Length == 0)
               {
                  throw new TimeoutException( "Stream write ACK timeout" );
               }

               // Any reply other than a single zero byte throws; the message reports the first
               // byte and the length.
               if (ackBytes.Length != 1 || ackBytes[0] != 0)
               {
                  throw new ApplicationException( $"Stream write ACK failed, result is {ackBytes[0]}, length is {ackBytes.Length}." );
               }

               Log( "Write success", null );
            }
            catch (Exception ex)
            {
               Log( "Write exception: " + ex, null );
               throw;
            }
         }
      }


      #region PRIVATE
      /// <summary>
      /// Read a byte message from the stream.
      /// </summary>
      /// <returns>The stream bytes.</returns>
      /// <exception cref="NamedPipeConnectionLostException">When the read operation failed.</exception>
      private byte[] ReadBytesFromStream()
      {
         try
         {
            Log( "ReadBytesFromStream", null );

            // Read the first 4 bytes from the stream, which give the total stream length.
            FillBufferFromStream( HeaderLength );
            // The length is read with BitConverter, matching BitConverter.GetBytes on the writing
            // side. A zero length is rejected, so an empty payload sent by Write makes the
            // receiving Read throw.
            int totalBytesInFrame = BitConverter.ToInt32( _buffer, 0 );
            if (totalBytesInFrame <= 0)
            {
               throw new ApplicationException( "Empty stream frame info received." );
            }

            // The payload overwrites the header at the start of _buffer and is copied out so the
            // buffer can be reused; a length larger than _buffer makes the stream read throw
            // ArgumentException.
            FillBufferFromStream( totalBytesInFrame );
            var data = new byte[totalBytesInFrame];
            Array.Copy( _buffer, 0, data, 0, totalBytesInFrame );
            Log( $"ReadBytesFromStream result ({totalBytesInFrame} bytes)", null );

            return data;
         }
         catch (Exception ex)
         {
            Log( "ReadBytesFromStream exception: " + ex, null );
            throw;
         }
      }


      /// <summary>
      /// One stream read may return fewer bytes than asked, so it loops; for example 1028 expected
      /// may arrive as 512 then 516. A return of 0 means the other end has closed and is reported
      /// as connection lost.
      /// </summary>
      private void FillBufferFromStream( int totalBytesFrame )
      {
         var readBytes = 0;
         while (readBytes < totalBytesFrame)
         {
            int readLength = _stream.Read( _buffer, readBytes, totalBytesFrame - readBytes );
            if (readLength <= 0)
            {
               throw new NamedPipeConnectionLostException( $"Stream read error, len: {readLength}, expected: {totalBytesFrame}" );
            }

            readBytes += readLength;
         }
      }

      private void WriteBytesToStream( byte[] bytes )
      {
         byte[] header;
         try
         {
            string comments = $"WriteBytesToStream ({bytes.Length} bytes)";
            Log( comments, null );

            // The header and payload go out as two stream writes; Flush empties the FileStream
            // buffer, and FlushFileBuffers then blocks until the peer has read the data.
            header = BitConverter.GetBytes( bytes.Length );

            // Concatenates header to payload
            _stream.Write( header, 0, header.Length );
            _stream.Write( bytes, 0, bytes.Length );
            _stream.Flush();

            // Block until all information is read
            NativePipeMethods.FlushFileBuffers( _pipe );

            Log( "WriteBytesToStream success", null );
         }
         catch (Exception ex)
         {
            Log( $"WriteBytesToStream exception: {ex}", null );
            throw;
         }
      }

      public void Close()
      {
         // The IsClosed and IsInvalid checks keep repeated Close or Dispose calls from closing the
         // handle twice.
         if (_pipe?.IsClosed == false && !_pipe.IsInvalid)
         {
            _pipe.Close();
         }

         _stream?.Dispose();
      }

      #endregion
   }
}
