using System;
using System.Threading;

namespace TimestampAuthority
{
    /// <summary>
    /// TimestampAuthority.exe [port]: serves the time-stamp authority on 127.0.0.1 (port 8318 when
    /// none is given) until the process is ended.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8318;
            using (var server = new TimestampAuthorityServer(port).Start())
            {
                Console.WriteLine("Time-stamp authority listening on " + server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
