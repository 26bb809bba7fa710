namespace OAuth2.Client
{
    /// <summary>
    /// Address of a provider service: the base URI (scheme and authority) and the resource on it.
    /// </summary>
    public class Endpoint
    {
        public string BaseUri { get; set; }

        public string Resource { get; set; }

        public string Uri => BaseUri + Resource;
    }
}
