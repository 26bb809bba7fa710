/*
 * Base for remote channel transports: the channel name is fixed by the constructor and readable
 * through ChannelName, while subclasses supply the native open, close, buffer clearing, chunk
 * size, write and read operations.
 */
namespace quateza.Sdk.RemoteChannel.Implementation
{
    public abstract class AbstractChannel 
    {
        private string channelName;

        public abstract void NativeOpen();
        public abstract void NativeClose();
        public abstract void NativeClearInputBuffer();
        public abstract void NativeClearOutputBuffer();
        public abstract MaxChunkSizeDescriptor NativeGetMaxDataLength();
        public abstract void NativeWriteData(byte[] data);
        public abstract int NativeReadData(byte[] dataBuffer);

        protected AbstractChannel(string channelName)
        {
            this.SetStringParam(channelName);
        }

        public string ChannelName => this.channelName;

        private void SetStringParam(string v)
        {
            this.channelName = v;
        }
    }
}
