/*
 * Provides one shared channel over the RdpHorizonChannel transport, opened on VirtualChannelName;
 * the private constructor permits no other instance.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel
{
    public class VmWareHorizonVdpRdpVcBridgeChannel : AbstractRemoteChannel
    {
        public static VmWareHorizonVdpRdpVcBridgeChannel INSTANCE = new VmWareHorizonVdpRdpVcBridgeChannel();

        private VmWareHorizonVdpRdpVcBridgeChannel()
            : base(new quateza.Sdk.RemoteChannel.Implementation.RdpHorizonChannel(VirtualChannelName))
        {
        }
    }
}
