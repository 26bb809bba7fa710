/*
 * Puts two remote-desktop virtual channel transports behind one set of operations: open, close,
 * clear buffers, query chunk sizes, write bytes and read bytes. AbstractChannel keeps only the
 * channel name. CitrixChannel and RdpHorizonChannel each send that name as a NUL-terminated ASCII
 * string to their native open call and keep the returned handle in a field that every later call
 * on the instance reuses, so NativeOpen has to succeed before the other operations can work. When
 * no data is pending, both read methods return a count instead of throwing, which lets a caller
 * poll in a loop.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

using quateza.Sdk.RemoteChannel.Utilities;
using quateza.Sdk.RemoteChannel.Utilities.Native;

namespace quateza.Sdk.RemoteChannel.Implementation
{
    /// <summary>
    /// provides a base class for actual implementations for remote channel virtual drivers.
    /// see below in this file for some actual examples.
    /// </summary>
    public abstract class AbstractChannel
    {
        /// <summary>
        /// The Native members form the transport contract; each subclass maps every one of them
        /// onto its own server-side native calls.
        /// </summary>
        public abstract void NativeOpen();
        public abstract void NativeClose();
        public abstract void NativeClearInputBuffer();
        public abstract void NativeClearOutputBuffer();
        /// <summary>
        /// Send and Receive limits are returned separately because a transport may allow different
        /// chunk sizes in each direction.
        /// </summary>
        public abstract MaxChunkSizeDescriptor NativeGetMaxDataLength();
        public abstract void NativeWriteData(byte[] data);
        public abstract int NativeReadData(byte[] dataBuffer);

        /// <summary>
        /// Set once by the constructor; subclasses turn it into the name bytes passed to their
        /// native open call.
        /// </summary>
        private string channelName;

        protected AbstractChannel(string channelName)
        {
            this.channelName = channelName;
        }

        public string ChannelName
        {
            get
            {
                return this.channelName;
            }
        }
    }

    ///------------------------------------------------------------------------------------

    /// <summary>
    /// Provides an implementation for communications with a Citrix ICA
    /// virtual channel.
    /// </summary>
    public class CitrixChannel : AbstractChannel
    {
        #region Constants

        // error codes from Citrix SDK VDEXEC Server Exports
        public const int Success = 0;

        #endregion

        private bool allowConsoleSession;
        /// <summary>
        /// Channel handle that ChannelOpen fills through ref; it is reset to 0 when an open fails
        /// and after every close attempt.
        /// </summary>
        private int citrixYVirtualChannel;

        public CitrixChannel(String channelName)
            : base(channelName)
        {
            // Console sessions are allowed by default; the flag is read only inside NativeOpen, so
            // change it before opening.
            this.AllowConsoleSession = true;
            this.citrixYVirtualChannel = 0;
        }

        public bool AllowConsoleSession
        {
            get
            {
                return this.allowConsoleSession;
            }
            set
            {
                this.allowConsoleSession = value;
            }
        }

        #region implementation of AbstractChannel

        public override void NativeOpen()
        {            
            // The name gets a trailing NUL before encoding, so "ABC" becomes four bytes, the
            // C-style string the native call expects. Any result other than Success counts as
            // failure.
            int openResult = CitrixVirtualDriverServerSide.ChannelOpen(System.Text.Encoding.ASCII.GetBytes(ChannelName + "\0"), this.AllowConsoleSession, ref  this.citrixYVirtualChannel);
            if (openResult != CitrixChannel.Success)
            {
                this.citrixYVirtualChannel = 0;
                throw new RemoteChannelException(openResult, "Error opening Citrix channel");
            }
        }

        public override void NativeClose()
        {
            int closeResult = CitrixVirtualDriverServerSide.ChannelClose(this.citrixYVirtualChannel);
            // The handle is cleared before the result is checked, so even a failed close leaves no
            // handle for later calls to reuse.
            this.citrixYVirtualChannel = 0;

            if (closeResult != CitrixChannel.Success)
            {
                throw new RemoteChannelException(closeResult, "Error closing Citrix channel");
            }
        }

        public override void NativeClearInputBuffer()
        {
            CitrixVirtualDriverServerSide.ClearInBuffer(this.citrixYVirtualChannel);
        }

        public override void NativeClearOutputBuffer()
        {
            CitrixVirtualDriverServerSide.ClearOutBuffer(this.citrixYVirtualChannel);
        }

        public override MaxChunkSizeDescriptor NativeGetMaxDataLength()
        {
            int queryMaxResult = CitrixVirtualDriverServerSide.QueryMaxPacketLength(this.citrixYVirtualChannel);

            // A positive result is the packet length and is used for both directions; zero or a
            // negative value is raised as the error code.
            if (queryMaxResult > 0)
            {
                MaxChunkSizeDescriptor maxSize = new MaxChunkSizeDescriptor()
                {
                    Send = queryMaxResult,
                    Receive = queryMaxResult
                };

                return maxSize;
            }
            else
            {
                throw new RemoteChannelException(queryMaxResult, "Error determining max data length for Citrix channel");
            }
        }

        public override void NativeWriteData(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("Passed channel data buffer cannot be null");
            }

            if (data.Length == 0)
            {
                throw new ArgumentException("Empty data is not valid for channel writes");
            }

            if ((long)data.Length > (long)int.MaxValue)
            {
                throw new ArgumentException("Data length cannot exceed max integer value of " + int.MaxValue);
            }

            // Any positive result is accepted; it is not compared with data.Length.
            int writeResult = CitrixVirtualDriverServerSide.Write(this.citrixYVirtualChannel, data, data.Length);

            if (writeResult <= 0)
            {
                throw new RemoteChannelException(writeResult, "Error triggering chunk write on Citrix channel");
            }
        }

        public override int NativeReadData(byte[] dataBuffer)
        {
            if (dataBuffer == null)
            {
                throw new ArgumentNullException("Passed channel data buffer cannot be null");
            }

            if (dataBuffer.Length == 0)
            {
                throw new ArgumentException("Empty data is not valid for channel writes");
            }

            if ((long)dataBuffer.Length > (long)int.MaxValue)
            {
                throw new ArgumentException("Data length cannot exceed max integer value of " + int.MaxValue);
            }

            int readResult = CitrixVirtualDriverServerSide.Read(this.citrixYVirtualChannel, dataBuffer, dataBuffer.Length);

            // A negative result is an error code, except the no-data case below.
            if (readResult < 0)
            {
                // Citrix uses ErrorTimeout (error code -50) to signal no available data (instead of returning 0):
                if (readResult == -50)
                {
                    return 0;
                }
                throw new RemoteChannelException(readResult, "Error triggering chunk read on Citrix channel");
            }
            // A non-negative count is the number of bytes the native read placed into dataBuffer.
            return readResult;
        }

        #endregion
    }

    ///------------------------------------------------------------------------------------

    /// <summary>
    /// Provides an implementation for communications with a VmWare Horizon RDP/PCoIP
    /// virtual driver.
    /// </summary>
    public class RdpHorizonChannel : AbstractChannel
    {
        /// <summary>
        /// Handle returned by VDP_VirtualChannelOpen; 0 means the open failed, and reads, writes
        /// and close reuse this value.
        /// </summary>
        private Int32 rdpPluginVHandle;
        /// <summary>
        /// Makes writes and reads on the bridge handle run one at a time on this instance.
        /// </summary>
        private readonly object vdpRdpHDL_Lock = new object();

        public RdpHorizonChannel(String channelName)
            : base(channelName)
        {
        }

        public override void NativeOpen()
        {
            // As in CitrixChannel, the name is passed as ASCII bytes with a trailing NUL.
            this.rdpPluginVHandle = VdpRdpVcBridgeServerSide.VDP_VirtualChannelOpen(0, -1, System.Text.Encoding.ASCII.GetBytes(ChannelName + "\0"));
            if (this.rdpPluginVHandle == 0)
            {
                throw new RemoteChannelException(-1, "Error opening RDP channel, maybe no (reconnected) user session found. Remote channel handle identifier is: " + rdpPluginVHandle);
            }
        }

        public override void NativeClose()
        {
            if (!VdpRdpVcBridgeServerSide.VDP_VirtualChannelClose(this.rdpPluginVHandle))
            {
                throw new RemoteChannelException(-1, "Error closing Citrix channel");
            }
        }

        /// <summary>
        /// This transport has nothing to clear, so both buffer-clearing calls do nothing.
        /// </summary>
        public override void NativeClearInputBuffer()
        {
        }

        public override void NativeClearOutputBuffer()
        {
        }

        public override MaxChunkSizeDescriptor NativeGetMaxDataLength()
        {
            // Fixed limits that are not queried from the bridge; the send limit is smaller than
            // the receive limit.
            MaxChunkSizeDescriptor maxSize = new MaxChunkSizeDescriptor()
            {
                Send = 1500,
                Receive = 1600
            };

            return maxSize;
        }

        public override void NativeWriteData(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentException("Passed channel byte array reference cannot be null");
            }

            if (data.Length == 0)
            {
                throw new ArgumentException("Empty data is not valid for channel writes");
            }

            if ((long)data.Length > (long)int.MaxValue)
            {
                throw new ArgumentException("Data length cannot exceed max integer value of " + int.MaxValue);
            }

            // The bytes are copied into a new array of the same length, and only that copy is
            // handed to the native write.
            byte[] sendBuffer = new byte[data.Length];
            System.Array.Copy(data, 0, sendBuffer, 0, data.Length);

            lock (this.vdpRdpHDL_Lock)
            {
                // The bridge fills this value through ref on failure; it is reported together with
                // the OS last error code.
                int lastHardwareErrorState = 0;
                if (!VdpRdpVcBridgeServerSide.VDP_VirtualChannelWrite(this.rdpPluginVHandle, sendBuffer, sendBuffer.Length, ref lastHardwareErrorState))
                {
                    throw new RemoteChannelException(-1, string.Format("Can't send {0} | OS last error code: {1}", lastHardwareErrorState, Marshal.GetLastWin32Error()));
                }
            }
        }

        public override int NativeReadData(byte[] dataBuffer)
        {
            // Holds the OS last error code, read only when the native read fails.
            int lastHardwareErrorState;

            if (dataBuffer == null)
            {
                throw new ArgumentException("Passed channel byte array reference cannot be null");
            }

            if (dataBuffer.Length == 0)
            {
                throw new ArgumentException("Empty data is not valid for channel writes");
            }

            if ((long)dataBuffer.Length > (long)int.MaxValue)
            {
                throw new ArgumentException("Data length cannot exceed max integer value of " + int.MaxValue);
            }

            // Filled by the native read through ref; it is returned both on success and on the
            // pending case below.
            int receivedBytesCount = 0;

            lock (this.vdpRdpHDL_Lock)
            {
                // When this call fails, the OS last error decides whether it is the no-data-yet
                // case or a broken connection.
                if (!VdpRdpVcBridgeServerSide.VDP_VirtualChannelRead(this.rdpPluginVHandle, 100, dataBuffer, dataBuffer.Length, ref receivedBytesCount))
                {
                    lastHardwareErrorState = Marshal.GetLastWin32Error();
                    if (lastHardwareErrorState == 996 || lastHardwareErrorState == 997)
                    {
                        // error code 997 is ERROR_IO_PENDING, error code 996 is ERROR_IO_INCOMPLETE:
                        // no data available yet, wait a moment before the caller reads again
                        Thread.Sleep(100);

                        // The value the bridge left in receivedBytesCount is returned after the
                        // 100 ms pause, which slows down a caller polling in a tight loop.
                        return receivedBytesCount;
                    }
                    else
                    {
                        // Any other error is treated as the server ending the connection; the
                        // message includes the received count and the OS error code.
                        throw new RemoteChannelException(-1, 
                            string.Format("Server break connection on RDP channel recv. error code {0}. OS error code: {1}", receivedBytesCount, lastHardwareErrorState));
                    }
                 }
             }
            // On success the byte count reported by the bridge is returned, and it may be 0.
            return receivedBytesCount;
        }
    }
}
