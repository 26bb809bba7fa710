using System.Collections.Generic;
using System.Net;
using System.Web.Services.Protocols;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes;

/// <summary>
/// Where the remote services are: each service's URL is the global config setting named after it
/// with "Url" (e.g. BioBiometricPartUrl); the proxy is the system's.
/// </summary>
internal static class ServiceLocator
{
    public enum ServiceKind
    {
        BioBiometricPart,
        BioUserHandling,
        Timestamp
    }

    public sealed class ServiceHandle
    {
        private readonly string url;
        private readonly List<SoapHttpClientProtocol> clients = new List<SoapHttpClientProtocol>();

        public ServiceHandle(string url)
        {
            this.url = url;
        }

        public string GetUrl()
        {
            return url;
        }

        /// <summary>
        /// Remembers a client that talks to this service.
        /// </summary>
        public void AddToMonitor(SoapHttpClientProtocol client)
        {
            clients.Add(client);
        }
    }

    public static ServiceHandle GetService(ServiceKind kind)
    {
        AppConfigFile config = AppConfiguration.GlobalConfig;
        return new ServiceHandle(new ConfigNode(config.GetRootSection(), kind + "Url", config.Xml).Value);
    }

    public static IWebProxy GetProxy(ServiceKind kind)
    {
        return WebRequest.DefaultWebProxy;
    }
}
