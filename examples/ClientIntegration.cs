using System;
using quateza.Clientintegration.Common;

namespace Examples
{
    // quateza.Clientintegration.Common: `ClientIntegration <client exe> <pdf> [extra args]` starts the client
    // with `-b64 "<base64 of the pdf path>" [extra args]`; without arguments it shows what the uninstall key gives.
    public static class ClientIntegration
    {
        public static int Run(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Client installed: " + ClientInfo.Client_Installed + " " + ClientInfo.Client_ExePath + " " + ClientInfo.Client_LicensePath);
                return 0;
            }
            CommonUtils.OpenClient(args[0], args[1], string.Join(" ", args, 2, args.Length - 2));
            Console.WriteLine("Started " + args[0]);
            return 0;
        }
    }
}
