using System;
using System.Threading;

namespace BioServer
{
    /// <summary>
    /// BioServer.exe [port]: serves the stand-in (port 57004 when none is given) until the process is ended.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var server = new BioServer(args.Length > 0 ? int.Parse(args[0]) : 57004))
            {
                server.Start();
                Console.WriteLine("BioServer stand-in: BioUserHandlingUrl " + server.UserProfileUrl + ", BioBiometricPartUrl " + server.BiometricUrl);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
