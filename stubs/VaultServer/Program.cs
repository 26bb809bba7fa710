using System;
using System.Collections.Generic;
using System.Threading;

namespace VaultServer
{
    /// <summary>
    /// VaultServer.exe port token name=base64key [name=base64key ...]: serves the given Transit keys on
    /// 127.0.0.1; each further key of a name is its next version.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var keys = new Dictionary<string, List<byte[]>>();
            for (var i = 2; i < args.Length; i++)
            {
                var parts = args[i].Split(new[] { '=' }, 2);
                if (!keys.ContainsKey(parts[0]))
                {
                    keys[parts[0]] = new List<byte[]>();
                }
                keys[parts[0]].Add(Convert.FromBase64String(parts[1]));
            }
            using (var server = new VaultTransitServer(int.Parse(args[0]), args[1], keys).Start())
            {
                Console.WriteLine("Vault stand-in listening on " + server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
