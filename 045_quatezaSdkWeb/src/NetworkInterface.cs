namespace quateza.Sdk.Web
{
    using System.Net.NetworkInformation;

    /// <summary>
    /// The network interface class.
    /// </summary>
    public class NetworkInterface
    {
        /// <summary>
        /// The ip v4 address.
        /// </summary>
        private string _ipV4;

        /// <summary>
        /// The ip v6 address.
        /// </summary>
        private string _ipV6;

        /// <summary>
        /// The mac address.
        /// </summary>
        private string _mac;

        /// <summary>
        /// The name.
        /// </summary>
        private string _name;

        /// <summary>
        /// The type of network interface.
        /// </summary>
        private NetworkInterfaceType _networkInterfaceType;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get => this._name;

            set => this._name = value;
        }

        /// <summary>
        /// Gets the IP address, depends whether it gets the IpV4 or IpV6 address.
        /// </summary>
        public string Ip
        {
            // IPv4 takes precedence, so an interface with both address families reports its IPv4
            // address here.
            get
            {
                if (!string.IsNullOrEmpty(this.IpV4))
                {
                    return this.IpV4;
                }

                // Falls back to IPv6 only when IPv4 is null or empty. Returns an empty string,
                // never null, when neither is set.
                return string.IsNullOrEmpty(this.IpV6) ? string.Empty : this.IpV6;
            }
        }

        /// <summary>
        /// Gets or sets the Ip V4 address.
        /// </summary>
        public string IpV4
        {
            // Stored as given with no format check, so any string or null is kept.
            get => this._ipV4;

            set => this._ipV4 = value;
        }

        /// <summary>
        /// Gets or sets the Ip V6 address.
        /// </summary>
        public string IpV6
        {
            get => this._ipV6;

            set => this._ipV6 = value;
        }

        /// <summary>
        /// Gets or sets the mac address.
        /// </summary>
        public string Mac
        {
            get => this._mac;

            set => this._mac = value;
        }

        /// <summary>
        /// Gets or sets the type of network interface.
        /// </summary>
        public NetworkInterfaceType NetworkInterfaceType
        {
            get => this._networkInterfaceType;

            set => this._networkInterfaceType = value;
        }
    }
}
