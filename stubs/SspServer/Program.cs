using System;
using System.Threading;

namespace SspServer
{
    /// <summary>
    /// SspServer.exe [port] [workstep id]: serves the stand-in (port 57003, workstep "demo" when none are
    /// given) until the process is ended.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var server = new SspServer(args.Length > 0 ? int.Parse(args[0]) : 57003))
            {
                server.Worksteps[args.Length > 1 ? args[1] : "demo"] = new Workstep();
                server.Start();
                Console.WriteLine("SSP stand-in at " + server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
