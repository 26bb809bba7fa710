using System.Net;

/// <summary>
/// Prepares the process for calls to the web services: TLS 1.2 is allowed beside the defaults.
/// </summary>
internal static class SessionHelper
{
    public static void Initialize()
    {
        ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
    }
}
