using System;
using quateza.Sdk.Web.Utilities;

namespace Examples
{
    // quateza.Sdk.Web: `Web [address]` prints the address without its port (default 1.2.3.4:80) and
    // the enabled network interfaces with their addresses.
    public static class Web
    {
        public static int Run(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "1.2.3.4:80";
            Console.WriteLine(address + " -> " + NetworkUtilities.GetIpAddressWithoutPort(address));
            foreach (var networkInterface in NetworkUtilities.GetEnabledNetworkInterfaces())
                Console.WriteLine(networkInterface.Name + ": " + networkInterface.Ip + " " + networkInterface.Mac);
            Console.WriteLine("first enabled interface: " + NetworkUtilities.GetIpAddress());
            return 0;
        }
    }
}
