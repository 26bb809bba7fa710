/*
 * Implements the channel over CitrixVirtualDriverServerSide calls that share one integer handle.
 * NativeOpen must run first to obtain the handle, and the other operations pass it along. A failed
 * open and any close both reset the handle to 0. Native failures are wrapped in
 * RemoteChannelException together with their code.
 */
using System;
using System.Text;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.RemoteChannel.Implementation
{
    public class CitrixChannel : AbstractChannel
    {
        /// <summary>
        /// Result code that the open and close calls return on success.
        /// </summary>
        public const int Success = 0;

        /// <summary>
        /// Passed to ChannelOpen; the constructor sets it to true.
        /// </summary>
        private bool allowConsoleSession;
        private int channelHandle;

        public CitrixChannel(string channelName)
            : base(channelName)
        {
            this.AllowConsoleSession = true;
            this.channelHandle = 0;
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

        public override void NativeOpen()
        {
            // The name is sent as ASCII bytes with an explicit terminating zero byte.
            var resultCode = CitrixVirtualDriverServerSide.ChannelOpen(Encoding.ASCII.GetBytes(this.ChannelName + "\0"), this.AllowConsoleSession, ref this.channelHandle);

            if (resultCode != Success)
            {
                this.channelHandle = 0;
                throw new RemoteChannelException(resultCode, "Could not open the quateza remote channel.");
            }
        }

        public override void NativeClose()
        {
            // The handle is cleared before the result is checked, so it is 0 even when close fails
            // and the exception is thrown.
            var resultCode = CitrixVirtualDriverServerSide.ChannelClose(this.channelHandle);
            this.channelHandle = 0;
            if (resultCode != Success)
            {
                throw new RemoteChannelException(resultCode, "Had an error while trying to close the quateza remote channel.");
            }
        }

        public override void NativeClearInputBuffer()
        {
            // The native result is not inspected here or in NativeClearOutputBuffer.
            var result = CitrixVirtualDriverServerSide.ClearInBuffer(this.channelHandle);
        }

        public override void NativeClearOutputBuffer()
        {
            var result = CitrixVirtualDriverServerSide.ClearOutBuffer(this.channelHandle);
        }

        public override MaxChunkSizeDescriptor NativeGetMaxDataLength()
        {
            // One queried length serves as both the send and the receive limit; a zero or negative
            // value is raised as an error with that value as its code.
            var code = CitrixVirtualDriverServerSide.QueryMaxPacketLength(this.channelHandle);
            if (code <= 0)
            {
                throw new RemoteChannelException(code, "Could not query the max packet size of the Citrix channel.");
            }
            return new MaxChunkSizeDescriptor
            {
                Send = code,
                Receive = code
            };
        }

        public override void NativeWriteData(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("The param value cannot be null.");
            }
            if (data.Length == 0)
            {
                throw new ArgumentException("The param value cannot be zero.");
            }
            if (data.Length > int.MaxValue)
            {
                throw new ArgumentException("Data is too huge. Maximum size is " + int.MaxValue);
            }

            // Any positive result counts as success; zero or less throws with the result as its
            // code.
            var result = CitrixVirtualDriverServerSide.Write(this.channelHandle, data, data.Length);
            if (result <= 0)
            {
                throw new RemoteChannelException(result, "Could not write data to channel.");
            }
        }

        public override int NativeReadData(byte[] dataBuffer)
        {
            if (dataBuffer == null)
            {
                throw new ArgumentNullException("The param dataBuffer cannot be null.");
            }
            if (dataBuffer.Length == 0)
            {
                throw new ArgumentException("The param dataBuffer cannot be zero.");
            }
            if (dataBuffer.Length > int.MaxValue)
            {
                throw new ArgumentException("Data is too huge. Maximum size is " + int.MaxValue);
            }

            // When the result is non-negative, it is the number of bytes placed in dataBuffer.
            int result = CitrixVirtualDriverServerSide.Read(this.channelHandle, dataBuffer, dataBuffer.Length);

            if (result < 0)
            {
                // A result of -50 is reported to the caller as 0 bytes read rather than as an
                // error; every other negative code throws with that code.
                if (result == -50)
                {
                    return 0;
                }
                else
                {
                    throw new RemoteChannelException(result, "Could not read data from Citrix channel");
                }
            }

            return result;
        }
    }
}
