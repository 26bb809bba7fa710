/*
 * Pairs two public integer limits on chunk size, one for sending and one for receiving.
 */
using System.Net.Sockets;
using quateza.Sdk.ImageProcessing;
using static System.Net.Mime.MediaTypeNames;

namespace quateza.Sdk.RemoteChannel.Implementation
{
    public class MaxChunkSizeDescriptor
    {
        public int Send;
        public int Receive;
    }
}
