namespace OAuth2.Configuration
{
    /// <summary>
    /// The services of an OAuth2 configuration section; nothing here reads its entries.
    /// </summary>
    public class ServiceCollection
    {
    }
}
