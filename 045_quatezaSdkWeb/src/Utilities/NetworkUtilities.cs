/*
 * Lists this machine's network adapters that are up, can send and are not loopback, and wraps each
 * as an SDK NetworkInterface. It then picks a preferred adapter (wired Ethernet first, then Wi-Fi,
 * then whatever came first) and exposes that adapter's MAC and IP. GetMacAddress and GetIpAddress
 * each enumerate the adapters again through GetFirstEnabledNetworkInterface, so no state is kept
 * between calls. GetUserIp reads the caller's address from the current ASP.NET request and uses
 * GetIpAddressWithoutPort to strip a port from the first forwarded entry.
 * IsValidHostNameFromXForwardedFor is independent of the other methods.
 */
namespace quateza.Sdk.Web.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Text.RegularExpressions;
    using System.Web;

    using NetworkInterface = quateza.Sdk.Web.NetworkInterface;

    /// <summary>
    /// The network utilities class.
    /// </summary>
    public static class NetworkUtilities
    {
        /// <summary>
        /// Gets all network interfaces.
        /// </summary>
        /// <returns>
        /// The array of network interfaces.
        /// </returns>
        public static NetworkInterface[] GetEnabledNetworkInterfaces()
        {
            var networkInterfaces = new List<NetworkInterface>();
            var validNetworks = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            foreach (var validNetwork in validNetworks)
            {
                // An adapter is skipped if it is not Up, is receive-only, or is the loopback
                // adapter.
                if ((validNetwork.OperationalStatus != OperationalStatus.Up) || validNetwork.IsReceiveOnly
                                                                              || (validNetwork
                                                                                      .NetworkInterfaceType
                                                                                  == NetworkInterfaceType.Loopback))
                {
                    continue;
                }

                // The display name joins the adapter's name, description and type, in the form
                // "Name - Description (Type)".
                var name =
                    $"{validNetwork.Name} - {validNetwork.Description} ({validNetwork.NetworkInterfaceType})";
                // PhysicalAddress.ToString gives the hex digits with no separators, for example
                // "001122334455".
                var mac = validNetwork.GetPhysicalAddress().ToString();
                var properties = validNetwork.GetIPProperties();

                if (properties == null)
                {
                    continue;
                }

                string ip4, ip6;
                ip4 = ip6 = string.Empty;

                // Each unicast address overwrites the earlier one of the same family, so the last
                // IPv4 and the last IPv6 address in the list are kept. Other families are ignored.
                // An adapter with no addresses keeps empty strings, not null.
                foreach (var address in properties.UnicastAddresses)
                {
                    switch (address.Address.AddressFamily)
                    {
                        case AddressFamily.InterNetwork:
                            ip4 = address.Address.ToString();
                            break;

                        case AddressFamily.InterNetworkV6:
                            ip6 = address.Address.ToString();
                            break;
                    }
                }

                networkInterfaces.Add(new NetworkInterface
                                          {
                                              Name = name,
                                              Mac = mac,
                                              IpV4 = ip4,
                                              IpV6 = ip6,
                                              NetworkInterfaceType = validNetwork.NetworkInterfaceType
                                          });
            }

            // The array is empty when no adapter passes the filter.
            return networkInterfaces.ToArray();
        }

        /// <summary>
        /// Gets the first enabled network interface.
        /// </summary>
        /// <returns>
        /// The first enabled network interface.
        /// </returns>
        public static NetworkInterface GetFirstEnabledNetworkInterface()
        {
            var interfaces = GetEnabledNetworkInterfaces();

            // When there are no usable adapters the result is null, and both callers below turn
            // that into an empty string.
            if ((interfaces == null) || (interfaces.Length == 0))
            {
                return null;
            }

            foreach (var networkInterface in interfaces)
            {
                // The first pass returns the first adapter, in enumeration order, that has any of
                // the five Ethernet types.
                if ((networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    || (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet3Megabit)
                    || (networkInterface.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)
                    || (networkInterface.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx)
                    || (networkInterface.NetworkInterfaceType == NetworkInterfaceType.GigabitEthernet))
                {
                    return networkInterface;
                }
            }

            // The second pass runs only when there is no Ethernet adapter, and it looks for Wi-Fi.
            foreach (var networkInterface in interfaces)
            {
                if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                {
                    return networkInterface;
                }
            }

            // Otherwise the first enabled adapter is returned, whatever its type.
            return interfaces[0];
        }

        /// <summary>
        /// Gets the mac address.
        /// </summary>
        /// <returns>
        /// The mac address.
        /// </returns>
        public static string GetMacAddress()
        {
            var networkInterface = GetFirstEnabledNetworkInterface();

            return networkInterface == null ? string.Empty : networkInterface.Mac ?? string.Empty;
        }

        /// <summary>
        /// Gets the ip address.
        /// </summary>
        /// <returns>
        /// The ip address.
        /// </returns>
        public static string GetIpAddress()
        {
            var networkInterface = GetFirstEnabledNetworkInterface();

            // Ip prefers the IPv4 address, falls back to IPv6, and is empty when neither is set.
            return networkInterface == null ? string.Empty : networkInterface.Ip ?? string.Empty;
        }

        /// <summary>
        /// Gets the real client ip.
        /// </summary>
        /// <returns>
        /// The ip.
        /// </returns>
        public static string GetUserIp()
        {
            try
            {
                var address = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];

                if (!string.IsNullOrEmpty(address))
                {
                    return GetIpAddressWithoutPort(address.Split(',')[0]);
                }

                // REMOTE_ADDR is returned as read, with no port stripping.
                return HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            }
            catch
            {
                // This is reached when reading the request throws. It yields an empty string when
                // there is no current context.
                return HttpContext.Current?.Request.UserHostAddress ?? string.Empty;
            }
        }

        /// <summary>
        /// Extracts the IP address out of a string containing an IP Port pair
        /// and returns it as valid IP address string.
        /// </summary>
        /// <param name="address">
        /// A string containing an IP/Port string, IP:Port string or IP string.
        /// </param>
        /// <returns>
        /// The ipaddress without the port.
        /// </returns>
        public static string GetIpAddressWithoutPort(string address)
        {
            // A value with no colon cannot carry a port, so it comes back unchanged, and this
            // includes null and empty.
            if (string.IsNullOrEmpty(address) || !address.Contains(":"))
            {
                return address;
            }

            try
            {
                if (Uri.TryCreate(string.Format("http://" + address), UriKind.Absolute, out var uri))
                {
                    return uri.Host;
                }

                return IPAddress.Parse(address).ToString();
            }
            catch
            {
                // Input that cannot be parsed is returned as given.
                return address;
            }
        }

        /// <summary>
        /// Checks for valid host name from Http X Forwarded For header.
        /// </summary>
        /// <param name="hostAddress">
        /// The host Address.
        /// </param>
        /// <returns>
        /// True if host address contains host name.
        /// </returns>
        public static bool IsValidHostNameFromXForwardedFor(string hostAddress)
        {
            if (string.IsNullOrEmpty(hostAddress))
            {
                return false;
            }

            hostAddress = hostAddress.Trim();

            try
            {
                // Any string that IPAddress.Parse accepts counts as valid. A parse failure just
                // moves on to the host-name checks.
                IPAddress.Parse(hostAddress);
                return true;
            }
            catch
            {
                // expected
            }

            if (hostAddress.Equals("localhost", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            // The pattern accepts only a single label made of letters, digits and inner hyphens,
            // with no dots. For example "web-01" passes, while "-web" and "host.example" fail.
            var regex = new Regex(@"^[a-zA-Z0-9]([a-zA-Z0-9-]*[a-zA-Z0-9])?$");
            if (regex.IsMatch(hostAddress))
            {
                return true;
            }

            return false;
        }
    }
}
