/*
 * Holds separate chunk size limits for sending and receiving, each defaulting to 0.
 */
namespace quateza.Sdk.RemoteChannel.Implementation
{
    public class MaxChunkSizeDescriptor
    {
        public int Send;
        public int Receive;
    }
}
