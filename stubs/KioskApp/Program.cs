using System;
using System.Threading;
using quateza.Sdk.Kiosk;

namespace KioskApp
{
    /// <summary>
    /// KioskApp.exe [pipe name]: serves the kiosk pipe (KioskProtocol.PipeName when none is given) until
    /// the process is ended.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (new KioskAppServer(args.Length > 0 ? args[0] : KioskProtocol.PipeName).Start())
            {
                Console.WriteLine("Kiosk stand-in serving pipe " + (args.Length > 0 ? args[0] : KioskProtocol.PipeName));
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
