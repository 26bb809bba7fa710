/*
 * Holds the IP address for Ethernet connection settings as a plain property, with no validation
 * and a null default.
 */
namespace quateza.Sdk.Biometric.Signature.Types.Connection
{
    using System.Net;
    using quateza.Sdk.Utilities;
    using quateza.Sdk.Utilities.Xml;

    public class EthernetConnectionSettings : IConnectionSettings
    {
        private IPAddress ipAddress;

        public IPAddress IpAddress
        {
            get
            {
                return ipAddress;
            }

            set
            {
				ipAddress = value;
            }
        }
    }
}
