/*
 * Provides one shared channel over the CitrixChannel transport on VirtualChannelName; the private
 * constructor permits no other instance.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel
{
    public class CitrixRemoteChannel : AbstractRemoteChannel
    {
        public static CitrixRemoteChannel INSTANCE = new CitrixRemoteChannel();

        private CitrixRemoteChannel()
            : base(new quateza.Sdk.RemoteChannel.Implementation.CitrixChannel(VirtualChannelName))
        {
        }
    }
}
