using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using quateza.Sdk.Encryption.Vault;
using VaultServer;
using Xunit;

namespace quateza.Sdk.Encryption.Vault.Tests
{
    public class VaultKeyProviderTests
    {
        [Fact] // 035-01
        public void FetchesLatestKeyAndKeyByIdentifierFromVault()
        {
            var first = new byte[32];
            var second = new byte[32];
            var random = new Random();
            random.NextBytes(first);
            random.NextBytes(second);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (var vault = new VaultTransitServer(port, "t0ken", new Dictionary<string, List<byte[]>> { ["cfg"] = new List<byte[]> { first, second } }).Start())
            {
                var provider = new VaultKeyProvider("BaseUrl=http://127.0.0.1:" + port + ";TokenAuthentication=t0ken");
                var latest = provider.GetLatestVersion("cfg");
                Assert.Equal("2.cfg", latest.Identifier);
                Assert.Equal(second, latest.Key);
                Assert.Equal(first, provider.GetByIdentifier("1.cfg").Key);
                Assert.Equal((false, true), (provider.IsValid("1.cfg"), provider.IsValid("2.cfg")));
                Assert.Throws<ApplicationException>(() => provider.GetByIdentifier("1.my.cfg"));
                Assert.Throws<AggregateException>(() => new VaultKeyProvider("BaseUrl=" + vault.Url + ";TokenAuthentication=other").GetLatestVersion("cfg"));
            }
        }
    }
}
