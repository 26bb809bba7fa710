/*
 * Implements the channel over VdpRdpVcBridgeServerSide calls, using a handle obtained by
 * NativeOpen. Reads and writes on one instance are serialized by a shared lock, buffer clearing
 * does nothing, and chunk sizes are fixed. The native calls return a handle or a bool rather than
 * a code, so every RemoteChannelException here carries -1, with any Win32 error put into the
 * message.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.RemoteChannel.Implementation
{
    public class RdpHorizonChannel : AbstractChannel
    {
        private int _channelHandle;
        /// <summary>
        /// Guards both NativeWriteData and NativeReadData, so a write waits while a read is in
        /// progress, including that read's 100 ms sleep.
        /// </summary>
        private readonly Object _lockReadWrite = new object();

        public RdpHorizonChannel(string channelName) : base(channelName)
        {
        }

        public override void NativeOpen()
        {
            // A returned handle of 0 means the open failed.
            _channelHandle = VdpRdpVcBridgeServerSide.VDP_VirtualChannelOpen(0, -1, Encoding.ASCII.GetBytes(ChannelName + "\0"));
            if (_channelHandle == 0) throw new RemoteChannelException(-1, "Could not open the quateza remote channel: " + _channelHandle);
        }

        public override void NativeClose()
        {
            // The handle is not reset after closing.
            if (!VdpRdpVcBridgeServerSide.VDP_VirtualChannelClose(_channelHandle)) throw new RemoteChannelException(-1, "Had an error while trying to close the quateza remote channel.");
        }

        public override void NativeClearInputBuffer()
        {
        }

        public override void NativeClearOutputBuffer()
        {
        }

        public override MaxChunkSizeDescriptor NativeGetMaxDataLength()
        {
            // Fixed limits that do not depend on the opened channel: 1600 bytes for receive and
            // 1500 for send.
            return new MaxChunkSizeDescriptor
            {
                Receive = 1600,
                Send = 1500
            };
        }

        public override void NativeWriteData(byte[] data)
        {
            if (data == null) throw new ArgumentException("The param value cannot be null.");
            if (data.Length == 0) throw new ArgumentException("The param value cannot be zero.");
            if (data.Length > int.MaxValue) throw new ArgumentException("Data is too huge. Maximum size is " + int.MaxValue);

            // The data is copied into a fresh array, and only that copy is handed to the native
            // write.
            var byteValue = new byte[data.Length];
            Array.Copy(data, 0, byteValue, 0, data.Length);

            lock (_lockReadWrite)
            {
                // Receives a length from the native write; it appears only in the failure message.
                int iDestinationBufferLength = 0;
                if (!VdpRdpVcBridgeServerSide.VDP_VirtualChannelWrite(_channelHandle,
                                byteValue, byteValue.Length, ref iDestinationBufferLength))
                {
                    throw new RemoteChannelException(-1, string.Format
                        ("VirtualChannelWrite() failed : (copyLength = {0}, Win32API Error = {1}) \n",
                        iDestinationBufferLength,
                        Marshal.GetLastWin32Error()));
                }
            }
        }

        public override int NativeReadData(byte[] dataBuffer)
        {
            if (dataBuffer == null) throw new ArgumentException("The param dataBuffer cannot be null.");
            if (dataBuffer.Length == 0) throw new ArgumentException("The param dataBuffer cannot be zero.");
            if (dataBuffer.Length > int.MaxValue) throw new ArgumentException("Data is too huge. Maximum size is " + int.MaxValue);

            int iDestinationBufferLength = 0;

            int iWin32ApiError;
            lock (_lockReadWrite)
            {
                // Passes 100 as the second argument; on success iDestinationBufferLength holds the
                // number of bytes read.
                if (!VdpRdpVcBridgeServerSide.VDP_VirtualChannelRead(_channelHandle, 100,
                                dataBuffer, dataBuffer.Length, ref iDestinationBufferLength))
                {
                    iWin32ApiError = Marshal.GetLastWin32Error();
                    const int ERROR_IO_INCOMPLETE = 996;
                    const int ERROR_IO_PENDING = 997;
                    // Either code means the read has not completed. The method sleeps 100 ms while
                    // still holding the lock and returns 0, so a polling caller simply tries
                    // again.
                    if (iWin32ApiError == ERROR_IO_INCOMPLETE || iWin32ApiError == ERROR_IO_PENDING)
                    {
                        //there was no data to read so far, but everything is absolutely fine
                        Thread.Sleep(100);
                        return 0;
                    }
                    throw new RemoteChannelException(
                        -1,
                        string.Format(
                            "VirtualChannelRead() failed :(iDestinationBufferLength = {0}, Win32API Error={1})",
                            iDestinationBufferLength, iWin32ApiError));
                }
            }
            return iDestinationBufferLength;
        }
    }
}
