/*
 * Holds the IP address for an Ethernet connection as IConnectionSettings, stored without checks.
 */
using System.Net;

namespace quateza.Sdk.Biometric.Signature.Types.Connection
{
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
